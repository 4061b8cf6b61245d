/*
 * Shows a popup with the gift girl's current rewards and the three daily time windows from config,
 * and lets the player claim the rewards. OnInit wires the close and claim buttons and caches the
 * reward slots under tranGift, once. OnOpen raises the shared render use count, subscribes to
 * NPCGiftGirlCtrl events and fills the view; OnHide undoes each of those steps. Claiming only
 * sends a request: when onGetGift fires, the window closes and a RewardWindow opens. When
 * onEndWork fires, the window closes without rewards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NPCGiftGirlWindow : UIWindowBase
{
    UIItemRewardCommon[] giftItems;
    #region 游戏流程 Game
    // 界面打开 - 用于注册事件 显示数据
    public override void OnOpen()
    {
        // Paired with the -1 in OnHide, so each open and hide cycle leaves the render use count
        // where it started.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(transform, null, true);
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
        UnregisteredEvent();
        // Releases the models held by the reward slots before the render use count is lowered
        // below.
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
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

    private void ClearAllModelUse()
    {
        // Uses the slots cached in OnInit, so OnInit must have run first. Slots hidden because
        // there are fewer gifts are still cleared.
        for (int i = 0; i < giftItems.Length; i++)
        {
            giftItems[i].ClearModelUse();
        }
    }

    /// <summary>
    /// 初始化UI组件
    /// </summary>
    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnGet"), GetGift);
        // The number of slots is fixed by the children present under tranGift; InitGift shows only
        // as many slots as there are gifts.
        giftItems = GetRectTransform("tranGift").GetComponentsInChildren<UIItemRewardCommon>();
    }

    private void InitData()
    {

    }

    private void RegisteredEvent()
    {
        // Each += here has a matching -= in UnregisteredEvent on hide, so reopening the window
        // does not stack handlers.
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onGetGift += OnGetGift;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onEndWork += OnWorkEnd;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onGetGift -= OnGetGift;
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().onEndWork -= OnWorkEnd;
    }

    private void InitView()
    {
        SingletonInstance<RedPointCtrl>.GetInstance().NoticeModule(RedPointModel.Module.GiftGirl);
        // Each config time is read as a minute count: /60 gives the hour and %60 the minutes, each
        // padded to two digits, so 450 shows as 07:30. Index 0 is the start of the window and
        // index 1 its end.
        string begin1 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftBreakfastTime[0] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftBreakfastTime[0] % 60).ToString("00");
        string end1 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftBreakfastTime[1] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftBreakfastTime[1] % 60).ToString("00");
        ComponentAssertion.SetText(GetText("txtTime1"), begin1 + "~" + end1);
        string begin2 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftLunchTime[0] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftLunchTime[0] % 60).ToString("00");
        string end2 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftLunchTime[1] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftLunchTime[1] % 60).ToString("00");
        ComponentAssertion.SetText(GetText("txtTime2"), begin2 + "~" + end2);
        string begin3 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftDinnerTime[0] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftDinnerTime[0] % 60).ToString("00");
        string end3 = (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftDinnerTime[1] / 60).ToString("00") + ":" + (SingletonInstance<NPCGiftGirlModel>.GetInstance().CFGGiftGirl.giftDinnerTime[1] % 60).ToString("00");
        ComponentAssertion.SetText(GetText("txtTime3"), begin3 + "~" + end3);
        InitGift();

        // Reports entry into the gift girl view on every open.
        SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_GiftGirl);
    }

    private void InitGift()
    {
        for (int i = 0; i < giftItems.Length; i++)
        {
            int index = i;
            // Slot i is visible only when gift has an entry i. With 4 slots and 2 gifts, slots 0
            // and 1 show and slots 2 and 3 are hidden.
            ComponentAssertion.SetGameObjectActive(giftItems[index], index < SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.gift.Count);
            // 展示礼物
            if (index < SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.gift.Count)
            {
                // Each gift entry is a reward id, which is turned into a display reward for the
                // slot.
                PlayerData_SingleReward reward = PlayerData_SingleReward.CreateByRewardId(SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.gift[index]);
                giftItems[index].ShowRewardItem(reward);
            }
        }
    }
    #endregion

    #region 功能相关 Apps

    private void GetGift()
    {
        // Nothing changes in the UI here; the result arrives through onGetGift and is handled in
        // OnGetGift.
        SingletonInstance<NPCGiftGirlCtrl>.GetInstance().Send_GetGift();
    }

    /// <summary>
    /// 领取礼包回包
    /// </summary>
    private void OnGetGift()
    {
        // Close starts the closing animation first. The reward list is then built from the model's
        // gift list as it is when the event fires, and it is shown in a separate RewardWindow.
        Close();
        List<PlayerData_SingleReward> list = new List<PlayerData_SingleReward>();
        for (int i = 0; i < SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.gift.Count; i++)
        {
            list.Add(PlayerData_SingleReward.CreateByRewardId(SingletonInstance<NPCGiftGirlModel>.GetInstance().GiftGirl.gift[i]));
        }
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(list));
    }

    private void OnWorkEnd()
    {
        Close();
    }

    private void Close()
    {
        // Plays the popup close tween and hides the window only in its callback. As a result,
        // OnHide's unsubscribing and cleanup run after the animation finishes.
        UITools.PopUIVIew_Close(transform, delegate ()
        {
            UIManager.HideUI(this);
        }, true);
    }
    #endregion
}
