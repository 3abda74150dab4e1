// Stand-in for More Mountains Nice Vibrations: the device's haptics; each one prints a line.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes
    {
        MediumImpact
    }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type)
        {
            Engine.Output.WriteLine("[haptic] " + type);
        }
    }
}
