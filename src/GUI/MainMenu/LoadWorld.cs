/*
 * On click, stores WorldToLoad as the map for the world controller to load and switches to the
 * main scene; the name and date labels are only held as fields here.
 */
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class LoadWorld : MonoBehaviour
    {
        public string WorldToLoad;

        public UILabel NameLabel;
        public UILabel DateLabel;

        public void OnClick()
        {
            WorldController.MapToLoad = WorldToLoad;
            NimbatusSceneManager.LoadScene("MainScene");
        }
    }
}
