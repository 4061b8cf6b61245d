/// <summary>
/// Stage of a play session; None before the level starts. PlayComponent_LevelStage keys its
/// enter/leave actions by it.
/// </summary>
public enum GamePlayStage
{
    None,
    PrePlay,
    SelfCtrl,
    OtherCtrl,
    WaitResult,
    GameOver
}

/// <summary>
/// How a level ended; sent in C2SGameOverPVE and echoed in S2CAnsGameOverPVE.
/// </summary>
public enum GameOverType
{
    Normal,
    SelfQuit,
    AllMarbleCountZero
}

/// <summary>
/// Kind of unit placed in a level (GameUnitInfo.unitType).
/// </summary>
public enum GameUnitType
{
    PlayerMarble,
    BadMarble,
    Obstacle,
    MapPart,
    Map = MapPart, // the jump course finds its map parts (MapPartInfo) under this name
    Prop = 5,
    Decorate,
    RewardUnit,
    AIArea
}

/// <summary>
/// State of a marble in a round. Normal is 0, the state of a new marble.
/// </summary>
public enum MarbleState
{
    Normal,
    Active,
    Prepared,
    Done,
    Out,
    Die
}

/// <summary>
/// What the NPC reacts to; PVEPlayCtrl picks the CFG_NPC dialogue list by it (dialogue_11 ..
/// dialogue_42).
/// </summary>
public enum ChatBehaviorType
{
    SlefTurn_OutMarble,
    SlefTurn_KillMarble,
    SlefTurn_BeOutMarble,
    SlefTurn_BeKilledMarble,
    OtherTurn_OutMarble,
    OtherTurn_KillMarble,
    OtherTurn_BeOutMarble,
    OtherTurn_BeKilledMarble
}

/// <summary>
/// Goal of a main-line level, cast from CFG_MainLine.levelGoalType. 0 is a level without a goal
/// (GamePlayCenter tests levelGoalType == 0).
/// </summary>
public enum NormalLevelGoalType
{
    None = 0,
    Out = 1
}

/// <summary>
/// Compared with the int CFG_MainLine.levelGoalType, so an int constant: the goal type that
/// needs no enemy count, the same number as NormalLevelGoalType.None.
/// </summary>
public static class LevelFailType
{
    public const int Lose = 0;
}

/// <summary>
/// Goal of a jump level, cast from CFG_LittleGameJump.target1.
/// </summary>
public enum JumpLevelGoalType
{
    Point = 0,
    HitMarbleCount = 1,
    JumpCount = 2
}

/// <summary>
/// Kind of reward unit, cast from CFG_RewardUnit.rewardType. MarbleMul and MarbleKill are 3 and 4:
/// CirclePlayCtrl and WallPlayCtrl skip exactly those two numbers where GamePlayCtrlBase skips
/// MarbleKill and MarbleMul.
/// </summary>
public enum LevelRewardUnitType
{
    FixedCoin = 0,
    CoinAdd = 1,
    Energy = 2,
    MarbleMul = 3,
    MarbleKill = 4
}

/// <summary>
/// Force a map part puts on a marble, cast from CFG_MapPart.addForceType. Self (pull toward the
/// part) is 1, the type PropCtrl marks as a hole's side.
/// </summary>
public enum MapForceType
{
    Direction = 0,
    Self = 1,
    Out = 2
}

/// <summary>
/// What suppressed a marble's speed.
/// </summary>
public enum MarbleSuppressFrom
{
    Marble,
    Obstacle
}

/// <summary>
/// How an obstacle leaves when destroyed, cast from CFG_Obstacle.outEffect; any other number
/// (0 included) destroys it at once.
/// </summary>
public enum ObstacleOutEffect
{
    Fly = 1
}

/// <summary>
/// Obstacle config ids the code names; the value is the CFG_Obstacle id.
/// </summary>
public enum ObstacleId
{
    Obstacle_351020 = 351020
}

/// <summary>
/// Prop effect kinds, compared with CFG_PropEffect.effectType; the numbers are those of the
/// PropEffectBase handlers (Effect_1 nothing, Effect_2 enter the hole, Effect_3 speed up).
/// </summary>
public enum PropEffectType
{
    BuildingBlock = 1,
    BuildingHole = 2,
    BuildingBounce = 3
}

namespace GlobalDefine
{
    /// <summary>
    /// Play mode. PVE is 0 (CheckLevelNotice turns a notice range start of 0 into 1); the mini
    /// games are 2, 4 and 6 (mini-game guide id = value * 10000, so 2xxxx, 4xxxx and 6xxxx; the
    /// wall window sends 6 as the back-round play type). Training is the main-line play, PVE: its
    /// two uses read the main-line row's NPC hand and start the guide levels' round guides. Region
    /// is the play window's name for it too (the marble list selects, guide 1010104 asks for it).
    /// Cast from CFG_RegionLevels.mode and ad parameters, and saved as an int.
    /// </summary>
    public enum GamePlayType
    {
        PVE = 0,
        Jump = 2,
        Circle = 4,
        Wall = 6,
        CircleLevel = 7,
        JumpLevel = 8,
        WallLevel = 9,
        FakeCircle = 10,
        FakeWall = 11,
        LevelEditor = 12,
        Preview = 13,
        Region = 0,
        RegionLevel = 15,
        Training = 0
    }
}
