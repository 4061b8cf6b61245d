/*
 * Turns typed codes into direct changes of game state in debug builds, using the FakeServer
 * controllers, the gameplay singletons and the notice bar. DoCheat is the entry point. It does
 * nothing unless AppCenter's debugMod is on, matches the fixed codes exactly, and then parses
 * prefixed codes of the form prefix_number, or prefix_count_id for marbles. It passes the parsed
 * integers to the helpers below. Most helpers report their outcome through NoticeCtrl. Win and
 * Lose instead end the current round through PVECheatGameOver or game-over requests to
 * S_LittleGameCtrl, and only while a round is in its play stage and no guide step is running.
 * PassRegion and UnlockModule are public and can be called without DoCheat's debug check.
 */
using FakeServer;
using UnityEngine;
/// <summary>
/// 玩家作弊码
/// </summary>
public class CheatMgr : SingletonInstance<CheatMgr>
{
    /// <summary>
    /// 执行玩家作弊，成功返回 true, 失败返回 false
    /// </summary>
    public bool DoCheat(string code)
    {
        //@ 正式包不执行作弊码
        if (!SingletonInstance<AppCenter>.GetInstance().debugMod)
            return false;

        // Fixed codes are compared whole and case-sensitively. Anything else falls through to the
        // default branch, where prefixes are parsed.
        switch (code)
        {
            //@主线关卡全部完成
            case "#SGHDPASSALLLEVEL":
                PassAllLevel();
                return true;
            case "#SGHDGOTOLEVELEDIT":
                GoToLevelEditor();
                return true;
            case "#SGHDWIN":
                Win();
                return true;
            case "#SGHDLOSE":
                Lose();
                return true;
            case "#SGHDREFRESHFRUITGAME":
                RefreshFruitGame();
                return true;
            case "#SGHDCOMPLETETASK_CONST":
                CompleteConstTask();
                return true;
            case "#SGHDCOMPLETETASK_MAIN":
                CompleteMainTask();
                return true;
            default:
                // The try covers both the parsing and the helper call. A malformed number, a
                // missing '_' part, or an exception thrown inside a helper all end in the
                // "unrecognized" notice below instead of propagating.
                try
                {
                    if (code.StartsWith("#SGHDSETCFG_"))
                    {
                        // Split('_')[1] takes the text after the first underscore, so
                        // "#SGHDSETCFG_12" gives 12. A value such as "#SGHDADDCOIN_-50" parses to
                        // -50, which the coin helper turns into a deduction.
                        int cfgId = int.Parse(code.Split('_')[1]);
                        ChangeGameConfig(cfgId);
                        return true;
                    }
                    else if (code.StartsWith("#SGHDADDCOIN_"))
                    {
                        int value = int.Parse(code.Split('_')[1]);
                        AddCoin(value);
                        return true;
                    }
                    else if (code.StartsWith("#SGHDADDSUGAR_"))
                    {
                        int value = int.Parse(code.Split('_')[1]);
                        AddSugar(value);
                        return true;
                    }
                    else if (code.StartsWith("#SGHDADDMARBLE_"))
                    {
                        // The count comes before the id: "#SGHDADDMARBLE_3_1001" splits into three
                        // parts and adds 3 marbles with id 1001. A negative count removes marbles
                        // instead.
                        string[] args = code.Split('_');
                        int marbleId = int.Parse(args[2]);
                        int count = int.Parse(args[1]);
                        AddMarble(marbleId, count);
                        return true;
                    }
                    else if (code.StartsWith("#SGHDPASSREGION_"))
                    {
                        int regionId = int.Parse(code.Split('_')[1]);
                        PassRegion(regionId);
                        return true;
                    }
                    else if (code.StartsWith("#SGHDUNLOCK_"))
                    {
                        int value = int.Parse(code.Split('_')[1]);
                        UnlockModule(value);
                        return true;
                    }
                }
                catch { }
                {
                    // This block is not part of the catch. It runs whenever the try did not
                    // return, which covers both a failed parse and a code that matches no prefix.
                    // In debug mode it is the only path that returns false.
                    UIData_Notice uiDataNotice = new UIData_Notice("未识别神秘代码!");
                    SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                    return false;
                }
        }
    }

