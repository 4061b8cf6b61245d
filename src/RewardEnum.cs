/// <summary>
/// Kind of a single reward; saved in PlayerData_SingleReward.type.
/// </summary>
public enum RewardItemType
{
    Coin,
    Energy,
    Marble,
    Prop
}

/// <summary>
/// Where a double-reward ad came from; both client and server use this enum.
/// </summary>
public enum DoubleRewardType
{
    None,
    LittleGame,
    Hawker,
    LittleGame_Win,
    LittleGame_Lose,
    LittleGameCircleNum,
    MainGameLevelNum,
    LittleGame_Level,
    LittleGame_Wall,
    WorldGame
}

/// <summary>
/// Which settlement reward a PVE level pays.
/// </summary>
public enum LevelSettleRewardType
{
    Normal,
    MultiReward,
    BigReward
}

/// <summary>
/// Kind of a bag prop; saved in PlayerData_Bag_GameProp.type.
/// </summary>
public enum GamePropType
{
    None
}
