/// <summary>
/// Unknow is 0, so an unset way reads as the external recharge path.
/// </summary>
public enum UseGameResourceWay
{
    Unknow, //外部途径：充值
    UnlockMarble, //打开付费弹珠
    UpgradeMarble, //升级弹珠
    UseMarbleToLevel, //弹珠消除闯关
    UnlockGlove, //打开手套
    PlayFruitGame, //水果机游玩
    Cheat, //作弊途径
}
