/*
 * Defines the replies and pushes that flow back to the client, each a plain data class derived
 * from S2CMessgeBase. Controllers such as S_GamePlayCtrl, S_AdCtrl and S_LittleGameCtrl create
 * them, fill their public fields and pass them to a matching ServerMsgHandler SendMsg_ method. The
 * message classes hold no logic of their own; each constructor's only job is to stamp msgId with
 * its eMsgS2C value.
 */
using System.Collections.Generic;
using System;

public class S2CAnsSetUseGlove : S2CMessgeBase
{
    public int gloveId;
    public S2CAnsSetUseGlove()
    {
        // The receiver tells message kinds apart by msgId alone, so any new message class needs
        // this same assignment with its own eMsgS2C member.
        this.msgId = (int)eMsgS2C.AnsSetUseGlove;
    }
}

/// <summary>
/// WantGameOverPVE copies isWin, overType and isExtra from the client's request and sends the reply
/// only after level progress has been updated.
/// </summary>
public class S2CAnsGameOverPVE : S2CMessgeBase
{
    public bool isWin;
    public GameOverType overType;
    public bool isExtra;
    public S2CAnsGameOverPVE()
    {
        this.msgId = (int)eMsgS2C.AnsGameOverPVE;
    }
}

public class S2CAnsReliveLevel : S2CMessgeBase
{
    /// <summary>
    /// ReliveLevel replaces this list with the caller's list, so the initial empty list is not the
    /// one that gets sent.
    /// </summary>
    public List<int> marbles = new List<int>();
    public S2CAnsReliveLevel()
    {
        msgId = (int)eMsgS2C.AnsReliveLevel;
    }
}

public class S2CAnsGetPVESettleReward : S2CMessgeBase
{
    public LevelSettleRewardType type;
    public int multi;
    public GameSettle_GetResource getResource;
    public S2CAnsGetPVESettleReward()
    {
        this.msgId = (int)eMsgS2C.AnsGetPVESettleReward;
    }
}


/// <summary>
/// GameOverJump fills every field from the client's request and sends the reply only after rewards
/// and unlock state have changed.
/// </summary>
public class S2CAnsGameOverJump : S2CMessgeBase
{
    public GamePlayType playType;
    public bool isWin;
    public int zoneId;
    public int levelId;
    public bool isQuite;
    public S2CAnsGameOverJump()
    {
        this.msgId = (int)eMsgS2C.AnsGameOverJump;
    }
}

/// <summary>
/// Filled the same way as the jump reply, by GameOverCircle.
/// </summary>
public class S2CAnsGameOverCircle : S2CMessgeBase
{
    public GamePlayType playType;
    public bool isWin;
    public int zoneId;
    public int levelId;
    public bool isQuite;
    public S2CAnsGameOverCircle()
    {
        this.msgId = (int)eMsgS2C.AnsGameOverCircle;
    }
}

public class S2CAnsGameOverWall : S2CMessgeBase
{
    public GamePlayType playType;
    public bool isWin;
    public int zoneId;
    public int levelId;
    /// <summary>
    /// Copied from the client's score. On a standalone Wall win, the same score is also stored
    /// through SetPara.
    /// </summary>
    public int point;
    public bool isQuite;
    public S2CAnsGameOverWall()
    {
        this.msgId = (int)eMsgS2C.AnsGameOverWall;
    }
}

/// <summary>
/// result is true when the mode allows a replay, and also for any play type other than Jump, Circle
/// or Wall.
/// </summary>
public class S2CAnsContinueLittleGame : S2CMessgeBase
{
    public GamePlayType playType;
    public bool result;
    public int zoneId;
    public int levelId;
    public S2CAnsContinueLittleGame()
    {
        msgId = (int)eMsgS2C.AnsContinueLittleGame;
    }
}

/// <summary>
/// Has no payload. PVELevelContinue sends it after a ContinueLevel ad, and the message kind alone
/// is the signal.
/// </summary>
public class S2CPushContinueLevel : S2CMessgeBase
{
    public S2CPushContinueLevel()
    {
        msgId = (int)eMsgS2C.PushContinueLevel;
    }
}

