/*
 * Starts a fresh test drive by deleting the saved "TestDrive" level, selecting it as the map to
 * load and loading the test area scene.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.World;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    [UsedImplicitly]
    public class StartTestDrive : MonoBehaviour
    {
        public void OnClick()
        {
            WorldController.DeleteLevel("TestDrive");
            WorldController.MapToLoad = "TestDrive";
            NimbatusSceneManager.LoadScene("TestAreaScene");
        }
    }
}
