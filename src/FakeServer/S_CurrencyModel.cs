/*
 * Holds coins and energy in the "Currency" archive, seeded from coinDefault and energyDefault when
 * no archive exists. Both change methods clamp the value at zero and save. Energy changes raise
 * onEnergyToNotFull when they move the value from at or above maxEnergy to below it.
 */
using System;

namespace FakeServer
{
    class S_CurrencyModel : SingletonInstance<S_CurrencyModel>
    {
        string fileName = "Currency";

        public override void OnInstance()
        {
            base.OnInstance();
            LoadData();
        }

        private void LoadData()
        {
            LocalData = SingletonInstance<GameArchiveManager>.GetInstance().GetJsonData<PlayerData_Currency>(fileName);

            if (LocalData == null)
            {
                LocalData = new PlayerData_Currency();
                LocalData.coin = SingletonInstance<AppCenter>.GetInstance().config.coinDefault;
                LocalData.energy = SingletonInstance<AppCenter>.GetInstance().config.energyDefault;

                SaveData();
            }
        }

        private void SaveData()
        {
            SingletonInstance<GameArchiveManager>.GetInstance().SaveLocalData(LocalData, fileName);
        }

        public PlayerData_Currency LocalData { get; private set; }

        public PlayerData_Currency GetData()
        {
            return PlayerData_Currency.CopyData(LocalData);
        }

        public bool IsEnergyFull
        {
            get
            {
                return LocalData.energy >= SingletonInstance<AppCenter>.GetInstance().config.maxEnergy;
            }
        }

        public void ChangeCoin(int value)
        {
            LocalData.coin += value;
            if (LocalData.coin < 0)
            {
                LocalData.coin = 0;
            }
            SaveData();
        }

        public event Action onEnergyToNotFull;

        //isLimit 达到一定数值后将不再增长
        public void ChangeEnergy(int value, bool isLimit)
        {
            // The full state is taken before the change, so the event can detect the transition.
            var oldIsFull = IsEnergyFull;

            // With isLimit, gains stop at maxEnergy. A gain while already full returns without
            // saving or raising the event. With a max of 30, 28 plus 5 becomes 30; without isLimit
            // it becomes 33. Losses are clamped only at zero.
            if (isLimit && value > 0 && IsEnergyFull)
            {
                return;
            }

            LocalData.energy += value;
            if (LocalData.energy < 0)
            {
                LocalData.energy = 0;
            }

            if (isLimit && value > 0 && LocalData.energy > SingletonInstance<AppCenter>.GetInstance().config.maxEnergy)
            {
                LocalData.energy = SingletonInstance<AppCenter>.GetInstance().config.maxEnergy;
            }

            SaveData();

            var newIsFull = IsEnergyFull;
            // Raised only on the full-to-not-full edge: 30 of 30 minus 1 raises it, while 29 minus
            // 1 does not.
            if (oldIsFull && !newIsFull)
            {
                onEnergyToNotFull?.Invoke();
            }
        }
    }

}