/// <summary>
/// Has no payload. ReplayRewardLevel sends it after the matching ad.
/// </summary>
public class S2CPushReplayRewardLevel : S2CMessgeBase
{
    public S2CPushReplayRewardLevel()
    {
        msgId = (int)eMsgS2C.PushReplayRewardLevel;
    }
}


public class S2CPushPassLevel : S2CMessgeBase
{
    public int zoneId;
    public int levelId;
    public S2CPushPassLevel()
    {
        msgId = (int)eMsgS2C.PushPassLevel;
    }
}

public class S2CPushAddZone : S2CMessgeBase
{
    public PlayerData_LevelZone zoneData;
    public S2CPushAddZone()
    {
        msgId = (int)eMsgS2C.PushAddZone;
    }
}

/// <summary>
/// GetLittleGameDoubleReward adds exactly one element to intArrayPara: the reward id it has just
/// granted.
/// </summary>
public class S2CPushGetDoubleReward : S2CMessgeBase
{
    public DoubleRewardType from;
    /// <summary>
    /// List fields start as empty lists so that senders can Add to them without allocating a new
    /// one first.
    /// </summary>
    public List<int> intArrayPara = new List<int>();
    public S2CPushGetDoubleReward()
    {
        msgId = (int)eMsgS2C.PushGetDoubleReward;
    }
}

public class S2CAnsReadStoryOver : S2CMessgeBase
{
    //业务逻辑可能需要下这个剧情下面的剧情
    public int beginStoryId;
    public S2CAnsReadStoryOver()
    {
        msgId = (int)eMsgS2C.AnsReadStoryOver;
    }
}

public class S2CAnsDoStoryEvent : S2CMessgeBase
{
    public int storyId;
    public S2CAnsDoStoryEvent()
    {
        msgId = (int)eMsgS2C.AnsDoStoryEvent;
    }
}
//same name will over
public class S2CUpdatePlayerMonitor : S2CMessgeBase
{
    public PlayerData_PlayerMonitor data;
    public S2CUpdatePlayerMonitor()
    {
        msgId = (int)eMsgS2C.UpdatePlayerMonitor;
    }
}

//夜晚要更新
public class S2CPushHawkerDayRefresh : S2CMessgeBase 
{
    public S2CPushHawkerDayRefresh()
    {
        msgId = (int)eMsgS2C.PushHawkerDayRefresh;
    }
}

public class S2CPushFruitGameAutoRefresh : S2CMessgeBase
{
    /// <summary>
    /// Same shape as the ad refresh reply below; only msgId tells the automatic push apart from the
    /// ad-driven reply.
    /// </summary>
    public List<int> marbleLib = new List<int>();
    public S2CPushFruitGameAutoRefresh()
    {
        msgId = (int)eMsgS2C.PushFruitGameAutoRefresh;
    }
}


public class S2CAnsFruitGameAdRefresh : S2CMessgeBase
{
    public List<int> marbleLib = new List<int>();
    public S2CAnsFruitGameAdRefresh()
    {
        this.msgId = (int)eMsgS2C.AnsFruitGameAdRefresh;
    }
}


public class S2CAnsPlayFruitGame : S2CMessgeBase
{
    public int getIndex;
    public S2CAnsPlayFruitGame()
    {
        msgId = (int)eMsgS2C.AnsPlayFruitGame;
    }
}

public class S2CPushHawkerGiftAddGift : S2CMessgeBase
{
    public int addCount;
    /// <summary>
    /// Needs the System using directive at the top of the file.
    /// </summary>
    public DateTime refreshTime;
    public S2CPushHawkerGiftAddGift()
    {
        msgId = (int)eMsgS2C.PushHawkerGiftAddGift;
    }
}

public class S2CAnsOpenHawkerGift : S2CMessgeBase
{
    public List<int> rewards = new List<int>();
    public S2CAnsOpenHawkerGift()
    {
        msgId = (int)eMsgS2C.AnsOpenHawkerGift;
    }
}

