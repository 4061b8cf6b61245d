// Stand-in for ByteDance.Union.LightGameConfig and its Builder (ByteDance LightGame SDK): the settings the SDK starts with.
namespace ByteDance.Union
{
    public class LightGameConfig
    {
        public enum LoginMode
        {
            NO_USE_LOGIN = 1,
        }

        /// <summary>
        /// In this stub the settings are only stored: LightGameSDK.Init reads just appId, appName
        /// and channel, and only to log them, while the real SDK starts its services with this
        /// configuration.
        /// </summary>
        internal string appId;
        internal string appName;
        internal string companyName;
        internal string companyRegisterAddress;
        internal PrivacyTime onlineTime;
        internal PrivacyTime privacyUpdateTime;
        internal string channel;
        internal bool isDebug;
        internal LoginMode loginMode;
        internal LGOneKeyLoginConfig oneKeyLogin;
        internal bool enableFloatBall;
        internal bool showDefaultLogo;
        internal bool requestNickSystem;

        public class Builder
        {
            private readonly LightGameConfig config = new LightGameConfig();

            public Builder AppID(string appId)
            {
                config.appId = appId;
                return this;
            }

            public Builder AppName(string appName)
            {
                config.appName = appName;
                return this;
            }

            public Builder AppCompanyName(string name)
            {
                config.companyName = name;
                return this;
            }

            public Builder AppPrivacyTime(PrivacyTime onlineTime, PrivacyTime privacyUpdateTime)
            {
                config.onlineTime = onlineTime;
                config.privacyUpdateTime = privacyUpdateTime;
                return this;
            }

            public Builder AppCompanyRegisterAddress(string address)
            {
                config.companyRegisterAddress = address;
                return this;
            }

            public Builder Channel(string channel)
            {
                config.channel = channel;
                return this;
            }

            public Builder Debug(bool isDebug)
            {
                config.isDebug = isDebug;
                return this;
            }

            public Builder LoginMode(LightGameConfig.LoginMode mode)
            {
                config.loginMode = mode;
                return this;
            }

            public Builder OneKeyLogin(LGOneKeyLoginConfig config)
            {
                this.config.oneKeyLogin = config;
                return this;
            }

            public Builder EnableFloatBall(bool enable)
            {
                config.enableFloatBall = enable;
                return this;
            }

            public Builder ShowDefaultLogo(bool show)
            {
                config.showDefaultLogo = show;
                return this;
            }

            public Builder RequestNickSystem(bool request)
            {
                config.requestNickSystem = request;
                return this;
            }

            public LightGameConfig Build()
            {
                return config;
            }
        }
    }
}
