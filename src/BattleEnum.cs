/// <summary>
/// Members have implicit values from 0 up, so inserting one shifts the numbers of all that follow.
/// </summary>
public enum Target
{
    Friend,
    Enemy,
    Weight,
    Hit,
    All,
    Self
}

public enum Trigger
{
    //打中第一次发射结束--多目标、多发经典
    //打中第一次发射统计弹珠--多目标 多发 弹珠坠落
    //打中一个弹珠时 一定射程内获得一个永久buff--净化光环 弹珠计数器
    //打中一个弹珠后--瘟疫
    //发起攻击 结束后--沼泽传染 帮扶 集合
    //戳中一个中立单位转换身份--马克龙
    //被击中 结束后 夹击 增幅
    //被击中后--三位一体
    //被击中后--价值 增幅
    //被弹飞，碰撞彼岸--潜渊 火幕
    //被消灭后--飞侠
    //发射前--盔甲
    StopAfterFire,

    //被击中时发动: 碰撞反弹 忘却 中毒 减疾 增幅
    //被击中时统计单位: 弹珠坠落
    HitByEnemy,
    //杀死时，打中敌方后等待进入轨道发动: 增伤 看死对象品质,对应策划配置策划表achievement表-TaskDataType-KillMarbleByQuality
    EliminateBySelf,
    //出手时发动: now
    Fire,
    //战斗开始-结束时一直生效:
    Auto
}