//same name will over
public class S2CUpdateOneNotice : S2CMessgeBase
{
    public PlayerData_OneNotice data;
    public S2CUpdateOneNotice()
    {
        msgId = (int)eMsgS2C.UpdateOneNotice;
    }
}

//same name will over
public class S2CUpdateGuide : S2CMessgeBase
{
    public FakeServer.PlayerData_Guide data;

    public S2CUpdateGuide()
    {
        msgId = (int)eMsgS2C.UpdateGuide;
    }
}

public class S2CPushGiftGirlBeginWork : S2CMessgeBase
{
    public List<int> gift = new List<int>();
    public S2CPushGiftGirlBeginWork()
    {
        msgId = (int)eMsgS2C.PushGiftGirlBeginWork;
    }
}

public class S2CAnsGiftGirlGetGift : S2CMessgeBase
{
    public S2CAnsGiftGirlGetGift()
    {
        msgId = (int)eMsgS2C.AnsGiftGirlGetGift;
    }
}

public class S2CPushGiftGitlEndWork : S2CMessgeBase
{
    public S2CPushGiftGitlEndWork()
    {
        msgId = (int)eMsgS2C.PushGiftGitlEndWork;
    }
}

public class S2CPushGiftGirlRefreshGift : S2CMessgeBase
{
    public List<int> gift = new List<int>();
    public S2CPushGiftGirlRefreshGift()
    {
        msgId = (int)eMsgS2C.PushGiftGirlRefreshGift;
    }
}

public class S2CPushGetMarbles : S2CMessgeBase
{
    public List<int> marbles = new List<int>();
    public S2CPushGetMarbles()
    {
        msgId = (int)eMsgS2C.PushGetMarbles;
    }
}

public class S2CPushUseMarbles : S2CMessgeBase
{
    public int marbleId;
    public int count;
    public S2CPushUseMarbles()
    {
        msgId = (int)eMsgS2C.PushUseMarbles;
    }
}

public class S2CUpdateSettleBigRewardPoint : S2CMessgeBase
{
    public int point;
    public S2CUpdateSettleBigRewardPoint()
    {
        msgId = (int)eMsgS2C.UpdateSettleBigRewardPoint;
    }
}

/// <summary>
/// The constant-task and main-task reward replies have the same fields and differ only in msgId.
/// </summary>
public class S2CAnsGetConstTaskReward : S2CMessgeBase
{
    public int rewardId;
    public int multi;

    public S2CAnsGetConstTaskReward()
    {
        msgId = (int)eMsgS2C.AnsGetConstTaskReward;
    }
}
public class S2CAnsGetMainTaskReward : S2CMessgeBase
{
    public int rewardId;
    public int multi;
    public S2CAnsGetMainTaskReward()
    {
        msgId = (int)eMsgS2C.AnsGetMainTaskReward;
    }
}

/// <summary>
/// The Update messages carry a whole data object for their module rather than a change to it.
/// </summary>
public class S2CUpdateTask : S2CMessgeBase
{
    public PlayerData_Task data;
    public S2CUpdateTask()
    {
        msgId = (int)eMsgS2C.UpdateTask;
    }
}

public class S2CUpdateExtraLevel : S2CMessgeBase
{
    public PlayerData_ExtraLevel data;
    public S2CUpdateExtraLevel()
    {
        msgId = (int)eMsgS2C.UpdateExtraLevel;
    }
}

public class S2CUpdateRewardLevel : S2CMessgeBase
{
    public PlayerData_RewardLevel data;
    public S2CUpdateRewardLevel()
    {
        msgId = (int)eMsgS2C.UpdateRewardLevel;
    }
}

public class S2CUpdateEnergyRecovery : S2CMessgeBase
{
    public PlayerData_EnergyRecovery data;
    public S2CUpdateEnergyRecovery()
    {
        msgId = (int)eMsgS2C.UpdateEnergyRecovery;
    }
}

public class S2CUpdateRank : S2CMessgeBase
{
    public PlayerData_Rank data;
    public S2CUpdateRank()
    {
        msgId = (int)eMsgS2C.UpdateRank;
    }
}
