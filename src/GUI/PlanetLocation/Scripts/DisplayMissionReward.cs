/*
 * Rewrites Label every frame with the planetary mission reward status text, with no null check or
 * change detection.
 */
using Assets.Nimbatus.Scripts.World.Missions;
using UnityEngine;

namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    public class DisplayMissionReward : MonoBehaviour
    {
        #region Fields

        public UILabel Label;

        #endregion

        #region UnityMethods

        public void Update()
        {
            Label.text = PlanetaryMissionManager.GetRewardStatusText();
        }

        #endregion
    }
}
