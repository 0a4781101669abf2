/*
 * Drives the orthographic game camera. Awake caches the post-effect components and the starting
 * size, and registers the wireframe and FPS console toggles. Update syncs the effects to
 * GameSettings, forces them off under wireframe, and pans by mouse drag when scrolling is allowed.
 * LateUpdate eases toward the target or a point between two targets, optionally leads by velocity,
 * rotates for planetary gravity or toward the player, and applies wheel zoom.
 */
using UnityEngine;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using UnityStandardAssets.ImageEffects;

namespace Assets.Nimbatus.Scripts.Controls
{
    public class CameraController : GlobalNimbatusWorldObject
    {
        public bool UseForesight;
        public float ZoomSpeed;
        public float MaxZoom;
        public float MinZoom;
        public GameObject  Target;
        public GameObject  SecondTarget;

        private bool _hasPlanetaryGravity;
        private bool _rotateToPlayer;
        private bool _scrollCamera;
        internal Camera Camera;
        private SENaturalBloomAndDirtyLens _bloomEffect;
        private VignetteAndChromaticAberration _vignetting;
        private Antialiasing _aaEffect;
        private FPSCounter _fpsCounter;
        /// <summary>
        /// The starting size, which LateUpdate eases back to whenever only one target is followed.
        /// </summary>
        private float _orthoSize;
        /// <summary>
        /// The smoothed follow point from the previous LateUpdate, stored without the foresight
        /// offset.
        /// </summary>
        private Vector3 _oldPosition;
        private bool _showWireframe;
        private bool _showFps;

        public float Speed = 20.0f;
        public float ScrollSpeed = 10;
        public float DragSpeed = 10.0f;
        public float ScrollRange = 100;

        public override void Awake()
        {
            base.Awake();
            RuntimeGlobals.Camera = this;

            _bloomEffect = GetComponent<SENaturalBloomAndDirtyLens>();
            _vignetting = GetComponent<VignetteAndChromaticAberration>();
            _aaEffect = GetComponent<Antialiasing>();
            _fpsCounter = GetComponent<FPSCounter>();

            Camera = GetComponent<Camera>();
            _orthoSize = Camera.orthographicSize;

            DeveloperConsole.RegisterCommand("ToggleWireframe", ToggleWireframe);
            DeveloperConsole.RegisterCommand("ToggleFPS", ToggleFPS);
        }

        public override void Start()
        {
            base.Start();
            // These capabilities are read once, so a mode change after Start does not reach them;
            // ZoomCamera, by contrast, is checked every LateUpdate.
            _hasPlanetaryGravity = RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryGravity);
            _rotateToPlayer = RunningModeSpecifics.Can(ERunningModeSpecific.RotateCameraToPlayer);
            _scrollCamera = RunningModeSpecifics.Can(ERunningModeSpecific.ScrollCamera);
        }

        private void ToggleFPS(string[] args)
        {
            _showFps = !_showFps;
        }

        public void ToggleWireframe(string[] args)
        {
            _showWireframe = !_showWireframe;
        }

        public void OnPreRender()
        {
            // GL.wireframe is global render state; setting it here and clearing it in OnPostRender
            // limits it to this camera's render.
            GL.wireframe = _showWireframe;
        }

        public void OnPostRender()
        {
            GL.wireframe = false;
        }

        public override void Update()
        {
            base.Update();

            if (_bloomEffect != null)
            {
                _bloomEffect.enabled = GameSettings.BloomActive;
                // The setting is scaled by 0.1, so an intensity of 5 gives a bloomIntensity of
                // 0.5.
                _bloomEffect.bloomIntensity = GameSettings.BloomIntensity*0.1f;
            }

            if (_vignetting != null)
            {
                _vignetting.enabled = GameSettings.VignettingActive;
            }

            if (_aaEffect != null)
            {
                _aaEffect.enabled = GameSettings.AntiAliasingActive;
            }

            if (_fpsCounter != null)
            {
                _fpsCounter.enabled = _showFps;
            }

            // This comes after the settings sync, so it overrides it; the effects return on the
            // first Update after wireframe is turned off.
            if (_showWireframe)
            {
                if (_bloomEffect != null)
                {
                    _bloomEffect.enabled = false;
                }

                if (_vignetting != null)
                {
                    _vignetting.enabled = false;
                }

                if (_aaEffect != null)
                {
                    _aaEffect.enabled = false;
                }
            }

            if (_scrollCamera)
            {
                if (Input.GetMouseButton(2) || Input.GetKey(KeyCode.M))
                {
                    var move = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                    // The movement is opposite to the mouse, in local axes, and scales with the
                    // view size, so it pans further when zoomed out; for example, axis 0.1,
                    // DragSpeed 10 and size 20 move 20 units.
                    transform.Translate(-move * DragSpeed * Camera.orthographicSize);
                }
            }
        }

