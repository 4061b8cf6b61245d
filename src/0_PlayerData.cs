/*
 * Defines the player save records: each class derived from GameArchiveDataBase holds one area of
 * player state, and plain nested classes hold its rows or sub-records. Most record classes have a
 * static CopyData that builds a new instance and copies every field. Child records are copied
 * through their own CopyData, and int, string or enum lists are copied with AddRange into new
 * lists, so a copy never shares a list or child object with its source. S_StoryModel loads, caches
 * and saves the story record itself. S_GamePlayModel keeps the zone and level of the game being
 * started.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using SuperConfig;
using System;

/// <summary>
/// 1=>背包
/// </summary>
public class PlayerData_Bag : GameArchiveDataBase
{
    /// <summary>
    /// Entries are reference objects, so PlayerData_Bag.CopyData copies each one through the
    /// element's CopyData instead of copying the list as a whole.
    /// </summary>
    public List<PlayerData_Bag_GameProp> props = new List<PlayerData_Bag_GameProp>();
    public List<PlayerData_Bag_Marble> marbles = new List<PlayerData_Bag_Marble>();

    /// <summary>
    /// Builds a deep copy: a new bag whose two lists get new entry objects in the same order as the
    /// source. A null argument throws when props is read.
    /// </summary>
    public static PlayerData_Bag CopyData(PlayerData_Bag data)
    {
        var newData = new PlayerData_Bag();
        // Copying each element separately means that changing a count in the copy leaves the
        // source bag's entries unchanged.
        for (int i = 0; i < data.props.Count; i++)
        {
            newData.props.Add(PlayerData_Bag_GameProp.CopyData(data.props[i]));
        }
        for (int i = 0; i < data.marbles.Count; i++)
        {
            newData.marbles.Add(PlayerData_Bag_Marble.CopyData(data.marbles[i]));
        }
        return newData;
    }
}

/// <summary>
/// 2=>道具
/// </summary>
public class PlayerData_Bag_GameProp
{
    public GamePropType type;
    public int count;
    /// <summary>
    /// Both fields are values, so the returned object is fully independent of its source.
    /// </summary>
    public static PlayerData_Bag_GameProp CopyData(PlayerData_Bag_GameProp data)
    {
        var newData = new PlayerData_Bag_GameProp();
        newData.type = data.type;
        newData.count = data.count;
        return newData;
    }
}
/// <summary>
///3=> 弹珠
/// </summary>
public class PlayerData_Bag_Marble
{
    public int marbleId;
    public int count;
    /// <summary>
    /// Same pattern as the prop copy: marbleId and count are values, so a plain assignment is
    /// enough.
    /// </summary>
    public static PlayerData_Bag_Marble CopyData(PlayerData_Bag_Marble data)
    {
        var newData = new PlayerData_Bag_Marble();
        newData.marbleId = data.marbleId;
        newData.count = data.count;
        return newData;
    }
}

/// <summary>
/// 4=>图鉴 弹珠部分
/// </summary>
public class PlayerData_Books_MarbleDetail
{
    public int marbleId;
    public int level;
    /// <summary>
    /// Copies the id and level pair as values; the result shares nothing with its source.
    /// </summary>
    public static PlayerData_Books_MarbleDetail CopyData(PlayerData_Books_MarbleDetail data)
    {
        var newData = new PlayerData_Books_MarbleDetail();
        newData.marbleId = data.marbleId;
        newData.level = data.level;
        return newData;
    }
}

/// <summary>
/// 4=> 图鉴 手套部分
/// </summary>
public class PlayerData_Books_Glove
{
    /// <summary>
    /// Both lists hold plain ints, so AddRange in CopyData is a complete copy; duplicates and order
    /// carry over unchanged.
    /// </summary>
    public List<int> findGloves = new List<int>();
    public List<int> unlockGloves = new List<int>();

    public static PlayerData_Books_Glove CopyData(PlayerData_Books_Glove data)
    {
        var newData = new PlayerData_Books_Glove();
        newData.findGloves.AddRange(data.findGloves);
        newData.unlockGloves.AddRange(data.unlockGloves);
        return newData;
    }
}
/// <summary>
/// 5=>货币
/// </summary>
public class PlayerData_Currency : GameArchiveDataBase
{
    public int coin;
    public int energy;
    /// <summary>
    /// Copies coin and energy as values; the copy can be changed without touching the live record.
    /// </summary>
    public static PlayerData_Currency CopyData(PlayerData_Currency data)
    {
        var newData = new PlayerData_Currency();
        newData.coin = data.coin;
        newData.energy = data.energy;
        return newData;
    }
}

/// <summary>
/// 6=>体力回复
/// </summary>
public class PlayerData_EnergyRecovery : GameArchiveDataBase
{
    /// <summary>
    /// DateTime is a value type, so assigning it in CopyData copies the time rather than sharing
    /// it.
    /// </summary>
    public DateTime markTime;
    public static PlayerData_EnergyRecovery CopyData(PlayerData_EnergyRecovery data)
    {
        var newData = new PlayerData_EnergyRecovery();
        newData.markTime = data.markTime;
        return newData;
    }
}

/// <summary>
/// 7=>额外关卡
/// </summary>
public class PlayerData_ExtraLevel : GameArchiveDataBase
{
    public DateTime checkTime;
    public List<PlayerData_ExtraLevel_Zone> zoneData = new List<PlayerData_ExtraLevel_Zone>();

    /// <summary>
    /// Copies checkTime and then copies every zone through the zone's CopyData, keeping their
    /// order.
    /// </summary>
    public static PlayerData_ExtraLevel CopyData(PlayerData_ExtraLevel data)
    {
        var newData = new PlayerData_ExtraLevel();
        newData.checkTime = data.checkTime;
        for (int i = 0; i < data.zoneData.Count; i++)
        {
            newData.zoneData.Add(PlayerData_ExtraLevel_Zone.CopyData(data.zoneData[i]));
        }
        return newData;
    }
}

/// <summary>
/// CopyData copies the four lists separately but keeps each one's order, so any pairing by index
/// between a level list and its Pos list is the same in the copy.
/// </summary>
public class PlayerData_ExtraLevel_Zone
{
    public int zoneId;
    public List<int> extraLevels = new List<int>();
    public List<int> extraLevelsPos = new List<int>();
    public List<int> extraRewardLevels = new List<int>();
    public List<int> extraRewardLevelsPos = new List<int>();
    /// <summary>
    /// Copied as is; CopyData does not check it against the list sizes.
    /// </summary>
    public int passCount;
    public static PlayerData_ExtraLevel_Zone CopyData(PlayerData_ExtraLevel_Zone data)
    {
        PlayerData_ExtraLevel_Zone newData = new PlayerData_ExtraLevel_Zone();
        newData.zoneId = data.zoneId;
        newData.extraLevels.AddRange(data.extraLevels);
        newData.extraLevelsPos.AddRange(data.extraLevelsPos);
        newData.extraRewardLevels.AddRange(data.extraRewardLevels);
        newData.extraRewardLevelsPos.AddRange(data.extraRewardLevelsPos);
        newData.passCount = data.passCount;
        return newData;
    }
}

/// <summary>
/// 5=>关卡
/// </summary>
public class S_GamePlayModel : SingletonInstance<S_GamePlayModel>
{
    /// <summary>
    /// Only calls the base; ZoneId and LevelId stay 0 until Init is called.
    /// </summary>
    public override void OnInstance()
    {
        base.OnInstance();
    }
    public int ZoneId { get; private set; }
    public int LevelId { get; private set; }

    /// <summary>
    /// Overwrites both values with no check. S_PrepareGameCtrl.StartPVESuccess calls it before
    /// answering a start request, so the stored pair is the level being started.
    /// </summary>
    public void Init(int zoneId, int levelId)
    {
        ZoneId = zoneId;
        LevelId = levelId;
    }

}
public class PlayerData_Level : GameArchiveDataBase
{
    public int bigRewardPoint;
    public List<PlayerData_LevelZone> levelZones = new List<PlayerData_LevelZone>();

    /// <summary>
    /// Deep copy: bigRewardPoint is copied as a value, and each zone gets a new object through
    /// PlayerData_LevelZone.CopyData.
    /// </summary>
    public static PlayerData_Level CopyData(PlayerData_Level data)
    {
        var newData = new PlayerData_Level();
        newData.bigRewardPoint = data.bigRewardPoint;
        for (int i = 0; i < data.levelZones.Count; i++)
        {
            newData.levelZones.Add(PlayerData_LevelZone.CopyData(data.levelZones[i]));
        }
        return newData;
    }
}

public class PlayerData_LevelZone
{
    public int zoneId;
    /// <summary>
    /// Passed level ids for this zone; CopyData copies them into a new list with duplicates and
    /// order kept.
    /// </summary>
    public List<int> passLevel = new List<int>();

    public static PlayerData_LevelZone CopyData(PlayerData_LevelZone data)
    {
        var newData = new PlayerData_LevelZone();
        newData.zoneId = data.zoneId;
        newData.passLevel.AddRange(data.passLevel);
        return newData;
    }
}
public class PlayerData_LittleGame : GameArchiveDataBase
{
    public DateTime checkTime;
    public List<PlayerData_LittleGameDetail> detail = new List<PlayerData_LittleGameDetail>();

    /// <summary>
    /// Copies checkTime and then each detail row through its own CopyData, in the same order.
    /// </summary>
    public static PlayerData_LittleGame CopyData(PlayerData_LittleGame data)
    {
        var newData = new PlayerData_LittleGame();
        newData.checkTime = data.checkTime;
        for (int i = 0; i < data.detail.Count; i++)
        {
            newData.detail.Add(PlayerData_LittleGameDetail.CopyData(data.detail[i]));
        }
        return newData;
    }
}

public class PlayerData_LittleGameDetail
{
    public GamePlayType type;
    public int maxPassLevelIndex;
    public bool open;
    public int replayTimes;
    public int freeTimes;
    public int adTimes;
    public int passLevelIndex;
    public int para01;
    /// <summary>
    /// Assigns all eight fields one by one; a field added to this class must also be added here, or
    /// copies will leave it at its default.
    /// </summary>
    public static PlayerData_LittleGameDetail CopyData(PlayerData_LittleGameDetail data)
    {
        var newData = new PlayerData_LittleGameDetail();
        newData.type = data.type;
        newData.open = data.open;
        newData.replayTimes = data.replayTimes;
        newData.maxPassLevelIndex = data.maxPassLevelIndex;
        newData.freeTimes = data.freeTimes;
        newData.adTimes = data.adTimes;
        newData.passLevelIndex = data.passLevelIndex;
        newData.para01 = data.para01;
        return newData;
    }
}


/// <summary>
/// 15=>小姐姐
/// </summary>
public class PlayerData_GiftGirl : GameArchiveDataBase
{
    public int currId;
    public DateTime markTime;
    public bool isWork;
    public bool isGet;
    /// <summary>
    /// Copied with AddRange in CopyData, so the copy's gift list can grow or shrink without
    /// affecting the source.
    /// </summary>
    public List<int> gift = new List<int>();
    public static PlayerData_GiftGirl CopyData(PlayerData_GiftGirl data)
    {
        var newData = new PlayerData_GiftGirl();
        newData.currId = data.currId;
        newData.markTime = data.markTime;
        newData.isWork = data.isWork;
        newData.isGet = data.isGet;
        newData.gift.AddRange(data.gift);
        return newData;
    }
}

/// <summary>
/// 14=> npc 小贩
/// </summary>
public class PlayerData_NPCHawker : GameArchiveDataBase
{
    /// <summary>
    /// Starts at DateTime.MinValue, so a new record's check time is earlier than any real time.
    /// </summary>
    public DateTime lastCheckTime = DateTime.MinValue;
    /// <summary>
    /// Both children are created here, so a new record already has objects for CopyData to pass on;
    /// the child CopyData methods read fields without a null check.
    /// </summary>
    public PlayerData_NPCHawker_FruitGame fruitGame = new PlayerData_NPCHawker_FruitGame();
    public PlayerData_NPCHawker_Gift gift = new PlayerData_NPCHawker_Gift();
    /// <summary>
    /// Copies the time as a value and both children through their own CopyData, so no child object
    /// is shared.
    /// </summary>
    public static PlayerData_NPCHawker CopyData(PlayerData_NPCHawker data)
    {
        var newData = new PlayerData_NPCHawker();
        newData.lastCheckTime = data.lastCheckTime;
        newData.fruitGame = PlayerData_NPCHawker_FruitGame.CopyData(data.fruitGame);
        newData.gift = PlayerData_NPCHawker_Gift.CopyData(data.gift);
        return newData;
    }

}

public class PlayerData_NPCHawker_FruitGame
{
    public List<int> marbleLib = new List<int>();
    public DateTime refreshMarkTime;
    public List<int> getIndex = new List<int>();
    public int adToRefreshTimes;

    /// <summary>
    /// Copies both int lists into new lists and the two value fields by assignment.
    /// </summary>
    public static PlayerData_NPCHawker_FruitGame CopyData(PlayerData_NPCHawker_FruitGame data)
    {
        var newData = new PlayerData_NPCHawker_FruitGame();
        newData.marbleLib.AddRange(data.marbleLib);
        newData.refreshMarkTime = data.refreshMarkTime;
        newData.getIndex.AddRange(data.getIndex);
        newData.adToRefreshTimes = data.adToRefreshTimes;
        return newData;
    }
}


public class PlayerData_NPCHawker_Gift
{
    public DateTime beginRefreshTime;
    public int giftCount;

    public static PlayerData_NPCHawker_Gift CopyData(PlayerData_NPCHawker_Gift data)
    {
        var newData = new PlayerData_NPCHawker_Gift();
        newData.beginRefreshTime = data.beginRefreshTime;
        newData.giftCount = data.giftCount;
        return newData;
    }
}

/// <summary>
/// 9 => log only one 通知
/// </summary>
public class PlayerData_OneNotice : GameArchiveDataBase
{
    public List<int> unlockZoneNoticeId = new List<int>();
    public List<int> newGloveNoticeId = new List<int>();
    /// <summary>
    /// A new record starts at 1, not 0; CopyData carries the current value across unchanged.
    /// </summary>
    public int newMarbleQualityNotice = 1;

    public static PlayerData_OneNotice CopyData(PlayerData_OneNotice data)
    {
        var result = new PlayerData_OneNotice();
        result.unlockZoneNoticeId.AddRange(data.unlockZoneNoticeId);
        result.newGloveNoticeId.AddRange(data.newGloveNoticeId);
        result.newMarbleQualityNotice = data.newMarbleQualityNotice;
        return result;
    }
}

public class PlayerData_PlayerMonitor : GameArchiveDataBase
{
    public DateTime accountCreateTime;

    public List<GameModule> firstEnterGameModules = new List<GameModule>();

    public List<int> firstBeginLevels = new List<int>();
    public List<int> firstEndLevels = new List<int>();
    public List<int> firstGuideId = new List<int>();
    public PlayerData_PlayerMonitor_Daily dailyData = new PlayerData_PlayerMonitor_Daily();
    public int watchAdCount;
    public int winMarbleCount;
    public int loseMarbleCount;
    public int totalGameTime;

    /// <summary>
    /// Copies the counters and accountCreateTime as values, the four lists with AddRange, and
    /// dailyData through its own CopyData, so no list or child object is shared.
    /// </summary>
    public static PlayerData_PlayerMonitor CopyData(PlayerData_PlayerMonitor data)
    {
        var newData = new PlayerData_PlayerMonitor();
        newData.accountCreateTime = data.accountCreateTime;
        newData.watchAdCount = data.watchAdCount;
        newData.winMarbleCount = data.winMarbleCount;
        newData.loseMarbleCount = data.loseMarbleCount;
        newData.totalGameTime = data.totalGameTime;
        newData.firstEnterGameModules.AddRange(data.firstEnterGameModules);
        newData.firstBeginLevels.AddRange(data.firstBeginLevels);
        newData.firstEndLevels.AddRange(data.firstEndLevels);
        newData.firstGuideId.AddRange(data.firstGuideId);
        newData.dailyData = PlayerData_PlayerMonitor_Daily.CopyData(data.dailyData);
        return newData;
    }
}
public class PlayerData_PlayerMonitor_Daily
{
    public DateTime checkTime;
    /// <summary>
    /// Strings cannot be changed, so copying the references with AddRange in CopyData is enough for
    /// an independent list.
    /// </summary>
    public List<string> levelLose = new List<string>();
    public int startAppTimes;

    public static PlayerData_PlayerMonitor_Daily CopyData(PlayerData_PlayerMonitor_Daily data)
    {
        var newData = new PlayerData_PlayerMonitor_Daily();
        newData.checkTime = data.checkTime;
        newData.levelLose.AddRange(data.levelLose);
        newData.startAppTimes = data.startAppTimes;
        return newData;
    }
}

/// <summary>
/// 10 => 排行榜
/// </summary>
public class PlayerData_Rank : GameArchiveDataBase
{
    public List<PlayerData_Rank_Detail> details = new List<PlayerData_Rank_Detail>();
    /// <summary>
    /// Copies every detail row through PlayerData_Rank_Detail.CopyData, in the same order.
    /// </summary>
    public static PlayerData_Rank CopyData(PlayerData_Rank origin)
    {
        var newData = new PlayerData_Rank();
        for (int i = 0; i < origin.details.Count; i++)
        {
            newData.details.Add(PlayerData_Rank_Detail.CopyData(origin.details[i]));
        }
        return newData;
    }
}

public class PlayerData_Rank_Detail
{
    public GamePlayType playType;
    public List<string> otherPlayer = new List<string>();
    public int myRank;
    public int myPoint;

    public static PlayerData_Rank_Detail CopyData(PlayerData_Rank_Detail origin)
    {
        var newData = new PlayerData_Rank_Detail();
        newData.playType = origin.playType;
        newData.otherPlayer.AddRange(origin.otherPlayer);
        newData.myRank = origin.myRank;
        newData.myPoint = origin.myPoint;
        return newData;
    }
}

/// <summary>
/// 8 => 额外奖励关卡
/// </summary>
public class PlayerData_RewardLevel : GameArchiveDataBase
{
    public DateTime markTime;
    public List<PlayerData_RewardLevel_Detail> details = new List<PlayerData_RewardLevel_Detail>();

    /// <summary>
    /// Copies the rows first and markTime afterwards; the order does not matter because the two are
    /// independent.
    /// </summary>
    public static PlayerData_RewardLevel CopyData(PlayerData_RewardLevel origin)
    {
        var newData = new PlayerData_RewardLevel();
        for (int i = 0; i < origin.details.Count; i++)
        {
            newData.details.Add(PlayerData_RewardLevel_Detail.CopyData(origin.details[i]));
        }
        newData.markTime = origin.markTime;
        return newData;
    }
}
public class PlayerData_RewardLevel_Detail
{
    public int levelId;
    public bool isForceTimeCD;
    public int currCDSec;
    public int highestCDSec;

    /// <summary>
    /// All four fields are values, so plain assignment gives an independent row.
    /// </summary>
    public static PlayerData_RewardLevel_Detail CopyData(PlayerData_RewardLevel_Detail origin)
    {
        var newData = new PlayerData_RewardLevel_Detail();
        newData.levelId = origin.levelId;
        newData.isForceTimeCD = origin.isForceTimeCD;
        newData.currCDSec = origin.currCDSec;
        newData.highestCDSec = origin.highestCDSec;
        return newData;
    }
}

public class S_StoryModel : SingletonInstance<S_StoryModel>
{
    /// <summary>
    /// Cached story record. Only LoadData replaces it; AddReadStory and AddDoneEventStory change it
    /// in place and write it back at once.
    /// </summary>
    public PlayerData_Story LocalData { get; private set; }
    /// <summary>
    /// Both loading and saving use this name, so the two always refer to the same saved entry.
    /// </summary>
    private string fileName = "Story";
    public override void OnInstance()
    {
        base.OnInstance();
        // Loading here fills LocalData as part of creating the instance.
        LoadData();
    }

    private void LoadData()
    {
        LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Story>(fileName);
        // When the archive returns null, an empty record is created and saved at once.
        if (LocalData == null)
        {
            LocalData = new PlayerData_Story();
            SaveData();
        }
    }


    private void SaveData()
    {
        SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
    }

    /// <summary>
    /// Returns a detached copy with new lists, so callers can change it without affecting LocalData
    /// or the saved data.
    /// </summary>
    public PlayerData_Story GetData()
    {
        var newData = new PlayerData_Story();
        newData.readStory.AddRange(LocalData.readStory);
        newData.doneEventStory.AddRange(LocalData.doneEventStory);
        return newData;
    }

    /// <summary>
    /// 是否已经读取剧情
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsAlreadyRead(int id)
    {
        // A linear search over the read ids; it returns false for an id that has never been added.
        return LocalData.readStory.Contains(id);
    }
    /// <summary>
    /// 是否已经完成剧情内的事件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsAlreadyDoneEvent(int id)
    {
        return LocalData.doneEventStory.Contains(id);
    }

    public void AddReadStory(int id)
    {
        // The Contains check keeps ids unique and skips the save when the id is already present,
        // so repeated calls write nothing.
        if (!LocalData.readStory.Contains(id))
        {
            LocalData.readStory.Add(id);
            SaveData();
        }
    }
    public void AddDoneEventStory(int id)
    {
        // Same rule as AddReadStory: each id is stored once and saved only when it is first added.
        if (!LocalData.doneEventStory.Contains(id))
        {
            LocalData.doneEventStory.Add(id);
            SaveData();
        }
    }



}
/// <summary>
/// Holds only the two id lists and has no CopyData; S_StoryModel.GetData copies them instead.
/// </summary>
public class PlayerData_Story : GameArchiveDataBase
{
    public List<int> readStory = new List<int>();
    public List<int> doneEventStory = new List<int>();
}

/// <summary>
/// 15 => 任务
/// </summary>
public class PlayerData_Task : GameArchiveDataBase
{
    /// <summary>
    /// These fields have no initializer, so they can be null; PlayerData_TaskDetail.CopyData
    /// returns null for null, which lets a task that was never set stay null in the copy.
    /// </summary>
    public PlayerData_TaskDetail constTask;
    public PlayerData_TaskDetail mainTask;
    public static PlayerData_Task CopyData(PlayerData_Task data)
    {
        var newData = new PlayerData_Task();
        newData.constTask = PlayerData_TaskDetail.CopyData(data.constTask);
        newData.mainTask = PlayerData_TaskDetail.CopyData(data.mainTask);
        return newData;
    }
}
public class PlayerData_TaskDetail
{
    public int taskId;
    public int curr;
    public int need;

    public static PlayerData_TaskDetail CopyData(PlayerData_TaskDetail data)
    {
        // A null detail is copied as null instead of throwing, so PlayerData_Task.CopyData works
        // when either task is unset.
        if (data == null)
        {
            return null;
        }
        var newData = new PlayerData_TaskDetail();
        newData.taskId = data.taskId;
        newData.curr = data.curr;
        newData.need = data.need;
        return newData;
    }
}
