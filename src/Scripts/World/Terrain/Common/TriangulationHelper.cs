using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Common
{
    public static class TriangulationHelper
    {
        /// <summary>
        /// How much of the unit cell at the position lies in the sphere: 1 inside, 0 outside,
        /// between on the surface.
        /// </summary>
        public static float GetVoxelVolumeForSphere(Vector3 position, Vector3 center, float radius)
        {
            return Mathf.Clamp01(radius - Vector2.Distance(position, center) + 0.5f);
        }
    }
}
