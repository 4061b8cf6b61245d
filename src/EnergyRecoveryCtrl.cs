/*
 * Counts down the time left until energy is full and restarts the countdown whenever the app
 * regains focus, energy recovery data arrives, or a countdown ends. Only one countdown coroutine
 * is kept: CheckTime stops the running one before deciding whether to start another. Ad-based
 * energy requests are passed to the ad controller, and their results are announced through
 * onAdEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyRecoveryCtrl : SingletonInstance<EnergyRecoveryCtrl>
{
    #region Ctrl

    public override void OnInstance()
    {
        base.OnInstance();

        // Runs once at creation so a countdown exists before any focus change.
        CheckTime();

        ApplicationManager.s_OnApplicationFocus += OnFocus;
    }

    private IEnumerator ieCountDown;
    public int currLeftSec = 0;

    private void OnFocus(bool value)
    {
        if (value)
        {
            CheckTime();
        }
    }

    #endregion

    #region Public operation

    public void CheckTime()
    {
        // Stopping first means repeated calls never leave two countdowns running, and a full
        // energy bar leaves none running.
        if (ieCountDown != null)
        {
            SingletonMono<IEManager>.Instance.StopIE(ieCountDown);
            ieCountDown = null;
        }
        // 饱和
        if (SingletonInstance<CurrencyModel>.GetInstance().IsEnergyFull)
        {
            return;
        }

        DateTime currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
        DateTime markTime = SingletonInstance<EnergyRecoveryModel>.GetInstance().EnergyRecovery.markTime;
        // When markTime is still in the future no countdown starts.
        if (currTime >= markTime)
        {
            int timeGap = (int)TimeTool.TimeDelSec(markTime, currTime);
            // Time until full is missing energy times the per-point cooldown minus time already
            // passed since markTime. With maxEnergy 30, energy 27, energyCD 300 and 100 seconds
            // elapsed, leftSec is 3 * 300 - 100 = 800.
            int leftSec = (SingletonInstance<AppCenter>.GetInstance().config.maxEnergy
                - SingletonInstance<CurrencyModel>.GetInstance().Currency.energy)
                * SingletonInstance<AppCenter>.GetInstance().config.energyCD
            - timeGap;
            if (leftSec <= 0)
            {
                // Clamped to 1 so an overdue recovery still runs a one-second countdown, whose end
                // calls CheckTime again.
                leftSec = 1;
            }
            currLeftSec = leftSec;
            ieCountDown = SingletonMono<IEManager>.Instance.TimeDownSeconds(leftSec, OnCountDown, EndSingleRecovery);
            SingletonMono<IEManager>.Instance.StartIE(ieCountDown);
        }
    }

    public event Action<int> onCountDown;
    private void OnCountDown(int sec)
    {
        currLeftSec = sec;
        onCountDown?.Invoke(sec);
    }

    private void EndSingleRecovery()
    {
        // Re-checking at the end restarts the countdown from fresh model data or stops when energy
        // is full.
        CheckTime();
    }

    public void Send_AdEnd()
    {
        // 能量已满
        if (SingletonInstance<CurrencyModel>.GetInstance().IsEnergyFull)
        {
            return;
        }

        // 观看广告
        SingletonInstance<AdCtrl>.GetInstance().WatchAd(WatchAdType.Energy_AdRecovery, null);
    }
    public event Action<int> onAdEnd;
    public void Get_AdEnd(int count)
    {
        onAdEnd?.Invoke(count);
    }

    /// <summary>
    /// The model is updated first so CheckTime reads the new markTime.
    /// </summary>
    public void UpdateData(S2CUpdateEnergyRecovery msg)
    {
        SingletonInstance<EnergyRecoveryModel>.GetInstance().UpdateData(msg);
        CheckTime();
    }

    #endregion
}
