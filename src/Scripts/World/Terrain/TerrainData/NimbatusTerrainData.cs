/*
 * Holds one terrain sample: a volume, a material type number, and background and dirty flags.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.TerrainData
{
    public struct NimbatusTerrainData
    {
        public float Volume;
        public ushort MaterialType;
        public bool IsBackground;
        public bool IsDirty;

        /// <summary>
        /// The one-argument form sets material type 0, foreground and not dirty, so only the volume
        /// differs between samples built this way.
        /// </summary>
        public NimbatusTerrainData(float volume)
        {
            Volume = volume;
            MaterialType = 0;
            IsBackground = false;
            IsDirty = false;
        }

        public NimbatusTerrainData(float volume, ushort type, bool isBackground, bool isDirty = false)
        {
            Volume = volume;
            MaterialType = type;
            IsBackground = isBackground;
            IsDirty = isDirty;
        }
    }
}
