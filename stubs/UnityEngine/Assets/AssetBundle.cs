// Stand-in for UnityEngine.AssetBundle (Unity engine): no bundles exist here; an empty bundle holds no assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            AsyncScheduler.CompleteAfterFrames(request, 1, null);
            return request;
        }
    }

    public class AssetBundleRequest : ResourceRequest
    {
    }
}
