/*
 * Value type holding the three 2D positions of a triangle.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Core
{
    public struct Triangle
    {
        public Vector2 Position1;
        public Vector2 Position2;
        public Vector2 Position3;
    }
}
