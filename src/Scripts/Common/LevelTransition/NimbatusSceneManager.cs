using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine.SceneManagement;

namespace Assets.Nimbatus.Scripts.Common.LevelTransition
{
    public static class NimbatusSceneManager
    {
        public static string CustomLoadingText;
        public static string NextSceneName;

        public static void LoadScene(string name)
        {
            RuntimeGlobals.ResetToDefault();

            // SceneLoader.Awake reads this name when its LoadCustomScene is off, so it must be set
            // before the load starts.
            NextSceneName = name;

            RuntimeGlobals.IsGameLoading = true;

            SceneManager.LoadScene(name);
            // LoadScene finishes in a later frame, so the flag is raised only during this call.
            RuntimeGlobals.IsGameLoading = false;
        }

        public static void ReloadCurrentScene()
        {
            RuntimeGlobals.ResetToDefault();

            RuntimeGlobals.IsGameLoading = true;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            RuntimeGlobals.IsGameLoading = false;
        }
    }
}
