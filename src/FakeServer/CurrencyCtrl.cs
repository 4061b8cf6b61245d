/*
 * Applies a server currency update: it snapshots the old currency, stores the new one in
 * CurrencyModel, refreshes the marble red point, and then gives listeners the old snapshot.
 */
namespace FakeServer
{
    using ClienPlayerData;
    using System;

    public class CurrencyCtrl : SingletonInstance<CurrencyCtrl>
    {
        public Action<PlayerData_Currency> onCurrencyUpdate;
        public void UpdateCurrency(S2CUpdateCurrency msg)
        {
            // Taken before SetCurrency so listeners can compare the previous values with
            // CurrencyModel.Currency.
            PlayerData_Currency data = PlayerData_Currency.CopyData(SingletonInstance<CurrencyModel>.GetInstance().Currency);
            SingletonInstance<CurrencyModel>.GetInstance().SetCurrency(msg.data);
            SingletonInstance<RedPointCtrl>.GetInstance().CheckNoticeMarble();
            if (onCurrencyUpdate != null)
            {
                onCurrencyUpdate(data);
            }
        }
    }

}
