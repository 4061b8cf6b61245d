/*
 * Holds the state of the game being set up: mode, zone and level ids, level rows and scene data,
 * both marble line-ups, first player and loading images. CreateGamePlay is the entry point: it
 * stores the mode, calls SetLevelId to load that mode's rows, picks control and model objects for
 * PVE or the editor, then sets the first player, the units from GetTotalNotFoundUnit and the
 * loading images, each reading what earlier steps stored. Jump, Circle and Wall each get the same
 * look-ups: nearest reward level ahead or behind, and whether the next level needs an ad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayCenter : SingletonInstance<GamePlayCenter>
{

    /// <summary>
    /// This class never writes these flags; it reads the next-level and replay ones in
    /// HideLoadingFromMainToLittleGame, and the Circle and Wall replay flags in SetLevelId.
    /// </summary>
    public bool isNormalPlayContinueLevel;

    public bool isJumpPlayNextLevel;
    public bool isJumpReplay;
    public bool isJumpQuit;


    public bool isCirclePlayNextLevel;
    public bool isCircleReplay;
    public bool isCircleQuit;

    public bool isWallPlayNextLevel;
    public bool isWallReplay;
    public bool isWallQuit;

    #region 游戏进程
    /// <summary>
    ///  当前游戏模式
    /// </summary>
    public GamePlayType CurrGamePlayType { get; private set; }

    /// <summary>
    /// 当前主线章节(rd表id)
    /// </summary>
    public int ZoneId { get; private set; }
    /// <summary>
    /// 当前游戏关卡(rd表id)
    /// </summary>
    public int RegionLevelId { get; private set; }

    /// <summary>
    /// PVE默认随机NPC
    /// </summary>
    public int selfId = 1001;
    /// <summary>
    /// Default NPC ids; nothing in this class reads them or selfId.
    /// </summary>
    public int otherId = 1002;

    /// <summary>
    /// 当前关卡NPC信息
    /// </summary>
    public CFG_NPC NPC { get; private set; }

    /// <summary>
    /// NPC is only assigned in the PVE branch of SetLevelId, so in other modes it keeps whatever
    /// the last PVE level set; the editor check overrides that case.
    /// </summary>
    public bool NoNpc
    {
        get
        {
            if (CurrGamePlayType == GamePlayType.LevelEditor)//编辑模式的时候只有一个人
            {
                return false;
            }
            return NPC == null;
        }
    }
    /// <summary>
    /// 玩家阵容(主线固定)
    /// </summary>
    public List<int> SelfPlayerMarbles { get; private set; }

    /// <summary>
    /// NPC/其他玩家阵容
    /// </summary>
    public List<int> OtherPlayerMarbles { get; private set; }
    /// <summary>
    /// Parallel to OtherPlayerMarbles: entry i is the level of marble i, and SetOtherPlayerMarble
    /// fills both together so their counts match.
    /// </summary>
    public List<int> OtherPlayerMarblesLevel { get; private set; }
    /// <summary>
    /// One candidate marble from a level row; a weight of -1 marks a fixed pick that GetMarbleIndex
    /// hands out before any weighted draw.
    /// </summary>
    public class SelectMarbleInfo
    {
        public int marbleId;
        public int level;
        public int weight;
    }
    /// <summary>
    /// Jump only checks its next-level flag here, while Circle and Wall accept either next-level or
    /// replay.
    /// </summary>
    public bool HideLoadingFromMainToLittleGame
    {
        get
        {
            //隐藏由主界面进入第一次试玩的情况
            if (isJumpPlayNextLevel)//isJumpReplay已经被过滤了
            {
                return true;
            }
            if (isCirclePlayNextLevel || isCircleReplay)
            {
                return true;
            }
            if (isWallPlayNextLevel || isWallReplay)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Covers both the region-level and the plain mode of Jump, Circle and Wall; PVE, the editor
    /// and Preview are excluded.
    /// </summary>
    public bool IsCurrLittleGame
    {
        get
        {
            return IsJumpPlay || IsCirclePlay || IsWallPlay;
        }
    }

    public bool IsCurrNoramlGame
    {
        get
        {
            return CurrGamePlayType == GamePlayType.PVE || CurrGamePlayType == GamePlayType.LevelEditor;
        }
    }
    /// <summary>
    /// True for PVE and the three region-level little-game modes, but not the plain Jump, Circle or
    /// Wall modes, the editor or Preview.
    /// </summary>
    public bool IsCurrLevelPlay
    {
        get
        {
            return CurrGamePlayType == GamePlayType.PVE || CurrGamePlayType == GamePlayType.JumpLevel || CurrGamePlayType == GamePlayType.CircleLevel || CurrGamePlayType == GamePlayType.WallLevel;
        }
    }

    /// <summary>
    /// Same test as IsCurrLevelPlay, applied to a given type instead of the current one.
    /// </summary>
    public bool GetIsLevelPlay(GamePlayType type)
    {
        return type == GamePlayType.PVE || type == GamePlayType.JumpLevel || type == GamePlayType.CircleLevel || type == GamePlayType.WallLevel;

    }

    /// <summary>
    /// 当前试玩系物种
    /// </summary>
    public List<int> NewFoundLevelUnits { get; private set; }
    /// <summary>
    /// 是否是新的小游戏关卡
    /// </summary>
    public bool IsNewLittleGameLevel { get; private set; }

    /// <summary>
    /// Refilled by SetLodingImgs on each CreateGamePlay; the list object itself is created once in
    /// OnInstance and reused.
    /// </summary>
    public List<int> LoadingImgs { get; private set; }

    /// <summary>
    /// 是否扩展
    /// </summary>
    public bool IsExtra { get; private set; }
    /// <summary>
    /// 额外增加的回合数
    /// </summary>
    public int AddCtrlRound { get; private set; }

    #endregion

    #region 主线相关
    /// <summary>
    /// 当前主线关卡(rd表数据)
    /// </summary>
    public CFG_MainLine NormalRegionLevel { get; private set; }
    /// <summary>
    /// 当前主线关卡(cfg表数据)
    /// </summary>
    public LevelSceneData_Normal NormalLevelData { get; private set; }
    /// <summary>
    /// 当前关卡可以无目标正常退出
    /// </summary>
    public bool IsNoneGoalLevel { get; private set; }
    /// <summary>
    /// 是否是隐藏关卡
    /// </summary>
    public bool IsBranchLevel { get; private set; }
    /// <summary>
    /// 是否是奖励性质隐藏关卡
    /// </summary>
    public bool IsRewardLevel
    {
        get { return IsNoneGoalLevel && IsBranchLevel; }
    }
    /// <summary>
    /// 是否是引导关
    /// </summary>
    public bool IsGuideLevel { get; private set; }
    #endregion

    /// <summary>
    /// Assigned only for PVE and LevelEditor in CreateGamePlay; other modes leave the previous
    /// objects in place.
    /// </summary>
    public GamePlayCtrlBase GamePlayCtrl { get; private set; }
    public GamePlayModelBase GamePlayModel { get; private set; }

    /// <summary>
    /// 先手玩家
    /// </summary>
    public int FirstPlayerIndex { get; private set; }

    /// <summary>
    /// Level ids that CreateGamePlay marks as guide levels when starting PVE.
    /// </summary>
    public List<int> GuideLevels { get; private set; }

    /// <summary>
    /// Creates the lists once; later code clears and refills these rather than replacing them, so
    /// outside holders of a list see the new contents.
    /// </summary>
    public override void OnInstance()
    {
        base.OnInstance();
        GuideLevels = new List<int>() { 10101, 10102, 10103, 10104, 10109, 10301 };
        SelfPlayerMarbles = new List<int>();
        OtherPlayerMarbles = new List<int>();
        OtherPlayerMarblesLevel = new List<int>();
        LoadingImgs = new List<int>();
    }

    #region 小游戏关卡
    #region Jump小游戏环节相关
    /// <summary>
    /// 当前小游戏关卡(rd表数据)
    /// </summary>
    public CFG_LittleGameJump JumpRegionLevel { get; private set; }
    /// <summary>
    /// 当前小游戏关卡(cfg表数据)
    /// </summary>
    public LevelSceneData_Jump JumpLevelData { get; private set; }

    public bool IsJumpPlay
    {
        get { return CurrGamePlayType == GamePlayType.JumpLevel || CurrGamePlayType == GamePlayType.Jump; }
    }

    /// <summary>
    /// 向后查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameJump GetNextRewardJumpLevel()
    {
        // Scans ids upward from the current level, inclusive, to MaxLevels, skipping ids missing
        // from the table; returns the first row with a nonzero reward, so a rewarding current
        // level returns itself, e.g. current 7 with a reward yields 7. Null when none is found;
        // JumpRegionLevel must be set.
        for (int i = JumpRegionLevel.id; i <= SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.MaxLevels; i++)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// 向前查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameJump GetLastRewardJumpLevel()
    {
        // Scans downward from the id below the current one to 0, skipping missing ids, and returns
        // the nearest earlier row with a nonzero reward, or null; the current level itself is
        // never returned.
        int currId = JumpRegionLevel.id;
        if (currId <= 0)
        {
            return null;
        }
        for (int i = currId - 1; i >= 0; i--)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }


    /// <summary>
    /// 下个关卡是否需要播放广告
    /// </summary>
    public bool NextNeedAd_Jump()
    {
        // False when no level is loaded, or when the next id (current + 1) is past MaxLevels or
        // absent from the table, e.g. current 9 with MaxLevels 9 gives false; otherwise the next
        // row's needAd.
        if (JumpRegionLevel == null)
        {
            return false;
        }
        int currId = JumpRegionLevel.id + 1;
        if (currId > SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.MaxLevels)
        {
            return false;
        }
        if (!SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Contains(currId))
        {
            return false;
        }
        var temp = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(currId);
        return temp.needAd;
    }
    #endregion

    #region Circle小游戏环节相关
    /// <summary>
    /// 当前小游戏关卡(rd表数据)
    /// </summary>
    public CFG_LittleGameCircle CircleRegionLevel { get; private set; }
    /// <summary>
    /// 当前小游戏关卡(cfg表数据)
    /// </summary>
    public LevelSceneData_Circle CircleLevelData { get; private set; }

    public bool IsCirclePlay
    {
        get { return CurrGamePlayType == GamePlayType.CircleLevel || CurrGamePlayType == GamePlayType.Circle; }
    }

    /// <summary>
    /// 向后查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameCircle GetNextRewardCircleLevel()
    {
        // Same upward scan as the Jump version, over the Circle table and CirclePlayCfg.MaxLevels;
        // the current level counts.
        for (int i = CircleRegionLevel.id; i <= SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.MaxLevels; i++)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// 向前查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameCircle GetLastRewardCircleLevel()
    {
        // Same downward scan as the Jump version over the Circle table; the current level is
        // excluded.
        int currId = CircleRegionLevel.id;
        if (currId <= 0)
        {
            return null;
        }
        for (int i = currId - 1; i >= 0; i--)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }


    /// <summary>
    /// 下个关卡是否需要播放广告
    /// </summary>
    public bool NextNeedAd_Circle()
    {
        // Same checks as NextNeedAd_Jump, using the Circle table and CirclePlayCfg.MaxLevels.
        if (CircleRegionLevel == null)
        {
            return false;
        }
        int currId = CircleRegionLevel.id + 1;
        if (currId > SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.MaxLevels)
        {
            return false;
        }
        if (!SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Contains(currId))
        {
            return false;
        }
        var temp = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(currId);
        return temp.needAd;
    }
    #endregion

    #region Wall小游戏环节相关
    /// <summary>
    /// 当前小游戏关卡(rd表数据)
    /// </summary>
    public CFG_LittleGameWall WallRegionLevel { get; private set; }
    /// <summary>
    /// 当前小游戏关卡(cfg表数据)
    /// </summary>
    public LevelSceneData_Wall WallLevelData { get; private set; }

    public bool IsWallPlay
    {
        get { return CurrGamePlayType == GamePlayType.WallLevel || CurrGamePlayType == GamePlayType.Wall; }
    }

    /// <summary>
    /// 向后查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameWall GetNextRewardWallLevel()
    {
        // Same upward scan as the Jump version, over the Wall table and WallPlayCfg.MaxLevels; the
        // current level counts.
        for (int i = WallRegionLevel.id; i <= SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.MaxLevels; i++)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// 向前查找荐金卡奖励
    /// </summary>
    public CFG_LittleGameWall GetLastRewardWallLevel()
    {
        // Same downward scan as the Jump version over the Wall table; the current level is
        // excluded.
        int currId = WallRegionLevel.id;
        if (currId <= 0)
        {
            return null;
        }
        for (int i = currId - 1; i >= 0; i--)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Contains(i))
            {
                continue;
            }
            var temp = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(i);
            if (temp.reward != 0)
            {
                return temp;
            }
        }
        return null;
    }


    /// <summary>
    /// 下个关卡是否需要播放广告
    /// </summary>
    public bool NextNeedAd_Wall()
    {
        // Same checks as NextNeedAd_Jump, using the Wall table and WallPlayCfg.MaxLevels.
        if (WallRegionLevel == null)
        {
            return false;
        }
        int currId = WallRegionLevel.id + 1;
        if (currId > SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.MaxLevels)
        {
            return false;
        }
        if (!SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Contains(currId))
        {
            return false;
        }
        var temp = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(currId);
        return temp.needAd;
    }
    #endregion
    #endregion

    #region PreView过关预览
    /// <summary>
    /// 当前小游戏关卡(cfg表数据)
    /// </summary>
    public LevelSceneData_Preview PreviewLevelData { get; private set; }

    public bool IsPreviewPlay
    {
        get { return CurrGamePlayType == GamePlayType.Preview; }
    }

    #endregion

    /// <summary>
    /// 创建游戏
    /// </summary>
    public void CreateGamePlay(int zoneId, int levelId, GamePlayType type, bool isExtra = false)
    {
        // ZoneId is stored first because SetLevelId reads it for the branch-level check and
        // SetLodingImgs reads it to pick the PVE map row.
        ZoneId = zoneId;
        CreateGamePlay(levelId, type, isExtra);
    }

    /// <summary>
    /// Without a zone id the previous ZoneId stays in effect, which matters for PVE since the
    /// branch check and loading images read it.
    /// </summary>
    public void CreateGamePlay(int levelId, GamePlayType type, bool isExtra = false)
    {
        if (type == GamePlayType.PVE)
        {
            // Only PVE updates IsGuideLevel, so other modes keep its last value; the AppCenter
            // ignore-guide switch turns it off even for listed levels.
            this.IsGuideLevel = GuideLevels.Contains(levelId) && !SingletonInstance<AppCenter>.GetInstance().isIgnoreGuide;
        }
        // The mode must be stored before SetLevelId, which branches on CurrGamePlayType.
        this.CurrGamePlayType = type;
        this.IsExtra = isExtra;
        // Extra rounds reset to 0 on every new game; callers add them afterwards through
        // SetAddCtrlRound.
        SetAddCtrlRound(0);
        // A levelId of 0 skips loading and leaves the previous rows and scene data in place, which
        // the steps below still read.
        if (levelId != 0)
        {

            SetLevelId(levelId);
        }
        switch (type)
        {
            case GamePlayType.LevelEditor:
                this.GamePlayCtrl = LevelEditorCtrl.GetInstance();
                this.GamePlayModel = LevelEditorModel.GetInstance();
                break;
            case GamePlayType.PVE:
                this.GamePlayCtrl = PVEPlayCtrl.GetInstance();
                this.GamePlayModel = PVEPlayModel.GetInstance();
                break;
            case GamePlayType.JumpLevel:
            case GamePlayType.Jump:
            case GamePlayType.CircleLevel:
            case GamePlayType.Circle:
            case GamePlayType.WallLevel:
            case GamePlayType.Wall:
            case GamePlayType.Preview:
                break;
            default:
                // An unlisted mode only logs an error; the rest of the setup still runs.
                CustomDebug.LogError("invalid GamePlayType : " + type);
                break;
        }
        // PVE takes the first player from the level row, then forces index 0 when there is no NPC;
        // every other mode passes -1, which SetFirstPlayer turns into a random 0 or 1.
        if (type == GamePlayType.PVE)
        {
            this.SetFirstPlayer(NormalRegionLevel.firstPlayer);
            if (NoNpc)
            {
                this.SetFirstPlayer(0);
            }
        }
        else
        {
            this.SetFirstPlayer(-1);
        }
        // These read the scene data and ZoneId set above, so they must run after SetLevelId.
        SetNewFoundLevelUnits();
        SetLodingImgs();
    }

    /// <summary>
    /// Region-level modes (PVE, JumpLevel, CircleLevel, WallLevel) treat the id as a
    /// CFG_RegionLevels key and follow its level field into the mode's own table, using the first
    /// scene entry; the plain Jump, Circle and Wall modes use the id directly as a key in the
    /// little-game table and pick a random scene entry.
    /// </summary>
    public void SetLevelId(int id)
    {
        this.RegionLevelId = id;
        switch (this.CurrGamePlayType)
        {
            case GamePlayType.PVE:
                // The region row points to the main-line row, whose level field selects the scene
                // data and whose NPC becomes the opponent.
                var regionLevel1 = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(this.RegionLevelId);
                this.NormalRegionLevel = SuperConfig.ConfigDataBase<CFG_MainLine>.Get(regionLevel1.level);
                this.NormalLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetNormalLevel(this.NormalRegionLevel.level);
                this.NPC = this.NormalRegionLevel.NPC;

                // Marbles, MarblesLevel and Weight are read at the same index, so the last two
                // need at least as many entries as Marbles.
                var selectInfo = new List<SelectMarbleInfo>();
                for (int i = 0; i < this.NormalRegionLevel.Marbles.Count; i++)
                {
                    SelectMarbleInfo mar = new SelectMarbleInfo();
                    mar.marbleId = this.NormalRegionLevel.Marbles[i];
                    mar.level = this.NormalRegionLevel.MarblesLevel[i];
                    mar.weight = this.NormalRegionLevel.Weight[i];
                    selectInfo.Add(mar);
                }
                // The NPC line-up is marbleCount2 draws from these candidates, made and shuffled
                // by GetNPCTeam.
                SetOtherPlayerMarble(GetNPCTeam(selectInfo, this.NormalRegionLevel.marbleCount2));
                // Depends on ZoneId, so the zone must already be stored when this runs.
                this.IsBranchLevel = SingletonInstance<LevelModel>.GetInstance().IsBranchLevel(this.ZoneId, this.RegionLevelId);
                // levelGoalType 0 marks a level with no goal; together with IsBranchLevel it makes
                // IsRewardLevel.
                this.IsNoneGoalLevel = this.NormalRegionLevel.levelGoalType == 0;
                break;
            case GamePlayType.JumpLevel:
                var regionLevel = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(this.RegionLevelId);
                this.JumpRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(regionLevel.level);
                // JumpLevel always uses the first scene entry, so its layout is fixed.
                var jLevel = this.JumpRegionLevel.Levels[0];
                this.JumpLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetJumpLevel(jLevel);

                var selectInfo2 = new List<SelectMarbleInfo>();
                for (int i = 0; i < this.JumpRegionLevel.Marbles.Count; i++)
                {
                    SelectMarbleInfo mar = new SelectMarbleInfo();
                    mar.marbleId = this.JumpRegionLevel.Marbles[i];
                    mar.level = this.JumpRegionLevel.MarblesLevel[i];
                    mar.weight = this.JumpRegionLevel.Weight[i];
                    selectInfo2.Add(mar);
                }
                // Both Jump modes pass every candidate in table order, with no weighted draw or
                // shuffle.
                SetOtherPlayerMarble(selectInfo2);
                break;
            case GamePlayType.Jump:
                this.JumpRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameJump>.Get(this.RegionLevelId);
                // The int overload of Random.Range excludes its upper bound, so any index from 0
                // to Count-1 can come up; Levels must not be empty.
                var jLevel2 = this.JumpRegionLevel.Levels[UnityEngine.Random.Range(0, this.JumpRegionLevel.Levels.Count)];
                this.JumpLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetJumpLevel(jLevel2);

                var selectInfo3 = new List<SelectMarbleInfo>();
                for (int i = 0; i < this.JumpRegionLevel.Marbles.Count; i++)
                {
                    SelectMarbleInfo mar = new SelectMarbleInfo();
                    mar.marbleId = this.JumpRegionLevel.Marbles[i];
                    mar.level = this.JumpRegionLevel.MarblesLevel[i];
                    mar.weight = this.JumpRegionLevel.Weight[i];
                    selectInfo3.Add(mar);
                }
                SetOtherPlayerMarble(selectInfo3);
                // A level is new when its id is above the highest passed index for this mode, e.g.
                // id 6 with maxPassLevelIndex 5 is new; only the plain little-game modes set this,
                // others keep the last value.
                IsNewLittleGameLevel = this.RegionLevelId > SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(this.CurrGamePlayType).maxPassLevelIndex;
                break;
            case GamePlayType.CircleLevel:
                var regionLevel3 = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(this.RegionLevelId);
                this.CircleRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(regionLevel3.level);
                var jLevel3 = this.CircleRegionLevel.Levels[0];
                this.CircleLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetCircleLevel(jLevel3);

                var selectInfo4 = new List<SelectMarbleInfo>();
                for (int i = 0; i < this.CircleRegionLevel.Marbles.Count; i++)
                {
                    SelectMarbleInfo mar = new SelectMarbleInfo();
                    mar.marbleId = this.CircleRegionLevel.Marbles[i];
                    mar.level = this.CircleRegionLevel.MarblesLevel[i];
                    mar.weight = this.CircleRegionLevel.Weight[i];
                    selectInfo4.Add(mar);
                }
                SetOtherPlayerMarble(GetNPCTeam(selectInfo4, this.CircleRegionLevel.otherMarbleCount));
                break;
            case GamePlayType.Circle:
                this.CircleRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameCircle>.Get(this.RegionLevelId);
                // On a replay the previous random layout is kept so the same scene comes back; a
                // new one is drawn when not replaying or when none is loaded yet.
                if (!isCircleReplay || CircleLevelData == null)//重玩需要保留CircleLevelData信息
                {
                    var jLevel4 = this.CircleRegionLevel.Levels[UnityEngine.Random.Range(0, this.CircleRegionLevel.Levels.Count)];
                    this.CircleLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetCircleLevel(jLevel4);
                }
                var selectInfo5 = new List<SelectMarbleInfo>();
                for (int i = 0; i < this.CircleRegionLevel.Marbles.Count; i++)
                {
                    SelectMarbleInfo mar = new SelectMarbleInfo();
                    mar.marbleId = this.CircleRegionLevel.Marbles[i];
                    mar.level = this.CircleRegionLevel.MarblesLevel[i];
                    mar.weight = this.CircleRegionLevel.Weight[i];
                    selectInfo5.Add(mar);
                }
                // Circle modes draw otherMarbleCount weighted picks, shuffled by GetNPCTeam.
                SetOtherPlayerMarble(GetNPCTeam(selectInfo5, this.CircleRegionLevel.otherMarbleCount));
                IsNewLittleGameLevel = this.RegionLevelId > SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(this.CurrGamePlayType).maxPassLevelIndex;
                break;
            // Wall modes set no NPC line-up, so OtherPlayerMarbles keeps what an earlier level
            // left.
            case GamePlayType.WallLevel:
                var regionLeve5 = SuperConfig.ConfigDataBase<CFG_RegionLevels>.Get(this.RegionLevelId);
                this.WallRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(regionLeve5.level);
                var jLevel5 = this.WallRegionLevel.Levels[0];
                this.WallLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetWallLevel(jLevel5);
                break;
            case GamePlayType.Wall:
                this.WallRegionLevel = SuperConfig.ConfigDataBase<CFG_LittleGameWall>.Get(this.RegionLevelId);
                // As with Circle, a replay keeps the earlier random Wall layout.
                if (!isWallReplay || WallLevelData == null)//重玩需要保留WallLevelData信息
                {
                    var jLevel7 = this.WallRegionLevel.Levels[UnityEngine.Random.Range(0, this.WallRegionLevel.Levels.Count)];
                    this.WallLevelData = SingletonInstance<LevelSceneDataMgr>.GetInstance().GetWallLevel(jLevel7);
                }
                IsNewLittleGameLevel = this.RegionLevelId > SingletonInstance<LittleGameModel>.GetInstance().GetPlayTypeDetail(this.CurrGamePlayType).maxPassLevelIndex;
                break;
        }
    }
    /// <summary>
    /// Starts from an empty list so Jump modes and unlisted modes end with no units; the other
    /// modes pass the current scene's obstacle and mapPart, so their scene data must already be
    /// loaded.
    /// </summary>
    public void SetNewFoundLevelUnits()
    {
        this.NewFoundLevelUnits = new List<int>();
        switch (this.CurrGamePlayType)
        {
            case GamePlayType.PVE:
                this.NewFoundLevelUnits = SingletonInstance<LevelUnitFoundCtrl>.GetInstance().GetTotalNotFoundUnit(this.NormalLevelData.obstacle, this.NormalLevelData.mapPart);
                break;
            case GamePlayType.CircleLevel:
            case GamePlayType.Circle:
                this.NewFoundLevelUnits = SingletonInstance<LevelUnitFoundCtrl>.GetInstance().GetTotalNotFoundUnit(this.CircleLevelData.obstacle, this.CircleLevelData.mapPart);
                break;
            case GamePlayType.WallLevel:
            case GamePlayType.Wall:
                this.NewFoundLevelUnits = SingletonInstance<LevelUnitFoundCtrl>.GetInstance().GetTotalNotFoundUnit(this.WallLevelData.obstacle, this.WallLevelData.mapPart);
                break;
            case GamePlayType.JumpLevel:
            case GamePlayType.Jump:
                break;
        }
    }
    /// <summary>
    /// 设置额外的操作次数
    /// </summary>
    public void SetAddCtrlRound(int value)
    {
        this.AddCtrlRound = value;
    }
    /// <summary>
    /// -1 means random, and Random.Range(0, 2) gives 0 or 1. Any other result outside 0..1, e.g. 3
    /// from a table row, becomes 0.
    /// </summary>
    public void SetFirstPlayer(int value)
    {
        if (value == -1)
        {
            this.FirstPlayerIndex = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            this.FirstPlayerIndex = value;
        }
        if (this.FirstPlayerIndex > 1 || this.FirstPlayerIndex < 0)
        {
            this.FirstPlayerIndex = 0;
        }
    }
    /// <summary>
    /// Refills the same list object in place, in array order.
    /// </summary>
    public void SetSelfPlayerMarble(int[] marbles)
    {
        this.SelfPlayerMarbles.Clear();
        for (int i = 0; i < marbles.Length; i++)
        {
            this.SelfPlayerMarbles.Add(marbles[i]);
        }
    }
    /// <summary>
    /// Writes marbleId[i] into slot pos[i] for each i below all three counts; pos[i] itself is used
    /// as given, so it must be a valid slot, e.g. pos [2] and marbleId [50] set slot 2 to 50.
    /// </summary>
    public void ChangeSelfPlayerMarble(List<int> pos, List<int> marbleId)
    {
        for (int i = 0; i < pos.Count; i++)
        {
            if (i < SelfPlayerMarbles.Count && i < marbleId.Count)
            {
                this.SelfPlayerMarbles[pos[i]] = marbleId[i];
            }
        }
    }


    /// <summary>
    /// Draw i passes its position to GetMarbleIndex, so the first draws take the -1 entries in
    /// order and the rest are weighted picks; the team is then shuffled. With weights [-1, 3, 1]
    /// and totalCount 3, draw 0 takes entry 0 and draws 1 and 2 each take entry 1 with chance 3/4,
    /// entry 2 with 1/4. A candidate can appear more than once; totalCount 0 gives an empty team.
    /// </summary>
    public List<SelectMarbleInfo> GetNPCTeam(List<SelectMarbleInfo> marbleLibInfo, int totalCount)
    {
        List<SelectMarbleInfo> team = new List<SelectMarbleInfo>();

        List<int> weight = new List<int>();
        for (int i = 0; i < marbleLibInfo.Count; i++)
        {
            weight.Add(marbleLibInfo[i].weight);
        }
        for (int i = 0; i < totalCount; i++)
        {
            int index = GetMarbleIndex(weight, i);
            team.Add(marbleLibInfo[index]);
        }
        return RandmonList(team);
    }

    /// <summary>
    /// Shuffles by taking a random remaining index and removing it, so each input item appears
    /// exactly once; the input list is only read.
    /// </summary>
    List<SelectMarbleInfo> RandmonList(List<SelectMarbleInfo> data)
    {
        List<SelectMarbleInfo> temp = new List<SelectMarbleInfo>();
        List<int> tempIndex = new List<int>();
        for (int i = 0; i < data.Count; i++)
        {
            tempIndex.Add(i);
        }
        for (int i = 0; i < data.Count; i++)
        {
            int getIndex = UnityEngine.Random.Range(0, tempIndex.Count);
            temp.Add(data[tempIndex[getIndex]]);
            tempIndex.RemoveAt(getIndex);
        }
        return temp;
    }
    /// <summary>
    /// Same shuffle for int lists.
    /// </summary>
    List<int> RandmonList(List<int> data)
    {
        List<int> temp = new List<int>();
        List<int> tempIndex = new List<int>();
        for (int i = 0; i < data.Count; i++)
        {
            tempIndex.Add(i);
        }
        for (int i = 0; i < data.Count; i++)
        {
            int getIndex = UnityEngine.Random.Range(0, tempIndex.Count);
            temp.Add(data[tempIndex[getIndex]]);
            tempIndex.RemoveAt(getIndex);
        }
        return temp;
    }

    /// <summary>
    /// Entries weighted -1 are fixed picks: the n-th such entry serves getIndex n-1, so with
    /// weights [-1, 5, -1], getIndex 0 gives 0 and getIndex 1 gives 2.
    /// </summary>
    int GetMarbleIndex(List<int> weight, int getIndex)
    {
        int needCount = 0;
        for (int i = 0; i < weight.Count; i++)
        {
            if (weight[i] == -1)
            {
                needCount++;
                if (getIndex < needCount)
                {
                    return i;
                }
            }
        }
        // Past the fixed picks, a number from 1 to the sum of the other weights chooses by running
        // total: with weights [2, 3], 1-2 picks index 0 and 3-5 picks index 1.
        int maxWeight = 0;
        for (int i = 0; i < weight.Count; i++)
        {
            if (weight[i] != -1)
            {
                maxWeight += weight[i];
            }
        }
        int randomWeight = UnityEngine.Random.Range(1, maxWeight + 1);

        int tempIndex = 0;
        int currWeight = 0;
        for (int i = 0; i < weight.Count; i++)
        {
            if (weight[i] != -1)
            {
                currWeight = currWeight + weight[i];
                if (randomWeight <= currWeight)
                {
                    return i;
                }
                else
                {
                    tempIndex = i;
                }
            }
        }
        // Reached only when no running total meets the draw, e.g. all weights 0 (Range(1, 1)
        // returns 1): gives the last non -1 index, or 0 when every weight is -1.
        return tempIndex;
    }
    /// <summary>
    /// Rebuilds both parallel lists from the same entries so index i of each describes one marble.
    /// </summary>
    public void SetOtherPlayerMarble(List<SelectMarbleInfo> marbleInfo)
    {
        OtherPlayerMarbles.Clear();
        OtherPlayerMarblesLevel.Clear();
        for (int i = 0; i < marbleInfo.Count; i++)
        {
            OtherPlayerMarbles.Add(marbleInfo[i].marbleId);
            OtherPlayerMarblesLevel.Add(marbleInfo[i].level);
        }
    }

    /// <summary>
    /// 当前类型关卡是否有提示
    /// </summary>
    public int CheckLevelNotice(int levelId)
    {
        int noticeId = -1;
        // Notice ids are grouped by mode: the search covers ids from the mode value times 1000 to
        // 1999 above that, e.g. value 3 searches 3000-4999; value 0 starts at 1.
        int min = (int)CurrGamePlayType * 1000;
        int max = min + 2000;
        if (min == 0)
        {
            min = 1;
        }
        // Stops at the first id missing from the table, so a mode's notice ids must be contiguous;
        // returns the first notice whose levels include levelId, or -1.
        for (int i = min; i < max; i++)
        {
            if (!SuperConfig.ConfigDataBase<CFG_LevelNotice>.Contains(i))
            {
                break;
            }
            if (SuperConfig.ConfigDataBase<CFG_LevelNotice>.Get(i).levels.Contains(levelId))
            {
                noticeId = i;
                break;
            }
        }
        return noticeId;
    }

    /// <summary>
    /// PVE picks the extra-map or region-map row by ZoneId depending on IsExtra; little games use
    /// their mode's config sprites; any other mode gets the single id 1.
    /// </summary>
    private void SetLodingImgs()
    {
        this.LoadingImgs.Clear();
        switch (this.CurrGamePlayType)
        {
            case GamePlayType.PVE:
                if (IsExtra)
                {
                    this.LoadingImgs.AddRange(SuperConfig.ConfigDataBase<CFG_ExtraMap>.Get(this.ZoneId).sprite);
                }
                else
                {
                    this.LoadingImgs.AddRange(SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(this.ZoneId).sprite);
                }
                break;
            case GamePlayType.JumpLevel:
            case GamePlayType.Jump:
                this.LoadingImgs.AddRange(SingletonInstance<PeripheralCenter>.GetInstance().JumpPlayCfg.sprite);
                break;
            case GamePlayType.CircleLevel:
            case GamePlayType.Circle:
                this.LoadingImgs.AddRange(SingletonInstance<PeripheralCenter>.GetInstance().CirclePlayCfg.sprite);
                break;
            case GamePlayType.WallLevel:
            case GamePlayType.Wall:
                this.LoadingImgs.AddRange(SingletonInstance<PeripheralCenter>.GetInstance().WallPlayCfg.sprite);
                break;
            default:
                this.LoadingImgs.Add(1);
                break;
        }
    }
}
