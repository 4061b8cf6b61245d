/*
 * Declares one callback delegate per kind of SDK result (ad, login, pay, pay limit, goods,
 * purchase consumption, real name, other) and the enums and structs those callbacks carry.
 * OnADInfo, OnOtherInfo and ShareInfo are structs, so they are copied on assignment. Their
 * dictionary and array fields are references, though, so the copies share that data.
 */
namespace FrameWork.SDKManager {
  public delegate void ADCallBack(OnADInfo info);

  /// <summary>
  /// Load results take values 0 and 1. Show events run from 2 (start) to 7 (close).
  /// </summary>
  public enum ADResult : int {
    Load_Success = 0,
    Load_Failure = 1,
    Show_Start = 2,
    Show_Click = 3,
    Show_Failed = 4,
    Show_Skipped = 5,
    Show_Finished = 6,
    Show_Close = 7,
  }

  public delegate void ConsumePurchaseCallBack(ConsumePurchaseInfo info);

  public delegate void GoodsInfoCallBack(GoodsInfoFromSDK info);

  public enum GoodsType : int {
    NORMAL = 0,
    ONCE_ONLY = 1,
    RIGHTS = 2,
  }

  public delegate void LoginCallBack(OnLoginInfo info);

  public enum LoginErrorEnum : int {
    None = 0,
    GameCenterNotOpen = 1,
    NoInstallApp = 2,
    SDKError = 3,
  }

  /// <summary>
  /// tag is a free string carried alongside the ad type and result.
  /// </summary>
  public struct OnADInfo {
    public ADType aDType;
    public ADResult result;
    public string tag;
  }

  public struct OnOtherInfo {
    public System.Collections.Generic.Dictionary<string, string> data;
  }

  public delegate void OtherCallBack(OnOtherInfo info);

  public delegate void PayCallBack(OnPayInfo info);

  /// <summary>
  /// Reports whether paying is limited, along with an int amount.
  /// </summary>
  public delegate void PayLimitCallBack(bool isLimit, int payAmount);

  public delegate void RealNameCallBack(RealNameData info);

  public delegate void RealNameLogoutCallBack();

  /// <summary>
  /// The six SDK areas are numbered 0 to 5, starting with Log.
  /// </summary>
  public enum SDKType : int {
    Log = 0,
    Login = 1,
    AD = 2,
    Pay = 3,
    RealName = 4,
    Other = 5,
  }

  public struct ShareInfo {
    public string title;
    public string description;
    public byte[] thumbImage;
    public byte[] image;
  }
}
