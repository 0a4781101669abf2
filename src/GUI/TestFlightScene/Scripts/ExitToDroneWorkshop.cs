/*
 * Clears the global game-over and pause flags, then loads the drone workshop scene, so both static
 * flags are reset before the switch.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
    public class ExitToDroneWorkshop : MonoBehaviour
    {
        public void OnClick()
        {
            RuntimeGlobals.IsGameOver = false;
            RuntimeGlobals.IsGamePaused = false;
            NimbatusSceneManager.LoadScene("DroneWorkshopScene");
        }
    }
}
