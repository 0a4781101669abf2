/*
 * Pairs a material with a dirt type as a scene component.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    public class NimbatusTerrainDirt : MonoBehaviour
    {
        public Material Material;
        public NimbatusDirtType DirtType;
    }
}
