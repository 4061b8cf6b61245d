// Stand-in for ByteDance.Union.LGOneKeyLoginConfig (ByteDance LightGame SDK): the carrier keys of one-tap phone login.
namespace ByteDance.Union
{
    /// <summary>
    /// Holds the app id and key given for each of the three carriers (CM, CU, CT).
    /// </summary>
    public class LGOneKeyLoginConfig
    {
        internal string cmAppId;
        internal string cmAppKey;
        internal string cuAppId;
        internal string cuAppKey;
        internal string ctAppId;
        internal string ctAppKey;

        public LGOneKeyLoginConfig setCMSetting(string appID, string appKey)
        {
            cmAppId = appID;
            cmAppKey = appKey;
            return this;
        }

        public LGOneKeyLoginConfig setCUSetting(string appID, string appKey)
        {
            cuAppId = appID;
            cuAppKey = appKey;
            return this;
        }

        public LGOneKeyLoginConfig setCTSetting(string appID, string appKey)
        {
            ctAppId = appID;
            ctAppKey = appKey;
            return this;
        }
    }
}
