/*
 * Holds the player's guide record, taken from the shared player data when the singleton is
 * created. UpdateData copies only oneTimeGuide into that record. CurrLevelGuideId is kept
 * separately and set from outside.
 */
using FakeServer;
using ClienPlayerData;

public class GuideModel : SingletonInstance<GuideModel>
{
    public override void OnInstance()
    {
        base.OnInstance();
        Guide = PlayerDataModel.GetInstance().PlayerData.guide;
    }

    public PlayerData_Guide Guide { get; private set; }

    public int CurrLevelGuideId { get; private set; }
    public void SetCurrLevelGuidId(int id)
    {
        CurrLevelGuideId = id;
    }

    public void UpdateData(PlayerData_Guide data)
    {
        // Only oneTimeGuide is copied, so the other fields of the held record keep their values
        // and the record stays the same object.
        Guide.oneTimeGuide = data.oneTimeGuide;
    }
}
