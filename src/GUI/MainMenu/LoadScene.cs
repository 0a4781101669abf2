/*
 * Loads the scene named in SceneName on click. In the menu running mode it first sends the main
 * menu to no page and loads 0.5 seconds later; otherwise it loads at once.
 */
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu
{
    public class LoadScene : MonoBehaviour
    {
        public string SceneName;

        public void OnClick()
        {
            if (RuntimeGlobals.RunningMode == ERunningMode.Menu)
            {
                FindObjectOfType<MainMenuNavigator>().NavigateTowards(EMainMenuPage.None);
                // Invoke finds OnTweenFinished by its string name, so renaming that method stops
                // the load.
                Invoke("OnTweenFinished", 0.5f);
            }
            else
            {
                NimbatusSceneManager.LoadScene(SceneName);
            }
        }

        public void OnTweenFinished()
        {
            NimbatusSceneManager.LoadScene(SceneName);
        }
    }
}
