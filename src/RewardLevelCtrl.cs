/*
 * Runs one shared countdown for reward-level cooldowns. On creation and after each server update,
 * CheckCDTime reads the shortest remaining cooldown from RewardLevelModel, stops any running timer
 * and starts a new one through IEManager. Each tick is turned into elapsed seconds and raised
 * through onCountDown. Ad entry goes to AdCtrl only for a level in state 1. The ad result comes
 * back through Get_AdBeginRewardLevel, which raises onAdBeginRewardLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FakeServer;

public class RewardLevelCtrl : SingletonInstance<RewardLevelCtrl>
{
    public override void OnInstance()
    {
        base.OnInstance();
        CheckCDTime();
    }

    /// <summary>
    /// The running timer; the completion callback clears it, so a timer that has finished is not
    /// stopped again.
    /// </summary>
    IEnumerator ieCountDown;
    int currCDSec;
    public int goneCDSec;
    private void CheckCDTime()
    {
        currCDSec = RewardLevelModel.GetInstance().GetMinCDSec;
        goneCDSec = currCDSec;
        // Any running countdown is stopped first so repeated updates never leave two timers
        // firing OnCountDown, nor an old one once no level cools down.
        if(ieCountDown != null)
        {
            SingletonMono<IEManager>.Instance.StopIE(ieCountDown);
            ieCountDown = null;
        }
        if (currCDSec > 0)
        {
            ieCountDown = SingletonMono<IEManager>.Instance.TimeDownSeconds(currCDSec, OnCountDown, () =>
            {
                ieCountDown = null;
            });
            SingletonMono<IEManager>.Instance.StartIE(ieCountDown);
        }
        else
        {
            // A tick of 0 lets the map end the countdowns it still shows.
            onCountDown?.Invoke(0);
        }

    }

    public event System.Action<int> onCountDown;
    public void OnCountDown(int value)
    {
        // Example: currCDSec 60 and a tick value of 45 give goneCDSec 15.
        goneCDSec = currCDSec - value;
        onCountDown?.Invoke(goneCDSec);
    }

    public void BeginRewardLevel(int levelId)
    {
        S_RewardLevelCtrl.GetInstance().BeginRewardLevel(levelId);
    }

    //派发看广告进入限时关卡
    public void Send_AdBeginRewardLevel(int levelId)
    {
        //关卡处于免广告状态
        if (RewardLevelModel.GetInstance().GetLevelState(levelId) != 1)
        {
            return;
        }
        C2SWatchAd.C2SWatchAd_Para para = new C2SWatchAd.C2SWatchAd_Para();
        para.intParas.Add(levelId);
        AdCtrl.GetInstance().WatchAd(WatchAdType.RewardLevel_Enter, para);
    }

    public event System.Action<int> onAdBeginRewardLevel;
    //通知进入限时关卡
    public void Get_AdBeginRewardLevel(int levelId)
    {
        onAdBeginRewardLevel?.Invoke(levelId);
    }

    public void UpdateData(S2CUpdateRewardLevel msg)
    {
        // The model is updated first so that CheckCDTime reads the new cooldowns.
        RewardLevelModel.GetInstance().UpdateData(msg);
        CheckCDTime();
    }
}
