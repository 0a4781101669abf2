/*
 * Keeps the player's drone: a root part found under this object, loaded from a save file or a
 * built-in start asset and then written back to the save folder as a ".nimbatusDrone" file. Awake
 * finds the root and empties the energy and fuel pools. Start chooses the file name, then loads
 * and saves. Update turns on physics once loading has ended. Static fields hold the current root,
 * so the static load, repair and save methods can reach it without this instance. In customization
 * mode the part and weapon counts are refreshed every 0.1 seconds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.World;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    public class DronePartManager : MonoBehaviour
    {
        #region Instance fields
        public ParticleSystem DefaultExplosionParticleSystem;
        public string DroneFileName;
        /// <summary>
        /// Starts as the scene's child named "RootDronePart". LoadDrone replaces it with the loaded
        /// drone.
        /// </summary>
        internal RootDronePart RootDronePart;
        #endregion Instance fields
        #region Fields
        /// <summary>
        /// Names both the save file and the start asset suffix. For example, "Drone1" gives
        /// "Drone1.nimbatusDrone" and "StartDrone/DefaultDrone1".
        /// </summary>
        public static string ActiveDroneType = "Drone1";
        /// <summary>
        /// Start raises this to 500 and MaxNumberOfWeapons to 50 through SetMaxNumberOfDroneParts,
        /// so 10 and 2 hold only until then.
        /// </summary>
        public static int MaxNumberOfDroneParts = 10;
        /// <summary>
        /// Static copy of the instance root, kept for the static methods. LoadDefaultDrone and
        /// RepairDrone replace it.
        /// </summary>
        public static RootDronePart ActiveRootDronePart;
        public static ParticleSystem ActiveDefaultExplosionParticleSystem;
        /// <summary>
        /// Written only by UpdateDronePartCount, which runs only in customization mode.
        /// </summary>
        public static int ActiveNumberOfDroneParts;
        public static int ActiveNumberOfWeapons;
        /// <summary>
        /// Makes Update call WakeUp only once.
        /// </summary>
        private bool _hasWokenUp;
        public static int MaxNumberOfWeapons = 2;
        #endregion Fields
        #region Event handling
        public void Awake()
        {
            // Energy and fuel totals are static, so they are emptied here, and batteries and tanks
            // from an earlier drone are not counted.
            RootDronePart = transform.FindChild("RootDronePart").gameObject.GetComponent<RootDronePart>();
            ActiveRootDronePart = RootDronePart;
            ActiveDefaultExplosionParticleSystem = DefaultExplosionParticleSystem;

            EnergyManager.Reset();
            FuelManager.Reset();
        }

        private void SetMaxNumberOfDroneParts()
        {
            MaxNumberOfDroneParts = 500;
            MaxNumberOfWeapons = 50;
        }

        public void Start()
        {
            SetMaxNumberOfDroneParts();
            DroneBrain.LastSkillTime = -1000;

            #region Demo Mode Drone
            if (RuntimeGlobals.DemoMode)
            {
                FactionManager.Instance.AddReputation(EFactionType.Police, 1000);
                FactionManager.Instance.AddReputation(EFactionType.Pirates, 1000);

                ItemManager.UnlockAllItems();
            }
            #endregion Demo Mode Drone
            #region Story Level Drone
            // A story level uses its own drone only if a save named after the map already exists.
            // Otherwise the game-mode branch below runs.
            if (RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone) && DroneExists(WorldController.MapToLoad))
            {
                ActiveDroneType = WorldController.MapToLoad;
                DroneFileName = ActiveDroneType;

                // Saving right after loading writes a drone taken from a start asset into the save
                // folder, so later loads find it as a file.
                LoadDrone();
                SaveDrone();
            }
            #endregion Story Level Drone
            #region Ongoing / Game Mode Drone
            else
            {
                #region Default Values
                if (string.IsNullOrEmpty(ActiveDroneType))
                {
                    ActiveDroneType = "Drone1";
                }

                // The file follows the active drone type, as SaveActiveDrone and RepairDrone do.
                DroneFileName = ActiveDroneType;
                #endregion Default values

                if (RuntimeGlobals.DemoMode)
                {
                    // Demo mode always uses "Drone1", whatever type was set before.
                    ActiveDroneType = "Drone1";   
                    DroneFileName = "Drone1";
                }

                LoadDrone();
                SaveDrone();
            }
            #endregion Ongoing / Game Mode Drone

            if (RuntimeGlobals.RunningMode == ERunningMode.DroneCustomization)
            {
                // The first run is at once, then every 0.1 seconds, and it keeps going for the
                // life of this component.
                InvokeRepeating("UpdateDronePartCount", 0f, 0.1f);
            }
        }

        public void Update()
        {
            // Physics waits until the game has loaded and movement is free, so the drone does not
            // simulate during loading.
            if (!_hasWokenUp && !RuntimeGlobals.IsGameLoading && !RuntimeGlobals.IsMovementBlocked)
            {
                _hasWokenUp = true;

                WakeUp();
            }
        }
        #endregion Event handling

        #region Instance methods
        public void WakeUp()
        {
            if (RootDronePart != null)
            {
                RootDronePart.ActivatePhysics();
            }
        }

        public void UpdateDronePartCount()
        {
            // The root itself is not counted. For a root holding a weapon and a hull part, this
            // gives 2 parts and 1 weapon.
            ActiveNumberOfDroneParts = GetNumberOfDroneParts<DronePart>(ActiveRootDronePart);
            ActiveNumberOfWeapons = GetNumberOfDroneParts<Weapon>(ActiveRootDronePart);
        }
        #endregion Instance methods

        #region Static methods
        public static int GetNumberOfDroneParts<T>(DronePart part) where T : DronePart
        {
            if (part == null)
            {
                return 0;
            }

            var count = 0;

            // The root is skipped, so counts cover only attached parts. Every other part of type T
            // counts once, plus all matches in its subtree.
            if (part is T && !(part is RootDronePart))
            {
                count = 1;
            }
            
            count += part.Children.ToList().Sum((child) => GetNumberOfDroneParts<T>(child));

            return count;
        }

        /// <summary>
        /// Collects descendants only, never the part passed in: first its direct children of type
        /// T, then each child's matches, depth-first.
        /// </summary>
        public static List<T> GetAllDroneParts<T>(DronePart part) where T : DronePart
        {
            if (part == null)
            {
                return new List<T>();
            }

            var parts = part.Children.OfType<T>().ToList();

            foreach (var child in part.Children)
            {
                parts.AddRange(GetAllDroneParts<T>(child));
            }

            return parts;
        }

        public void SaveDrone()
        {
            // Without a drone, as after a load that gave none, the saved drone is kept.
            if (RootDronePart == null)
            {
                return;
            }

            // Uses DroneFileName, while the static methods build the path from ActiveDroneType.
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), DroneFileName + ".nimbatusDrone");

            // FileMode.Create overwrites any earlier save of the same name.
            using (var output = new FileStream(path, FileMode.Create))
            using (var writer = new BinaryWriter(output))
            {
                RootDronePart.Save(writer);
                writer.Flush();
            }
        }
        
        public void LoadDrone()
        {
            // Sources are tried in order: the save file, then the demo asset in demo mode, else
            // "StartDrone/Default" plus the file name. If none exists, the current root is kept.
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), DroneFileName + ".nimbatusDrone");

            Stream input = null;

            if (File.Exists(path))
            {
                input = new FileStream(path, FileMode.Open, FileAccess.Read);
            }
            else if (RuntimeGlobals.DemoMode)
            {
                var asset = Resources.Load("StartDrone/DemoDrone") as TextAsset;

                if (asset != null)
                {
                    input = new MemoryStream(asset.bytes);
                }
            }
            else
            {
                var asset = Resources.Load("StartDrone/Default" + DroneFileName) as TextAsset;

                if (asset != null)
                {
                    input = new MemoryStream(asset.bytes);
                }
            }

            if (input != null)
            {
                using (input)
                using (var reader = new BinaryReader(input))
                {
                    // The old root is removed at once, before the new one is built, so both are
                    // never children of this object together.
                    DestroyImmediate(RootDronePart.gameObject);
                    
                    RootDronePart = ItemManager.LoadItem(reader, true, null) as RootDronePart;
                    
                    if (RootDronePart != null)
                    {
                        // The loaded drone is placed under this manager at its origin, where the
                        // Awake root sat.
                        RootDronePart.transform.parent = transform;
                        RootDronePart.transform.localPosition = Vector3.zero;

                        // Only when the player controls the drone is its joint tied to the
                        // player's rigidbody.
                        if (RuntimeGlobals.NimbatusPlayer != null && RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone) && RootDronePart.Joint != null)
                        {
                            RootDronePart.Joint.connectedBody = RuntimeGlobals.NimbatusPlayer.Rigidbody;
                        }
                    }
                }
            }

            if (RootDronePart != null)
            {
                ActiveRootDronePart = RootDronePart;
            }
        }

        /// <summary>
        /// Resets the active drone to its start asset and ignores any save file. The asset suffix
        /// comes from ActiveDroneType, not DroneFileName.
        /// </summary>
        public static void LoadDefaultDrone()
        {
            Stream input = null;

            if (RuntimeGlobals.DemoMode)
            {
                var asset = Resources.Load("StartDrone/DemoDrone") as TextAsset;

                if (asset != null)
                {
                    input = new MemoryStream(asset.bytes);
                }
            }
            else
            {
                var asset = Resources.Load("StartDrone/Default" + ActiveDroneType) as TextAsset;

                if (asset != null)
                {
                    input = new MemoryStream(asset.bytes);
                }
            }

            if (input != null)
            {
                using (input)
                using (var reader = new BinaryReader(input))
                {
                    // Rotation and parent are read before Delete, so the new drone takes the old
                    // one's place and facing.
                    var rotation = ActiveRootDronePart.transform.localRotation;
                    var parent = ActiveRootDronePart.transform.parent;

                    ActiveRootDronePart.Delete();

                    ActiveRootDronePart = ItemManager.LoadItem(reader, true, ActiveRootDronePart) as RootDronePart;

                    if (ActiveRootDronePart != null)
                    {
                        ActiveRootDronePart.transform.parent = parent;
                        ActiveRootDronePart.transform.localPosition = Vector3.zero;
                        ActiveRootDronePart.transform.localRotation = rotation;

                        if (RuntimeGlobals.NimbatusPlayer != null && RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone) && ActiveRootDronePart.Joint != null)
                        {
                            ActiveRootDronePart.Joint.connectedBody = RuntimeGlobals.NimbatusPlayer.Rigidbody;
                        }
                        // Physics starts here at once, unlike LoadDrone, which leaves that to
                        // WakeUp in Update.
                        ActiveRootDronePart.ActivatePhysics();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the given drone from the saved file of ActiveDroneType, keeping its rotation.
        /// If no save exists, nothing changes.
        /// </summary>
        public static void RepairDrone(RootDronePart drone)
        {
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), ActiveDroneType + ".nimbatusDrone");

            if (File.Exists(path))
            {
                using (var input = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (var reader = new BinaryReader(input))
                {
                    var rotation = drone.transform.localRotation;

                    drone.Delete();

                    ActiveRootDronePart = ItemManager.LoadItem(reader, true, drone) as RootDronePart;

                    if (ActiveRootDronePart != null)
                    {
                        // A repaired drone goes under the player object, not under this manager.
                        ActiveRootDronePart.transform.parent = RuntimeGlobals.NimbatusPlayer.transform;
                        ActiveRootDronePart.transform.localPosition = Vector3.zero;
                        ActiveRootDronePart.transform.localRotation = rotation;

                        if (RuntimeGlobals.NimbatusPlayer != null && RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone) && ActiveRootDronePart.Joint != null)
                        {
                            ActiveRootDronePart.Joint.connectedBody = RuntimeGlobals.NimbatusPlayer.Rigidbody;
                        }
                        ActiveRootDronePart.ActivatePhysics();
                    }
                }
            }
        }

        public static void DeleteDrone(string name)
        {
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), name + ".nimbatusDrone");

            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static bool DroneExists(string name)
        {
            var path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), name + ".nimbatusDrone");

            return File.Exists(path);
        }
        #endregion Static methods

        /// <summary>
        /// In control mode the drone type is set to the map name first, so the file matches the one
        /// Start reads on a story level.
        /// </summary>
        public static void SaveActiveDrone()
        {
            if (RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone))
            {
                ActiveDroneType = WorldController.MapToLoad;
            }

            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), ActiveDroneType + ".nimbatusDrone");

            using (var output = new FileStream(path, FileMode.Create))
            using (var writer = new BinaryWriter(output))
            {
                // Saves the static root, so it writes whichever drone LoadDefaultDrone or
                // RepairDrone put there last.
                ActiveRootDronePart.Save(writer);
                writer.Flush();
            }
        }
    }
}
