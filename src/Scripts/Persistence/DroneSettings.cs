/*
 * Serializable drone settings holding a speed multiplier that defaults to 1.
 */
using System;

namespace Assets.Nimbatus.Scripts.Persistence
{
    [Serializable]
    public class DroneSettings
    {
        public DroneSettings()
        {
            SpeedModifier = 1f;
        }

        public float SpeedModifier { get; set; }
    }
}
