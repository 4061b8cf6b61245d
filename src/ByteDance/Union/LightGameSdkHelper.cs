/*
 * Lazily creates one LightGameSDK on the first read of the property and returns that same object
 * on every later read.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public static class LightGameSdkHelper
    {
        private static LightGameSDK _lightGameSDK;

        public static LightGameSDK LightGameSDK
        {
            get
            {
                return _lightGameSDK ?? (_lightGameSDK = new LightGameSDK());
            }
        }
    }
}
