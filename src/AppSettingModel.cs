/*
 * Keeps the player's audio and vibration settings in a local archive file. The file is loaded when
 * the singleton is created, and defaults are filled in and saved if no file exists. Each setter
 * writes the file again only when the stored value actually changes.
 */
using UnityEngine;

/// <summary>
/// 设置界面数据
/// </summary>
public class AppSettingModel : SingletonInstance<AppSettingModel>
{
    public override void OnInstance()
    {
        base.OnInstance();

        LoadData();
    }

    /// <summary>
    /// Archive key under which the settings are read and written.
    /// </summary>
    private string fileName = "AppSetting";

    public PlayerData_AppSetting LocalData
    {
        get;
        private set;
    }
    private void LoadData()
    {
        LocalData = GameArchiveManager.GetInstance().GetJsonData<PlayerData_AppSetting>(fileName);
        // If no archive exists, the defaults are music and sound on at volume 100 with vibration
        // on. They are saved at once so the next launch loads them from the file.
        if (LocalData == null)
        {
            LocalData = new PlayerData_AppSetting();
            LocalData.enableBgm = true;
            LocalData.bgmVoice = 100;
            LocalData.enableSound = true;
            LocalData.soundVoice = 100;
            LocalData.enableVibration = true;
            SaveData();
        }
    }
    private void SaveData()
    {
        GameArchiveManager.GetInstance().SaveLocalData(LocalData, fileName);
    }
    
    /// <summary>
    /// 设置背景音效
    /// </summary>
    /// <param name="value"></param>
    public void SetEnableBgm(bool value)
    {
        // Saves only on a real change, so repeating the same toggle causes no file write.
        if(LocalData.enableBgm != value)
        {
            LocalData.enableBgm = value;
            SaveData();
        }
    }
    /// <summary>
    /// 设置背景音量
    /// </summary>
    /// <param name="intValue"></param>
    public void SetBgmVoice(int intValue)
    {
        // Input is clamped first, so 120 is stored as 100 and -5 as 0. An unchanged value triggers
        // no save.
        if(intValue > 100)
        {
            intValue = 100;
        }
        if(intValue < 0)
        {
            intValue = 0;
        }
        if (intValue != LocalData.bgmVoice)
        {
            LocalData.bgmVoice = intValue;
            SaveData();
        }
    }

    /// <summary>
    /// 设置音效
    /// </summary>
    /// <param name="value"></param>
    public void SetEnableSound(bool value)
    {
        if (LocalData.enableSound != value)
        {
            LocalData.enableSound = value;
            SaveData();
        }
    }
    /// <summary>
    /// 设置音量
    /// </summary>
    /// <param name="intValue"></param>
    public void SetSoundVoice(int intValue)
    {
        // Uses the same clamping and save-on-change rule as the background volume.
        if (intValue > 100)
        {
            intValue = 100;
        }
        if (intValue < 0)
        {
            intValue = 0;
        }
        if (intValue != LocalData.soundVoice)
        {
            LocalData.soundVoice = intValue;
            SaveData();
        }
    }

    /// <summary>
    /// 设置震动
    /// </summary>
    /// <param name="value"></param>
    public void SetEnableVibration(bool value)
    {
        if(LocalData.enableVibration != value)
        {
            LocalData.enableVibration = value;
            SaveData();
        }
    }
}
