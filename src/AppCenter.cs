/*
 * Holds app-wide state: version, a device-based account id, a fixed channel id, the active game
 * config row and debug switches.
 */
using UnityEngine;
using System;

public class AppCenter : SingletonInstance<AppCenter>
{
    public string AppVersion { get; private set; }
    public string AccountID { get; private set; }
    public string ChannelID { get; private set; }

    /// <summary>
    /// Returns the row for configId, or the table's first row in All when that id is absent, e.g.
    /// configId 5 missing yields All[0].
    /// </summary>
    public CFG_GameConfig config
    {
        get
        {
            if (SuperConfig.ConfigDataBase<CFG_GameConfig>.Contains(configId))
            {
                return SuperConfig.ConfigDataBase<CFG_GameConfig>.Get(configId);

            }
            else
            {
                return SuperConfig.ConfigDataBase<CFG_GameConfig>.All[0];
            }
        }
    }
    public int configId = 1;
    public override void OnInstance()
    {
        base.OnInstance();
        // Taken from the device identifier, so it follows the device rather than a login.
        AccountID = SystemInfo.deviceUniqueIdentifier;
        AppVersion = Application.version;
        ChannelID = "jrtt";
    }

    public bool debugMod = false;
    public bool isEnteredMainMenu = false;
    /// <summary>
    /// 跳过引导
    /// </summary>
    public bool isIgnoreGuide = false;

    /// <summary>
    /// 全解锁调试
    /// </summary>
    public bool isAllUnlock = false;

    public bool fakeAd = false;
}
