/// <summary>
/// Defines the task categories (daily 0, main 1) and the numbered kinds of data a task counts, from
/// 1 to 7.
/// </summary>
public enum TaskType //任务类型
{
    Const = 0, //日常
    Main = 1, //主线
}

public enum TaskDataType
{
    OutMarble = 1,
    KillMarble = 2,
    RewardUnit = 3,
    Win = 4,
    KillMarbleByQuality = 5,
    UnlockMarble = 6,
    UpgradeMarble = 7,
}
