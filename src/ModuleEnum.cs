/// <summary>
/// Lockable module; the value is the CFG_LockModule id. None and Max are bounds, not modules.
/// </summary>
public enum LockModule
{
    None = 0,
    View_Marble = 1,
    View_LittleGame = 2,
    View_Match = 3,
    View_FruitGame = 4,
    View_Gift = 5,
    View_GiftGirl = 6,
    Module_MarbleUnlock = 7,
    Module_MarbleUpgrade = 8,
    LittleGame_Jump = 9,
    LittleGame_Circle = 10,
    LittleGame_Wall = 11,
    Max = 12
}

namespace GlobalDefine
{
    /// <summary>
    /// Module whose first entry is reported; saved in PlayerData_PlayerMonitor.firstEnterGameModules.
    /// </summary>
    public enum GameModule
    {
        View_Bag,
        View_FruitGame,
        View_Gift,
        View_GiftGirl,
        View_Help,
        View_LittleGameList,
        View_Setting,
        View_Task
    }
}
