/*
 * Declares the enums, key constants and callback interfaces through which game code and an SDK
 * bridge exchange results. Most interfaces pair a success method with a failure method that
 * carries an int code and a message string, so an implementer has to handle both outcomes. Some
 * add progress, preview or album-save events. Every enum member has an explicit int value, so
 * adding a member in the middle does not shift the numbers of the others.
 */
namespace ByteDance.Union {
  /// <summary>
  /// Vertical is 0 and Horizontal is 1.
  /// </summary>
  public enum AdOrientation : int {
    Vertical = 0,
    Horizontal = 1,
  }

  /// <summary>
  /// The four slot kinds run 0 to 3 with no gaps.
  /// </summary>
  public enum AdSlotType : int {
    Banner = 0,
    InteractionAd = 1,
    Splash = 2,
    Feed = 3,
  }

  /// <summary>
  /// Values rise from None (0) through Error (1) to Debug (2).
  /// </summary>
  public enum BUAdSDKLogLevel : int {
    BUAdSDKLogLevelNone = 0,
    BUAdSDKLogLevelError = 1,
    BUAdSDKLogLevelDebug = 2,
  }

  /// <summary>
  /// Single queries and polling report through the same callback type, so one implementer can serve
  /// both. StopPolling takes no argument and ends polling without naming a callback. The polling
  /// interval is given in whole seconds as a long.
  /// </summary>
  public interface ICustomerSystemService {
    void OpenCustomerSystem(IOpenCustomerSystemCallback callback);
    void FindUnReadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback);
    void StartPollingUnreadMessageCount(IFindUnReadMessageCountCallback findUnReadMessageCountCallback);
    void StopPolling();
    void SetPollingUnreadMessageIntervalSecond(long intervalSecond);
  }

  /// <summary>
  /// A count arrives through OnUnreadMessageResult, and an error code and message arrive through
  /// OnFail.
  /// </summary>
  public interface IFindUnReadMessageCountCallback {
    void OnUnreadMessageResult(int unReadMessageCount);
    void OnFail(int code, string msg);
  }

  /// <summary>
  /// Receives one string id as its only input.
  /// </summary>
  public interface IFunctionDispatcher {
    void FunctionDispatch(string itemNameId);
  }

  public interface ILGAdVolumeRewardCallBack {
    void OnReward();
  }

  /// <summary>
  /// Success and failure both carry an LGAIVideoEditorShareResult. The int progress is reported
  /// separately while editing runs.
  /// </summary>
  public interface ILGAIVideoEditorShareCallback {
    void OnFail(LGAIVideoEditorShareResult shareResult);
    void OnSuc(LGAIVideoEditorShareResult shareResult);
    void OnEditingProgress(int progress);
  }

  /// <summary>
  /// Its only method begins with a lowercase letter, so an implementation has to match that exact
  /// case.
  /// </summary>
  public interface ILGAntiAddictionGlobalCallback {
    void onTriggerAntiAddiction(LGAntiAddictionGlobalResult result);
  }

  /// <summary>
  /// Both methods return string-to-string dictionaries.
  /// </summary>
  public interface ILGAppParam {
    System.Collections.Generic.Dictionary<string, string> GetAppSSIDs();
    System.Collections.Generic.Dictionary<string, string> GetExtraParams();
  }

  /// <summary>
  /// On success there are two flags, verified and adult. On failure there is an LGSDKBaseResult
  /// instead of a code and message pair.
  /// </summary>
  public interface ILGDeviceRealNameVerifiedInfoCallback {
    void OnSuc(bool isRealNameVerified, bool isAdult);
    void OnFail(LGSDKBaseResult result);
  }

  /// <summary>
  /// Gives both the chosen position and its string value. OnCancel takes no arguments.
  /// </summary>
  public interface ILGDislikeInteractionCallback {
    void OnSelected(int position, string value);
    void OnCancel();
  }

  /// <summary>
  /// On top of success and failure, OnSaveAlbum receives the list of file paths that were saved.
  /// </summary>
  public interface ILGDouYinShareCallback {
    void OnFail(LGDouYinShareResult shareResult);
    void OnSuc(LGDouYinShareResult shareResult);
    void OnSaveAlbum(System.Collections.Generic.List<string> filePathList);
  }

  public interface ILGDouyinShareVideoPreviewCallback {
    void OnPreviewWillShow();
    void OnPreviewWillClose();
  }

  /// <summary>
  /// Each method gets the LGExpressAd back, so one listener can serve several ads. A successful
  /// render reports float width and height, and a failed render reports a code and message.
  /// </summary>
  public interface ILGExpressAdInteractionListener {
    void OnAdViewRenderSucc(LGExpressAd ad, float width, float height);
    void OnAdViewRenderError(LGExpressAd ad, int code, string message);
    void OnAdShow(LGExpressAd ad);
    void OnAdClicked(LGExpressAd ad);
  }

  /// <summary>
  /// A load ends in exactly one of two methods: an error code and message, or the loaded
  /// LGExpressAd.
  /// </summary>
  public interface ILGExpressAdListener {
    void OnError(int code, string message);
    void OnExpressAdLoad(LGExpressAd ad);
  }

  /// <summary>
  /// The loaded ad arrives as object, so the receiver has to cast it before use.
  /// </summary>
  public interface ILGFullScreenVideoAdCallback {
    void OnError(int code, string message);
    void OnFullScreenVideoAdLoad(object ad);
  }

  public interface ILGHighQualityDouyinShareCallback {
    void OnStartShare();
    void OnError(int code, string msg);
  }

  /// <summary>
  /// The single bool reports whether authorization was granted.
  /// </summary>
  public interface ILGIDFARequireCallback {
    void OnResult(bool hasAuthorized);
  }

  /// <summary>
  /// OnRemoteIdGet reports a changed flag along with old and new values of all three ids.
  /// OnRemoteConfigGet and OnRemoteAbConfigGet pass a changed flag and a config string.
  /// </summary>
  public interface ILGLogDataChangeCallback {
    void OnIdLoaded(string did, string iid, string ssid);
    void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid);
    void OnRemoteConfigGet(bool changed, string config);
    void OnRemoteAbConfigGet(bool changed, string abConfig);
    void OnAbVidsChange(string s, string s1);
  }

  public interface ILGMailAckCallBack {
    void OnSuc();
    void OnFail(int code, string msg);
  }

  /// <summary>
  /// A successful fetch delivers every mail as one JSON string, which the receiver has to parse.
  /// </summary>
  public interface ILGMailFetchCallBack {
    void OnSuc(string mailsJson);
    void OnFail(int code, string msg);
  }

  public interface ILGNativeAdInteractionCallback {
    void OnAdClicked();
    void OnAdShow();
    void OnAdDismiss();
  }

  /// <summary>
  /// A load result carries an AndroidJavaObject, so this signature ties the callback to the Android
  /// player.
  /// </summary>
  public interface ILGNativeBannerAdCallback {
    void OnError(int code, string message);
    void OnNativeAdLoad(UnityEngine.AndroidJavaObject list, LGNativeAd ad);
  }

  /// <summary>
  /// OnPayResult reports an error code and message. The two iOS methods receive their own result
  /// types instead.
  /// </summary>
  public interface ILGPayCallback {
    void OnPayResult(int error_code, string error_msg);
    void iOSBeforePayFail(LightBeforePayInfo info);
    void iOSPayResult(LightResultInfo info);
  }

  public interface ILGPaySupportCallback {
    void OnResponse(int error_code, string error_msg);
    void iOSIsCanPayResult(LightIsCanPayResultInfo info);
  }

  public interface ILGPermissionCheckCallback {
    void PermissionCallback(LGPermissionsCheckType type, bool isPermissionsAll);
    void PermissionAskCancle(bool isCancle);
  }

  /// <summary>
  /// Unlike the other callbacks, this one returns a value, a string array, to its caller.
  /// </summary>
  public interface ILGPrivacyPolicyCallback {
    string[] onUserAgree();
  }

  /// <summary>
  /// Combines the preview outcome, share start, error, success and album-save reports in one
  /// interface.
  /// </summary>
  public interface ILGQuickDouyinShareCallback {
    void OnPreviewReusult(bool result, int code, string msg);
    void OnStartShare();
    void OnError(int code, string msg);
    void OnSuc(LGDouYinShareResult shareResult);
    void OnSaveAlbum(System.Collections.Generic.List<string> filePathList);
  }

  public interface ILGRealNameVerifiedCallback {
    void OnSuc(bool isAdult);
    void OnFail(LGSDKBaseResult result);
  }

  /// <summary>
  /// Inquiry and confirmation both return JSON strings on success and a code and message on
  /// failure.
  /// </summary>
  public interface ILGRedeemCodeConfirmCallback {
    void OnSuc(string jsonStr);
    void OnFail(int code, string msg);
  }

  public interface ILGRedeemCodeInquireCallback {
    void OnSuc(string jsonStr);
    void OnFail(int code, string msg);
  }

  /// <summary>
  /// Granted and denied permissions arrive as two separate string arrays.
  /// </summary>
  public interface ILGRequestPermissionCallback {
    void OnRequestPermissionResult(string[] grantPermissions, string[] denyPermissions);
  }

  public interface ILGRewardVideoAdCallback {
    void OnError(int code, string message);
    void OnRewardVideoAdLoad(object ad);
  }

  /// <summary>
  /// AutoStopRecod receives the same LGScreenRecordResult type as success and failure.
  /// </summary>
  public interface ILGScreenRecordCallback {
    void OnFail(LGScreenRecordResult recordResult);
    void OnSuc(LGScreenRecordResult recordResult);
    void OnEditingProgress(int progress);
    void AutoStopRecod(LGScreenRecordResult recordResult);
  }

  /// <summary>
  /// The iOS success method passes four ids as strings. The other success method passes none.
  /// </summary>
  public interface ILGSdkInitCallback {
    void OnInitSuccess();
    void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID);
  }

  public interface ILGSplashAdInteractionListener {
    void OnAdClicked(int interactionType);
    void OnAdShow(int interactionType);
    void OnAdSkip();
    void OnAdTimeOver();
    void OnAdClose();
  }

  public interface ILGSplashAdListener {
    void OnError(int code, string message);
    void OnSplashAdLoad(LGSplashAd ad);
  }

  /// <summary>
  /// It extends ILGSplashAdListener, so an implementer also has to provide OnError and
  /// OnSplashAdLoad.
  /// </summary>
  public interface ILGStrategySplashAdListener : ILGSplashAdListener {
    void OnTriggerSplashStrategy(int code, string message);
  }

  public interface IOpenCustomerSystemCallback {
    void OnSuc();
    void OnFail(int code, string msg);
  }

  /// <summary>
  /// Zero means success, and every failure reason is a negative number from -1 to -5.
  /// </summary>
  public enum LGADouyinOpenSDKErrorCode : int {
    LGADouyinOpenSDKSuccess = 0,
    LGADouyinOpenSDKErrorCodeCommon = -1,
    LGADouyinOpenSDKErrorCodeUserCanceled = -2,
    LGADouyinOpenSDKErrorCodeSendFailed = -3,
    LGADouyinOpenSDKErrorCodeAuthDenied = -4,
    LGADouyinOpenSDKErrorCodeUnsupported = -5,
  }

  public enum LGADouyinOpenSDKShareMediaType : int {
    LGADouyinOpenSDKShareMediaTypeImage = 0,
    LGADouyinOpenSDKShareMediaTypeVideo = 1,
  }

  /// <summary>
  /// Values run from 2 to 5, with -1 for unknown. Neither 0 nor 1 is defined.
  /// </summary>
  public enum LGAdInteractionType : int {
    BROWSER = 2,
    LANDING_PAGE = 3,
    DOWNLOAD = 4,
    DIAL = 5,
    UNKNOWN = -1,
  }

  public enum LGAntiAddictionLimitType : int {
    LGAntiAddictionLimitTypeNone = 0,
    LGAntiAddictionLimitTypeTimeUsed = 1,
    LGAntiAddictionLimitTypeInLimitDuration = 2,
    LGAntiAddictionLimitTypeGuestRecreate = 3,
    LGAntiAddictionLimitTypeGuestExperenceTimeUsed = 4,
    LGAntiAddictionLimitTypePreReminder = 5,
  }

  public enum LGApiLoginType : int {
    Login = 1,
    AccountBind = 2,
    SwitchAccount = 3,
  }

  /// <summary>
  /// 0 is the custom scene, and 1 to 11 are named home and game scenes.
  /// </summary>
  public enum LGBURitSceneType : int {
    BURitSceneType_custom = 0,
    BURitSceneType_home_open_bonus = 1,
    BURitSceneType_home_svip_bonus = 2,
    BURitSceneType_home_get_props = 3,
    BURitSceneType_home_try_props = 4,
    BURitSceneType_home_get_bonus = 5,
    BURitSceneType_home_gift_bonus = 6,
    BURitSceneType_game_start_bonus = 7,
    BURitSceneType_game_reduce_waiting = 8,
    BURitSceneType_game_more_opportunities = 9,
    BURitSceneType_game_finish_rewards = 10,
    BURitSceneType_game_gift_bonus = 11,
  }

  /// <summary>
  /// Numbering starts at 1, so a default-initialised field (0) matches no named login type.
  /// </summary>
  public enum LGLoginType : int {
    LOGIN_TYPE_VISITOR = 1,
    LOGIN_TYPE_TT = 2,
    LOGIN_TYPE_DY = 3,
    LOGIN_TYPE_PHONE = 4,
    LOGIN_TYPE_APPLE = 5,
  }

  public enum LGPermissionsCheckType : int {
    LGPermissionsCheckTypePhotoLibrary = 0,
  }

  /// <summary>
  /// Only the two success results are positive. AlreadyVerified is -1, so a check on the sign alone
  /// groups it with the failures.
  /// </summary>
  public enum LGRNVerifiedResult : int {
    LGRNVerifiedResultSuccForAdult = 1,
    LGRNVerifiedResultSuccForMinorAdult = 2,
    LGRNVerifiedResultAlreadyVerified = -1,
    LGRNVerifiedResultFailCommon = -2,
    LGRNVerifiedResultFailNet = -3,
    LGRNVerifiedResultFailInvalidCardID = -4,
    LGRNVerifiedResultFailInvalidLoginToken = -5,
    LGRNVerifiedResultFailNotMatch = -6,
    LGRNVerifiedResultFailNotLogion = -7,
    LGRNVerifiedResultFailForGuest = -8,
    LGRNVerifiedResultFailUserCancle = -9,
  }

  public enum LGScreenRecordOperate : int {
    START = 0,
    PAUSE = 1,
    RESUME = 2,
    STOP = 3,
  }

  /// <summary>
  /// Unlike the other two keys, KeyMailState ends with an underscore.
  /// </summary>
  public static class PlayerPreferenceConstant {
    public const string KeyLanguage = "language_key";
    public const string KeyOpenId = "key_open_id";
    public const string KeyMailState = "key_mail_state_";
  }

  /// <summary>
  /// Chinese is 1 and English is 2. No member has the value 0.
  /// </summary>
  public enum LanguageType : int {
    Chinese = 1,
    English = 2,
  }

  /// <summary>
  /// The three outcomes are numbered 1 to 3.
  /// </summary>
  public enum SensitiveWordsEnum : int {
    PASS = 1,
    REJIECT = 2,
    UNKNOW = 3,
  }
}
