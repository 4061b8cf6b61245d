/*
 * Settings record saved by AppSettingModel, whose setters keep both volumes within 0 to 100.
 */
using UnityEngine;

public class PlayerData_AppSetting : GameArchiveDataBase
{
    public bool enableBgm;
    public int bgmVoice;
    public bool enableSound;
    public int soundVoice;
    public bool enableVibration;
}
