// Stand-in for MoreMountains.NiceVibrations.MMVibrationManager and HapticTypes (Nice Vibrations): no vibrator here, each haptic is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        Warning = 2,
        Failure = 3,
        LightImpact = 4,
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            Debug.Log("[Vibration] " + type);
        }
    }
}
