/*
 * Changes coins and energy in S_CurrencyModel and keeps the client in sync by sending the whole
 * currency snapshot after each change, then logs the amount and reason to statistics. Reductions
 * pass the negated value to the same ChangeCoin and ChangeEnergy calls used for additions.
 */
using UnityEngine;

namespace FakeServer
{
    internal class S_CurrencyCtrl : SingletonInstance<S_CurrencyCtrl>
    {
        public void AddCoin(int value,GetGameResourceWay way)
        {
            SingletonInstance<S_CurrencyModel>.GetInstance().ChangeCoin(value);
            UpdateData();
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_GetCoin(value,way);
        }
        
        public void ReduceCoin(int value, UseGameResourceWay way)
        {
            // For example, ReduceCoin(30) calls ChangeCoin(-30), while statistics receive the
            // positive 30.
            SingletonInstance<S_CurrencyModel>.GetInstance().ChangeCoin(0 - value);
            UpdateData();
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_UseCoin(value,way);
        }

        public void AddEnergy(int value, GetGameResourceWay way, bool sendMsg = true)
        {
            // The second argument tells the model whether this gain comes from timed energy
            // recovery.
            SingletonInstance<S_CurrencyModel>.GetInstance().ChangeEnergy(value, way == GetGameResourceWay.EnergyRecovery);
            // Callers can pass false to apply the change without sending the snapshot, as the
            // recovery check does when it first runs.
            if (sendMsg)
            {
                UpdateData();
            }
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_GetEnergy(value,way);
        }

        public void ReduceEnergy(int value, UseGameResourceWay way)
        {
            SingletonInstance<S_CurrencyModel>.GetInstance().ChangeEnergy(0 - value, false);
            UpdateData();
            SingletonInstance<DataStatisticsMgr>.GetInstance().Resource_UseEnergy(value,way);
        }

        public void UpdateData()
        {
            S2CUpdateCurrency msg = new S2CUpdateCurrency();
            msg.data = SingletonInstance<S_CurrencyModel>.GetInstance().GetData();
            SingletonInstance<ServerMsgHandler>.GetInstance().SendMsg_UpdateCurrency(msg);
        }
    }
}
