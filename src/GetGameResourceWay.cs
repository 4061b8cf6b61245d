/// <summary>
/// How the player gained coins, energy or marbles (the gain-side twin of UseGameResourceWay); the
/// name goes to analytics.
/// </summary>
public enum GetGameResourceWay
{
    Cheat,
    EnergyRecovery,
    GiftGirl,
    Hawker_FruitGame,
    Hawker_Gift,
    LittleGameReward,
    LittleGameDoubleReward,
    NormalLevelSettleReward,
    PrepareGameWatchAd,
    StoryEvent,
    Task
}
