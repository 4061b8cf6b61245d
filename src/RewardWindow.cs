/*
 * Shows a reward popup whose cells are built from the coin, energy and marble values in
 * UIData_Reward, three cells per row of a recycling vertical list. InitView logs an error and
 * hides when there is no data. It then chooses between the double and normal button groups from
 * canDouble and fills rewardData before the list is initialized, because InitRewardItem reads
 * rewardData by index. The double button asks AdCtrl for a DoubleReward ad. Either confirm button
 * plays the close animation, hides the window and then calls onClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 奖励界面的UI部分
/// </summary>
public class RewardWindow : UIWindowBase
{
    UIWarpContent warpReward;
    /// <summary>
    /// Each distinct recycled row object is recorded once, so ClearAllModelUse on hide releases the
    /// models of every row the list produced.
    /// </summary>
    List<UIItemSingleRewardCommonArray> needClearModelItems = new List<UIItemSingleRewardCommonArray>();

    /// <summary>
    /// Rebuilt by InitView on each open; coin and energy cells come first, then one cell per marble
    /// id.
    /// </summary>
    List<RewardInfoCommon> rewardData = new List<RewardInfoCommon>();
    int eachLineCount = 3;
    UIData_Reward myUIData;
    public override void OnOpen()
    {
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(this.transform);
    }



    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
        ClearAllModelUse();
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
    }

    public override void OnRefresh()
    {
    }


    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }


    private void ClearAllModelUse()
    {
        for (int i = 0; i < needClearModelItems.Count; i++)
        {
            for (int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
            {
                needClearModelItems[i].marbleItems[j].ClearModelUse();
            }
        }
        needClearModelItems.Clear();
    }
    private void InitUIField()
    {
        warpReward = GetGameObject("warpReward").GetComponent<UIWarpContent>();
        // Both confirm buttons, one in each button group, share the same close path.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSure1"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnSure2"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnDoubleReward"), GetDoubleReward);
    }
    private void InitData()
    {
        if (uiData != null)
        {
            myUIData = uiData as UIData_Reward;
        }
        else
        {
            // Reset so that a previous open's data is not reused when this open brings none.
            myUIData = null;
        }
    }
    private void RegisteredEvent()
    {
    }
    private void UnregisteredEvent()
    {
    }
    private void InitView()
    {
        if (myUIData == null)
        {
            // With no data there is nothing to list, so the window hides at once and the list is
            // never initialized.
            CustomDebug.LogError("RewardWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        ComponentAssertion.SetGameObjectActive(GetGameObject("tranDouble"), myUIData.canDouble);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranNormal"), !myUIData.canDouble);

        SoundManager.GetInstance().PlaySound(4);


        rewardData.Clear();
        // Only positive amounts produce a cell; for example, coin 0, energy 5 and two marbles give
        // three entries: energy, then the two marbles.
        if (myUIData.coin > 0)
        {
            rewardData.Add(new RewardInfoCommon(RewardItemType.Coin, myUIData.coin));
        }
        if (myUIData.energy > 0)
        {
            rewardData.Add(new RewardInfoCommon(RewardItemType.Energy, myUIData.energy));
        }
        int propCount = myUIData.props.Count;
        for (int i = 0; i < myUIData.marbles.Count; i++)
        {
            // Marble entries store the marble id in intPara1, where coin and energy entries store
            // the amount.
            rewardData.Add(new RewardInfoCommon(RewardItemType.Marble, myUIData.marbles[i]));
        }

        InitRewardList();
    }

    private void InitRewardList()
    {
        #region 试着用 warpcontent 创造列表
        warpReward.arrangement = UIWarpContent.Arrangement.Vertical;
        warpReward.cellHeight = 235f;
        warpReward.cellHeightSpace = 10;
        warpReward.scrollRect.StopMovement();
        warpReward.content.anchoredPosition3D = Vector3.zero;
        warpReward.goItemPrefabName = "UIItemSingleRewardCommonArray";
        warpReward.onInitializeItem = InitRewardItem;
        warpReward.viewCount = 4;


        // Ceiling of rewards / 3: 4 rewards give 1 + 1 = 2 rows.
        int line = rewardData.Count / eachLineCount;
        if (rewardData.Count % eachLineCount > 0)
            line++;
        warpReward.Init(line);
        #endregion

    }

    /// <summary>
    /// 初始化垂直滚动列表的每一项
    /// </summary>
    /// <param name="go"></param>
    /// <param name="dataIndex"></param>
    private void InitRewardItem(GameObject go, int dataIndex)
    {
        UIItemSingleRewardCommonArray item = go.GetComponent<UIItemSingleRewardCommonArray>();
        if (item != null)
        {
            // 每个item的模型创建都交给ui处理
            if (!needClearModelItems.Contains(item))
            {
                needClearModelItems.Add(item);
            }
            // 当前这一行有几个
            int pos = rewardData.Count - dataIndex * eachLineCount;
            // pos is the number of rewards from this row's start, capped at 3; with 7 rewards, row
            // 0 gives 7, capped to 3, and row 2 gives 7 - 6 = 1. SetPos receives that count.
            if (pos > eachLineCount)
                pos = eachLineCount;
            item.SetPos(pos);

            for (int i = 0; i < eachLineCount; i++)
            {
                int realIndex = dataIndex * eachLineCount + i;
                ComponentAssertion.SetGameObjectActive(item.marbleItems[i], realIndex < rewardData.Count);

                if (realIndex < rewardData.Count)
                {
                    // Each cell receives only the type and intPara1 of its entry.
                    item.marbleItems[i].ShowRewardItem(rewardData[realIndex].type, rewardData[realIndex].intPara1);
                }
            }
        }
    }

    private void GetDoubleReward()
    {
        if (myUIData.canDouble == false)
        {
            return;
        }

        C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
        // The ad parameters are doubleFrom as an int, followed by all values of intArrayPara in
        // order.
        para.intParas.Add((int)myUIData.doubleFrom);
        para.intParas.AddRange(myUIData.intArrayPara);
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.DoubleReward, para);
    }

    private void Close()
    {
        // Both buttons are disabled so that repeated taps during the animation cannot start a
        // second close. They are re-enabled before hiding so they work on the next open.
        GetButton("btnSure1").enabled = false;
        GetButton("btnSure2").enabled = false;
        UITools.PopUIVIew_Close(this.transform, () =>
        {
            GetButton("btnSure1").enabled = true;
            GetButton("btnSure2").enabled = true;
            UIManager.HideUI(this);
            // Here HideUI runs first and onClose is invoked after it.
            if (myUIData != null)
            {
                myUIData.onClose?.Invoke();
            }
        });
    }

    /// <summary>
    /// One reward cell. InitView fills intPara1 with the amount for coin or energy and with the id
    /// for a marble; the two-argument constructor sets intPara2 to 1.
    /// </summary>
    public struct RewardInfoCommon
    {
        public RewardItemType type;
        public int intPara1;
        public int intPara2;

        public RewardInfoCommon(RewardItemType type, int para)
        {
            this.type = type;
            this.intPara1 = para;
            this.intPara2 = 1;
        }

        public RewardInfoCommon(RewardItemType type, int para1, int para2)
        {
            this.type = type;
            this.intPara1 = para1;
            this.intPara2 = para2;
        }
    }
}
