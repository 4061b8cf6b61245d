/// <summary>
/// Ids of the server-to-client messages in S2CAnswerGame.cs. Each value equals the id in the
/// client's [MessageHandler] attribute (ClientMsgHandler.cs), because replies are routed by it.
/// Ids 20001-20013 are written as literals in FakeServer/S2CMessage.cs.
/// </summary>
public enum eMsgS2C
{
    AnsSetUseGlove = 20014,
    AnsGameOverPVE = 20015,
    AnsReliveLevel = 20016,
    AnsGetPVESettleReward = 20017,
    AnsGameOverJump = 20018,
    AnsGameOverCircle = 20019,
    AnsGameOverWall = 20020,
    AnsContinueLittleGame = 20021,
    PushContinueLevel = 20022,
    PushReplayRewardLevel = 20023,
    PushPassLevel = 20024,
    PushAddZone = 20025,
    PushGetDoubleReward = 20026,
    AnsReadStoryOver = 20027,
    AnsDoStoryEvent = 20028,
    UpdatePlayerMonitor = 20029,
    PushHawkerDayRefresh = 20030,
    PushFruitGameAutoRefresh = 20031,
    AnsFruitGameAdRefresh = 20032,
    AnsPlayFruitGame = 20033,
    PushHawkerGiftAddGift = 20034,
    AnsOpenHawkerGift = 20035,
    PushGiftGirlBeginWork = 20036,
    AnsGiftGirlGetGift = 20037,
    PushGiftGitlEndWork = 20038,
    PushGiftGirlRefreshGift = 20039,
    UpdateOneNotice = 20040,
    UpdateGuide = 20041,
    PushGetMarbles = 20042,
    PushUseMarbles = 20043,
    UpdateSettleBigRewardPoint = 20044,
    AnsGetConstTaskReward = 20045,
    AnsGetMainTaskReward = 20046,
    UpdateTask = 20047,
    UpdateExtraLevel = 20048,
    UpdateRewardLevel = 20049,
    UpdateEnergyRecovery = 20050,
    UpdateRank = 20051
}
