/*
 * Lets a camera draw into its target texture only while needed, then switches the camera and its
 * children off. Start releases the texture and starts a loop that, after one second, polls every
 * 0.2 seconds.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisableOnStart : MonoBehaviour
    {
        private Camera _camera;

        public void Start()
        {
            _camera = GetComponent<Camera>();
            _camera.enabled = true;
            _camera.targetTexture.Release();
            StartCoroutine(CheckRenderTextures());
        }

        public IEnumerator CheckRenderTextures()
        {
            yield return new WaitForSeconds(1f);

            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                // Once the texture exists and no game is loading, the camera and children are
                // turned off. Otherwise they are turned back on, so the camera draws into the
                // texture again.
                if (_camera.targetTexture.IsCreated() && !RuntimeGlobals.IsGameLoading)
                {
                    for (var i = 0; i < transform.childCount; i++)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }
                    _camera.enabled = false;
                }
                else
                {
                    for (var i = 0; i < transform.childCount; i++)
                    {
                        transform.GetChild(i).gameObject.SetActive(true);
                    }
                    _camera.enabled = true;
                    _camera.targetTexture.MarkRestoreExpected();
                }
            }
        }
    }
}
