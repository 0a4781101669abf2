/*
 * Chooses the world's boss location from the location assets loaded from Resources, instantiates
 * it at the origin, and keeps its state in a per-location file in the chunk folder. Initialize
 * does nothing unless the running mode allows generating locations; otherwise it picks an asset
 * using the world seed and then loads any saved state. IsTerrainBlockedByObject maps positions
 * back into the first world iteration before asking the location, so the location blocks terrain
 * in each repeated copy of the world.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.WorldLocations
{
    public class WorldLocationManager : MonoBehaviour
    {
        public WorldLocationObject BossLocation;

        private List<WorldLocationObject> _worldLocationObjectCache;

        public void Initialize()
        {
            if (RunningModeSpecifics.Can(ERunningModeSpecific.GenerateLocations))
            {
                _worldLocationObjectCache = new List<WorldLocationObject>();

                var all = Resources.LoadAll("Locations", typeof(WorldLocationObject)).OfType<WorldLocationObject>();

                foreach (var loc in all)
                {
                    _worldLocationObjectCache.Add(loc);
                }

                BossLocation = _worldLocationObjectCache.RandomItemSeed(WorldController.Seed);
                BossLocation.Location = Vector3.zero;

                // From here the field holds the scene instance, so later saves and loads act on it
                // and not on the asset.
                BossLocation = Instantiate(BossLocation, Vector3.zero, Quaternion.identity);
                // Loading right after instantiation sets HasBeenLoaded before Unity calls Start,
                // so a saved boss seed is not replaced by a new roll.
                LoadLocation();

            }
        }

        public bool IsTerrainBlockedByObject(Vector2 worldPosition, System.Func<Vector2, float> backgroundDensityFunc)
        {
            // Removes the offset of the current world iteration and tests the point against a
            // location fixed at the origin.
            var shifted = worldPosition - new Vector2(RuntimeGlobals.LevelInformation.WorldIterationX * WorldController.IterationBorderX, 
                RuntimeGlobals.LevelInformation.WorldIterationY * WorldController.IterationBorderY);
            
            return BossLocation.IsTerrainBlocked(Vector3.zero, shifted);
        }

        public void SaveLocation()
        {
            if (BossLocation == null)
                return;

            // The file name is built from Location, so saving and loading the same location use
            // the same file; FileMode.Create overwrites any earlier save.
            var path = Path.Combine(WorldController.Chunkpath,
                        "Location_" + BossLocation.Location.x + "_" + BossLocation.Location.y + ".location");

            using (var file = new FileStream(path, FileMode.Create))
            {
                using (var binaryWriter = new BinaryWriter(file))
                {
                    BossLocation.Save(binaryWriter);
                    binaryWriter.Flush();
                    binaryWriter.Close();
                }
            }
        }

        public void LoadLocation()
        {
            if (BossLocation == null)
                return;

            var path = Path.Combine(WorldController.Chunkpath, "Location_" + BossLocation.Location.x + "_" + BossLocation.Location.y + ".location");

            // Without a saved file the location keeps its fresh state and HasBeenLoaded is left
            // unchanged.
            if (File.Exists(path))
            {
                using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (var binaryReader = new BinaryReader(file))
                    {
                        BossLocation.Load(binaryReader);
                        BossLocation.HasBeenLoaded = true;
                        binaryReader.Close();
                    }
                }
            }
        }
    }
}
