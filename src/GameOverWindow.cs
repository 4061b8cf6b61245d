/*
 * Shows the end-of-level screen: a win or lose panel, a scrolling grid of settlement rewards, and
 * buttons to leave, go on, replay or collect the reward. On open, the window adds one render use,
 * subscribes to the settlement reward event, reads its UIData_GameOver and lays out the view;
 * OnHide undoes each of these steps. Reward data is built from the SettlementModel snapshot, and
 * each list row shows up to three entries. When the reward event arrives, an optional multiplier
 * roll animation plays, the panel refreshes, and icons fly from each visible reward cell to the
 * player head item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameOverWindow : UIWindowBase
{
    /// <summary>
    /// Rows that have been bound by the list; their marble items are told to release models when
    /// the window hides.
    /// </summary>
    private List<UIItemSingleRewardCommonArray> needClearModelItems = new List<UIItemSingleRewardCommonArray>();
    /// <summary>
    /// Flat reward list in display order: coin, energy, then one entry per marble. The indices here
    /// are the data indices that InitRewardItem and GetResourceEffect use.
    /// </summary>
    private List<RewardWindow.RewardInfoCommon> rewardData = new List<RewardWindow.RewardInfoCommon>();
    /// <summary>
    /// Number of reward cells per list row; every row count and index computation divides or
    /// multiplies by it.
    /// </summary>
    private int eachLineCount = 3;

    private Text[] bigRewardTexts;
    /// <summary>
    /// Maps a reward's data index to the cell now showing it. Because the list recycles cells, an
    /// entry is overwritten when another row is bound to the same cell.
    /// </summary>
    private Dictionary<int, UIItemSingleRewardCommon> rewardItemPos = new Dictionary<int, UIItemSingleRewardCommon>();

    private UIWarpContent warpReward;
    private UIData_GameOver myUIData;

    private GameSettle_GetResource settleReward;

    public override void OnOpen()
    {
        // Matched by ChangeRenderUseCount(-1) in OnHide, so each open and hide pair leaves the
        // count unchanged.
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);

        RegisteredEvent();

        InitData();

        InitView();
    }

    public override void OnInit()
    {
        base.OnInit();

        // Caches warpReward and bigRewardTexts and wires the buttons. InitView and the reward
        // methods read these fields.
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();

        UnregisteredEvent();

        // Runs before the model cleanup, so the flying effects under tranRewardEffect are removed
        // from the previous showing.
        DestoryAllRewardEffect();

        ClearAllModelUse();

        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
    }

    public override void OnRefresh()
    {

    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Yields nothing of its own, so the coroutine finishes on its first step.
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    private void ClearAllModelUse()
    {
        // Each row holds eachLineCount marble items, and all of them are cleared, hidden ones
        // included. The list is then emptied for the next showing.
        for(int i = 0; i < needClearModelItems.Count; i++)
        {
            for(int j = 0; j < needClearModelItems[i].marbleItems.Count; j++)
            {
                needClearModelItems[i].marbleItems[j].ClearModelUse();
            }
        }

        needClearModelItems.Clear();
    }

    #region 初始化
    private void InitUIField()
    {
        warpReward = GetGameObject("warpReward").GetComponent<UIWarpContent>();
        bigRewardTexts = GetRectTransform("tranBigRewardText").GetComponentsInChildren<Text>();

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBack"), Back);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnNext"), Next);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnQuickReplay"), QuickReplay);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnToMarble"), ToMarble);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnPlayAgain"), PlayAgain);

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnGetNormal"), GetSettleReward_Normal);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnGetMulti"), GetSettleReward_Multi);

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnToBigReward"), ShowBigReward);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnGetBigReward"), GetSettleReward_BigReward);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnCloseBigReward"), HideBigReward);
    }

    /// <summary>
    /// A missing or wrongly typed uiData leaves myUIData null; the `as` cast yields null for the
    /// wrong type. InitView then logs the error and hides the window.
    /// </summary>
    private void InitData()
    {
        if (uiData == null)
        {
            myUIData = null;
            
            return;
        }

        myUIData = uiData as UIData_GameOver;
    }

    private void RegisteredEvent()
    {
        SingletonInstance<SettlementCtrl>.GetInstance().onGetSettleReward += OnGetSettleReward;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<SettlementCtrl>.GetInstance().onGetSettleReward -= OnGetSettleReward;
    }

    private void InitView()
    {
        if (myUIData == null)
        {
            CustomDebug.LogError("GameOverWindow : myUIData is null!");
            UIManager.HideUI(this);
            return;
        }

        // The roll effect and the multiplier badge start hidden; they are shown only after a
        // reward is received.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), false);
        ComponentAssertion.SetGameObjectActive(GetGameObject("imgMultiResult"), false);

        // InitInfo reads rewardData.Count, so the rewards must be built first.
        InitSettleReward();

        InitInfo();

        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranWin"), myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(GetRectTransform("tranLose"), !myUIData.isWin);

        // A win on a zone's last level may announce the next zone. The notice is shown only if the
        // next zone exists in CFG_RegionMap and OneNoticeCtrl still wants it. The call to
        // SendShowNotice_ZoneUnlock then records it.
        if (myUIData.isWin && SingletonInstance<LevelModel>.GetInstance().IsLastLevelOfZone(SingletonInstance<GamePlayCenter>.GetInstance().ZoneId, SingletonInstance<GamePlayCenter>.GetInstance().RegionLevelId))
        {
            int nextZoneId = SingletonInstance<LevelModel>.GetInstance().GetNextZone(SingletonInstance<GamePlayCenter>.GetInstance().ZoneId);
            if(SuperConfig.ConfigDataBase<CFG_RegionMap>.Contains(nextZoneId) && SingletonInstance<OneNoticeCtrl>.GetInstance().GetNeedNoticeZoneUnlock(nextZoneId))
            {
                UIData_Notice uiData = new UIData_Notice(string.Format("\"{0}\"已开启", SuperConfig.ConfigDataBase<CFG_RegionMap>.Get(nextZoneId).name));
                SingletonInstance<NoticeCtrl>.GetInstance().BeginNotice(uiData);

                SingletonInstance<OneNoticeCtrl>.GetInstance().SendShowNotice_ZoneUnlock(nextZoneId);
            }
        }

        // GetNextLevelId returns -1 when there is no next level, and then Next is hidden even on a
        // win.
        bool show_next = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.GetNextLevelId() != -1 && myUIData.isWin;
        bool show_quickReplay = SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.CanQuickReplay();
        
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnNext"), show_next);
        // Back moves 200 to the left whenever a button sits beside it, and otherwise stays
        // centred.
        GetRectTransform("btnBack").anchoredPosition3D = ((show_next || show_quickReplay) ? new Vector3(-200, 0, 0) : Vector3.zero);

        ComponentAssertion.SetGameObjectActive(GetGameObject("btnQuickReplay"), show_quickReplay);

        // On a loss with the marble view unlocked, btnToMarble appears and btnPlayAgain moves 200
        // to the right to make room.
        bool show_playAgain = !myUIData.isWin && !SingletonInstance<LockModuleModel>.GetInstance().IsModuleLocked(LockModule.View_Marble);
        ComponentAssertion.SetGameObjectActive(GetGameObject("btnToMarble"), show_playAgain);
        GetRectTransform("btnPlayAgain").anchoredPosition3D = (show_playAgain ? new Vector3(200, 0, 0) : Vector3.zero);
    }
    #endregion

    #region 按钮事件
    private void Back()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.BackToMain();
    }

    private void Next()
    {
        SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.Next();
    }

    private void QuickReplay()
    {
        // The check is repeated here because the button state is set once in InitView.
        if(!SingletonInstance<GamePlayCenter>.GetInstance().GamePlayCtrl.CanQuickReplay()) return;

        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.ReplayRewardLevel);
    }

    private void ToMarble()
    {
        PVEPlayCtrl.GetInstance().BackToMarble();
    }

    private void PlayAgain()
    {
        PVEPlayCtrl.GetInstance().PlayAgain();
    }
    #endregion

    #region 通关奖励
    /// <summary>
    /// Takes the current settlement snapshot and flattens it. Coin and energy are added only when
    /// positive, and each marble entry is added with its value as the parameter.
    /// </summary>
    private void InitSettleReward()
    {
        settleReward = SingletonInstance<SettlementModel>.GetInstance().SettleGetResource;

        rewardData.Clear();
        if(settleReward.TotalCoin > 0)
        {
            rewardData.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Coin, settleReward.TotalCoin));
        }
        if(settleReward.TotalEnergy > 0)
        {
            rewardData.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Energy, settleReward.TotalEnergy));
        }
        for(int i = 0; i < settleReward.TotalMarble.Count; i++)
        {
            rewardData.Add(new RewardWindow.RewardInfoCommon(RewardItemType.Marble, settleReward.TotalMarble[i]));
        }

        InitRewardList();
    }

    private void InitRewardList()
    {
        // These two images are shown only when there is nothing to list.
        ComponentAssertion.SetGameObjectActive(GetGameObject("imgMisc_1"), rewardData.Count == 0);
        ComponentAssertion.SetGameObjectActive(GetGameObject("imgMisc_2"), rewardData.Count == 0);
        warpReward.arrangement = UIWarpContent.Arrangement.Vertical;
        warpReward.cellHeight = 235;
        warpReward.cellHeightSpace = 10;
        // Movement is stopped and content reset to the top, so a reopened window does not keep the
        // previous scroll.
        warpReward.scrollRect.StopMovement();
        warpReward.content.anchoredPosition3D = Vector2.zero;
        warpReward.goItemPrefabName = "UIItemSingleRewardCommonArray";
        warpReward.onInitializeItem = InitRewardItem;
        warpReward.viewCount = 4;

        // Row count is the ceiling of rewards / eachLineCount. With 7 rewards, 7/3 = 2 and the
        // remainder 1 adds a row, giving 3.
        int maxline = rewardData.Count / eachLineCount;
        if (rewardData.Count % eachLineCount > 0) maxline++;

        // Three rows give 3*235 + 2*10 = 725, clamped to 580. Zero rewards give 0 + (-1)*10 = -10,
        // so the viewport falls back to one cell height of 235.
        float height = maxline * warpReward.cellHeight + (maxline - 1) * warpReward.cellHeightSpace;
        if (height <= 0) height = warpReward.cellHeight;//保证最少有一行高
        else if (height >= 580) height = 580;

        (warpReward.scrollRect.transform as RectTransform).sizeDelta = new Vector2(720, height);
        warpReward.Init(maxline);
    }

    /// <summary>
    /// Called by the list each time a row is bound. dataIndex is the row number, not a reward
    /// index.
    /// </summary>
    private void InitRewardItem(GameObject go, int dataIndex)
    {
        UIItemSingleRewardCommonArray item = go.GetComponent<UIItemSingleRewardCommonArray>();

        if (item != null)
        {
            if (!needClearModelItems.Contains(item)) needClearModelItems.Add(item);

            // pos is the number of filled cells in this row, capped at eachLineCount. With 7
            // rewards, row 0 gives 7, capped to 3, and row 2 gives 7 - 6 = 1.
            int pos = rewardData.Count - dataIndex * eachLineCount;
            if (pos > eachLineCount) pos = eachLineCount;
            item.SetPos(pos);

            for (int i = 0; i < eachLineCount; i++)
            {
                // Cells past the end of rewardData are hidden, so the last row may show fewer than
                // three.
                int index = dataIndex * eachLineCount + i;
                ComponentAssertion.SetGameObjectActive(item.marbleItems[i], index < rewardData.Count);
                if (index < rewardData.Count)
                {
                    item.marbleItems[i].ShowRewardItem(rewardData[index].type, rewardData[index].intPara1);

                    if (!rewardItemPos.ContainsKey(index))
                    {
                        rewardItemPos.Add(index, item.marbleItems[i]);
                    }
                    else
                    {
                        rewardItemPos[index] = item.marbleItems[i];
                    }
                }
            }
        }
    }

    private void GetSettleReward_Normal()
    {
        SingletonInstance<SettlementCtrl>.GetInstance().Send_GetSettleReward(LevelSettleRewardType.Normal);
    }

    private void GetSettleReward_Multi()
    {
        // The multiplied claim is allowed only on a win and before any settlement reward has been
        // taken. This method only starts the ad of the matching type and sends no claim itself.
        if (!myUIData.isWin || SingletonInstance<SettlementModel>.GetInstance().GetSettleRewardTimes > 0) return;
        
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.SettleMultiReward);
    }

    private void GetSettleReward_BigReward()
    {
        // Same conditions as the multiplied claim, plus LevelModel must report the big reward as
        // available.
        if (!myUIData.isWin || SingletonInstance<SettlementModel>.GetInstance().GetSettleRewardTimes > 0 || !SingletonInstance<LevelModel>.GetInstance().CanGetBigReward) return;

        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.SettleBigReward);
    }

    private void OnGetSettleReward(S2CAnsGetPVESettleReward msg)
    {
        if(msg.type == LevelSettleRewardType.BigReward)
        {
            // StartCoroutine needs an active object, so a hidden window skips the roll animation
            // and goes straight to the effects.
            if(isActiveAndEnabled)
            {
                StartCoroutine(BigRewardEffect(msg.multi, () => GetResourceEffect(msg)));
            }
            else
            {
                GetResourceEffect(msg);
            }
        }
        else
        {
            GetResourceEffect(msg);
        }
    }

    private void GetResourceEffect(S2CAnsGetPVESettleReward msg)
    {
        // Refreshes the collect and gotten panels first, so they reflect the new
        // GetSettleRewardTimes.
        InitInfo();

        if (msg.multi > 1)
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("imgMultiResult"), true);
            // The badge sprite name ends in the multiplier, so a multiplier of 2 loads
            // D_gameOver_num_2.
            ComponentAssertion.SetImg(GetImage("imgMultiResult"), "D_gameOver_num_" + msg.multi, true);
        }

        SoundManager.GetInstance().PlaySound(4);

        if (rewardItemPos == null || rewardItemPos.Count == 0) return;

        Vector3 endPos = UIManager.GetUI<PVPGamePlayWindow>().selfPlayerHeadItem.transform.position;
        // The band runs from the first reward's cell down to one viewport height lower, raised by
        // half a cell. Only cells whose centre lies inside it get a flying effect.
        float checkUpPos = rewardItemPos[0].transform.position.y;
        float checkDownPos = checkUpPos - (warpReward.scrollRect.transform as RectTransform).sizeDelta.y + warpReward.cellHeight * 0.5f;
        for(int i = 0; i < rewardData.Count; i++)
        {
            if (rewardItemPos.ContainsKey(i) && rewardItemPos[i].transform.position.y <= checkUpPos && rewardItemPos[i].transform.position.y >= checkDownPos)//已经在滑动框的中间了
            {
                Vector3 startPos = rewardItemPos[i].transform.position;
                // Every effect flies from its cell to the player head item. Coin and energy
                // amounts are multiplied by msg.multi, while the marble effect receives the
                // multiplier as a separate argument.
                switch (rewardData[i].type)
                {
                    case RewardItemType.Marble:
                        {
                            UIItemMarbleGetEffect effect = Object.Instantiate(ResourceManager.Load<UIItemMarbleGetEffect>("UIItemMarbleGetEffect"));
                            effect.transform.SetParent(GetGameObject("tranRewardEffect").transform);
                            effect.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                            effect.transform.localEulerAngles = Vector3.zero;
                            effect.transform.position = startPos;
                            effect.SetPara(8, 0.4f);
                            effect.Init(rewardData[i].intPara1, startPos, endPos, msg.multi);
                        }
                        break;
                    case RewardItemType.Coin:
                        {
                            UIItemCurrencyGetEffect effect = Object.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                            effect.transform.SetParent(GetGameObject("tranRewardEffect").transform);
                            effect.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                            effect.transform.localEulerAngles = Vector3.zero;
                            effect.transform.position = startPos;
                            effect.SetPara(0.06f, 1, 0.12f);
                            effect.Init("D_common_currency_coin_01", startPos, endPos, rewardData[i].intPara1 * msg.multi);
                        }
                        break;
                    case RewardItemType.Energy:
                        {
                            UIItemCurrencyGetEffect effect = Object.Instantiate(ResourceManager.Load<UIItemCurrencyGetEffect>("UIItemCurrencyGetEffect"));
                            effect.transform.SetParent(GetGameObject("tranRewardEffect").transform);
                            effect.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                            effect.transform.localEulerAngles = Vector3.zero;
                            effect.transform.position = startPos;
                            effect.SetPara(0.06f, 1, 0.12f);
                            effect.Init("D_common_currency_energy_01", startPos, endPos, rewardData[i].intPara1 * msg.multi);
                        }
                        break;
                }
            }
        }
    }

    private void DestoryAllRewardEffect()
    {
        // The children are gathered first, so that destroying them does not disturb the index walk
        // over parent.childCount.
        List<GameObject> needDestroy = new List<GameObject>();
        Transform parent = GetGameObject("tranRewardEffect").transform;
        for(int i = 0; i < parent.childCount; i++)
        {
            needDestroy.Add(parent.GetChild(i).gameObject);
        }

        for(int i = 0; i < needDestroy.Count; i++)
        {
            Destroy(needDestroy[i]);
        }
    }

    private void HideBigReward()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBigReward"), false);
    }

    /// <summary>
    /// Shows the big-reward panel at rest: only the first text is visible, centred with its fixed
    /// label. The other texts stay hidden until BigRewardEffect runs.
    /// </summary>
    private void ShowBigReward()
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBigReward"), true);

        for(int i = 0; i < bigRewardTexts.Length; i++)
        {
            if(i == 0)
            {
                ComponentAssertion.SetGameObjectActive(bigRewardTexts[i], true);
                ComponentAssertion.SetText(bigRewardTexts[i], "X6");
                bigRewardTexts[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                ComponentAssertion.SetGameObjectActive(bigRewardTexts[i], false);
            }
        }
    }

    private IEnumerator BigRewardEffect(int mutil, System.Action onComplete)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), true);

        // 270 sits above the centre, where the non-leading texts wait out of view.
        Vector3 beginPos = new Vector3(0, 270, 0);

        for(int i = 0; i < bigRewardTexts.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(bigRewardTexts[i], true);
            if (i > 0) bigRewardTexts[i].transform.localPosition = beginPos;
        }

        //数字滚动
        List<IEnumerator> ieList = new List<IEnumerator>();
        int maxScrollCount = 10;
        float maxTime = 0.1f;

        for(int i = 0; i < bigRewardTexts.Length; i++)
        {
            int index = i;
            // The first text starts half a pass in, so it begins at the centre, which is y = 0.
            // Each later text starts 0.05 s after the previous one, staggering the columns.
            float time = index == 0 ? maxTime * 0.5f : 0;
            IEnumerator ie = TextScrollEffect(bigRewardTexts[index], 270, -270, time, maxTime, maxScrollCount);
            ieList.Add(ie);
            StartCoroutine(ie);
            if (index > 0) yield return new WaitForSeconds(maxTime * 0.5f);
        }

        // 9 * 0.1 = 0.9 s after the last start, every scroll is stopped, whatever pass it has
        // reached.
        yield return new WaitForSeconds((maxScrollCount - 1) * maxTime);
        for(int i = 0; i < ieList.Count; i++)
        {
            StopCoroutine(ieList[i]);
        }

        for(int i = 0; i < bigRewardTexts.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(bigRewardTexts[i], true);
            if (i > 0)
            {
                bigRewardTexts[i].transform.localPosition = beginPos;
            }
            else
            {
                // The leading text is fixed at the centre and shows the real multiplier from the
                // server message.
                bigRewardTexts[i].transform.localPosition = Vector3.zero;
                ComponentAssertion.SetText(bigRewardTexts[i], "X" + mutil);
            }
        }

        //晃动
        bigRewardTexts[0].rectTransform.DOAnchorPos3DY(-30, 0.2f);
        yield return new WaitForSeconds(0.2f);
        bigRewardTexts[0].rectTransform.DOAnchorPos3DY(15, 0.3f);
        yield return new WaitForSeconds(0.3f);
        bigRewardTexts[0].rectTransform.DOAnchorPos3DY(0, 0.1f);
        yield return new WaitForSeconds(1.2f + 0.4f);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlayEffect"), false);
        if(onComplete != null) onComplete();
    }

    /// <summary>
    /// Moves the text linearly from begin to end once every maxTime seconds, for maxCount passes.
    /// At currTime 0.05 with maxTime 0.1, y = 270 + 0.5 * (-540) = 0.
    /// </summary>
    private IEnumerator TextScrollEffect(Text text, float begin, float end, float currTime, float maxTime, int maxCount)
    {
        int currCount = 0;
        Vector3 pos = Vector3.zero;
        while(currCount < maxCount)
        {
            // A new random label is drawn only at the start of a pass. Random.Range with integers
            // excludes the maximum, so the label is X3 to X6.
            if(currTime == 0) ComponentAssertion.SetText(text, "X" + Random.Range(3, 7));

            pos.y = begin + currTime / maxTime * (end - begin);
            text.transform.localPosition = pos;

            yield return 0;

            currTime += Time.deltaTime;
            // The leftover time is dropped on wrap, so every pass restarts exactly at begin.
            if(currTime > maxTime)
            {
                currCount++;
                currTime = 0;
            }
        }
    }

    private void InitInfo()
    {
        HideBigReward();

        // Runs on open and again after each reward event, so every toggle here must be recomputed
        // from the models rather than from earlier state.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtnWin"), myUIData.isWin);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranBtnLose"), !myUIData.isWin);

        if (myUIData.isWin)
        {
            // With no rewards the panel shows the collected state at once; otherwise it follows
            // whether any settlement reward has been taken.
            if(rewardData.Count == 0)
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranNotGet"), false);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranGotton"), true);
            }
            else
            {
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranNotGet"), SingletonInstance<SettlementModel>.GetInstance().GetSettleRewardTimes == 0);
                ComponentAssertion.SetGameObjectActive(GetGameObject("tranGotton"), SingletonInstance<SettlementModel>.GetInstance().GetSettleRewardTimes > 0);
            }

            // The multiply button and the big-reward entry button are mutually exclusive, switched
            // by CanGetBigReward.
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnGetMulti"), !SingletonInstance<LevelModel>.GetInstance().CanGetBigReward);
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnToBigReward"), SingletonInstance<LevelModel>.GetInstance().CanGetBigReward);

            // The cast to float avoids integer division, which would give 0 until the points reach
            // the maximum. Half the maximum fills the bar to 0.5.
            GetImage("imgBigRewardProgress").fillAmount = SingletonInstance<LevelModel>.GetInstance().Level.bigRewardPoint / (float)ConstData.MAX_BIG_REWARD_POINT;
            ComponentAssertion.SetText(GetText("txtBigRewardProgress"), string.Format("幸运大奖 {0}/{1}", SingletonInstance<LevelModel>.GetInstance().Level.bigRewardPoint, ConstData.MAX_BIG_REWARD_POINT));
        }
        else
        {
            // On a loss, the normal reward is requested at once because the loss screen has no
            // collect buttons. InitInfo runs again from GetResourceEffect and asks again, but
            // SettlementCtrl sends nothing once the reward was taken, so it is paid once.
            GetSettleReward_Normal();
        }
    }
    #endregion
}
