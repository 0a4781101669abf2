/*
 * Click handler that, in this order, calls DeleteLevel for "Race", sets "Race" as the map to load
 * and loads the racing scene.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.GUI.RaceLocation.Scripts
{
    public class LoadRaceScene : MonoBehaviour
    {
        #region UnityMethods

        public void OnClick()
        {
            WorldController.DeleteLevel("Race");
            WorldController.MapToLoad = "Race";
            NimbatusSceneManager.LoadScene("RacingScene");
        }

        #endregion
    }
}
