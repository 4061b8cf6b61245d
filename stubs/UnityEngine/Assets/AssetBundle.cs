// Stand-in for UnityEngine.AssetBundle (Unity engine): no bundles exist here; an empty bundle holds no assets.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        /// <summary>
        /// There are no asset bundles here: null, as for a missing file.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public bool Contains(string name)
        {
            return false;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public Object LoadAsset(string name)
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            AssetBundleRequest request = new AssetBundleRequest();
            AsyncScheduler.CompleteAfterFrames(request, 1, null);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        public Object[] allAssets
        {
            get { return asset == null ? new Object[0] : new Object[] { asset }; }
        }
    }
}
