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

            // LoadScene finishes in a later frame; the flag stays up until the scene has loaded.
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.LoadScene(name);
        }

        public static void ReloadCurrentScene()
        {
            RuntimeGlobals.ResetToDefault();

            RuntimeGlobals.IsGameLoading = true;
            SceneManager.sceneLoaded += SceneLoaded;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// A loading scene's SceneLoader keeps the flag up until its own load is done.
        /// </summary>
        private static void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= SceneLoaded;
            if (UnityEngine.Object.FindObjectOfType<SceneLoader>() == null)
            {
                RuntimeGlobals.IsGameLoading = false;
            }
        }
    }
}
