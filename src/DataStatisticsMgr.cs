/*
 * Turns game events into named analytics events: ads, main-line, branch and mini-game levels,
 * resources, marbles, modules, guides and misc screens. Each public method builds an event name
 * from a category prefix field plus a fixed suffix. It then fills two dictionaries that mostly
 * hold the same key/value pairs, a string-valued one for EventToOnThink and an object-valued one
 * for EventToTalkingData. EventToOnThink passes the event to OneThinkMgr.LogEvent and then
 * OhayooMgr.LogEventV3, while EventToTalkingData passes it to TalkingDataMgr.Event. The two public
 * bool fields are checked on every send, and some payload values are read from other singletons at
 * the moment of the call rather than passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using FakeServer;

// 统计平台分为两种，一个是第三方统计平台TalkingData，另外一个是公司内统计平台
public class DataStatisticsMgr : SingletonInstance<DataStatisticsMgr>
{
    /// <summary>
    /// Gates EventToTalkingData only. When false, every TalkingDataMgr.Event call from this class
    /// is skipped, while the other paths still receive their events. It is read on each send, so
    /// flipping it at runtime takes effect on the next event.
    /// </summary>
    public bool sendTalkingData = true;
    /// <summary>
    /// Gates both EventToOnThink and LogAdToOnThink. Setting it false stops OneThinkMgr and
    /// OhayooMgr logging together; this class has no way to switch those two off separately.
    /// </summary>
    public bool sendOneThink = true;

    /// <summary>
    /// Category prefixes. Every event name is one of these joined to a suffix that starts with an
    /// underscore, e.g. title_ad + "_观看广告". Editing a prefix renames every event in that category
    /// on all sinks at once.
    /// </summary>
    private string title_ad = "广告";
    private string title_mainLine = "主线关卡";
    private string title_branch = "支线关卡";
    private string title_littleGame = "小游戏";
    private string title_resource = "游戏资源";
    private string title_marble = "弹珠统计";
    private string title_module = "功能统计";
    private string title_guide = "引导统计";
    private string title_misc = "杂项统计";

    public override void OnInstance()
    {
        base.OnInstance();
    }

    /// <summary>
    /// The flag is checked before any manager lookup, so a disabled path does not touch the
    /// TalkingDataMgr singleton. Callers have already converted every value to a string before
    /// boxing it as object.
    /// </summary>
    private void EventToTalkingData(string eventId,Dictionary<string,object> data)
    {
        if (!sendTalkingData)
        {
            return;
        }
        SingletonInstance<TalkingDataMgr>.GetInstance().Event(eventId,data);
    }

    /// <summary>
    /// One event id and one dictionary instance go to two sinks in sequence, OneThinkMgr first and
    /// then OhayooMgr. Callers build a fresh local dictionary each time and never touch it after
    /// this call returns.
    /// </summary>
    private void EventToOnThink(string eventId, Dictionary<string, string> data)
    {
        if (!sendOneThink)
        {
            return;
        }
        SingletonInstance<OneThinkMgr>.GetInstance().LogEvent(eventId, data);
        SingletonInstance<OhayooMgr>.GetInstance().LogEventV3(eventId, data);
    }

    /// <summary>
    /// Separate path for ad outcomes. It goes only to OneThinkMgr.LogAd, not to OhayooMgr, and
    /// passes the typed bool and enum instead of a dictionary.
    /// </summary>
    private void LogAdToOnThink(bool result, WatchAdType cause)
    {
        if (!sendOneThink)
        {
            return;
        }
        SingletonInstance<OneThinkMgr>.GetInstance().LogAd(result, cause);
    }

    //**********************************广告类统计相关*******************************//

    public void AD_WatchAd(WatchAdType type, bool isSuccess)
    {
        // The ad result reaches OneThinkMgr through LogAdToOnThink rather than EventToOnThink, so
        // OhayooMgr gets nothing for this event. TalkingData gets a named event whose success
        // value is bool.ToString, i.e. "True" or "False".
        LogAdToOnThink(isSuccess, type);
        string title1 = title_ad + "_观看广告";
        // Dictionary.Add throws on a repeated key, so every key added in these methods must stay
        // distinct within its dictionary.
        Dictionary<string, object> data1 = new Dictionary<string, object>();
        data1.Add("是否播放成功", isSuccess.ToString());
        // Enum values are sent by name through ToString, so renaming an enum member changes the
        // recorded value.
        data1.Add("广告类型", type.ToString());
        EventToTalkingData(title1, data1);
    }


    /// <summary>
    /// Records the caller-supplied level id and today's loss count for that level. Both
    /// dictionaries hold the same strings, one typed for each sink.
    /// </summary>
    public void AD_ReliveRegionMain(int regionId, int loseCount)
    {
        string title1 = title_ad + "_主线关卡复活";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("本日本关失败次数", loseCount.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("本日本关失败次数", loseCount.ToString());
        EventToTalkingData(title1, data2);
    }



    public void AD_ReliveRegionBranch(int regionId, int loseCount)
    {
        string title1 = title_ad + "_支线关卡复活";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        // The level id and loss count come from GamePlayCenter.RegionLevelId and from
        // PlayerMonitorModel.GetLevelLoseCount for that id. They are looked up again for each
        // dictionary and reflect whichever region is current when this runs.
        data1.Add("关卡id", SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId.ToString());
        data1.Add("本日本关失败次数", SingletonInstance<PlayerMonitorModel>.GetInstance().GetLevelLoseCount(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId).ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId.ToString());
        data2.Add("本日本关失败次数", SingletonInstance<PlayerMonitorModel>.GetInstance().GetLevelLoseCount(SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId).ToString());
        EventToTalkingData(title1, data2);
    }


    public void AD_ReliveLittleGame(int levelIndex, GamePlayType type)
    {
        // The mini-game type is sent by enum name and the level index as a plain number string,
        // e.g. 4 becomes "4".
        string title1 = title_ad + "_小游戏复活";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("小游戏类型", type.ToString());
        data1.Add("第几关", levelIndex.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("小游戏类型", type.ToString());
        data2.Add("第几关", levelIndex.ToString());
        EventToTalkingData(title1, data2);
    }

    public void AD_RefreshLittleGame(int playTimes, GamePlayType type)
    {
        // playTimes is recorded as passed, e.g. 3 becomes "3"; nothing is counted here, so the
        // caller owns the running count.
        string title1 = title_ad + "_小游戏广告开启";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("小游戏类型", type.ToString());
        data1.Add("第几次开启", playTimes.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("小游戏类型", type.ToString());
        data2.Add("第几次开启", playTimes.ToString());
        EventToTalkingData(title1, data2);
    }

    //新玩家第一次完成广告
    public void AD_NewPlayerFirstAd()
    {
        // Empty dictionaries are still sent, so this event records only that it happened. Both
        // sinks receive a dictionary with zero entries, never null.
        string title1 = title_ad + "_新玩家第一次看广告成功";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        EventToTalkingData(title1, data2);
    }
    //新玩家每次完成
    public void AD_NewPlayerEveryAd(WatchAdType type)
    {
        // Whether the player counts as new is decided by the caller; this method only reports the
        // ad type.
        string title1 = title_ad + "_新玩家每次看广告成功";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("广告类型", type.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("广告类型", type.ToString());
        EventToTalkingData(title1, data2);
    }
    //玩家每次完成广告
    public void AD_PlayerEveryAd_Type(WatchAdType type)
    {
        // Fired for any player's completed ad, with the ad type as the only payload.
        string title1 = title_ad + "_玩家每次看广告成功";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("广告类型", type.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("广告类型", type.ToString());
        EventToTalkingData(title1, data2);
    }

    public void AD_PlayerEveryAd_ID()
    {
        // Uses the same event name as AD_PlayerEveryAd_Type but carries AppCenter.AccountID
        // instead of the ad type. Both payload shapes therefore arrive under one event id.
        string title1 = title_ad + "_玩家每次看广告成功";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("玩家id", SingletonInstance<AppCenter>.GetInstance().AccountID);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("玩家id", SingletonInstance<AppCenter>.GetInstance().AccountID);
        EventToTalkingData(title1, data2);
    }

    //玩家第一次完成广告
    public void AD_PlayerFirstAd()
    {
        string title1 = title_ad + "_玩家第一次看广告成功";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        // Play time is read from S_PlayerMonitorCtrl.GetPlayTime at call time, once per
        // dictionary, and its text format follows that method's return type.
        data1.Add("游戏时长", SingletonInstance<S_PlayerMonitorCtrl>.GetInstance().GetPlayTime().ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("游戏时长", SingletonInstance<S_PlayerMonitorCtrl>.GetInstance().GetPlayTime().ToString());
        EventToTalkingData(title1, data2);
    }


    //**********************************主线关卡类统计相关*******************************//

    //关卡开始
    public void MainLine_LevelBegin(int regionId, List<int> marble)
    {
        // Builds the main-line start event. The lineup goes in as one string because both sinks
        // take flat key/value pairs.
        string title1 = title_mainLine + "_关卡开始";
        // Joins marble ids with underscores and no trailing separator: [3, 7, 12] gives "3_7_12",
        // a single id gives "7", and an empty list gives "". A null list throws at marble.Count
        // before anything is sent.
        string marbleStr = "";
        for (int i = 0; i < marble.Count; i++)
        {
            // The separator is added before every element except the first, so no trim step is
            // needed afterwards.
            if (i > 0)
            {
                marbleStr += "_";
            }
            marbleStr += marble[i];
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("上阵弹珠", marbleStr);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("上阵弹珠", marbleStr);
        EventToTalkingData(title1, data2);
    }

    //首次开始主线关卡
    public void MainLine_FirstLevelBegin(int regionId, List<int> marble)
    {
        // Same payload as MainLine_LevelBegin plus AppTimeModel.CurrTime. Whether this is the
        // player's first start is decided by the caller.
        string title1 = title_mainLine + "_首次关卡开始";
        string marbleStr = "";
        for (int i = 0; i < marble.Count; i++)
        {
            if (i > 0)
            {
                marbleStr += "_";
            }
            marbleStr += marble[i];
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("上阵弹珠", marbleStr);
        // The timestamp is CurrTime.ToString, read separately for each dictionary, so its format
        // follows AppTimeModel's type.
        data1.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("上阵弹珠", marbleStr);
        data2.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToTalkingData(title1, data2);
    }

    //关卡结束
    public void MainLine_LevelEnd(int regionId, bool result, int round, int playerMarbleCount, int otherMarbleCount)
    {
        // The win flag is sent as "True" or "False". Both marble counts are the remaining counts
        // the caller supplies at the end of the match.
        string title1 = title_mainLine + "_关卡结束";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("是否获胜", result.ToString());
        data1.Add("回合数", round.ToString());
        data1.Add("玩家剩余弹珠数量", playerMarbleCount.ToString());
        data1.Add("敌方剩余弹珠数量", otherMarbleCount.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("是否获胜", result.ToString());
        data2.Add("回合数", round.ToString());
        data2.Add("玩家剩余弹珠数量", playerMarbleCount.ToString());
        data2.Add("敌方剩余弹珠数量", otherMarbleCount.ToString());
        EventToTalkingData(title1, data2);
    }

    //完成主线第一个关卡
    public void MainLine_FirstLevelEnd(int regionId, bool result)
    {
        // Sends only the level id, the result and the current AppTimeModel time. Round and marble
        // details go out through MainLine_LevelEnd instead.
        string title1 = title_mainLine + "_首次关卡结束";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("是否获胜", result.ToString());
        data1.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("是否获胜", result.ToString());
        data2.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToTalkingData(title1, data2);
    }

    //关卡复活
    public void MainLine_Relive(int regionId, int round, int playerMarbleCount, int otherMarbleCount)
    {
        // Same fields as MainLine_LevelEnd minus the result, describing the board at the moment
        // the player chose to revive.
        string title1 = title_mainLine + "_关卡复活";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("回合数", round.ToString());
        data1.Add("玩家剩余弹珠数量", playerMarbleCount.ToString());
        data1.Add("敌方剩余弹珠数量", otherMarbleCount.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("回合数", round.ToString());
        data2.Add("玩家剩余弹珠数量", playerMarbleCount.ToString());
        data2.Add("敌方剩余弹珠数量", otherMarbleCount.ToString());
        EventToTalkingData(title1, data2);
    }

    //弹珠击杀
    public void MainLine_MarleOut(int marbleId, int state)
    {
        // Maps the numeric state to a fixed label string before sending, so the recorded value is
        // the label and not the number.
        string title1 = title_mainLine + "_弹珠淘汰/击杀事件";
        // 0玩家淘汰敌方，1玩家击杀敌方，2敌方淘汰玩家，3敌方击杀玩家
        string stateStr = "玩家_淘汰_敌方";
        // A state outside 0–3, e.g. 5, matches no case and keeps the initial label. That label
        // equals case 0, so unknown states are recorded the same as case 0.
        switch (state)
        {
            case 0: stateStr = "玩家_淘汰_敌方"; break;
            case 1: stateStr = "玩家_击杀_敌方"; break;
            case 2: stateStr = "敌方_淘汰_玩家"; break;
            case 3: stateStr = "敌方_击杀_玩家"; break;
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("弹珠id", marbleId.ToString());
        data1.Add("状态描述", stateStr);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("弹珠id", marbleId.ToString());
        data2.Add("状态描述", stateStr);
        EventToTalkingData(title1, data2);
    }


    //**********************************支线关卡类统计相关*******************************//
    // 关卡开始
    public void Branch_LevelBegin(int regionId, GamePlayType type ,List<int> marbles)
    {
        // Same underscore join as the main-line start: an empty list gives "" and a null list
        // throws before sending. The level type is added by enum name.
        string title1 = title_branch + "_关卡开始";
        string marbleStr = "";
        for (int i = 0; i < marbles.Count; i++)
        {
            if (i > 0)
            {
                marbleStr += "_";
            }
            marbleStr += marbles[i];
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("关卡类型", type.ToString());
        data1.Add("上阵弹珠", marbleStr);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("关卡类型", type.ToString());
        data2.Add("上阵弹珠", marbleStr);
        EventToTalkingData(title1, data2);
    }

    public void Branch_LevelEnd_Jump(int regionId, JumpLevelGoalType type, int curr, int tar)
    {
        // One of three branch end events, one per goal style; the suffix after the second
        // underscore picks the style.
        string title1 = title_branch + "_关卡结束_跳一跳";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("关卡目标类型", type.ToString());
        // Progress is sent as text "curr/tar", e.g. curr 3 and tar 5 give "3/5". Nothing is
        // divided, so tar 0 is sent as "3/0" without error.
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("关卡目标类型", type.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    public void Branch_LevelEnd_Circle(int regionId, int leftCount, int needCount, int round)
    {
        // Progress here is leftCount over needCount, e.g. 2 left of 6 needed gives "2/6". round is
        // sent separately as the operation count.
        string title1 = title_branch + "_关卡结束_圆圈挑战";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data1.Add("操作次数", round.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data2.Add("操作次数", round.ToString());
        EventToTalkingData(title1, data2);
    }


    public void Branch_LevelEnd_Wall(int regionId, int curr, int tar)
    {
        // Progress is curr/tar as text with no level-type field, e.g. 10 of 20 gives "10/20".
        string title1 = title_branch + "_关卡结束_朝墙射击";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    //支线关卡复活
    public void Branch_LevelRelive_Jump(int regionId, JumpLevelGoalType type, int curr, int tar)
    {
        // Relive events mirror the matching end events field for field; only the suffix in the
        // event name differs.
        string title1 = title_branch + "_关卡复活_跳一跳";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("关卡目标类型", type.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("关卡目标类型", type.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Branch_LevelRelive_Circle(int regionId, int leftCount, int needCount, int round)
    {
        // Sends the same leftCount/needCount progress string and round count as
        // Branch_LevelEnd_Circle.
        string title1 = title_branch + "_关卡复活_圆圈挑战";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data1.Add("操作次数", round.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data2.Add("操作次数", round.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Branch_LevelRelive_Wall(int regionId, int curr, int tar)
    {
        // Same curr/tar progress text as Branch_LevelEnd_Wall, sent under the relive name.
        string title1 = title_branch + "_关卡复活_朝墙射击";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("关卡id", regionId.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", regionId.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    //**********************************小游戏类统计相关*******************************//
    // 关卡开始
    public void LittleGame_LevelBegin(GamePlayType type, int levelId , List<int> marbles)
    {
        // Mini-game start. The level is keyed by its ordinal instead of a region id, and the
        // marble ids are joined with underscores as in the other start events.
        string title1 = title_littleGame + "_关卡开始";
        string marbleStr = "";
        for (int i = 0; i < marbles.Count; i++)
        {
            // The first id gets no leading underscore: [5] gives "5", and [5, 9] gives "5_9".
            if (i>0)
            {
                marbleStr += "_";
            }
            marbleStr += marbles[i];
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("关卡类型", type.ToString());
        data1.Add("上阵弹珠", marbleStr);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("第几关", levelId.ToString());
        data2.Add("关卡类型", type.ToString());
        data2.Add("上阵弹珠", marbleStr);
        EventToTalkingData(title1, data2);

    }

    public void LittleGame_LevelEnd_Jump(int levelId, JumpLevelGoalType type, int curr, int tar)
    {
        // Mini-game end for the jump style. The goal type goes by enum name and progress as
        // curr/tar text.
        string title1 = title_littleGame + "_关卡结束_跳一跳";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("关卡目标类型", type.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", levelId.ToString());
        data2.Add("关卡目标类型", type.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    public void LittleGame_LevelEnd_Circle(int levelId, int leftCount, int needCount, int round)
    {
        // Progress is leftCount/needCount as text and round is the operation count, the same as
        // the branch circle event.
        string title1 = title_littleGame + "_关卡结束_圆圈挑战";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data1.Add("操作次数", round.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("第几关", levelId.ToString());
        data2.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data2.Add("操作次数", round.ToString());
        EventToTalkingData(title1, data2);
    }


    public void LittleGame_LevelEnd_Wall(int levelId, int curr, int tar)
    {
        // Wall-shooting end for mini-games: level ordinal plus curr/tar progress text.
        string title1 = title_littleGame + "_关卡结束_朝墙射击";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("第几关", levelId.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    public void LittleGame_LevelRelive_Jump(int levelId, JumpLevelGoalType type, int curr, int tar)
    {
        // Relive counterpart of LittleGame_LevelEnd_Jump with the same fields.
        string title1 = title_littleGame + "_关卡复活_跳一跳";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("关卡目标类型", type.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("关卡id", levelId.ToString());
        data2.Add("关卡目标类型", type.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }

    public void LittleGame_LevelRelive_Circle(int levelId, int leftCount, int needCount, int round)
    {
        // Relive counterpart of LittleGame_LevelEnd_Circle with identical keys on both sinks.
        string title1 = title_littleGame + "_关卡复活_圆圈挑战";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data1.Add("操作次数", round.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("第几关", levelId.ToString());
        data2.Add("完成进度", leftCount.ToString() + "/" + needCount.ToString());
        data2.Add("操作次数", round.ToString());
        EventToTalkingData(title1, data2);
    }

    public void LittleGame_LevelRelive_Wall(int levelId, int curr, int tar)
    {
        // Relive counterpart of LittleGame_LevelEnd_Wall; only the event name differs.
        string title1 = title_littleGame + "_关卡复活_朝墙射击";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("第几关", levelId.ToString());
        data1.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("第几关", levelId.ToString());
        data2.Add("完成进度", curr.ToString() + "/" + tar.ToString());
        EventToTalkingData(title1, data2);
    }


    //**********************************游戏资源类统计相关*******************************//
    public void Resource_GetCoin(int getValue, GetGameResourceWay way)
    {
        // Reports a coin gain along with the resulting balance.
        string title1 = title_resource + "_获得硬币";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("获得途径", way.ToString());
        data1.Add("获得数量", getValue.ToString());
        // The balance is CurrencyModel.Currency.coin read at call time. Call this after the gain
        // has been applied, or the recorded total will still be the old balance.
        data1.Add("获得后硬币总量", SingletonInstance<CurrencyModel>.GetInstance().Currency.coin.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("获得途径", way.ToString());
        data2.Add("获得数量", getValue.ToString());
        data2.Add("获得后硬币总量", SingletonInstance<CurrencyModel>.GetInstance().Currency.coin.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Resource_UseCoin(int useValue, UseGameResourceWay way)
    {
        // Reports coin spending along with the balance read afterward.
        string title1 = title_resource + "_消耗硬币";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("消耗途径", way.ToString());
        data1.Add("消耗数量", useValue.ToString());
        // As with gains, the balance is read when this runs, so call it only after the deduction
        // for the "after" total to be correct.
        data1.Add("消耗后硬币总量", SingletonInstance<CurrencyModel>.GetInstance().Currency.coin.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("消耗途径", way.ToString());
        data2.Add("消耗数量", useValue.ToString());
        data2.Add("消耗后硬币总量", SingletonInstance<CurrencyModel>.GetInstance().Currency.coin.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Resource_GetEnergy(int getValue, GetGameResourceWay way)
    {
        // Energy gains carry only the way and the amount; no energy total is read.
        string title1 = title_resource + "_获得体力";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("获得途径", way.ToString());
        data1.Add("获得数量", getValue.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("获得途径", way.ToString());
        data2.Add("获得数量", getValue.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Resource_UseEnergy(int useValue, UseGameResourceWay way)
    {
        // Energy spending carries only the way and the amount, mirroring Resource_GetEnergy.
        string title1 = title_resource + "_消耗体力";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("消耗途径", way.ToString());
        data1.Add("消耗数量", useValue.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("消耗途径", way.ToString());
        data2.Add("消耗数量", useValue.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Resource_GetMarble(List<int> marbles, GetGameResourceWay way)
    {
        // Reports gained marbles as one underscore-joined id list, e.g. [2, 2, 8] gives "2_2_8".
        // Repeated ids stay repeated, and an empty list gives "".
        string title1 = title_resource + "_获得弹珠";
        string marbleStr = "";
        for (int i = 0; i < marbles.Count; i++)
        {
            if (i > 0)
            {
                marbleStr += "_";
            }
            marbleStr += marbles[i];
        }
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("获得途径", way.ToString());
        data1.Add("弹珠列表", marbleStr);
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("获得途径", way.ToString());
        data2.Add("弹珠列表", marbleStr);
        EventToTalkingData(title1, data2);
    }

    public void Resource_UseMarble(int marbleId, int count, UseGameResourceWay way)
    {
        // Spending names one marble id with a count, unlike gains, which list the ids.
        string title1 = title_resource + "_消耗弹珠";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("消耗途径", way.ToString());
        data1.Add("弹珠ID", marbleId.ToString());
        data1.Add("弹珠数量", count.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("消耗途径", way.ToString());
        data2.Add("弹珠ID", marbleId.ToString());
        data2.Add("弹珠数量", count.ToString());
        EventToTalkingData(title1, data2);
    }

    //**********************************弹珠类统计相关*******************************//
    public void Marble_Upgrade(int marbleId)
    {
        // Reports a marble upgrade with its new level.
        string title1 = title_marble + "_弹珠升级";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("弹珠id", marbleId.ToString());
        // The level is taken from BooksModel.GetMarbleDetail at call time. Call this after the
        // upgrade is stored, or the previous level is reported.
        data1.Add("升级后等级", SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId).level.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("弹珠id", marbleId.ToString());
        data2.Add("升级后等级", SingletonInstance<BooksModel>.GetInstance().GetMarbleDetail(marbleId).level.ToString());
        EventToTalkingData(title1, data2);
    }

    public void Marble_Unlock(int marbleId)
    {
        // The unlock event carries only the marble id.
        string title1 = title_marble + "_弹珠解锁";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("弹珠id", marbleId.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("弹珠id", marbleId.ToString());
        EventToTalkingData(title1, data2);
    }

    //**********************************功能开启类统计相关*******************************//
    public void Module_FirstEnter(GameModule module)
    {
        // Records the first visit to a module, with total play time so far.
        string title1 = title_module + "_首次进入";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("功能类型", module.ToString());
        // Play time comes from PlayerMonitorModel.PlayerMonitor.totalGameTime when the call runs,
        // read once per dictionary.
        data1.Add("游戏时长", SingletonInstance<PlayerMonitorModel>.GetInstance().PlayerMonitor.totalGameTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("功能类型", module.ToString());
        data2.Add("游戏时长", SingletonInstance<PlayerMonitorModel>.GetInstance().PlayerMonitor.totalGameTime.ToString());
        EventToTalkingData(title1, data2);
    }

    //**********************************引导类统计相关*******************************//
    public void Guide_FirstBeginGuide(int guideId)
    {
        // Reports the guide id along with the current AppTimeModel time. Whether this is the first
        // run of the guide is up to the caller.
        string title1 = title_guide + "_首次引导";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("引导id", guideId.ToString());
        data1.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("引导id", guideId.ToString());
        data2.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToTalkingData(title1, data2);
    }

    // 杂项明细统计
    public void Misc_EnterHome()
    {
        // Payload is only the current AppTimeModel time as text, so the event marks when the home
        // screen was entered.
        string title1 = title_misc + "_进入首页";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToTalkingData(title1, data2);
    }
    public void Misc_EnterMainMenu()
    {
        // Same time-only payload as Misc_EnterHome, under its own event name for the main
        // interface.
        string title1 = title_misc + "_进入主界面";
        Dictionary<string, string> data1 = new Dictionary<string, string>();
        data1.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToOnThink(title1, data1);
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("时间", SingletonInstance<AppTimeModel>.GetInstance().CurrTime.ToString());
        EventToTalkingData(title1, data2);
    }

}
