/*
 * Runs the hawker's fruit game. It lists the prize marbles with their collected state and switches
 * between a waiting panel with refresh times and a play panel. It shows either the price or an ad
 * option depending on the player's coins, and it animates a spinning arrow toward the prize the
 * server picked. Clicks go to NPCHawkerCtrl as play, ad-for-coin or ad-refresh requests. The
 * controller's refresh event reruns ShowFruitGame, its play event starts the spin, and its
 * countdown event updates the refresh timer. ieFruitGameRewardEffect holds the running spin and
 * also blocks panel switching until the coroutine clears it and redraws the notice, reward popup
 * and price.
 */
using SuperConfig;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NPCHawkerWindow : UIWindowBase
{
    /// <summary>
    /// Prize cells found under tranRewards. Cell i shows marble i of the model's marbleLib.
    /// </summary>
    private UIItemFruitGameReward[] fruitGameRewardItems;

    /// <summary>
    /// The running spin coroutine, or null when idle. CheckShowFuritGameNotice checks it so the
    /// panels are left alone mid-spin.
    /// </summary>
    private System.Collections.IEnumerator ieFruitGameRewardEffect;

    private List<int> showNewMarbles = new List<int>();
    public override void OnOpen()
    {
        RenderImageItem.GetInstance().ChangeRenderUseCount(1);
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(transform, null);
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
        // The render-use count is released on hide, matching the +1 in OnOpen.
        RenderImageItem.GetInstance().ChangeRenderUseCount(-1);
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    #region data
    #endregion

    #region UI
    private void ClearAllModelUse()
    {
        // Releases the model use held by each prize cell when the window hides.
        for (int i = 0; i < fruitGameRewardItems.Length; i++)
        {
            fruitGameRewardItems[i].ClearModelUse();
        }
    }

    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnClose"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnPlay"), PlayFruitGame);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnAdRefresh"), AdRefreshFruitGame);

        fruitGameRewardItems = GetRectTransform("tranRewards").GetComponentsInChildren<UIItemFruitGameReward>();
    }

    #endregion

    #region server event
    private void InitData()
    {
        showNewMarbles.Clear();
    }
    private void RegisteredEvent()
    {
        NPCHawkerCtrl.GetInstance().onGet_RefreshFruitGame += ShowFruitGame;
        NPCHawkerCtrl.GetInstance().onGet_PlayFruitGame += OnGetFruitGameReward;
        NPCHawkerCtrl.GetInstance().onFruitGameAutoRefreshCountDown += OnFruitGameAutoRefreshCountDown;
    }
    private void UnregisteredEvent()
    {
        NPCHawkerCtrl.GetInstance().onGet_RefreshFruitGame -= ShowFruitGame;
        NPCHawkerCtrl.GetInstance().onGet_PlayFruitGame -= OnGetFruitGameReward;
        NPCHawkerCtrl.GetInstance().onFruitGameAutoRefreshCountDown -= OnFruitGameAutoRefreshCountDown;
    }

    #endregion

    private void InitView()
    {
        RedPointCtrl.GetInstance().NoticeModule(RedPointModel.Module.FruitGame);
        // The spin effect starts hidden and is shown only by the spin coroutine.
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);
        FakeServer.S_PlayerMonitorCtrl.GetInstance().EnterModule(GameModule.View_FruitGame);
        ShowFruitGame();
    }
    void Close()
    {
        UITools.PopUIVIew_Close(transform, ()=> 
        {
            UIManager.HideUI(this);
        });
    }

    /// <summary>
    /// Full redraw, used on open and on each refresh event from the controller. It redraws the
    /// prizes, then the wait/play panels, then the price.
    /// </summary>
    void ShowFruitGame()
    {
        InitFruitGameReward();
        CheckShowFuritGameNotice();
        UpdatePrice();
    }
    /// <summary>
    /// Cells beyond the marble list are hidden. The rest show their marble and are marked collected
    /// when their index is in getIndex. With 6 marbles and getIndex [1, 4], cells 1 and 4 show as
    /// collected.
    /// </summary>
    void InitFruitGameReward()
    {
        List<int> marbles = NPCHawkerModel.GetInstance().npcHawker.fruitGame.marbleLib;
        List<int> getIndexs = NPCHawkerModel.GetInstance().npcHawker.fruitGame.getIndex;
        for (int i = 0; i < fruitGameRewardItems.Length; i++)
        {
            ComponentAssertion.SetGameObjectActive(fruitGameRewardItems[i], i < marbles.Count);
            
            if (i < marbles.Count)
            {
                fruitGameRewardItems[i].ShowReward(PlayerData_SingleReward.CreateByRewardId(marbles[i]));
                fruitGameRewardItems[i].SetGet(getIndexs.Contains(i));
            }

        }
    }

    void CheckShowFuritGameNotice()
    {
        // While a spin is running the panels are not switched. The play panel stays up until the
        // coroutine clears the field and calls back here.
        if (ieFruitGameRewardEffect != null) return;
        // A CanPlayFruitGame value of -1 or below means no game is available, so the waiting panel
        // with its refresh schedule is shown instead.
        if (NPCHawkerModel.GetInstance().CanPlayFruitGame <= -1)
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranWait"), true);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlay"), false);

            // Each config time is treated as minutes and formatted as two-digit hours and minutes.
            // For example, a value of 450 gives 7 and 30, shown as 07:30.
            string timeStr = ((NPCHawkerModel.GetInstance().CFGFruitGame.breakfastTime) / 60).ToString("00") + ":" +
                ((NPCHawkerModel.GetInstance().CFGFruitGame.breakfastTime) % 60).ToString("00");
            ComponentAssertion.SetText(GetText("txtRefreshtime1"), timeStr);
            timeStr = (NPCHawkerModel.GetInstance().CFGFruitGame.lunchTime / 60).ToString("00") + ":" +
                (NPCHawkerModel.GetInstance().CFGFruitGame.lunchTime % 60).ToString("00");
            ComponentAssertion.SetText(GetText("txtRefreshtime2"), timeStr);
            timeStr = (NPCHawkerModel.GetInstance().CFGFruitGame.dinnerTime / 60).ToString("00") + ":" +
                (NPCHawkerModel.GetInstance().CFGFruitGame.dinnerTime % 60).ToString("00");
            ComponentAssertion.SetText(GetText("txtRefreshtime3"), timeStr);

            // The seconds left until the automatic refresh come from the controller, which also
            // ticks them through OnFruitGameAutoRefreshCountDown.
            ComponentAssertion.SetText(GetText("txtRefreshTime"), UITools.SecondToStr(NPCHawkerCtrl.GetInstance().FruitGameAutoRefresh_LeftSec));

            // The ad button and the auto-refresh timer are each shown only when the model allows
            // that kind of refresh.
            ComponentAssertion.SetGameObjectActive(GetGameObject("btnAdRefresh"), NPCHawkerModel.GetInstance().CanAdRefreshFruitGame);
            ComponentAssertion.SetGameObjectActive(GetGameObject("txtRefreshTime"), NPCHawkerModel.GetInstance().CanAutoRefreshFruitGame);
        }
        else
        {
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranWait"), false);
            ComponentAssertion.SetGameObjectActive(GetGameObject("tranPlay"), true);
        }
    }

    void OnFruitGameAutoRefreshCountDown(int value)
    {
        // The event argument is ignored. The text is always read from the controller's
        // FruitGameAutoRefresh_LeftSec.
        ComponentAssertion.SetText(GetText("txtRefreshTime"), UITools.SecondToStr(NPCHawkerCtrl.GetInstance().FruitGameAutoRefresh_LeftSec));
    }

    void AdRefreshFruitGame()
    {
        NPCHawkerCtrl.GetInstance().Send_AdToRefreshFruitGame();
    }

    void UpdatePrice()
    {
        // Playing is affordable when the price does not exceed the player's coins. That single
        // flag picks between the price panel and the ad panel, and between the two prompt texts.
        bool canAuto = NPCHawkerModel.GetInstance().FruitGamePrice <= CurrencyModel.GetInstance().Currency.coin;
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranPrice"), canAuto);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranAd"), !canAuto);

        ComponentAssertion.SetText(GetText("txtPrice"), NPCHawkerModel.GetInstance().FruitGamePrice.ToString());
        if(canAuto)
        {
            ComponentAssertion.SetText(GetText("txtPlayInfo"), string.Format("小朋友，转动一次需要\n花费 {0} 个硬币", NPCHawkerModel.GetInstance().FruitGamePrice));
        }
        else
        {
            ComponentAssertion.SetText(GetText("txtPlayInfo"), string.Format("小朋友，你的硬币不够\n再次转动需要看一会电视", NPCHawkerModel.GetInstance().FruitGamePrice));
        }
    }

    void PlayFruitGame()
    {
        // CanPlayFruitGame values map as follows. -1 or below does nothing, 1 sends a paid play
        // request, and 0 sends a request to watch an ad for coins. Any other value also does
        // nothing.
        if (NPCHawkerModel.GetInstance().CanPlayFruitGame <= -1) return;
        if (NPCHawkerModel.GetInstance().CanPlayFruitGame == 1)
        {
            NPCHawkerCtrl.GetInstance().Send_PlayFruitGame();
        }
        else if (NPCHawkerModel.GetInstance().CanPlayFruitGame == 0)
        {
            NPCHawkerCtrl.GetInstance().Send_AdToGetFruitGameCoin();
        }
    }
    void OnGetFruitGameReward(int index)
    {
        ShowFruitGameRewardEfffect(index);
    }

    /// <summary>
    /// Stops any spin already running before starting the new one, so only one coroutine drives the
    /// arrow at a time.
    /// </summary>
    void ShowFruitGameRewardEfffect(int index)
    {
        if (this.ieFruitGameRewardEffect != null)
        {
            StopCoroutine(this.ieFruitGameRewardEffect);
        }
        ieFruitGameRewardEffect = FruitGameRewardEfffect(index);
        StartCoroutine(ieFruitGameRewardEffect);
    }

    /// <summary>
    /// Spins the arrow for at least three seconds, and then until it is within 10 degrees of the
    /// target prize's sector. It then waits 0.8 seconds, marks the cell collected, restores the
    /// panels, pops the reward and refreshes the price.
    /// </summary>
    IEnumerator FruitGameRewardEfffect(int index)
    {
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), true);
        Transform tranArrow = GetGameObject("tranArrow").transform;

        // standTime is the minimum spin length. After it passes, the loop ends only once the arrow
        // is close enough to the target.
        float currTime = 0;
        float standTime = 3;
        float a = -360f;
        float currAngle = 0;
        tranArrow.localEulerAngles = new Vector3(0, 0, currAngle);
        bool needStop = false;
        // Each prize takes a 45-degree sector turning in the negative z direction, and the target
        // is the sector's centre. Index 0 aims at -22.5 degrees and index 2 at -112.5.
        float tarAngle = index * -45 - 22.5f;
        do
        {
            yield return 0;
            currTime += Time.deltaTime;
            if(currTime >= standTime)
            {
                needStop = true;
            }
            // Angular speed drops by half a turn per second each second. It is -1080 degrees per
            // second in the first second, -900 in the second, -720 in the third, and so on, ending
            // at -120 after six seconds.
            if (currTime <= 1)
            {
                a = -360f*3;
            }
            else if(currTime <= 2)
            {
                a = -360f * 2.5f;
            }
            else if (currTime <= 3)
            {
                a = -360f * 2f;
            }
            else if (currTime <= 4)
            {
                a = -360f * 1.5f;
            }
            else if (currTime <= 5)
            {
                a = -360f * 1f;
            }
            else if (currTime <= 6)
            {
                a = -360f * 0.5f;
            }
            else
            {
                a = -360f*1f/3f;
            }

            // currAngle is kept above -360 and no higher than 0, so it can be compared directly
            // with tarAngle.
            currAngle += Time.deltaTime * a;
            while (currAngle <= -360)
            {
                currAngle += 360;
            }

            tranArrow.localEulerAngles = new Vector3(0, 0, currAngle);



        } while (needStop == false || UnityEngine.Mathf.Abs(tarAngle - currAngle) > 10f);
        yield return new WaitForSeconds(0.8f);
        fruitGameRewardItems[index].SetGet(true);
        // The field is cleared before CheckShowFuritGameNotice so that call is not skipped by its
        // running-spin guard.
        ieFruitGameRewardEffect = null;
        CheckShowFuritGameNotice();
        PopFruitGameReward(index);
        ComponentAssertion.SetGameObjectActive(GetGameObject("tranEffect"), false);
        UpdatePrice();
    }

    /// <summary>
    /// Maps an arrow angle back to a 45-degree sector. For example, -100 gives 2 by integer
    /// division. An exact boundary such as -90 also gives 2 at first and is then moved down to 1.
    /// </summary>
    int GetIndexByAngle(float angleZ)
    {
        int index = (int)angleZ / -45;
        if (angleZ / -45f == index)
        {
            index--;
        }
        return index;
    }

    /// <summary>
    /// Shows a RewardWindow for the marble at the spun index, read from the model's marbleLib.
    /// </summary>
    void PopFruitGameReward(int index)
    {
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward(
            PlayerData_SingleReward.CreateByRewardId(NPCHawkerModel.GetInstance().npcHawker.fruitGame.marbleLib[index])));
    }


}
