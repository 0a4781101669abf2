/*
 * Tints the camera's SunShafts every frame with the background colour selected by
 * NimbatusClimateZoneManager, so the tint follows any change. DisableCamera and EnableCamera only
 * switch the Camera component on this object off and on.
 */
using Assets.Nimbatus.Scripts.World.Terrain;
using JetBrains.Annotations;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class ChangeShaftColor : MonoBehaviour
    {
        private SunShafts _sunShafts;
        private Camera _camera;

        public void Awake()
        {
            this._sunShafts = GetComponent<SunShafts>();
            this._camera = GetComponent<Camera>();
        }

        public void Update()
        {
            _sunShafts.sunColor = NimbatusClimateZoneManager.SelectedBackgroundColor;
        }

        public void DisableCamera()
        {
            _camera.enabled = false;            
        }

        public void EnableCamera()
        {
            _camera.enabled = true;
        }
    }
}
