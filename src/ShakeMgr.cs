/*
 * Plays a haptic preset for round start, low remaining time and dragging, each only when the saved
 * enableVibration setting is on; the setting is read again on every call.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class ShakeMgr : SingletonInstance<ShakeMgr>
{
    public void Shake_RoundBegin()
    {
        if (SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration)
        {
            MMVibrationManager.Haptic(HapticTypes.Failure);
        }
    }

    public void Shake_CtrlTimeLeft()
    {
        if (SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration)
        {
            MMVibrationManager.Haptic(HapticTypes.Warning);
        }
    }

    public void Shake_CtrlDrag()
    {
        if (SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration)
        {
            MMVibrationManager.Haptic(HapticTypes.LightImpact);
        }
    }
}