        internal void LateUpdate()
        {
            if (Target != null)
            {
                float z = transform.position.z;

                Vector3 t;
                if (SecondTarget != null)
                {
                    // The follow point sits 30% of the way from Target to SecondTarget, and the
                    // size eases toward a fixed 50; with Speed 20 and a frame of 0.02 s, each
                    // frame covers 20% of the gap.
                    t = Vector3.Lerp(_oldPosition, Vector3.Lerp(Target.transform.position, SecondTarget.transform.position, 0.3f), Time.smoothDeltaTime * (Speed / 2));
                    Camera.orthographicSize = Mathf.Lerp(Camera.orthographicSize, 50f, Time.smoothDeltaTime * (Speed / 2));
                }
                else
                {
                    t = Vector3.Lerp(_oldPosition, Target.transform.position, Time.smoothDeltaTime * (Speed / 2));
                    Camera.orthographicSize = Mathf.Lerp(Camera.orthographicSize, _orthoSize, Time.smoothDeltaTime * (Speed / 2));
                }

                // Zero means no smoothed point exists yet, so the camera jumps straight to the
                // target instead of easing from the origin; a smoothed point exactly at the origin
                // also takes this path.
                if (_oldPosition == Vector3.zero)
                {
                    t = Target.transform.position;
                }

                // The camera keeps its own depth, so following changes only x and y.
                t.z = z;

                // The point is saved before the lead is added, so the lead does not feed into the
                // next frame's smoothing.
                _oldPosition = t;

                Rigidbody r = Target.GetComponent<Rigidbody>();
                // Leads by half a second of the target's velocity.
                if (r != null && UseForesight)
                    t = t + r.velocity * 0.5f;
                
                // A second ease at the full Speed rate, applied on top of the smoothed point.
                this.transform.position = Vector3.Lerp(transform.position, t, Time.smoothDeltaTime * Speed);

                if (_hasPlanetaryGravity)
                {
                    // The point's angle around the world origin, minus 90, turns the camera's up
                    // axis away from the origin; (0, 10) gives 90 - 90 = 0. The turn rate grows
                    // with distance from the origin.
                    float angle = Mathf.Atan2(t.y, t.x) * Mathf.Rad2Deg;
                    angle = angle - 90;
                    var rot = Quaternion.AngleAxis(angle, Vector3.forward);

                    transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.smoothDeltaTime * t.magnitude * 0.05f);
                }

                if (_rotateToPlayer)
                {
                    RootDronePart playerPart = DronePartManager.ActiveRootDronePart;
                    if (playerPart != null)
                    {
                        // Turns toward the player root's rotation minus 90 degrees about z, faster
                        // at higher player speed; at rest the factor is zero and the rotation
                        // holds.
                        transform.rotation = Quaternion.Lerp(transform.rotation, playerPart.transform.rotation * Quaternion.AngleAxis(-90, Vector3.forward), Time.smoothDeltaTime * 0.01f * RuntimeGlobals.NimbatusPlayer.Rigidbody.velocity.magnitude);
                    }
                }
            }

            // Wheel zoom is skipped while an item is selected.
            if (RunningModeSpecifics.Can(ERunningModeSpecific.ZoomCamera) && ItemSelector.SelectedItem == null)
            {
                float wheel = Input.GetAxis("Mouse ScrollWheel");
                // Wheel up shrinks the size; for example, size 30, wheel 0.1 and ZoomSpeed 50 give
                // 25, clamped to MinZoom..MaxZoom. While a target is set, the follow easing above
                // also pulls the size each frame.
                float zoom = Camera.orthographicSize - wheel * ZoomSpeed;
                float targetZoom = Mathf.Min(zoom, MaxZoom);
                targetZoom = Mathf.Max(targetZoom, MinZoom);

                Camera.orthographicSize = Mathf.Lerp(Camera.orthographicSize, targetZoom, Time.smoothDeltaTime * 10);
            }
        }
    }
}
