// Stand-in for ByteDance.Union.AbsMediationFullScreenVideoAd (ByteDance LightGame SDK): the base of a full-screen video ad.
namespace ByteDance.Union
{
    public abstract class AbsMediationFullScreenVideoAd
    {
        public abstract void showFullScreenVideoAd();
    }
}
