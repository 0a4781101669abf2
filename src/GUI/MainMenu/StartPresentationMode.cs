/*
 * Starts presentation mode from a fresh "SaveGame" level: it deletes that level, selects it as the
 * map to load and loads the presentation scene.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.World;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    [UsedImplicitly]
    public class StartPresentationMode : MonoBehaviour
    {
        public void OnClick()
        {
            WorldController.DeleteLevel("SaveGame");
            WorldController.MapToLoad = "SaveGame";
            NimbatusSceneManager.LoadScene("PresentationScene");
        }
    }
}
