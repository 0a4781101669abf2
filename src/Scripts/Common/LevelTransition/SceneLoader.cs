/*
 * Runs a loading scene. Awake resets the runtime globals, raises the loading flag and, unless
 * LoadCustomScene is set, takes its target from NimbatusSceneManager.NextSceneName. The first
 * Update frees unused assets, collects garbage and starts an asynchronous load.
 */
using System;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Nimbatus.Scripts.Common.LevelTransition
{
    public class SceneLoader : MonoBehaviour
    {
        public string SceneName;
        public bool LoadCustomScene;

        public UILabel LoadingLabel;

        private bool _isLoading;

        public void Awake()
        {
            // Globals are reset first, so the loading flag raised below stays up.
            RuntimeGlobals.ResetToDefault();
            RuntimeGlobals.IsGameLoading = true;

            if (!LoadCustomScene)
            {
                SceneName = NimbatusSceneManager.NextSceneName;
            }

            if (LoadingLabel != null)
            {
                LoadingLabel.enabled = true;
            }

            _isLoading = false;
        }
     
        public void Update()
        {
            // This guard makes the cleanup and the load start once, on the first frame after
            // Awake.
            if (!_isLoading)
            {
                _isLoading = true;
                Resources.UnloadUnusedAssets();
                System.GC.Collect();

                SceneManager.LoadSceneAsync(SceneName);
            }
        }

        public void OnDisable()
        {
            // This lowers the flag raised in Awake once the object is disabled or destroyed, for
            // example when the loaded scene replaces this one.
            RuntimeGlobals.IsGameLoading = false;
        }
    }
}
