/*
 * Shows the energy-recovery popup: current energy against the configured maximum, a countdown
 * until energy is full, and how much energy an ad would grant. OnInit binds the buttons and
 * collects the floating energy icons once; OnOpen subscribes to the energy and currency
 * controllers, fills the view and starts a looping coroutine that floats those icons upward.
 * OnHide undoes the subscriptions and stops the coroutine. Pressing the ad button asks the energy
 * controller to finish the ad; its onAdEnd event opens a reward window and closes this one.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnergyRecoveryWindow : UIWindowBase
{
    /// <summary>
    /// Filled once in InitUIField from the children of "tranEnergyImg"; RecoveryEffect moves these
    /// same objects, so they are reused on every open.
    /// </summary>
    List<RectTransform> tranEnergyImgs = new List<RectTransform>();
    #region 重写基类方法
    //当窗口被打开时候的回调
    public override void OnOpen()
    {
        // Subscriptions come before InitView, so an update raised while the view fills is not
        // missed; OnHide removes them, so each open adds exactly one handler.
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(this.transform);
    }

    //当窗口初始化的时候调用
    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    //当窗口被隐藏的时候调用
    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
        // Ends the endless RecoveryEffect loop, which has no exit of its own.
        StopAllCoroutines();
    }

    //当窗口刷新的时候调用
    public override void OnRefresh()
    {
    }

    //重写该方法可以实现窗口【入场动画】在【开启动画完成】之后执行
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }

    //重写该方法可以实现窗口【退场动画】在【隐藏动画完成】之后执行
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }
    #endregion


    #region 内部方法
    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnAdEnd"), AdEnd);
        ComponentAssertion.ResetBtnEventAndSound(this.GetButton("btnClose"), Close);

        // Every direct child of "tranEnergyImg" becomes one animated icon; the child count sets
        // the size of the pool.
        var root = this.GetGameObject("tranEnergyImg").transform;
        int count = root.childCount;
        for (int i = 0; i < count; i++)
        {
            tranEnergyImgs.Add(root.GetChild(i) as RectTransform);
        }
    }

    #region 数据&视图
    private void InitData()
    {

    }

    private void RegisteredEvent()
    {
        SingletonInstance<EnergyRecoveryCtrl>.GetInstance().onCountDown += OnCountDown;
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate += OnCurrencyChange;
        SingletonInstance<EnergyRecoveryCtrl>.GetInstance().onAdEnd += OnAdEnd;
    }

    private void UnregisteredEvent()
    {
        SingletonInstance<EnergyRecoveryCtrl>.GetInstance().onCountDown -= OnCountDown;
        SingletonInstance<CurrencyCtrl>.GetInstance().onCurrencyUpdate -= OnCurrencyChange;
        SingletonInstance<EnergyRecoveryCtrl>.GetInstance().onAdEnd -= OnAdEnd;
    }

    private void InitView()
    {
        // Draws the countdown from the controller's current remaining seconds, without waiting for
        // the next onCountDown event.
        OnCountDown(SingletonInstance<EnergyRecoveryCtrl>.GetInstance().currLeftSec);
        // Null is passed because the handler ignores the previous currency and reads the current
        // model directly.
        OnCurrencyChange(null);
        ComponentAssertion.SetText(GetText("txtMax"), SingletonInstance<AppCenter>.GetInstance().config.maxEnergy.ToString());
        // Coroutines can only start on an active object, so the effect is skipped if the window is
        // not active yet.
        if (this.isActiveAndEnabled)
            StartCoroutine(RecoveryEffect(tranEnergyImgs, new Vector2(-60, -92), new Vector2(60, 50), 150));
    }


    private void OnCountDown(int sec)
    {
        ComponentAssertion.SetText(GetText("txtCountDown"), String.Format("体力将在{0}后充满", UITools.SecondToStr(sec)));
    }

    private void OnCurrencyChange(PlayerData_Currency before)
    {
        // Fill is energy divided by maxEnergy; for example, 40 of 100 gives 0.4.
        GetImage("imgProgress").fillAmount = (float)SingletonInstance<CurrencyModel>.GetInstance().Currency.energy / (float)SingletonInstance<AppCenter>.GetInstance().config.maxEnergy;
        ComponentAssertion.SetText(GetText("txtCurr"), SingletonInstance<CurrencyModel>.GetInstance().Currency.energy.ToString());
        UpdateNotice();
    }

    private void UpdateNotice()
    {
        // The ad reward shown is capped at the energy still missing; for example, max 100, energy
        // 95 and adGetEnergy 30 give needs 5, so the window shows "+5".
        int currEnergyNeeds = SingletonInstance<AppCenter>.GetInstance().config.maxEnergy - SingletonInstance<CurrencyModel>.GetInstance().Currency.energy;
        int gived = SingletonInstance<AppCenter>.GetInstance().config.adGetEnergy;
        if (gived > currEnergyNeeds)
        {
            gived = currEnergyNeeds;
        }
        ComponentAssertion.SetText(GetText("txtNotice"), String.Format("休息一下,补充{0}体力", gived));
        ComponentAssertion.SetText(GetText("txtAddValue"), String.Format("+{0}", gived));
    }
    #endregion

    #region 按钮操作
    void AdEnd()
    {
        
        // Nothing closes here; the window waits for the controller's onAdEnd event, handled by
        // OnAdEnd.
        SingletonInstance<EnergyRecoveryCtrl>.GetInstance().Send_AdEnd();
    }

    

    void OnAdEnd(int energy)
    {
        // The reward window gets the amount the controller reports, not the value computed in
        // UpdateNotice.
        UIManager.OpenUIWindow<RewardWindow>(new UIData_Reward() { energy = energy, });
        Close();
    }

    void Close()
    {
        // HideUI runs only after the close animation finishes.
        UITools.PopUIVIew_Close(base.transform, () => { UIManager.HideUI(this); });
    }

    /// <summary>
    /// Runs forever. Each frame it returns icons that reached to.y to the wait queue. It spawns the
    /// next waiting icon at a random x slot and random scale, then raises every moving icon by
    /// speed times deltaTime.
    /// </summary>
    private IEnumerator RecoveryEffect(List<RectTransform> trans, Vector2 from, Vector2 to, float speed)
    {
        // At most this many icons move at once, even if the pool is larger.
        int workCount = 10;
        Vector2 temp = from;
        int posCount = 10;
        var randomPosIndexs = GetRandomIndex(posCount);
        // The x range is split into posCount equal slots; with from.x -60 and to.x 60 each slot is
        // 12 wide, so slot 3 spawns between -24 and -12.
        float delPosX = (to.x - from.x) / posCount;

        float nextAddTime = 0;
        Vector3 scale = Vector3.one;

        List<RectTransform> work = new List<RectTransform>();
        List<RectTransform> wait = new List<RectTransform>();
        wait.AddRange(trans);
        for (int i = 0; i < wait.Count; i++)
        {
            wait[i].anchoredPosition = from;
        }
        while (true)
        {
            for (int i = 0; i < work.Count; i++)
            {
                // Icons are removed from the list while it is being walked, so i is stepped back
                // to avoid skipping the next entry.
                if (work[i].anchoredPosition.y >= to.y)
                {
                    work[i].anchoredPosition = from;
                    wait.Add(work[i]);
                    work.RemoveAt(i);
                    i--;
                }
            }
            // A spawn needs a free moving slot, an elapsed delay and a waiting icon.
            if (workCount - work.Count > 0 && nextAddTime <= 0 && wait.Count > 0)
            {
                temp.x = from.x + UnityEngine.Random.Range(randomPosIndexs[0] * delPosX,
                    (randomPosIndexs[0] + 1) * delPosX);
                temp.y = from.y;
                wait[0].anchoredPosition = temp;
                scale.x = UnityEngine.Random.Range(0.2f, 1f);
                scale.y = scale.x;
                wait[0].localScale = scale;
                // Slots are used in shuffled order and reshuffled when all ten are used, so spawns
                // spread across the width before any slot repeats.
                randomPosIndexs.RemoveAt(0);
                if (randomPosIndexs.Count == 0)
                {
                    randomPosIndexs = GetRandomIndex(posCount);
                }
                work.Add(wait[0]);
                wait.RemoveAt(0);
                // The next spawn comes 0.1 to 0.6 seconds later.
                nextAddTime = UnityEngine.Random.Range(0.1f, .6f);
            }
            yield return 0;
            nextAddTime -= Time.deltaTime;
            for (int i = 0; i < work.Count; i++)
            {
                temp = work[i].anchoredPosition;
                // With speed 150 and a path from y -92 to 50, an icon rises for about 142 / 150 ≈
                // 0.95 seconds before it is recycled.
                temp.y += Time.deltaTime * speed;
                work[i].anchoredPosition = temp;
            }
        }
    }

    /// <summary>
    /// Returns the numbers 0 to count-1 in random order, by drawing and removing random entries
    /// from a list of the remaining numbers.
    /// </summary>
    private List<int> GetRandomIndex(int count)
    {
        List<int> result = new List<int>();
        List<int> lib = new List<int>();
        for (int i = 0; i < count; i++)
        {
            lib.Add(i);
        }
        // The step undoes and redoes the increment, so i stays 0 and the loop runs until lib is
        // empty, once per number.
        for (int i = 0; i < lib.Count; i--, i++)
        {
            int rand = UnityEngine.Random.Range(0, lib.Count);
            result.Add(lib[rand]);
            lib.RemoveAt(rand);
        }
        return result;
    }
    #endregion

    #endregion
}
