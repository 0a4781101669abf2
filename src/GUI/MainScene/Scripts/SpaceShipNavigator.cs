using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainScene.Scripts
{
    /// <summary>
    /// An arrow at the player's drone that points at TargetTransform while ShowIndicator is set.
    /// </summary>
    public class SpaceShipNavigator : MonoBehaviour
    {
        public static bool ShowIndicator;
        public static Transform TargetTransform;

        public GameObject Indicator;

        public void Update()
        {
            var show = ShowIndicator && TargetTransform != null && RuntimeGlobals.NimbatusPlayer != null;
            Indicator.SetActive(show);
            if (show)
            {
                var player = RuntimeGlobals.NimbatusPlayer.transform.position;
                transform.position = player;
                transform.rotation = TransformHelper.Get2DRotationTowardsTarget(player, TargetTransform.position);
            }
        }
    }
}
