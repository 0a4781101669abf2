/*
 * Starts a fresh meteor simulation. It deletes the saved "MeteorSim" level, selects it as the map
 * to load, sets the active drone type to "Drone1" and loads the meteor simulation scene.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    public class StartMeteorSimulation : MonoBehaviour
    {
        public void OnClick()
        {
            WorldController.DeleteLevel("MeteorSim");
            WorldController.MapToLoad = "MeteorSim";
            DronePartManager.ActiveDroneType = "Drone1";
            NimbatusSceneManager.LoadScene("MeteorSimulationScene");
        }
    }
}
