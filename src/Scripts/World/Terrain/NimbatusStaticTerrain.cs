using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// A terrain that is made once, as a picture of a planet: CreateChunks generates the chunks
    /// that cover the planet.
    /// </summary>
    [RequireComponent(typeof(NimbatusTerrain))]
    public class NimbatusStaticTerrain : MonoBehaviour
    {
        public void CreateChunks()
        {
            var terrain = GetComponent<NimbatusTerrain>();
            terrain.DataGenerator.Initialize();
            terrain.ClimateZoneManager.Initialize();
            var radius = Mathf.CeilToInt(terrain.DataGenerator.BackgroundRadius / NimbatusTerrain.ChunkSize);
            for (var x = -radius; x < radius; x++)
            {
                for (var y = -radius; y < radius; y++)
                {
                    terrain.GetChunkAtPosition(new Vector3(x, y) * NimbatusTerrain.ChunkSize);
                }
            }
        }
    }
}
