/*
 * Holds the player monitor record, taken from player data at instancing. UpdateData replaces the
 * record and then raises onUpdatePlayerMonitor.
 */
using System;
using UnityEngine;

public class PlayerMonitorModel : SingletonInstance<PlayerMonitorModel> {
    public Action onUpdatePlayerMonitor;

    public override void OnInstance() {
        base.OnInstance();
        PlayerMonitor = SingletonInstance<ClienPlayerData.PlayerDataModel>.GetInstance().PlayerData.playerMonitor;
    }

    public PlayerData_PlayerMonitor PlayerMonitor {
        get;
        private set;
    }

    //---------

    public int GetLevelLoseCount(int levelId) {
        for (int i = 0; i < PlayerMonitor.dailyData.levelLose.Count; i++) {
            string[] str = PlayerMonitor.dailyData.levelLose[i].Split('_');
            if (int.Parse(str[0]) == levelId) {
                return int.Parse(str[1]);
            }
        }

        return 1;
    }

    public void UpdateData(PlayerData_PlayerMonitor data) {
        PlayerMonitor = data;
        if (onUpdatePlayerMonitor != null)
            onUpdatePlayerMonitor();
    }
}
