/*
 * Holds the player's current currency, first taken from PlayerDataModel when the instance is
 * created and later replaced as a whole by SetCurrency.
 */
namespace FakeServer
{
    public class CurrencyModel : SingletonInstance<CurrencyModel>
    {
        public override void OnInstance()
        {
            base.OnInstance();
            Currency = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.currency;
        }
        public PlayerData_Currency Currency { get; private set; }

        public bool IsEnergyFull
        {
            // True at or above the cap: energy 30 with maxEnergy 30 counts as full.
            get { return Currency.energy >= SingletonInstance<AppCenter>.GetInstance().config.maxEnergy; }
        }

        public void SetCurrency(PlayerData_Currency data)
        {
            Currency = data;
        }
    }
}
