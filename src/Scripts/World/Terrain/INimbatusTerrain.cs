/*
 * Terrain source contract: reports whether it is background, its name and climate zone manager,
 * and builds terrain data for a world position.
 */
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    public interface INimbatusTerrain
    {
        bool IsBackground();

        string GetName();

        NimbatusClimateZoneManager GetClimateZoneManager();

        NimbatusTerrainData GenerateData(Vector3 worldPosition);
    }
}
