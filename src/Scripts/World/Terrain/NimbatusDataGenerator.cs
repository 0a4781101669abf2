using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// The density of the planet at a point, from the world's seed: 1 is solid, 0 is empty. The
    /// planet is a sphere of SphereRadius with caves; the background reaches further out.
    /// </summary>
    public class NimbatusDataGenerator : MonoBehaviour
    {
        public float SphereRadius = 200f;
        public float BackgroundRadius = 260f;
        public float CaveScale = 0.04f;
        public float CaveThreshold = 0.62f;

        private float _offsetX;
        private float _offsetY;

        public void Initialize()
        {
            var random = new System.Random(WorldController.Seed);
            _offsetX = random.Next(-10000, 10000);
            _offsetY = random.Next(-10000, 10000);
        }

        public float GenerateForegroundData(Vector3 position)
        {
            var surface = Mathf.Clamp01(SphereRadius + Noise(position.x * 0.01f, position.y * 0.01f) * 20f - position.magnitude);
            var cave = Noise(position.x * CaveScale, position.y * CaveScale) > CaveThreshold ? 0f : 1f;
            return surface * cave;
        }

        public float GenerateBackgroundData(Vector3 position)
        {
            return Mathf.Clamp01(BackgroundRadius + Noise(position.x * 0.02f + 50f, position.y * 0.02f) * 30f - position.magnitude);
        }

        /// <summary>
        /// Smooth value noise from 0 to 1, the same for the same seed and point.
        /// </summary>
        private float Noise(float x, float y)
        {
            x += _offsetX;
            y += _offsetY;
            int ix = Mathf.FloorToInt(x), iy = Mathf.FloorToInt(y);
            float fx = x - ix, fy = y - iy;
            fx = fx * fx * (3f - 2f * fx);
            fy = fy * fy * (3f - 2f * fy);
            var top = Mathf.Lerp(Hash(ix, iy), Hash(ix + 1, iy), fx);
            var bottom = Mathf.Lerp(Hash(ix, iy + 1), Hash(ix + 1, iy + 1), fx);
            return Mathf.Lerp(top, bottom, fy);
        }

        private static float Hash(int x, int y)
        {
            unchecked
            {
                var h = (uint)(x * 374761393 + y * 668265263);
                h = (h ^ (h >> 13)) * 1274126177;
                return (h ^ (h >> 16)) / (float)uint.MaxValue;
            }
        }
    }
}
