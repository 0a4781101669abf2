/*
 * Carves out or fills in a circular patch of terrain voxels around a point, either at once or
 * blended over time. Both methods scan a square around the centre and compare each cell's current
 * volume with the volume the sphere gives that cell. Removal only lowers volumes and addition only
 * raises them, so neither moves a cell the other way.
 */
using Assets.Nimbatus.Scripts.World.Terrain.Core;
using Assets.Nimbatus.Scripts.World.Terrain.TerrainData;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Common
{
	public class TerrainModificationHelper
	{
		public static void LerpRemoveTerrainSphere(NimbatusTerrain terrain, Vector3 worldPos, int radius, float time)
		{
			if (terrain == null)
				return;
				
			// The terrain is 2D, so depth is dropped before the cell positions are built.
			worldPos.z = 0;
			// The loops span the sphere, whose radius is widened by 1.2.
			var span = Mathf.CeilToInt(radius * 1.2f);

			// Scans a square of 2 span + 1 cells per side, e.g. radius 3 covers 81 cells.
			for (int x = -span; x <= span; x++)
				for (int y = -span; y <= span; y++)
				{
					Vector3 innerWorldPos = worldPos + new Vector3(x, y);

					NimbatusTerrainData? data = terrain.GetData(innerWorldPos);

					if (data != null)
					{
						float currentVolume = data.Value.Volume;
						// The cell keeps its own material while its volume shrinks.
						ushort material = data.Value.MaterialType;
						// The sphere volume is inverted, so the result is what may remain in the
						// cell once the sphere is carved out.
						float voxelVolume = 1 - TriangulationHelper.GetVoxelVolumeForSphere(innerWorldPos, worldPos, radius * 1.2f);

						// Only cells holding at least that much are written, so removal never adds
						// volume.
						if (currentVolume >= voxelVolume)
						{
							// A positive time blends the change over that time, while zero or less
							// writes it at once.
							if (time > 0)
								terrain.LerpData(innerWorldPos, new NimbatusTerrainData(Mathf.Clamp01(voxelVolume), material,
								                                                        terrain.IsBackgroundTerrain), time);
							else
							{
								terrain.SetData(innerWorldPos,
								                new NimbatusTerrainData(Mathf.Clamp01(voxelVolume), material,
								                                        terrain.IsBackgroundTerrain));
							}
						}
					}

				}
		}

		public static void LerpAddTerrainSphere(NimbatusTerrain terrain, ushort terrainType, Vector3 worldPos, int radius, float time)
		{
			if (terrain == null)
				return;

			worldPos.z = 0;
			var span = Mathf.CeilToInt(radius * 1.2f);
			// Snaps the centre to the cell below it, minus one: 5.7 becomes 4 and -2.5 becomes -4.
			worldPos.x = Mathf.Floor(worldPos.x) - 1;
			worldPos.y = Mathf.Floor(worldPos.y) - 1;
			for (int x = -span; x <= span; x++)
				for (int y = -span; y <= span; y++)
				{
					Vector3 innerWorldPos = worldPos + new Vector3(x, y);

					// A missing cell counts as empty, so it gets filled.
					float currentVolume = 0;

					NimbatusTerrainData? data = terrain.GetData(innerWorldPos);

					if (data != null)
						currentVolume = data.Value.Volume;

					float voxelVolume = TriangulationHelper.GetVoxelVolumeForSphere(innerWorldPos, worldPos, radius * 1.2f);
					if (currentVolume < voxelVolume)
					{
						if (time > 0)
							terrain.LerpData(innerWorldPos, new NimbatusTerrainData(Mathf.Clamp01(voxelVolume), terrainType,
							                                                        terrain.IsBackgroundTerrain), time);
						else
						{
							terrain.SetData(innerWorldPos,
							                new NimbatusTerrainData(Mathf.Clamp01(voxelVolume), terrainType,
							                                        terrain.IsBackgroundTerrain));
						}
					}
				}
		}

	}
}
