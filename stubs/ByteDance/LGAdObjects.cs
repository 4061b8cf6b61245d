// Stand-in for ByteDance.Union.LGExpressAd, LGNativeAd and LGSplashAd (ByteDance LightGame SDK): ad objects named only in the SDK's listener interfaces.
namespace ByteDance.Union
{
    public class LGExpressAd
    {
    }

    public class LGNativeAd
    {
    }

    public class LGSplashAd
    {
    }
}
