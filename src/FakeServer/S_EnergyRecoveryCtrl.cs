/*
 * Regenerates energy over time, one point for each energyCD seconds since a stored mark time.
 * CheckTime credits every whole elapsed period and moves the mark forward by exactly those
 * periods, so leftover seconds carry over. It then schedules a coroutine for the next period
 * unless energy is full. It runs when the instance is created, when the app regains focus, when
 * the model reports energy dropping below full, and when each timer expires. Time spent closed or
 * in the background is therefore made up at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FakeServer
{
    public class S_EnergyRecoveryCtrl  : SingletonInstance<S_EnergyRecoveryCtrl>
    {
        private IEnumerator ieCountDown = null;
        public override void OnInstance()
        {
            base.OnInstance();
            CheckTime(false);
            ApplicationManager.s_OnApplicationFocus += OnFocus;
            SingletonInstance<S_CurrencyModel>.GetInstance().onEnergyToNotFull += BeginRecovery;
        }

        private void OnFocus(bool value)
        {
            if (value == true)
            {
                CheckTime(true);
            }
        }

        public void CheckTime(bool sendMsg)
        {
            // Any pending timer is cancelled first, so only one countdown runs even when several
            // triggers reach CheckTime.
            if (ieCountDown != null)
            {
                SingletonMono<IEManager>.Instance.StopIE(ieCountDown);
                ieCountDown = null;
            }
            // Full energy needs no timer; recovery restarts through BeginRecovery when the model
            // raises onEnergyToNotFull.
            if (SingletonInstance<S_CurrencyModel>.GetInstance().IsEnergyFull )
            {
                return;
            }
            System.DateTime currTime = SingletonInstance<AppTimeModel>.GetInstance().CurrTime;
            System.DateTime markTime = SingletonInstance<S_EnergyRecovery>.GetInstance().LocalData.markTime;
            //到协议回包和客户端收到这个业务的时间太短，甚至是负数了，所以要加保护
            if (currTime < markTime)
            {
                // A mark in the future is pulled back to now so the elapsed time is never
                // negative; this path schedules no timer.
                SingletonInstance<S_EnergyRecovery>.GetInstance().SetMarkTime(currTime);
                if (sendMsg)
                {
                    UpdateData();
                }
            }
            else
            {
                //看几个周期了
                int delSec = (int)TimeTool.TimeDelSec(markTime, currTime);
                int add = delSec / SingletonInstance<AppCenter>.GetInstance().config.energyCD;
                if (add > 0)
                {
                    // The sendMsg flag is passed on, so during instance creation neither the
                    // currency nor the recovery data is sent to the client.
                    SingletonInstance<S_CurrencyCtrl>.GetInstance().AddEnergy(add,GetGameResourceWay.EnergyRecovery, sendMsg);
                    // Moving the mark by whole periods, instead of setting it to now, keeps the
                    // leftover seconds counting toward the next point.
                    System.DateTime newTime = TimeTool.GetTimeByDelSec(markTime, add * SingletonInstance<AppCenter>.GetInstance().config.energyCD);
                    SingletonInstance<S_EnergyRecovery>.GetInstance().SetMarkTime(newTime);
                    if (sendMsg)
                    {
                        UpdateData();
                    }
                }
                //如果满了则不执行IE
                if (SingletonInstance<S_CurrencyModel>.GetInstance().IsEnergyFull)
                {
                    return;
                }
                //补偿了之后剩下为差多少秒
                int last = delSec % SingletonInstance<AppCenter>.GetInstance().config.energyCD;
                // Worked example: with energyCD 300 and 725 seconds elapsed, add is 2 and the mark
                // moves forward 600 seconds; last is 125, so the next timer waits 175 seconds.
                int wait = SingletonInstance<AppCenter>.GetInstance().config.energyCD - last;
                if (wait <= 0)
                {
                    wait = 1;
                }
                // When the delay ends, EndSingleRecovery runs CheckTime(true), which credits that
                // period and schedules the next one.
                ieCountDown = SingletonMono<IEManager>.Instance.DelaySecondInvokeAction(wait,EndSingleRecovery);
                SingletonMono<IEManager>.Instance.StartIE(ieCountDown);
            }
        }

        public void BeginRecovery()
        {
            // Counting starts at the moment energy fell below full, so the first point arrives a
            // full energyCD later.
            SingletonInstance<S_EnergyRecovery>.GetInstance().SetMarkTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
            CheckTime(true);
            UpdateData();
        }
        private void EndSingleRecovery()
        {
            CheckTime(true);
        }

        /// <summary>
        /// 看广告增加精力
        /// </summary>
        public int AdGetEnergy()
        {
            // An ad watched while energy is full grants nothing and returns 0, so the caller can
            // tell that no energy was given.
            if (SingletonInstance<S_CurrencyModel>.GetInstance().IsEnergyFull)
            {
                return 0;
            }

            int addEnergy = SingletonInstance<AppCenter>.GetInstance().config.adGetEnergy;
            SingletonInstance<S_CurrencyCtrl>.GetInstance().AddEnergy(addEnergy, GetGameResourceWay.EnergyRecovery);
            // Resetting the mark to now drops any partial progress toward the next natural point
            // and restarts a full period.
            SingletonInstance<S_EnergyRecovery>.GetInstance().SetMarkTime(SingletonInstance<AppTimeModel>.GetInstance().CurrTime);
            // CheckTime runs without messages and UpdateData then sends the recovery data once;
            // AddEnergy has already sent the currency snapshot for the gain.
            CheckTime(false);
            UpdateData();
            return addEnergy;
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        private void UpdateData()
        {
            S2CUpdateEnergyRecovery msg = new S2CUpdateEnergyRecovery();
            msg.data = SingletonInstance<S_EnergyRecovery>.GetInstance().GetData();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateEnergyRecovery(msg);
        }
    }
}
