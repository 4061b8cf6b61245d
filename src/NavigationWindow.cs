/*
 * Main navigation bar that switches among four full-screen views: world map, bag, little game list
 * and extra level map. It also hosts the currency display, shortcut buttons with red points, and a
 * task popup. currViewType records which view is open, and ChangeCurrView hides that view's window
 * by name before opening the next one. The top-left pop view, with the gift girl button, the
 * hawker gift button and red points, shows only in the Battle view. Handlers subscribed in OnOpen
 * and removed in OnHide refresh these parts when currency, NPC, task or red point data change.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NavigationWindow : UIWindowBase
{
    UIItemTaskPop constTaskItem;
    UIItemTaskPop mainTaskItem;

    UIItemRedPoint redPoint_fruitGame;
    UIItemRedPoint redPoint_giftGirl;
    UIItemRedPoint redPoint_marble;
    UIItemRedPoint redPoint_task;

    /// <summary>
    /// Bottom tab buttons; UpdateBottomBtns marks as selected the one that matches currViewType.
    /// </summary>
    public UIItemNavigationBtn battleBtnItem;
    public UIItemNavigationBtn bagBtnItem;
    public UIItemNavigationBtn littleGameBtnItem;
    public UIItemNavigationBtn matchBtnItem;

    public enum ViewType
    {
        Battle, // 战斗界面
        Bag,// 道具界面
        LittleGame, // 小游戏界面
        Match,  // 对决界面
    }
    /// <summary>
    /// Names the view that is open now. HideCurrView relies on it still naming that view, so it is
    /// changed only in ChangeCurrView after the hide, or in InitView before the first ShowCurrView.
    /// </summary>
    ViewType currViewType;

    #region 游戏流程 Game
    // 界面打开 - 用于注册事件 显示数据
    public override void OnOpen()
    {
        RegisteredEvent();
        InitData();
        InitView();
    }

    // 初始化 - 用于组件获取 按钮事件注册 - 整个游戏生命周期只有一次
    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    // 界面隐藏 - 用于事件注销
    public override void OnHide()
    {
        base.OnHide();
        // Closes the open sub-view window and the task popup together with this window.
        HideCurrView();
        HideTaskPop();
        UnregisteredEvent();
    }
    #endregion

    #region 动画相关 Animation
    // 界面进入动画
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    // 界面退出动画
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }
    #endregion

    #region 界面初始化 UI
    /// <summary>
    /// 初始化UI组件
    /// </summary>
    private void InitUIField()
    {
        constTaskItem = GetGameObject("constTaskPop").GetComponent<UIItemTaskPop>();
        mainTaskItem = GetGameObject("mainTaskPop").GetComponent<UIItemTaskPop>();

        redPoint_fruitGame = GetGameObject("redPoint_fruitGame").GetComponent<UIItemRedPoint>();
        redPoint_giftGirl = GetGameObject("redPoint_giftGirl").GetComponent<UIItemRedPoint>();
        redPoint_marble = GetGameObject("redPoint_marble").GetComponent<UIItemRedPoint>();
        redPoint_task = GetGameObject("redPoint_task").GetComponent<UIItemRedPoint>();

        battleBtnItem = GetGameObject("tranBtnBattle").GetComponent<UIItemNavigationBtn>();
        bagBtnItem = GetGameObject("tranBtnBag").GetComponent<UIItemNavigationBtn>();
        littleGameBtnItem = GetGameObject("tranBtnLittleGame").GetComponent<UIItemNavigationBtn>();
        matchBtnItem = GetGameObject("tranBtnMatch").GetComponent<UIItemNavigationBtn>();

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSetting"), ShowSetting);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnEnergyRecovery"), ShowEnergyRecovery);
        // The Battle tab has no lock check. Each of the other three tabs shows its module's lock
        // notice instead of switching while that module is locked.
        ComponentAssertion.ResetBtnEventAndSound(battleBtnItem.btnThis, delegate ()
        {
            ChangeCurrView(ViewType.Battle);
        });
        ComponentAssertion.ResetBtnEventAndSound(bagBtnItem.btnThis, delegate ()
        {
            // The Bag tab is gated by the View_Marble lock, the same lock that controls the marble
            // red point on this tab.
            if (!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Marble))
            {
                ChangeCurrView(ViewType.Bag);
            } else
            {
                SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_Marble)));
            }
        });
        ComponentAssertion.ResetBtnEventAndSound(littleGameBtnItem.btnThis, delegate ()
        {
            if (!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_LittleGame))
            {
                ChangeCurrView(ViewType.LittleGame);
            }
            else
            {
                SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_LittleGame)));
            }
        });
        ComponentAssertion.ResetBtnEventAndSound(matchBtnItem.btnThis, delegate ()
        {
            if (!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Match))
            {
                ChangeCurrView(ViewType.Match);
            }
            else
            {
                SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_Match)));
            }
        });
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnGiftGirl"), ToNPCGiftGirl);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnFruitGame"), ShowFruitGame);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnHawkerGift"), ShowHawkerGift);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnTask"), ShowTask);
    }

    private void InitData()
    {

    }

    private void RegisteredEvent()
    {
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate += OnUpdateCurrency;
        // One refresh, InitNPCGiftGirl, handles begin work, gift claimed and end work, since each
        // can change whether the gift girl button should show.
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onBeginWork += InitNPCGiftGirl;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onGetGift += InitNPCGiftGirl;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onEndWork += InitNPCGiftGirl;
        SingletonInstance<NPCHawkerCtrl>.GetInstance().onAddGift += OnAddGift;
        SingletonInstance<NPCHawkerCtrl>.GetInstance().onOpenGift += OnOpenGift;
        SingletonInstance<TaskCtrl>.GetInstance().onUpdateTask += InitTaskPop;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeModuleChange += UpdateModuleRedPoint;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeMarbleChange += UpdateMarbleRedPoint;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeTaskChange += UpdateTaskRedPoint;
        SingletonInstance<TaskCtrl>.GetInstance().onGetConstTaskReward += OnGetConstTaskReward;
        SingletonInstance<TaskCtrl>.GetInstance().onGetMainTaskReward += OnGetMainTaskReward;
    }

    private void UnregisteredEvent()
    {
        // Must mirror RegisteredEvent entry for entry. Any handler left out here would stay
        // subscribed after the window hides.
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate -= OnUpdateCurrency;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onBeginWork -= InitNPCGiftGirl;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onGetGift -= InitNPCGiftGirl;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onEndWork -= InitNPCGiftGirl;
        SingletonInstance<NPCHawkerCtrl>.GetInstance().onAddGift -= OnAddGift;
        SingletonInstance<NPCHawkerCtrl>.GetInstance().onOpenGift -= OnOpenGift;
        SingletonInstance<TaskCtrl>.GetInstance().onUpdateTask -= InitTaskPop;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeModuleChange -= UpdateModuleRedPoint;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeMarbleChange -= UpdateMarbleRedPoint;
        SingletonInstance<RedPointCtrl>.GetInstance().onNoticeTaskChange -= UpdateTaskRedPoint;
        SingletonInstance<TaskCtrl>.GetInstance().onGetConstTaskReward -= OnGetConstTaskReward;
        SingletonInstance<TaskCtrl>.GetInstance().onGetMainTaskReward -= OnGetMainTaskReward;
    }

    private void InitView()
    {
        // Passing null takes the direct-set branch of OnUpdateCurrency, so opening the window
        // shows the values without the counting animation.
        OnUpdateCurrency(null);

        // 关卡中
        if (SingletonInstance<GamePlayCenter>.GetInstance().IsExtra)
        {
            currViewType = ViewType.Match;

        } else // 普通关卡中
        {
            currViewType = ViewType.Battle;
        }
        ShowCurrView();
        InitTaskPop();
        ShowTaskPop();
        CheckGuide();
    }

    /// <summary>
    /// Checks guides 201, 301 and 601 in that order and acts on the first one that is not yet in
    /// oneTimeGuide and whose module is unlocked. At most one guide is shown per call. With
    /// onlyGetResult set to true, it only reports whether such a guide exists and shows nothing.
    /// </summary>
    public bool CheckGuide(bool onlyGetResult = false)
    {
        if (!SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(201) && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.Module_MarbleUnlock))
        {
            if (!onlyGetResult)
            {
                SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(201);
            }
            return true;
        }
        if (!SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(301) && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.Module_MarbleUpgrade))
        {
            if (!onlyGetResult)
            {
                SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(301);
            }
            return true;
        }
        if (!SingletonInstance<GuideModel>.GetInstance().Guide.oneTimeGuide.Contains(601) && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_LittleGame))
        {
            if (!onlyGetResult)
            {
                SingletonInstance<GuideCtrl>.GetInstance().ShowGuide(601);
            }
            return true;
        }
        return false;
    }
    #endregion

    #region 功能相关 Apps
    /// <summary>
    /// Handler for onCurrencyUpdate, where before holds the old values. With null, which is the
    /// initial call from InitView, the texts are set directly. Otherwise coin and energy each
    /// animate from the old value to the current one.
    /// </summary>
    private void OnUpdateCurrency(PlayerData_Currency before)
    {
        if (before == null) // 没有之前的数据 则直接赋值
        {
            ComponentAssertion.SetText(GetText("txtCoinCount"), SingletonInstance<CurrencyModel>.GetInstance().Currency.coin.ToString());
            ComponentAssertion.SetText(GetText("txtEnergyCount"), SingletonInstance<CurrencyModel>.GetInstance().Currency.energy.ToString());
        }
        else // 采用数字递增动画
        {
            UITools.TextEffect_NumChange(GetText("txtCoinCount"), before.coin, SingletonInstance<CurrencyModel>.GetInstance().Currency.coin);
            UITools.TextEffect_NumChange(GetText("txtEnergyCount"), before.energy, SingletonInstance<CurrencyModel>.GetInstance().Currency.energy);
        }
        // 刷新体力恢复按钮显示状态
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnEnergyRecovery"), !SingletonInstance<CurrencyModel>.GetInstance().IsEnergyFull);
    }

    private void ShowSetting()
    {
        UIManager.OpenUIWindow<SettingWindow>();
    }

    public void ChangeCurrView(ViewType tar)
    {
        // Choosing the tab that is already selected does nothing, so the open window is not hidden
        // and reopened.
        if (currViewType == tar)
        {
            return;
        }
        // The hide must run before currViewType changes, because HideCurrView chooses the window
        // from the old value.
        HideCurrView();
        currViewType = tar;
        ShowCurrView();
    }

    private void HideCurrView()
    {
        // Windows are hidden by name string, so each name here must match the window type opened
        // for the same case in ShowCurrView.
        switch (currViewType)
        {
            case ViewType.Battle:
                UIManager.HideUI("WorldMapWindow");
                break;
            case ViewType.Bag:
                UIManager.HideUI("BagWindow");
                break;
            case ViewType.LittleGame:
                UIManager.HideUI("LittleGameListWindow");
                break;
            case ViewType.Match:
                UIManager.HideUI("ExtraLevelMapWindow");
                break;
        }
    }

    private void ShowCurrView()
    {
        // Only Battle shows the top-left pop view; every other view hides it along with the task
        // popup.
        if (currViewType == ViewType.Battle)
        {
            ShowPopView();
        }
        else
        {
            HidePopView();
        }
        
        switch (currViewType)
        {
            case ViewType.Battle:
                UIManager.OpenUIWindow<WorldMapWindow>();
                break;
            case ViewType.Bag:
                UIManager.OpenUIWindow<BagWindow>();
                break;
            case ViewType.LittleGame:
                UIManager.OpenUIWindow<LittleGameListWindow>();
                break;
            case ViewType.Match:
                UIManager.OpenUIWindow<ExtraLevelMapWindow>();
                break;
        }
        // Refreshes the tab selection and the marble red point after every switch.
        UpdateBottomBtns();
    }

    #region 底部按钮相关
    private void UpdateBottomBtns(bool needEffect = false)
    {
        UpdateMarbleRedPoint();
        battleBtnItem.SetSelect(currViewType == ViewType.Battle);
        bagBtnItem.SetSelect(currViewType == ViewType.Bag);
        littleGameBtnItem.SetSelect(currViewType == ViewType.LittleGame);
        matchBtnItem.SetSelect(currViewType == ViewType.Match);
    }

    private void UpdateMarbleRedPoint()
    {
        // The number of marbles needing notice is shown as a count, and the point is hidden when
        // the count is 0. While View_Marble is locked, the point stays hidden whatever the count.
        int count = SingletonInstance<RedPointModel>.GetInstance().NeedNoticeMarble.Count;
        if (!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Marble))
        {
            redPoint_marble.SetNotice(count > 0, count, true);
        } else
        {
            redPoint_marble.SetNotice(false, count, true);
        }
    }
    #endregion

    #region 体力相关
    private void ShowEnergyRecovery()
    {
        UIManager.OpenUIWindow<EnergyRecoveryWindow>();
    }
    #endregion

    #region 场景相关 Scene
    /// <summary>
    /// 显示左上角部分按钮
    /// </summary>
    private void ShowPopView()
    {
        // Re-evaluates every button and red point inside the pop view each time the view is shown.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPopView"), true);
        InitNPCGiftGirl();
        CheckHawkerGiftBtn();
        UpdateModuleRedPoint();
        UpdateTaskRedPoint();
    }

    #region 红点相关
    private void UpdateModuleRedPoint()
    {
        // Each module red point shows only when that module is unlocked and RedPointModel lists it
        // in NoticeModule, and it uses a fixed count of 1.
        redPoint_fruitGame.SetNotice(!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_FruitGame) && SingletonInstance<RedPointModel>.GetInstance().NoticeModule.Contains(RedPointModel.Module.FruitGame), 1, false);
        redPoint_giftGirl.SetNotice(!SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_GiftGirl) && SingletonInstance<RedPointModel>.GetInstance().NoticeModule.Contains(RedPointModel.Module.GiftGirl), 1, false);
    }

    private void UpdateTaskRedPoint()
    {
        // Shows the task notice count and is hidden when the count is 0.
        redPoint_task.SetNotice(SingletonInstance<RedPointModel>.GetInstance().NoticeTaskCount > 0, SingletonInstance<RedPointModel>.GetInstance().NoticeTaskCount, true);
    }
    #endregion

    /// <summary>
    /// 隐藏左上角部分按钮
    /// </summary>
    private void HidePopView()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPopView"), false);
        HideTaskPop();
    }

    #region NPC小姐姐
    private void InitNPCGiftGirl()
    {
        // The button appears only when a gift can be claimed and the module is unlocked. The
        // begin, gift and end events from NPCGiftGirlCtrl re-run this check.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnGiftGirl"), SingletonInstance<NPCGiftGirlModel>.GetInstance().CanGetGift && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_GiftGirl));
    }

    private void ToNPCGiftGirl()
    {
        // The lock is checked first, so a locked module gives a notice. When the module is
        // unlocked but there is nothing to claim, the click is ignored silently.
        if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_GiftGirl))
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_GiftGirl)));
            return;
        }
        if (!SingletonInstance<NPCGiftGirlModel>.GetInstance().CanGetGift)
        {
            return;
        }
        UIManager.OpenUIWindow<NPCGiftGirlWindow>();
    }
    #endregion

    #region NPC水果游戏
    private void ShowFruitGame()
    {
        if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_FruitGame))
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_FruitGame)));
            return;
        }
        // The fruit game button opens the hawker window, gated by the View_FruitGame lock.
        UIManager.OpenUIWindow<NPCHawkerWindow>();
    }
    #endregion

    #region NPC商人礼物

    private void ShowHawkerGift()
    {
        if (SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Gift))
        {
            SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(new UIData_Notice(SingletonInstance<LockModuleModel>.GetInstance().GetLockNotice(LockModule.View_Gift)));
            return;
        }
        UIManager.OpenUIWindow<NPCHawkerGiftWindow>();
    }

    private void CheckHawkerGiftBtn()
    {
        // Visible only when a hawker gift can be opened and View_Gift is unlocked. OnAddGift and
        // OnOpenGift re-run this check when the hawker's gift state changes.
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnHawkerGift"), SingletonInstance<NPCHawkerModel>.GetInstance().CanOpenGift && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Gift));
    }
    #region 收到礼物
    private void OnAddGift()
    {
        CheckHawkerGiftBtn();
    }
    private void OnOpenGift(S2CAnsOpenHawkerGift data)
    {
        CheckHawkerGiftBtn();
    }
    #endregion
    #endregion
    #endregion
    #endregion

    #region 任务相关
    private void ShowTask()
    {
        UIManager.OpenUIWindow<TaskWindow>();
    }

    #region 任务条显示
    private void InitTaskPop()
    {
        // Each task slot is hidden when its task data is null.
        SetTaskPopItem(constTaskItem, SingletonInstance<TaskModel>.GetInstance().Task.constTask);
        SetTaskPopItem(mainTaskItem, SingletonInstance<TaskModel>.GetInstance().Task.mainTask);
    }

    private void SetTaskPopItem(UIItemTaskPop item, PlayerData_TaskDetail data)
    {
        ComponentAssertion.SetGameObjectActive(item, data != null);
        if (data != null)
        {
            // The description is looked up by taskId, and the progress shows curr against need.
            item.SetTaskDesc(SingletonInstance<TaskCtrl>.GetInstance().GetTaskDesc(data.taskId));
            item.SetProgress(data.curr, data.need);
        }
    }

    private void ShowTaskPop()
    {
        // The task button's red point is hidden while the popup shows and is restored by
        // HideTaskPop.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtnTask_redPoint"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranTaskPop"), true);
        // Starts from zero scale and grows to 1.2 over 0.3 s, then settles to 1 over 0.1 s, giving
        // a small overshoot.
        GetGameObject("tranTaskPop").transform.localScale = Vector3.zero;
        GetGameObject("tranTaskPop").transform.DOScale(1.2f, 0.3f).onComplete = delegate ()
        {
            GetGameObject("tranTaskPop").transform.DOScale(1f, 0.1f);
        };
        // The position is reset on each show, because EndShowTaskPop moves the popup toward
        // btnTask.
        GetRectTransform("tranTaskPop").anchoredPosition3D = new Vector3(-325, -560, 0);
        // Unity's Invoke calls EndShowTaskPop by its name after 3 seconds, so renaming that method
        // would silently break the auto hide.
        Invoke("EndShowTaskPop", 3f);
    }

    private void EndShowTaskPop()
    {
        // Shrinks to zero over 0.4 s while moving onto the task button's position, then
        // HideTaskPop deactivates the popup and restores the red point.
        GetGameObject("tranTaskPop").transform.DOScale(0f, 0.4f).onComplete = delegate ()
        {
            HideTaskPop();
        };
        GetGameObject("tranTaskPop").transform.DOMove(GetGameObject("btnTask").transform.position, 0.4f);
    }

    private void HideTaskPop()
    {
        // Also called from OnHide and HidePopView, so the popup can be removed before its timed
        // hide.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranTaskPop"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtnTask_redPoint"), true);
    }
    #endregion

    #region 任务领取回包
    private void OnGetConstTaskReward(S2CAnsGetConstTaskReward msg)
    {
        // The reward is read from config by rewardId and shown with msg.multi. The task slots are
        // then refreshed so they show the next task.
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(msg.rewardId), msg.multi));
        InitTaskPop();
    }

    private void OnGetMainTaskReward(S2CAnsGetMainTaskReward msg)
    {
        // Same flow as the const task reward, but for the main task response.
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(SuperConfig.ConfigDataBase<CFG_Reward>.Get(msg.rewardId), msg.multi));
        InitTaskPop();
    }
    #endregion
    #endregion
}
