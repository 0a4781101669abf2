/*
 * Seeds this renderer's procedural material with the world seed and rebuilds its textures at once.
 * The renderer is enabled only after that.
 */
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Common.Substance
{
    /// <summary>
    /// Generates the procedural substance from the world seed
    /// </summary>
    public class GenerateRandomSubstance : MonoBehaviour
    {
        public void Awake()
        {
            Renderer ownRenderer = GetComponent<Renderer>();
            ProceduralMaterial material = ownRenderer.sharedMaterial as ProceduralMaterial;
            // A non-procedural material casts to null, so the renderer's enabled state is left
            // unchanged.
            if (material)
            {
                material.SetProceduralFloat("$randomseed", WorldController.Seed);
                material.RebuildTexturesImmediately();
                ownRenderer.enabled = true;
            }
        }
    }
}
