/*
 * Value type for one square cell: four positions, each paired through its suffix 1 to 4 with a
 * float data value and a ushort type.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain.Core
{
    public struct SquareCell
    {
        public Vector2 Position1;
        public Vector2 Position2;
        public Vector2 Position3;
        public Vector2 Position4;

        public float Data1;
        public float Data2;
        public float Data3;
        public float Data4;

        public ushort Type1;
        public ushort Type2;
        public ushort Type3;
        public ushort Type4;
    }
}
