/*
 * Measures play time as real-time intervals. An interval opens with Time.realtimeSinceStartup when
 * the singleton starts or the app gains focus. It closes when focus is lost or the app is
 * destroyed, and its whole seconds are added to S_PlayerMonitorModel. The isInCheckTime flag keeps
 * intervals from overlapping or being counted twice. The statistics methods each report an event
 * to DataStatisticsMgr only the first time for a given module, level or guide.
 */
using System.Collections.Generic;

using UnityEngine;

namespace FakeServer
{
    public class S_PlayerMonitorCtrl : SingletonInstance<S_PlayerMonitorCtrl>
    {
        float lastCheckTime = 0;
        bool isInCheckTime = false;

        #region 初始化

        public override void OnInstance()
        {
            base.OnInstance();

            BeginCheckTime();
            ApplicationManager.s_OnApplicationFocus += OnFocus;
            ApplicationManager.s_OnDestroy += EndCheckTime;
        }

        private void OnFocus(bool value)
        {
            if (value)
            {
                BeginCheckTime();
            }
            else
            {
                EndCheckTime();
            }
        }

        #endregion

        #region 游戏时间统计

        private void BeginCheckTime()
        {
            // Opening while an interval is already open first closes and banks the running one,
            // then recurses once to start a fresh one.
            if (isInCheckTime)
            {
                EndCheckTime();
                BeginCheckTime();
                return;
            }
            isInCheckTime = true;
            lastCheckTime = Time.realtimeSinceStartup;
        }

        public void EndCheckTime()
        {
            if (!isInCheckTime)
            {
                return;
            }
            isInCheckTime = false;
            // The cast truncates, so each interval loses its fraction; for example, 59.8 s adds
            // 59.
            int thisTime = (int)(Time.realtimeSinceStartup - lastCheckTime);
            S_PlayerMonitorModel.GetInstance().AddGameTime(thisTime);
        }

        public int GetPlayTime()
        {
            // Banks the running interval so the total is current, then opens a new one. If called
            // while no interval is open, it simply starts one.
            EndCheckTime();
            BeginCheckTime();
            return S_PlayerMonitorModel.GetInstance().LocalData.totalGameTime;
        }

        public bool IsNewPlayer()
        {
            // True only when the account was created on the current day and total play is under 24
            // hours (86400 s). GetPlayTime runs only if the first test passes.
            return TimeTool.IsSameDay(S_PlayerMonitorModel.GetInstance().LocalData.accountCreateTime, AppTimeModel.GetInstance().CurrTime)
                && GetPlayTime() < 60 * 60 * 24;
        }

        #endregion

        #region 相关统计

        /// <summary>
        /// 首次进入模块
        /// </summary>
        public void EnterModule(GameModule module)
        {
            // Checking before adding keeps each statistic to one event per module; the methods
            // below follow the same pattern.
            if (S_PlayerMonitorModel.GetInstance().IsAlreadyEnterModule(module))
            {
                return;
            }
            S_PlayerMonitorModel.GetInstance().AddFirstEnterGameModules(module);
            DataStatisticsMgr.GetInstance().Module_FirstEnter(module);
        }

        /// <summary>
        /// 首次开始关卡
        /// </summary>
        public void BeginLevel(int id, List<int> marbles)
        {
            if (S_PlayerMonitorModel.GetInstance().IsAlreadyBeginLevel(id))
            {
                return;
            }
            S_PlayerMonitorModel.GetInstance().AddFirstBeginLevel(id);
            DataStatisticsMgr.GetInstance().MainLine_FirstLevelBegin(id, marbles);
        }

        /// <summary>
        /// 首次结束关卡
        /// </summary>
        public void EndLevel(int id, bool isWin)
        {
            if (S_PlayerMonitorModel.GetInstance().IsAlreadyEndLevel(id))
            {
                return;
            }
            S_PlayerMonitorModel.GetInstance().AddFirstEndLevel(id);
            DataStatisticsMgr.GetInstance().MainLine_FirstLevelEnd(id, isWin);
        }

        /// <summary>
        /// 首次开始引导
        /// </summary>
        public void BeginGuide(int id)
        {
            if (S_PlayerMonitorModel.GetInstance().IsAlreadyBeginGuide(id))
            {
                return;
            }
            S_PlayerMonitorModel.GetInstance().AddFirstBeginGuide(id);
            DataStatisticsMgr.GetInstance().Guide_FirstBeginGuide(id);
        }

        #endregion
    }
}
