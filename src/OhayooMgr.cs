/*
 * Wraps a mobile game SDK for the app: InitSDK initialises it and registers global callbacks for
 * login, push, privacy, real-name and anti-addiction, and the class also drives one mediation
 * reward video ad at a time. Ad state lives in three fields: mediationRewardVideoAd (non-null
 * means an ad is ready to show), isLoadingAd and isGetReward. LoadRewardAd starts a load and
 * ShowRewardAd plays a ready ad. When the ad closes, the ad reference is dropped and
 * AdCtrl.WatchAdResult receives whether a reward was verified. When AppCenter.fakeAd is set,
 * InitSDK, AddToUpdateCheck and CheckAndLoad all return early.
 */
using ByteDance.Union;
using System.Collections.Generic;
using UnityEngine;

public class OhayooMgr : SingletonInstance<OhayooMgr>
{
    private string rewardAdId_android = "YOUR_REWARD_AD_ID_ANDROID";
    private string fullScreenAdId_android = "YOUR_FULLSCREEN_AD_ID_ANDROID";
    private string rewardAdId_ios = "YOUR_REWARD_AD_ID_IOS";

    /// <summary>
    /// Returns the Android reward ad id on every platform; OneThinkMgr.LogAd reports it.
    /// </summary>
    public string GetAdId { get { return rewardAdId_android; } }

    public void LoadRewardAd()
    {
        LocalLog("want LoadRewardAd");
        // Because the counter is reset here, CheckAndLoad waits another 10 seconds of frame time
        // before asking again, even when this call is turned away because a load is already
        // running.
        checkTime = 0;
        LoadMediationRewardVideoAd(1, rewardAdId_android, rewardAdId_ios);
    }

    public void ShowRewardAd()
    {
        LocalLog("want ShowRewardAd");
        // While a load is pending, nothing is shown and nothing is queued; the caller has to ask
        // again.
        if (isLoadingAd)
        {
            LocalLog("正在加载广告");
            return;
        }
        if (mediationRewardVideoAd == null)
        {
            LocalLog("请先加载广告");
            // Starts a load but does not show the ad afterwards; a later ShowRewardAd call is
            // needed once the ad arrives.
            LoadRewardAd();
            return;
        }
        LocalLog("begin ShowRewardAd");
        // Cleared before each show so that a verification from an earlier ad cannot be reported
        // for this one.
        isGetReward = false;
        mediationRewardVideoAd.showRewardVideoAd();
    }

    void OnRewardAdClose()
    {
        // Runs after ReleaseAdObject in onRewardedAdClosed, so by the time AdCtrl hears the result
        // no ad is held and the next load can start.
        SingletonInstance<AdCtrl>.GetInstance().WatchAdResult(isGetReward);
    }

    /// <summary>
    /// An ad counts as loaded only between its load or cached callback and the next
    /// ReleaseAdObject.
    /// </summary>
    public bool IsRewardAdLoaded { get { return mediationRewardVideoAd != null; } }



