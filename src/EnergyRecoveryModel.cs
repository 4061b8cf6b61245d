/*
 * Holds the player's energy recovery record, first taken from the player data model, and replaces
 * it with the record carried by a server update.
 */
using FakeServer;
using UnityEngine;

public class EnergyRecoveryModel : SingletonInstance<EnergyRecoveryModel>
{
    #region Model

    public override void OnInstance()
    {
        base.OnInstance();

        EnergyRecovery = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.energyRecovery;
    }

    public PlayerData_EnergyRecovery EnergyRecovery { get; private set; }

    #endregion

    #region Public functions

    public void UpdateData(S2CUpdateEnergyRecovery msg)
    {
        EnergyRecovery = msg.data;
    }

    #endregion
}
