using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World.Terrain
{
    /// <summary>
    /// The climate zones of the planet (Resources "ClimateZones"): the seed picks which are used and
    /// how the planet is split into them, sector by sector around the origin. A material index is
    /// the zone type plus the number of the zone's material, or a dirt type for added dirt.
    /// </summary>
    public class NimbatusClimateZoneManager : MonoBehaviour
    {
        public static Color SelectedBackgroundColor = Color.black;

        public Color[] BackgroundColors = { Color.black };
        public int NumberOfZones = 2;

        private List<NimbatusTerrainClimateZone> _zones = new List<NimbatusTerrainClimateZone>();
        private List<NimbatusTerrainDirt> _dirts = new List<NimbatusTerrainDirt>();

        public List<NimbatusTerrainClimateZoneType> ActiveClimateZones
        {
            get { return _zones.Select(z => z.ZoneType).ToList(); }
        }

        public void Initialize()
        {
            var random = new System.Random(WorldController.Seed);
            var available = Resources.LoadAll<NimbatusTerrainClimateZone>("ClimateZones").Where(z => z.IsUsed).OrderBy(z => z.ZoneType).ToList();
            _zones = available.OrderBy(z => random.Next()).Take(NumberOfZones).ToList();
            foreach (var zone in _zones)
            {
                zone.Init();
            }
            SelectedBackgroundColor = BackgroundColors.ToList().RandomItem(random);
            _dirts = Resources.LoadAll<NimbatusTerrainDirt>("ClimateZones").ToList();
        }

        public NimbatusTerrainClimateZone GetClimateZone(Vector3 position)
        {
            if (_zones.Count == 0)
            {
                return null;
            }
            var angle = Mathf.Repeat(Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg, 360f);
            return _zones[Mathf.Min(_zones.Count - 1, (int)(angle / (360f / _zones.Count)))];
        }

        public int GetMaterialIndex(Vector3 position)
        {
            var zone = GetClimateZone(position);
            if (zone == null || zone.ForegroundMaterials == null || zone.ForegroundMaterials.Length == 0)
            {
                return 0;
            }
            var depth = Mathf.FloorToInt(position.magnitude / 40f);
            return (int)zone.ZoneType + depth % zone.ForegroundMaterials.Length;
        }

        /// <summary>
        /// The background's material is a darker copy of the foreground's.
        /// </summary>
        public Material GetMaterial(int materialIndex, bool background = false)
        {
            var zone = _zones.FirstOrDefault(z => (int)z.ZoneType == materialIndex / 100 * 100);
            var dirt = _dirts.FirstOrDefault(d => (int)d.DirtType == materialIndex);
            var material = dirt != null ? dirt.Material : zone != null && zone.ForegroundMaterials.Length > 0
                ? zone.ForegroundMaterials[materialIndex % 100 % zone.ForegroundMaterials.Length]
                : new Material { name = "Default", color = Color.grey };
            return background ? new Material(material) { color = material.color * 0.5f } : material;
        }
    }
}
