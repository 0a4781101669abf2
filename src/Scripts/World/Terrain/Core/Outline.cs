/*
 * Value type holding a pair of 2D points, A and B.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Core
{
    public struct Outline
    {
        public Vector2 A;
        public Vector2 B;
    }
}
