/*
 * Builds the static terrain's chunks and turns the attached camera on for half a second so it
 * renders the result, then turns it off again.
 */
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;

namespace Assets.Nimbatus.GUI.PlanetLocation.Scripts
{
    public class GenerateTerrainImage : MonoBehaviour
    {
        #region Fields
        
        public NimbatusStaticTerrain Terrain;
        
        private Camera _camera;
        
        #endregion

        #region UnityMethods

        public void Awake()
        {
            // Taken in Awake, which runs before Start calls Generate.
            this._camera = this.GetComponent<Camera>();
        }

        #endregion

        #region Methods

        public void Generate()
        {
            this.Terrain.CreateChunks();
            this._camera.enabled = true;
            // Called by name, so renaming DisableCamera breaks this without a compile error.
            this.Invoke("DisableCamera", 0.5f);
        }

        public void Start()
        {
            this.Generate();
        }

        public void DisableCamera()
        {
            this._camera.enabled = false;
        }

        #endregion
    }
}
