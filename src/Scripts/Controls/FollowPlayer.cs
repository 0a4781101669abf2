/*
 * Puts the attached transform on the player's x and y every LateUpdate, keeping its own z; with no
 * player set, it stays where it is.
 */
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Controls
{
    /// <summary>
    /// attach to camera
    /// </summary>
    public class FollowPlayer : MonoBehaviour
    {
        internal void LateUpdate()
        {
            if (RuntimeGlobals.NimbatusPlayer != null)
            {
                Vector3 position = RuntimeGlobals.NimbatusPlayer.transform.position;
                position.z = transform.position.z;
                transform.position = position;
            }
        }
    }
}
