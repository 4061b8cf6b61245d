/*
 * Applies settings-screen changes by storing them in AppSettingModel. For background music it also
 * updates the sound manager right away.
 */
using UnityEngine;

/// <summary>
/// 设置界面操作逻辑
/// </summary>
public class AppSeetingCtrl : SingletonInstance<AppSeetingCtrl>
{
    public void SetEnableBgm(bool value)
    {
        AppSettingModel.GetInstance().SetEnableBgm(value);
        if (value)
        {
            SoundManager.GetInstance().ContinueBGMusic();
        }
        else
        {
            SoundManager.GetInstance().PauseBGMusic();
        }
    }
    public void SetBgmVoice(float value)
    {
        // Slider values are scaled by 100 and truncated, so 0.557 becomes 55. The model then
        // clamps the result to the range 0 to 100.
        int intValue = (int)(value * 100.0f);
        AppSettingModel.GetInstance().SetBgmVoice(intValue);
        SoundManager.GetInstance().UpdateBgmVolum();
    }
    public void SetEnableSound(bool value)
    {
        // The value is only stored; the sound manager is not told here.
        AppSettingModel.GetInstance().SetEnableSound(value);
    }
    public void SetSoundVoice(float value)
    {
        int intValue = (int)(value * 100.0f);
        AppSettingModel.GetInstance().SetSoundVoice(intValue);
    }
    public void SetEnableVibration(bool value)
    {
        AppSettingModel.GetInstance().SetEnableVibration(value);
    }
}
