// Stand-in for FrameWork.SDKManager.SDKManager and its info classes (MyUnityFrameWork, the game's customised fork): SDK settings, the started analytics classes and the login callback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork.SDKManager
{
    /// <summary>
    /// There is no SDKConfig file: every property has its default value, and no ad SDK is managed
    /// here (the game calls its ad SDK directly). On first use of the analytics (see GetLogServices)
    /// the framework's library modules start, then every LogInterface class of the game that runs on
    /// this platform is created and its Init called.
    /// </summary>
    public static class SDKManager
    {
        private static List<LogInterface> s_logServices;

        /// <summary>
        /// Hears the result of every login.
        /// </summary>
        public static LoginCallBack OnLoginCallBack;

        public static string GetProperties(string key, string defaultValue = "")
        {
            return defaultValue;
        }

        public static string GetNowADSDKName()
        {
            return string.Empty;
        }

        /// <summary>
        /// The started analytics classes, started on the first call.
        /// </summary>
        internal static List<LogInterface> GetLogServices()
        {
            if (s_logServices == null)
            {
                s_logServices = new List<LogInterface>();
                LibraryModules.StartAll();
                StartLogServices();
            }
            return s_logServices;
        }

        private static void StartLogServices()
        {
            List<Type> types = new List<Type>(SimpleNetCore.ReflectionTool.FastGetChildTypes(typeof(LogInterface)));
            types.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
            foreach (Type type in types)
            {
                LogInterface service = (LogInterface)Activator.CreateInstance(type);
                if (!service.GetPlatform().Contains(Application.platform))
                {
                    continue;
                }
                try
                {
                    service.Init();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    continue;
                }
                s_logServices.Add(service);
                Debug.Log("[SDK] started " + type.Name);
            }
        }
    }

    public class OnLoginInfo
    {
        public string accountId;
        public string password;
        public bool isSuccess;
    }

    public class OnPayInfo
    {
    }

    public class ConsumePurchaseInfo
    {
    }

    public class GoodsInfoFromSDK
    {
    }

    public class RealNameData
    {
    }

    public enum ADType
    {
    }
}
