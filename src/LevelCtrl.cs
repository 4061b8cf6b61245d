/*
 * Handles level events by writing them to LevelModel, then tells RedPointCtrl when a zone is
 * added.
 */
using FakeServer;

public class LevelCtrl : SingletonInstance<LevelCtrl>
{
    public void PassLevel(int zoneId, int levelId)
    {
        LevelModel.GetInstance().AddPassLevel(zoneId, levelId);
    }

    public void AddLevelZone(PlayerData_LevelZone data)
    {
        LevelModel.GetInstance().AddLevelZone(data);
        // This runs after the model update, so the zone record is already in levelZones when the
        // red point is notified.
        RedPointCtrl.GetInstance().UnolockNewChapter(data.zoneId);
    }
}
