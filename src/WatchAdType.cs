/// <summary>
/// Values run 0 to 20 without gaps and are set explicitly. Add new reasons at 21 onward so existing
/// numbers keep their meaning.
/// </summary>
public enum WatchAdType
{
    None = 0,
    ContinueLevel = 1,//失败继续
    ReplayRewardLevel = 2,//每日30次重玩刷资源关
    LittleGameContinue = 3,//小游戏继续
    LittleGameOpen = 4,//开小游戏
    RefreshFruitGamePlay = 5,//免费转动一次
    PlayFruitGame = 6,//播放水果游戏
    DoubleReward = 7,//双倍金币
    GetGiftGirlReward = 8,//额外金币的女孩奖励
    OpenHawkerGift = 9,//打开货郎礼包 
    SettleMultiReward = 10,//结算倍率礼包
    SettleBigReward = 11,//结算超级大礼包
    EnergyNotEnough = 12,//能量不足补充能量
    MultiConstTaskReward = 13,
    MultiMainTaskReward = 14,
    BackRound = 15,//后门->回弹珠
    LittleGame_NextLevel =16,//小游戏下一关
    RewardLevel_Enter =17,//入口看广告入口
    ExtraLevel_Enter =18,//入口看广告入口
    Energy_AdRecovery=19,//入口看广告 回复 20点能量
    Marble_AdUpgrade=20, //入口升级
}

/// <summary>
/// Back-round ad parameter. AdCtrl reads the ad's first int parameter as a GamePlayType, so the
/// circle window's BackRound is (int)GamePlayType.Circle (the wall window sends 6, Wall).
/// </summary>
public enum WatchAdPara
{
    BackRound = 4
}

/// <summary>
/// Next-level ad parameter of the jump result page. AdCtrl reads the ad's first int parameter as a
/// GamePlayType, so it is (int)GamePlayType.Jump.
/// </summary>
public enum PageType
{
    进入下一关 = 2
}
