using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Controls;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Missions;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Persistence
{
    /// <summary>
    /// The state of the running game that scripts of every scene share. ResetToDefault runs on
    /// each scene change.
    /// </summary>
    public static class RuntimeGlobals
    {
        public const int EnemyLayer = 12;
        public const int PlayerLayer = 9;

        private static float _timeScale = 1f;

        public static int PlayerProjectileLayer = 10;
        public static int EnemyProjectileLayer = 11;

        /// <summary>
        /// What the player's drone and shots hit: everything but the player's own layers.
        /// </summary>
        public static int PlayerCollisionLayerMask = ~((1 << PlayerLayer) | (1 << PlayerProjectileLayer) | (1 << EnemyProjectileLayer));

        /// <summary>
        /// What enemies and their shots hit: everything but the enemies' own layers.
        /// </summary>
        public static int EnemyCollisionLayerMask = ~((1 << EnemyLayer) | (1 << PlayerProjectileLayer) | (1 << EnemyProjectileLayer));

        public static bool DemoMode;
        public static bool IsGameLoading;
        public static bool IsGamePaused;
        public static bool IsGameOver;
        public static bool IsMovementBlocked;
        public static bool FreezeGame;
        public static bool FreezeEnemies;

        public static ERunningMode RunningMode;

        public static NimbatusPlayer NimbatusPlayer;
        public static SpaceShip SpaceShip;
        public static CameraController Camera;
        public static WorldController WorldController;

        /// <summary>
        /// The templates of the objects a world holds, by UniqueId (Resources "WorldObjects").
        /// </summary>
        public static List<NimbatusWorldObject> WorldObjectCache = new List<NimbatusWorldObject>();
        public static LevelInformation LevelInformation = new LevelInformation();
        public static DroneSettings DroneSettings = new DroneSettings();

        /// <summary>
        /// The game's time scale; it drives Time.timeScale.
        /// </summary>
        public static float TimeScale
        {
            get { return _timeScale; }
            set
            {
                _timeScale = value;
                Time.timeScale = value;
            }
        }

        public static void Initialize()
        {
            // The items that are dropped into the world come back from the level file as well.
            WorldObjectCache = Resources.LoadAll<NimbatusWorldObject>("WorldObjects")
                .Concat(Resources.LoadAll<WorldObjects.InteractiveObjects.DropableItems.DropableItem>("Items").Cast<NimbatusWorldObject>()).ToList();
        }

        public static void CleanUp()
        {
            WorldObjectCache.Clear();
        }

        public static void ResetToDefault()
        {
            IsGameLoading = false;
            IsGamePaused = false;
            IsGameOver = false;
            IsMovementBlocked = false;
            FreezeGame = false;
            FreezeEnemies = false;
            TimeScale = 1f;
            LevelInformation = new LevelInformation();
            DroneSettings = new DroneSettings();
            SaveGameManager.HasBeenSaved = false;
        }
    }
}