    private bool isGetReward;
    /// <summary>
    /// Seconds of frame time that CheckAndLoad accumulates while no ad is held.
    /// </summary>
    private float checkTime;
    public void AddToUpdateCheck()
    {
        if (SingletonInstance<AppCenter>.GetInstance().fakeAd)
        {
            return;
        }
        // Each call adds another subscription, so calling this twice makes CheckAndLoad run twice
        // per application update.
        ApplicationManager.s_OnApplicationUpdate += CheckAndLoad;
    }
    void CheckAndLoad()
    {
        if (SingletonInstance<AppCenter>.GetInstance().fakeAd)
        {
            return;
        }
        if (!IsRewardAdLoaded)
        {
            // Example: at 60 frames per second, checkTime passes 10 after about 600 frames without
            // an ad; LoadRewardAd then resets it to 0, so a failing load is retried roughly every
            // 10 seconds.
            if (checkTime >= 10)
            {
                LoadRewardAd();
                return;
            }
            checkTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Set when a load request is sent, and cleared by the error, load and cached callbacks.
    /// </summary>
    private bool isLoadingAd;

    /// <summary>
    /// Set to true by SdkInitCallback.OnInitSuccess.
    /// </summary>
    public bool isLogInit;

    #region var
    #endregion
    #region method


    public void InitSDK()
    {
        if (SingletonInstance<AppCenter>.GetInstance().fakeAd)
        {
            return;
        }
        InitLightGame();
        ApmAgent.Init();
    }

    /// <summary>
    /// Builds the SDK configuration with the channel from AppCenter.ChannelID and SDK logging off,
    /// initialises the SDK, then registers the anti-addiction, real-name, privacy, init, push and
    /// account handlers.
    /// </summary>
    private void InitLightGame()
    {
        Debug.Log("Init Light Game SDK");

        var appId = "YOUR_LIGHTGAME_APP_ID"; //提供的AppID
        string channel = SingletonInstance<AppCenter>.GetInstance().ChannelID; //在这注入渠道信息，如果有则填写自己的渠道，如果没有就赋值为""

        bool isDebug = false;  //是否开启日志
        LightGameConfig config = new LightGameConfig.Builder()
                    .AppID(appId)    //设置AppID 必填
                    .AppName("Marble")    //App名称 必填
                    .AppCompanyName("Example Studio")    //公司名
                    .AppPrivacyTime(new PrivacyTime(2019, 1, 1), new PrivacyTime(2022, 1, 1)) //应用上线更新时间和隐私政策更新时间
                    .AppCompanyRegisterAddress("示例市示例区")
                    .Channel(channel)    //设置当前渠道
                    .Debug(isDebug)     //设置是否开启SDK日志
                    .LoginMode(LightGameConfig.LoginMode.NO_USE_LOGIN)    //设置是否直接配合登录SDK进行登录, 如不使用登录组件, 则不需要设置
                          //集成本机一键登录组件时需要额外进行相关资料申请
                          //一键登录组件相关说明：https://developer.toutiao.com/dev/doc/smallgame/LightGame/access/3-information/access-LightGame_gameone
                          //一键登录组件接入文档：https://developer.toutiao.com/dev/doc/smallgame/LightGame/access/2-develop/LightGame_1kdl
                    .OneKeyLogin(new LGOneKeyLoginConfig()
                               .setCMSetting(
                                        appID: "YOUR_CM_APP_ID",
                                        appKey: "YOUR_CM_APP_KEY")
                               .setCUSetting(
                                       appID: "YOUR_CU_APP_ID",
                                       appKey: "YOUR_CU_APP_KEY")
                               .setCTSetting(
                                        appID: "YOUR_CT_APP_ID",
                                        appKey: "YOUR_CT_APP_KEY"))
                    .EnableFloatBall(false)  //是否启用浮球(青少年模式相关)
                    .ShowDefaultLogo(false)   //是否显示浮球默认图标
                    .RequestNickSystem(false) //使用请求宿主的昵称信息功能需要开启 如需请联系对应的平台接口人 需在SdkInitCallback.OnInitSuccess之后调用LGNickSystem.requestNickInfo()请求昵称信息 功能说明:https://developer.toutiao.com/dev/doc/smallgame/LightGame/function/the_getting_started_guide_to_e_cppyright_e_naming
                    .Build();

        LightGameSDK.Init(config);  //LightGame插件接入，初始化SDK

        //抗沉迷相关：(如需开发环境测试, 开启LightGame.LightGameSdkHelper.LightGameSDK.isAntiAddictionTestMode为true, 且在相关功能接口前添加)
        //调用两个接口即可完成抗沉迷的支持 1.SDK集成 2.游戏背景音乐开关（SDK提供默认实现：ILGAntiAddictionGlobalCallback：TTDalyPlayerCallback） （ 3. 服务器校验 ：非强制能力，感兴趣可以调用）
        LightGameSdkHelper.LightGameSDK.SetAntiAddictionGlobalCallback(new LGAntiAddiGlobalCallback());

        // "实名认证-全局回调设置-此接口全局监听"
        LightGameSdkHelper.LightGameSDK.SetGlobalRealNameAuthCallback(
          /*isRealNameValid -- 玩家是否真实存在 
            isAdult -- 是否成年
          */
          (isRealNameValid, isAdult) =>
          {
              LocalLog("RealNameAuthResult -- isRealNameValid = " + isRealNameValid + "--isAdult = " + isAdult);
              //玩家是否真实存在 是否成年
          },
          (code, message) =>
          {
              LocalLog("RealNameAuthResult -- onFail code : " + code + "--message = " + message);
              // code错误码 message 错误信息
              //验证失败：网络异常导致验证失败、录入实名信息异常
          });

        LightGameSdkHelper.LightGameSDK.SetPrivacyPolicyCallback(new LGPrivacyPolicyCallback());
        LightGameSdkHelper.LightGameSDK.AddSdkInitCallback(new SdkInitCallback());

        // Turns off the default red badge strategy and clears the badge count to 0.
        LightGameSdkHelper.LightGameSDK.GetPushService().Android_EnableRedBadgeWithDefaultStrategy(false);
        LightGameSdkHelper.LightGameSDK.GetPushService().SetRedBadgeNumber(0);

        //Push相关
        AbsPushService.Android_Notification_Click_Callback += NotificationClickCallback;
        AbsPushService.Android_Push_Message_Arrive_Callback += PushMessageArriveCallback;
        // Called after both push delegates are attached, so the handlers are in place when the
        // Android side is told that setup is done.
        LightGameSdkHelper.LightGameSDK.GetPushService().InitAndroidCallbackFinish();
        LocalLog("push permission enable : " + LightGameSdkHelper.LightGameSDK.GetPushService().Android_NotificationPermissionEnable());

        //账号相关 广告相关
        LightGameSdkHelper.LightGameSDK.GetAccountService().InitListener();
        // Plain assignment replaces any earlier static login handlers instead of adding to them.
        LGAbsAccountService.Login_Success_Callback = LoginSuccessCallback;
        LGAbsAccountService.Login_Fail_Callback = LoginFailCallback;
    }

    private void LoginSuccessCallback(LGUser user, LGApiLoginType apiLoginType)
    {    //openId就是用户id
        // Stores the SDK's OpenID before polling the customer system red number, then logs the
        // user fields.
        LiteDataUtil.SetOpenId(user.OpenID);
        LoginFunctionScript.pollingCustomerSystemRedNumberSample();
        LocalLog("demo_login onSuc:" +
                user.NickName + "," +
                user.OpenID + "," +
                user.Avatar + "," +
                user.Mobile + "," +
                user.LoginType + "," +
                user.IsLogin + "," +
                user.isRealNameVerified + "," +
                user.isAdult+ ",apiLoginType = "+ apiLoginType);
    }

    private void LoginFailCallback(LGSDKBaseResult baseResult, LGApiLoginType apiLoginType)
    {
        LocalLog("demo_login OnFail:{" + baseResult.Errno + "} | errorMsg:{" + baseResult.ErrMsg + "-- apiLoginType = " + apiLoginType + "}");
    }

    private void NotificationClickCallback(NotifyClickCallbackEntity entity)
    {
        LocalLog("LG_Push-onNotificationClick : from = " + entity.from + "--title = " + entity.title +
             "--text = " + entity.text + "--imgUrl = " + entity.imgUrl + "--uri = " + entity.openUrl +
             " --msgId = " + entity.msgId);

        // After logging, a notification click brings up the Android launch activity.
        LightGameSdkHelper.LightGameSDK.GetPushService().Android_StartLaunchActivity();
    }

    private void PushMessageArriveCallback(PushArriveCallbackEntity entity)
    {
        LocalLog("LG_Push-PushMessageArriveCallback : from = " + entity.from + "--title = " + entity.title +
           "--text = " + entity.text + "--imgUrl = " + entity.imgUrl + "--openUrl = " + entity.openUrl +
           "--msgId = " + entity.msgId);
    }

    private void getAntiAddictionInfo(string resultStr)
    {
        Debug.LogFormat("AntiAddictionInfo result string = {0}", resultStr);
    }

    //获取实名情况
    private void getRealNameVerifiedInfo(string resultStr)
    {
        Debug.LogFormat("RealNameVerified result string = {0}", resultStr);
    }

    private void getPushInfo(string resultStr)
    {
        Debug.LogFormat("Push result string = {0}", resultStr);
    }


    /// <summary>
    /// Refuses to start while a load is pending or an ad is already held, so at most one reward ad
    /// exists at a time. The three static SDK callbacks are reassigned with = on every load, which
    /// replaces the previous lambdas instead of stacking them.
    /// </summary>
    private void LoadMediationRewardVideoAd(int orientation, string androidAdID, string iosAdId, bool isExpressAd = false)
    {
        if (isLoadingAd)
        {
            LocalLog("广告正在加载");
            return;
        }
        if (mediationRewardVideoAd != null)
        {
            LocalLog("广告已经加载");
            return;
        }
        LocalLog("begin LoadRewardAd");
        AbsMediationAdService.Mediation_RewardVideoAd_OnError = (code, message) =>
         {
             // An error only clears the loading flag; the ad stays null, so CheckAndLoad or the
             // next ShowRewardAd triggers a new load.
             isLoadingAd = false;
             LocalLog("OnRewardVideoAdError-- code : " + code + "--message : " + message);
         };
        AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdLoad = (AbsMediationRewardVideoAd rewardVideoAd) =>
         {
             isLoadingAd = false;
             LocalLog("OnRewardVideoAdLoad");
             this.mediationRewardVideoAd = rewardVideoAd;
             RegisterRewardVideoAdInteractionListener();
         };
        // The cached callback does the same work as the load callback; if both fire, the later one
        // stores its ad object and registers the listeners again.
        AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdCached = (AbsMediationRewardVideoAd rewardVideoAd) =>
         {
             isLoadingAd = false;
             LocalLog("OnRewardVideoAdCached");
             this.mediationRewardVideoAd = rewardVideoAd;
             RegisterRewardVideoAdInteractionListener();
         };

        LGMediationRewardVideoAdDTO dto = new LGMediationRewardVideoAdDTO();
        dto.android_AdId = androidAdID;
        dto.ios_AdId = iosAdId;
        // LoadRewardAd always passes 1 here, and isExpressAd defaults to false.
        dto.videoPlayOrientation = orientation;
        dto.isExpressAd = isExpressAd;
        // The reward is tied to AppCenter.AccountID; the reward name and amount are fixed to
        // defaultReward and 0.
        dto.userID = SingletonInstance<AppCenter>.GetInstance().AccountID;
        dto.rewardName = "defaultReward";
        dto.rewardAmount = 0;
        dto.mediaExtra = "none";

        LightGameSdkHelper.LightGameSDK.GetMediationAdService().LoadRewardVideoAd(dto);
        // Set after the request is issued; while it stays true, both LoadMediationRewardVideoAd
        // and ShowRewardAd return early.
        isLoadingAd = true;
    }

    /// <summary>
    /// The static interaction handlers are reassigned for every loaded ad, pointing them at this
    /// singleton's methods.
    /// </summary>
    private void RegisterRewardVideoAdInteractionListener()
    {
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdShow_Interaction = onRewardedAdShow;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdClosed_Interaction = onRewardedAdClosed;
        AbsMediationRewardVideoAd.MediationRewardAd_OnVideoError_Interaction = onVideoError;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardVerify_Interaction = onRewardVerify;
        AbsMediationRewardVideoAd.Android_MediationRewardAd_onSkippedVideo_Interaction = Android_onSkippedVideo;
        AbsMediationRewardVideoAd.MediationRewardAd_OnRewardClick_Interaction = Android_onRewardClick;
        AbsMediationRewardVideoAd.Android_MediationRewardAd_OnVideoComplete_Interaction = Android_onVideoComplete;
    }

    private void onRewardedAdShow()
    {
        LocalLog("onRewardedAdShow");
    }

    private void Android_onRewardClick()
    {
        LocalLog("onRewardClick");
    }

    /// <summary>
    /// Close is the only path that reports to AdCtrl; skip, completion and error only drop the ad
    /// reference, and verify also records isGetReward.
    /// </summary>
    private void onRewardedAdClosed()
    {
        LocalLog("onRewardedAdClosed");
        ReleaseAdObject();
        OnRewardAdClose();
    }

    private void Android_onVideoComplete()
    {
        LocalLog("onVideoComplete");
        ReleaseAdObject();
    }

    private void onVideoError()
    {
        LocalLog("onVideoError");
        ReleaseAdObject();
    }

    private void onRewardVerify(bool rewardVerify, float rewardAmount, string rewardName)
    {
        LocalLog("onFullVideoAdShow : rewardVerify = " + rewardVerify + "--rewardAmount = " + rewardAmount + "--rewardName = " + rewardName);
        // This value is what OnRewardAdClose later passes to AdCtrl.
        isGetReward = rewardVerify;
        ReleaseAdObject();
    }

    private void Android_onSkippedVideo()
    {
        LocalLog("onSkippedVideo");
        ReleaseAdObject();
    }

    /// <summary>
    /// Dropping the reference marks the ad as used: IsRewardAdLoaded turns false and a new load is
    /// allowed.
    /// </summary>
    public void ReleaseAdObject()
    {
        mediationRewardVideoAd = null;
    }

    AbsMediationRewardVideoAd mediationRewardVideoAd;

    /// <summary>
    /// Forwards both the loaded ids and the new remote ids to OnDidReady, which only logs them.
    /// </summary>
    class LGChangeCallback : ILGLogDataChangeCallback
    {
        public void OnDidReady(string did, string iid, string ssid)
        {
            Debug.Log("did获取成功：did=" + did + ",iid=" + iid + ",ssid=" + ssid);
        }

        public void OnIdLoaded(string did, string iid, string ssid)
        {
            this.OnDidReady(did, iid, ssid);
        }

        public void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid)
        {
            this.OnDidReady(newDid, newIid, newSsid);
        }

        public void OnRemoteConfigGet(bool changed, string config)
        {
            Debug.Log("OnRemoteConfigGet：changed=" + changed + ",config:" + config);
        }

        public void OnRemoteAbConfigGet(bool changed, string abConfig)
        {
            Debug.Log("OnRemoteAbConfigGet：changed=" + changed + ",abConfig=" + abConfig);
        }

        public void OnAbVidsChange(string s, string s1)
        {
            Debug.Log("OnAbVidsChange：s=" + s + ",s1:" + s1);
        }
    }

    class SdkInitCallback : ILGSdkInitCallback
    {
        /// <summary>
        /// Records on the singleton that init succeeded, and sets the SDK log user id to
        /// AppCenter.AccountID.
        /// </summary>
        public void OnInitSuccess()
        {
            Debug.Log("LightGameSdk init success");
            SingletonInstance<OhayooMgr>.GetInstance().isLogInit = true;

            LGLogManager.SetUserUniqueID(SingletonInstance<AppCenter>.GetInstance().AccountID);
        }

        public void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID)
        {
            Debug.Log("iOS LightGameSdk init success");
            Debug.Log("deviceID : " + deviceID + " installID : " + installID + " ssID : " + ssID + " userUniqueID : " + userUniqueID);

            // The iOS path sets the same user id but does not set isLogInit.
            LGLogManager.SetUserUniqueID(SingletonInstance<AppCenter>.GetInstance().AccountID);
        }
    }


