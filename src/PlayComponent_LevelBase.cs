/// <summary>
/// Loads the region level config row for the given id once, at construction, and exposes it
/// read-only.
/// </summary>
public class PlayComponent_LevelBase : PlayComponent_Base
{
    public PlayComponent_LevelBase(int levelId)
    {
        regionLevelData = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(levelId);
    }

    public CFG_RegionLevels regionLevelData
    {
        get;
        private set;
    }
}