    /// <summary>
    /// Walks every region and each level listed in its Levels, passing them one by one with the
    /// region id and level id. The notice is shown once, after the loop.
    /// </summary>
    void PassAllLevel()
    {
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.All.Count; i++)
        {
            for (int j = 0; j < SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].Levels.Count; j++)
            {
                SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].id,
                    SuperConfig.ConfigDataBase<CFG_RegionMap>.All[i].Levels[j]);
            }
        }
        UIData_Notice uiDataNotice = new UIData_Notice("所有关卡已通过！");
        SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
    }

    void GoToLevelEditor()
    {
        // Allowed only from the main menu status. Anywhere else, a notice tells the player to go
        // there and nothing else changes.
        if (ApplicationStatusManager.s_currentAppStatusName == nameof(MainMenuStatus))
        {
            UIManager.HideAllUI(nameof(CheatWindow));
            // The editor's test play keeps the rounds and the opponent of the last main-line level
            // set up; on a fresh start there is none yet, so the first level is set up.
            if (SingletonInstance<GamePlayCenter>.GetInstance().NormalRegionLevel == null)
            {
                SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].id, SuperConfig.ConfigDataBase<CFG_RegionMap>.All[0].Levels[0], GamePlayType.PVE);
            }
            // The editor gameplay is created after any PVE setup above and before the status
            // switch, so LevelEditorStatus is entered only once the editor gameplay exists.
            SingletonInstance<GamePlayCenter>.GetInstance().CreateGamePlay(0, GamePlayType.LevelEditor, false);
            ApplicationStatusManager.EnterStatus<LevelEditorStatus>(true);
        }
        else
        {
            UIData_Notice uiDataNotice = new UIData_Notice("请在主场景跳转关卡编辑器!");
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
            return;
        }
    }

    void ChangeGameConfig(int id)
    {
        // An id missing from CFG_GameConfig leaves AppCenter.configId unchanged and only shows a
        // notice. A valid id simply replaces configId; nothing in this method reloads anything.
        if (SuperConfig.ConfigDataBase<CFG_GameConfig>.Contains(id))
        {
            SingletonInstance<AppCenter>.GetInstance().configId = id;
            UIData_Notice uiDataNotice = new UIData_Notice("已切换配置id为 ： " + id);
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
        }
        else
        {
            UIData_Notice uiDataNotice = new UIData_Notice("配置id不存在 ： " + id);
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
        }
    }
    void Win()
    {
        // Win acts only in PVEPlayStatus or LittleGameStatus, and only while the matching model
        // reports IsGamePlayStage. Otherwise it does nothing and shows no notice, though DoCheat
        // still returns true.
        if (ApplicationStatusManager.s_currentAppStatusName == nameof(PVEPlayStatus))
        {
            if (PVEPlayModel.GetInstance().IsGamePlayStage)
            {
                // During a guide step the cheat is refused with a notice instead of ending the
                // round.
                if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                {
                    SingletonInstance<S_GamePlayCtrl>.GetInstance().PVECheatGameOver(true);
                }
                else
                {
                    UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                    SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                }
            }
        }
        else if (ApplicationStatusManager.s_currentAppStatusName == nameof(LittleGameStatus))
        {
            // The play type chooses both the model to check and the request type to send. The
            // plain and Level variants of each game share a case, and any other play type passes
            // through the switch with no effect.
            GamePlayType playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
            switch (playType)
            {
                case GamePlayType.Jump:
                case GamePlayType.JumpLevel:
                    if (SingletonInstance<JumpPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            // isQuite false with isWin true marks the request as a win rather than
                            // a quit. Play type, zone and level are copied from GamePlayCenter so
                            // the request names the round in progress.
                            C2SGameOverJump data = new C2SGameOverJump();
                            data.isQuite = false;
                            data.isWin = true;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverJump(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
                case GamePlayType.Circle:
                case GamePlayType.CircleLevel:
                    if (SingletonInstance<CirclePlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            C2SGameOverCircle data = new C2SGameOverCircle();
                            data.isQuite = false;
                            data.isWin = true;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverCircle(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
                case GamePlayType.Wall:
                case GamePlayType.WallLevel:
                    if (SingletonInstance<WallPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            C2SGameOverWall data = new C2SGameOverWall();
                            data.isQuite = false;
                            data.isWin = true;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            //@ 代表最后一次射击
                            data.point = SingletonInstance<WallPlayModel>.GetInstance().CurrPoint + 30;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;

                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverWall(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Mirrors Win step for step, with the same status, stage and guide checks. isWin is false in
    /// every request and false is passed to PVECheatGameOver.
    /// </summary>
    void Lose()
    {
        if (ApplicationStatusManager.s_currentAppStatusName == nameof(PVEPlayStatus))
        {
            if (PVEPlayModel.GetInstance().IsGamePlayStage)
            {
                if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                {
                    SingletonInstance<S_GamePlayCtrl>.GetInstance().PVECheatGameOver(false);
                }
                else
                {
                    UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                    SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                }
            }
        }
        else if (ApplicationStatusManager.s_currentAppStatusName == nameof(LittleGameStatus))
        {
            GamePlayType playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
            switch (playType)
            {
                case GamePlayType.Jump:
                case GamePlayType.JumpLevel:
                    if (SingletonInstance<JumpPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            C2SGameOverJump data = new C2SGameOverJump();
                            data.isQuite = false;
                            data.isWin = false;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverJump(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
                case GamePlayType.Circle:
                case GamePlayType.CircleLevel:
                    if (SingletonInstance<CirclePlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            C2SGameOverCircle data = new C2SGameOverCircle();
                            data.isQuite = false;
                            data.isWin = false;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverCircle(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
                case GamePlayType.Wall:
                case GamePlayType.WallLevel:
                    if (SingletonInstance<WallPlayModel>.GetInstance().IsGamePlayStage)
                    {
                        if (!SingletonInstance<GuideCtrl>.GetInstance().InGuiding)
                        {
                            C2SGameOverWall data = new C2SGameOverWall();
                            data.isQuite = false;
                            data.isWin = false;
                            data.playType = SingletonInstance<GamePlayCenter>.GetInstance().CurrGamePlayType;
                            //@ 代表最后一次射击
                            data.point = SingletonInstance<WallPlayModel>.GetInstance().CurrPoint + 30;
                            data.zoneId = SingletonInstance<GamePlayCenter>.GetInstance().ZoneId;
                            data.levelId = SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId;
                            SingletonInstance<S_LittleGameCtrl>.GetInstance().GameOverWall(data);
                        }
                        else
                        {
                            UIData_Notice uiDataNotice = new UIData_Notice("请在教学引导步骤外进行操作");
                            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiDataNotice);
                        }
                    }
                    break;
            }
        }
    }
    public void PassRegion(int id)
    {
        // An unknown region id stops here with a notice before any level is touched.
        if (!SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(id))
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice("章节id不存在！"));
            return;
        }

        // The region is looked up with Get(id) on each iteration. Every level in its Levels is
        // passed with that region's id, and one notice follows the loop.
        for (int i = 0; i < SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(id).Levels.Count; i++)
        {
            SingletonInstance<FakeServer.S_LevelCtrl>.GetInstance().PassLevel(SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(id).id,
                SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(id).Levels[i]);
        }
        SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("章节{0}已通关！", id)));
    }
    public void UnlockModule(int value)
    {
        // The raw integer is cast straight to LockModule. None and Max are rejected with a notice.
        // Any other value is removed from LockModuleModel's LockModules and announced by its enum
        // name.
        LockModule lockModule = (LockModule)value;
        if (lockModule == LockModule.None || lockModule == LockModule.Max)
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("未识别的功能模块", value)));
            return;
        }

        SingletonInstance<LockModuleModel>.GetInstance().LockModules.Remove(lockModule);
        SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("已解锁功能:{0}", lockModule)));
    }
    void AddCoin(int value)
    {
        // The sign chooses the operation: a positive value adds coins, and zero or a negative
        // value deducts the absolute value. So -50 calls ReduceCoin(50) and 0 calls ReduceCoin(0).
        if (value > 0)
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().AddCoin(value, GetGameResourceWay.Cheat);
        }
        else
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().ReduceCoin((-value), UseGameResourceWay.Cheat);
        }
    }
    void AddSugar(int value)
    {
        // The same sign rule as AddCoin, applied to energy. The extra true argument is passed only
        // on the add path.
        if (value > 0)
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().AddEnergy(value, GetGameResourceWay.Cheat, true);
        }
        else
        {
            SingletonInstance<FakeServer.S_CurrencyCtrl>.GetInstance().ReduceEnergy((-value), UseGameResourceWay.Cheat);
        }
    }
    void AddMarble(int id, int count)
    {
        // The marble id is checked first, so an unknown id changes nothing in either direction.
        if (!SuperConfig.ConfigDataBase<CFG_Marble>.Contains(id))
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("弹珠id不存在:{0}", id)));
            return;
        }
        if (count > 0)
        {
            // GetMarbles takes one list entry per marble, so the id is repeated count times: a
            // count of 3 gives [id, id, id].
            System.Collections.Generic.List<int> idList = new System.Collections.Generic.List<int>();
            for (int i = 0; i < count; i++)
            {
                idList.Add(id);
            }
            SingletonInstance<FakeServer.S_BagCtrl>.GetInstance().GetMarbles(idList, GetGameResourceWay.Cheat);
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("添加{0}个id为{1}的弹珠", count, id)));
        }
        else
        {
            // A non-positive count becomes a removal amount capped at what the bag holds. For
            // example, -5 with 2 owned removes 2. A count of 0 removes 0 and still shows the
            // notice.
            count = -count;
            int currCount = SingletonInstance<FakeServer.S_BagModel>.GetInstance().GetMarbleCount(id);
            if (currCount < count)
            {
                count = currCount;
            }
            SingletonInstance<FakeServer.S_BagCtrl>.GetInstance().UseMarbles(id, count, UseGameResourceWay.Cheat);
            // The notice reports the capped amount, not the requested one.
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(string.Format("失去{0}个id为{1}的弹珠", count, id)));
        }
    }
    void RefreshFruitGame()
    {
        // Forces a fruit game refresh through the hawker controller, with true passed.
        SingletonInstance<FakeServer.S_NPCHawkerCtrl>.GetInstance().AutoRefreshFruitGame(true);
    }

    private void CompleteConstTask()
    {
        // With no current constant task the method returns silently, and DoCheat still reports
        // success.
        var econst = SingletonInstance<S_TaskModel>.GetInstance().LocalData.constTask;
        if (econst == null)
        {
            return;
        }
        int need = econst.need;
        // The constant task's progress is set to its own need value first, then
        // S_TaskCtrl.UpdateTask runs on the already raised progress.
        SingletonInstance<S_TaskModel>.GetInstance().UpdateConstTask(need, true);
        SingletonInstance<S_TaskCtrl>.GetInstance().UpdateTask();
    }

    private void CompleteMainTask()
    {
        // Same steps as the constant task, applied to the main task: it returns silently when
        // there is none, otherwise it sets progress to need and then calls UpdateTask.
        var emain = SingletonInstance<S_TaskModel>.GetInstance().LocalData.mainTask;
        if (emain == null)
        {
            return;
        }
        int need = emain.need;
        SingletonInstance<S_TaskModel>.GetInstance().UpdateMainTask(need, true);
        SingletonInstance<S_TaskCtrl>.GetInstance().UpdateTask();
    }
}
