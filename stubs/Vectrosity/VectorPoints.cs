// Stand-in for the Vectrosity line-drawing asset: a set of coloured points. Draw3D makes the
// object "Vector " + name in the scene that holds them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorPoints
    {
        private readonly string _name;
        private readonly Vector3[] _points;
        private readonly Color[] _colors;

        public VectorPoints(string name, Vector3[] points, Color[] colors, Material material, float width)
        {
            _name = name;
            _points = points;
            _colors = colors;
        }

        public void Draw3D()
        {
            var go = GameObject.Find("Vector " + _name) ?? new GameObject("Vector " + _name);
            var holder = go.GetComponent<VectorPointsHolder>() ?? go.AddComponent<VectorPointsHolder>();
            holder.Points = new List<Vector3>(_points);
            holder.Colors = new List<Color>(_colors);
        }
    }

    /// <summary>The drawn points, kept so the game and tests can read them back.</summary>
    public class VectorPointsHolder : MonoBehaviour
    {
        public List<Vector3> Points = new List<Vector3>();
        public List<Color> Colors = new List<Color>();
    }
}