    class LGPrivacyPolicyCallback : ILGPrivacyPolicyCallback
    {
        public string[] onUserAgree()
        {
            UnityDispatcher.PostTask(() =>
            {
            });
            Debug.Log("onUserAgree");
            //这里返回需要授权的权限项，隐私授权弹窗只授权这里返回的权限，其他的权限都会禁用
            return new string[] {
                "android.permission.READ_PHONE_STATE",
                "android.permission.WRITE_EXTERNAL_STORAGE",
                "android.permission.READ_EXTERNAL_STORAGE",
                "android.permission.ACCESS_COARSE_LOCATION",
                "android.permission.ACCESS_FINE_LOCATION"
            };

        }
    }

    class LGAntiAddiGlobalCallback : ILGAntiAddictionGlobalCallback

    {
        public void onTriggerAntiAddiction(LGAntiAddictionGlobalResult result)
        {
            LocalLog("TriggerAntiAddiction 是否关闭应用：" + result.ExitApp + "-- errno : " + result.Errno + "-- errorMsg : " + result.ErrMsg);
            //调用触发拦截的回调 游戏需要根据回调进行对游玩行为的拦截 （游戏背景音乐的开关也在游戏侧来控制）
            if (LGAntiAddictionGlobalResult.CODE_ANTI_PRE_REMINDER == result.Errno)
            {
                LocalLog("TriggerAntiAddiction 前置提醒：游戏时常还剩" + result.CanPlayTime + "min");
            }
        }

    }
    #endregion

    #region event

    #endregion
    #region private

    #endregion

    /// <summary>
    /// Static so the nested callback classes can call it; every line gets the OhayooSDK__ prefix.
    /// </summary>
    public static void LocalLog(object obj)
    {
        CustomDebug.Log("OhayooSDK__" + obj);
    }

    public void LogEventV3(string eventId, Dictionary<string, string> eventContent)
    {
    }
}
