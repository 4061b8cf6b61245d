namespace FakeServer
{
    /// <summary>
    /// Ids of the client-to-server messages. Each value equals the msgId that the message's
    /// constructor writes (C2SMessage.cs), because ServerMsgHandler dispatches on that id.
    /// </summary>
    public enum MessageIds : ushort
    {
        C2SLogin = 10001,
        C2SUnlockMarble = 10002,
        C2SUpgradeMarble = 10003,
        C2SFindGlove = 10004,
        C2SUnlockGlove = 10005,
        C2SSetUseGlove = 10006,
        C2SWatchAd = 10007,
        C2SOpenLittleGame = 10008,
        C2SStartPVE = 10009,
        C2SPVELevelError = 10010,
        C2SGameOverPVE = 10011,
        C2SReliveLevel = 10012,
        C2SGetPVESettleReward = 10013,
        C2SStartJump = 10014,
        C2SGameOverJump = 10015,
        C2SStartCircle = 10016,
        C2SGameOverCircle = 10017,
        C2SStartWall = 10018,
        C2SGameOverWall = 10019,
        C2SReadStoryOver = 10020,
        C2SDoStoryEvent = 10021,
        C2SCompleteGuide = 10022,
        C2SPlayFruitGame = 10023,
        C2SOneNoticeZoneUnlock = 10024,
        C2SOneNoticeNewGlove = 10025,
        C2SOneNoticeNewMarbleQuality = 10026,
        C2SGetConstTaskReward = 10027,
        C2SGetMainTaskReward = 10028
    }
}
