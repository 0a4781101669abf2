using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Common.Helpers
{
    public static class TransformHelper
    {
        /// <summary>
        /// The mouse's position in the world, on the plane z = 0.
        /// </summary>
        public static Vector3 GetMousePosition()
        {
            var camera = Camera.main;
            if (camera == null)
            {
                return Vector3.zero;
            }
            var position = camera.ScreenToWorldPoint(Input.mousePosition);
            position.z = 0f;
            return position;
        }

        /// <summary>
        /// The rotation about z that turns the right axis from the position towards the target.
        /// </summary>
        public static Quaternion Get2DRotationTowardsTarget(Vector3 position, Vector3 target)
        {
            var direction = target - position;
            return Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
        }

        public static Quaternion Get2DRotationTowardsMouse(Vector3 position)
        {
            return Get2DRotationTowardsTarget(position, GetMousePosition());
        }

        public static Quaternion Get2DRotationTowardsPlayer(Vector3 position)
        {
            var player = RuntimeGlobals.NimbatusPlayer;
            return Get2DRotationTowardsTarget(position, player != null ? player.transform.position : position);
        }
    }
}
