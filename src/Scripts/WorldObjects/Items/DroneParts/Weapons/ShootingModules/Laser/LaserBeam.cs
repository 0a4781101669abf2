using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Laser
{
    /// <summary>
    /// One beam of a laser: a line from the muzzle to what it hits. A reflective beam bounces off
    /// what it hits, a penetrating one goes through everything in range.
    /// </summary>
    [RequireComponent(typeof(LineRenderer))]
    public class LaserBeam : MonoBehaviour
    {
        public int MaxReflections = 3;
        public float Width = 0.3f;

        internal bool IsReflective;
        internal bool Penetrating;

        private LineRenderer _lineRenderer;

        public void Awake()
        {
            _lineRenderer = gameObject.AddMissingComponent<LineRenderer>();
            _lineRenderer.enabled = false;
        }

        public void SetColor(Color color)
        {
            _lineRenderer.SetColors(color, color);
        }

        /// <summary>
        /// The beam is as wide as its charge.
        /// </summary>
        public void ShowBeam(bool show, float chargeMultiplier = 1f)
        {
            _lineRenderer.enabled = show;
            _lineRenderer.SetWidth(Width * chargeMultiplier, Width * chargeMultiplier);
        }

        public void DestroyBeam()
        {
            ShowBeam(false);
            _lineRenderer.positionCount = 0;
        }

        /// <summary>
        /// Lays the beam along the direction for the range and returns what it hits.
        /// </summary>
        public List<RaycastHit> AlignBeam(Vector3 from, Vector3 direction, float range, int mask, float chargeMultiplier = 1f)
        {
            var hits = new List<RaycastHit>();
            var points = new List<Vector3> { from };
            var remaining = range;
            for (var bounce = 0; bounce <= MaxReflections && remaining > 0f; bounce++)
            {
                var found = Physics.RaycastAll(from, direction, remaining, mask);
                if (Penetrating)
                {
                    hits.AddRange(found);
                    points.Add(from + direction.normalized * remaining);
                    break;
                }
                if (found.Length == 0)
                {
                    points.Add(from + direction.normalized * remaining);
                    break;
                }
                var hit = found.First();
                hits.Add(hit);
                points.Add(hit.point);
                if (!IsReflective)
                {
                    break;
                }
                remaining -= hit.distance;
                direction = Vector3.Reflect(direction, hit.normal);
                from = hit.point + direction.normalized * 0.01f;
            }
            _lineRenderer.SetPositions(points.ToArray());
            return hits;
        }
    }
}
