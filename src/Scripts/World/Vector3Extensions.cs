using UnityEngine;

namespace Assets.Nimbatus.Scripts.World
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// The position after the world moved on by the given iterations: with a border of 1000,
        /// x = 2005 shifted by 2 is 5.
        /// </summary>
        public static Vector3 GetShiftedPosition(this Vector3 position, int xdif, int ydif)
        {
            return new Vector3(position.x - xdif * WorldController.IterationBorderX, position.y - ydif * WorldController.IterationBorderY, position.z);
        }
    }
}
