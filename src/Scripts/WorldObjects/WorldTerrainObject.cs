/*
 * Placeable world object that stores a Background flag and the terrain chunk it was assigned
 * through SetParentChunk.
 */
using Assets.Nimbatus.Scripts.World.Terrain;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects
{
    public class WorldTerrainObject : PlaceableWorldObject
    {
        public bool Background;
        internal NimbatusTerrainChunk ParentTerrainChunk;	

        public void SetParentChunk(NimbatusTerrainChunk nimbatusTerrainChunk)
        {
            ParentTerrainChunk = nimbatusTerrainChunk;
        }
    }
}
