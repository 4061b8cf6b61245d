/*
 * Defines the login platform codes and the message classes used for account merging, platform
 * binding and announcements. Classes ending in 2Client implement MessageClassInterface, directly
 * or through CodeMessageBase, so the serializer can resolve them by short class name. Each one's
 * DispatchMessage raises a global event typed by the class itself. Classes ending in 2Server are
 * plain data sent to the server, and GameRewardData is carried inside announcements.
 */
using System.Collections.Generic;
using UnityEngine;

//平台类型定义
public enum LoginPlatform
{
    None = 0,
    /// <summary>
    /// 游客登录
    /// </summary>
    GameCustomDriectLogin = 100,
    /// <summary>
    /// QQ登录
    /// </summary>
    QQActivityLogin = 101,
    /// <summary>
    /// QQ小游戏授权
    /// </summary>
    QQGameActivityLogin = 102,
    /// <summary>
    /// 手机号码注册码
    /// </summary>
    CustomPhonePwSDKLogin = 104,

    /// <summary>
    /// Facebook登录
    /// </summary>
    FacebookActivityLogin = 200,

    /// <summary>
    /// 谷歌授权
    /// </summary>
    GoogleActivityLogin = 301,

    /// <summary>
    /// 苹果ID登录
    /// </summary>
    AppleIDActivityLogin = 402,
    /// <summary>
    /// Values are set explicitly and are not in numeric order: 105, 106 and 107 are declared after
    /// 402.
    /// </summary>
    AccountLogin = 105,
    Tourist = 106,
    WeiXin = 107,

}

/// <summary>
/// 提示强制合并账号给客户端
/// </summary>
public class AccountMergeInfo2Client : CodeMessageBase
{
    /// <summary>
    /// 当前账号是否已存在账号
    /// </summary>
    public bool alreadyExistAccount;
    /// <summary>
    /// 合并的账号信息
    /// </summary>
    public User mergeAccount;

    /// <summary>
    /// Renaming any 2Client class changes the name it is looked up by when it is received.
    /// </summary>
    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
/// <summary>
/// 请求合并账号类
/// </summary>
public class AccountMergeInfo2Server
{
   public LoginPlatform loginType;
   public string typeKey;
   public string pw;
   public RuntimePlatform platform;
   public string deviceUniqueIdentifier;
   public SystemLanguage deviceSystemLanguage = SystemLanguage.Unknown;

    /// <summary>
    /// Fills the device identifier, platform and system language from the running device, so the
    /// caller supplies only the login type, key and password.
    /// </summary>
    public static AccountMergeInfo2Server GetMessage(LoginPlatform loginType,string typeKey , string pw ) {
        return new AccountMergeInfo2Server() { 
        loginType = loginType,
        typeKey = typeKey,
        pw =pw,
        deviceUniqueIdentifier=SystemInfoManager.deviceUniqueIdentifier,
        platform = Application.platform,
        deviceSystemLanguage =Application.systemLanguage,
        };
    }

}
/// <summary>
/// 提示已存在该账号
/// </summary>
public class ConfirmMergeExistAccount2Client : CodeMessageBase
{
    /// <summary>
    /// Tells the client which login platform already holds the account.
    /// </summary>
    public LoginPlatform loginType;
    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }

}
/// <summary>
/// 强制合并
/// </summary>
public class ConfirmMergeExistAccount2Server
{
    //使用当前是否强制合并账号
    public bool useCurrentAccount= true;
}
/// <summary>
/// 返回已绑定的平台
/// </summary>
public class RequsetAreadyBindPlatform2Client:MessageClassInterface
{
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<LoginPlatform> areadyBindPlatforms = new List<LoginPlatform>();
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
/// <summary>
/// 获取已绑定的平台
/// </summary>
public class RequsetAreadyBindPlatform2Server
{

}
/// <summary>
/// 公告确认
/// </summary>
public class AnnouncementConfirm2Server
{
    public string id;
    public string useTag;
}

/// <summary>
/// 公告相关
/// </summary>
public class AnnouncementContent2Client : MessageClassInterface
{
    public string id;
    public string titleName;
    public string content;
    public string useTag;
    public List<GameRewardData> rewardDatas=new List<GameRewardData>();
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

/// <summary>
/// 游戏兑换奖励数据类
/// </summary>
public class GameRewardData
{
    public string rewardType;     //兑换的物品类型
    public string key;           //兑换的物品key
    public int number;          //兑换的物品数量
    public string reason;    //兑换理由

}
