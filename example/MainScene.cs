// The planet world, as the Unity editor would hold it: the managers, the world controller with
// its terrains, the player's drone, the camera, the space ship and the in-game interface. The
// presentation and the meteor simulation are the same world in another running mode.
using Assets.Nimbatus.GUI.MainMenu;
using Assets.Nimbatus.GUI.MainMenu.Scripts;
using Assets.Nimbatus.GUI.MainScene.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Common.Substance;
using Assets.Nimbatus.Scripts.Controls;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Events;
using Assets.Nimbatus.Scripts.World.Missions;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using Assets.Nimbatus.Scripts.WorldObjects.WorldLocations;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Scene;

/// <summary>
/// Builds the flying world; two entry points fix the running mode, and the helpers are public so
/// that other scenes can reuse them, as the workshop does with Camera.
/// </summary>
public static class MainScene
{
    public static void Build() { Build(ERunningMode.Normal); }

    public static void BuildMeteorSimulation() { Build(ERunningMode.MeteorSimulation); }

    public static void Build(ERunningMode mode)
    {
        var root = NewRoot();
        // The mode passed in is set on the first object, and nothing else built below depends on
        // it.
        Add<SetRunningMode>("Mode").RunningMode = mode;
        Managers();
        Add<FactionManager>("Factions");
        Add<TerrainTaskManager>("Tasks");
        Add<EnemyManager>("Enemies");
        Add<WorldEventManager>("Events");
        Add<PickupManager>("Pickups");
        Add<DropableItemManager>("Drops");
        Add<PlanetaryMissionManager>("Missions");
        var bosses = Add<BossManager>("Bosses");
        // Two boss colours: pure red and an orange of (1, 0.6, 0).
        bosses.BossColors = new[] { Color.red, new Color(1f, 0.6f, 0f) };

        var world = Add<WorldController>("World");
        world.DataGenerator = world.gameObject.AddComponent<NimbatusDataGenerator>();
        world.ClimateZoneManager = world.gameObject.AddComponent<NimbatusClimateZoneManager>();
        // The location manager lives on its own top-level object, but the world references it, and
        // through Terrain both terrains do too.
        world.WorldLocationManager = Add<WorldLocationManager>("Locations");
        // Terrain copies the world's generator, climate zone manager and location manager, so all
        // three must be assigned before these calls.
        world.ForeGroundTerrain = Terrain(world, "Foreground", false);
        world.BackgroundTerrain = Terrain(world, "Background", true);

        // The planet has the generator's own size (its surface 200 to 220 from the centre, far out of
        // the range of the dungeon's boss at the centre); the player and the ship start above it.
        var player = Player(new Vector3(0f, 230f, 0f));
        // The main camera follows the player body.
        Camera(player.gameObject);
        // The backdrop behind the planet follows the player, its substance made from the world's seed.
        var backdrop = Add<FollowPlayer>("Backdrop");
        // At z = 50 the backdrop is farther from the camera at z = -10 than the player's plane at
        // z = 0.
        backdrop.transform.position = new Vector3(0f, 230f, 50f);
        backdrop.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new ProceduralMaterial { name = "Backdrop" };
        backdrop.gameObject.AddComponent<GenerateRandomSubstance>();

        var ship = Add<SpaceShip>("SpaceShip");
        // The ship sits at y = 222, just above the surface's outer limit of 220 and below the
        // player's start at 230.
        ship.transform.position = new Vector3(0f, 222f, 0f);
        ship.LandingZone = Add<SpaceShipLandingZone>("LandingZone", ship.gameObject);
        var zone = ship.LandingZone.gameObject.AddComponent<BoxCollider>();
        // As a trigger, the 6 × 3 × 2 box reports overlaps with the landing zone without pushing
        // bodies away.
        zone.isTrigger = true;
        zone.size = new Vector3(6f, 3f, 2f);

        // The in-game interface.
        var ui = Child(null, "UI Root");
        bosses.BossHealthbar = Page(ui, "BossHealthBar").gameObject.AddComponent<ShowHealthBar>();
        bosses.BossHealthbar.Bar = bosses.BossHealthbar.gameObject.AddComponent<UISprite>();
        var itemView = Page(ui, "ItemView").gameObject.AddComponent<ShowItemView>();
        // The slot is a copy of the GUI/ItemSlot prefab under the item view; the prefab must carry
        // an ItemSlot, or GetComponent returns null and the next line throws.
        itemView.ItemSlot = Object.Instantiate(Resources.Load<GameObject>("GUI/ItemSlot"), itemView.transform).GetComponent<ItemSlot>();
        itemView.ItemSlot.name = "UnlockedItem";
        itemView.ItemDescriptionLabel = Add<UILabel>("UnlockedItemDescription", itemView.gameObject);
        var status = Add<DisplayMissionStatus>("MissionStatus", ui);
        status.StatusLabel = status.gameObject.AddComponent<UILabel>();
        status.ProgressLabel = Add<UILabel>("MissionProgress", ui);
        status.EndLabel = Add<UILabel>("MissionEnd", ui);
        status.RewardLabel = Add<UILabel>("MissionReward", ui);
        status.EndExits = Child(ui, "EndExits");
        Button<ExitToMainMenu>(status.EndExits.transform, "EndExitButton", "Exit to Main Menu");
        Button<ExitToDroneSelection>(status.EndExits.transform, "EndDroneSelectionButton", "Exit to Drone Selection").PageToLoadDemo = EMainMenuPage.DemoMissionSelection;
        var arrow = Add<SpaceShipNavigator>("ShipNavigator", ui);
        arrow.Indicator = Child(arrow.gameObject, "Arrow");
        var music = Add<PlayPlanetMusic>("PlanetMusic", ui);
        music.MusicId = "PlanetMusic";
        music.BossMusicId = "BossMusic";
        // The pause menu goes under the same interface root.
        IngameMenu(ui);
        root.SetActive(true);
    }

    private static NimbatusTerrain Terrain(WorldController world, string name, bool background)
    {
        var terrain = Add<NimbatusTerrain>(name, world.gameObject);
        terrain.IsBackgroundTerrain = background;
        // The world's current values are copied into the terrain's fields, so they must already be
        // set.
        terrain.DataGenerator = world.DataGenerator;
        terrain.ClimateZoneManager = world.ClimateZoneManager;
        terrain.WorldLocationManager = world.WorldLocationManager;
        return terrain;
    }

    /// <summary>The managers that every flying scene reads.</summary>
    public static void Managers()
    {
        // The item manager's enemy weapon base is the EnemyWeapon prefab loaded from Resources.
        Add<ItemManager>("Items").EnemyWeaponBase = Resources.Load<EnemyWeapon>("Enemies/EnemyWeapon");
        Add<PlayerManager>("Player Progress");
        Add<TechnologyManager>("Technology");
        Add<StatisticManager>("Statistics");
    }

    /// <summary>The player: a body that carries the saved drone under its RootDronePart.</summary>
    public static NimbatusPlayer Player(Vector3 position)
    {
        var body = Add<Rigidbody>("Player");
        // With no gravity and a frozen Z position, the body moves only in the XY plane.
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezePositionZ;
        body.gameObject.layer = 9;
        body.transform.position = position;
        var player = body.gameObject.AddComponent<NimbatusPlayer>();
        player.UniqueId = "Player";
        var drone = Add<DronePartManager>("Drone", body.gameObject);
        // This is the same root part copy as in the workshop; the rename drops the "(Clone)"
        // suffix that Unity adds.
        Object.Instantiate(Resources.Load<RootDronePart>("Items/RootDronePart"), drone.transform).name = "RootDronePart";
        return player;
    }

    /// <summary>The main camera with its image effects, following the target.</summary>
    public static CameraController Camera(GameObject target)
    {
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographic = true;
        // An orthographic size of 30 shows 60 world units from the bottom of the view to the top,
        // and 30 lies inside the controller's MinZoom to MaxZoom range of 10 to 60.
        camera.orthographicSize = 30f;
        // The camera sits ten units in front of the z = 0 plane and, by Unity's default
        // orientation, looks along +z.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.gameObject.AddComponent<SENaturalBloomAndDirtyLens>();
        camera.gameObject.AddComponent<VignetteAndChromaticAberration>();
        camera.gameObject.AddComponent<Antialiasing>();
        camera.gameObject.AddComponent<FPSCounter>();
        var controller = camera.gameObject.AddComponent<CameraController>();
        controller.UniqueId = "Camera";
        // Target may be null, as it is when the workshop calls this method.
        controller.Target = target;
        controller.ZoomSpeed = 10f;
        controller.MinZoom = 10f;
        controller.MaxZoom = 60f;
        return controller;
    }

    /// <summary>Escape opens it; its buttons resume, or leave for the menu.</summary>
    public static void IngameMenu(GameObject ui)
    {
        var show = Add<ShowIngameMenu>("IngameMenu", ui);
        var tween = show.gameObject.AddComponent<TweenPosition>();
        // The menu tweens toward (1, 1, 1) in 0.2 seconds, and its from value keeps the default.
        tween.to = Vector3.one;
        tween.duration = 0.2f;
        show.OptionsMenu = Add<TweenPosition>("IngameOptions", show.gameObject);
        show.MainMenu = Add<TweenPosition>("IngameMain", show.gameObject);
        Button<UnpauseGame>(show, "ResumeButton", "Resume");
        Button<ExitToMainMenu>(show, "ExitButton", "Exit to Main Menu");
        Button<ExitToDroneSelection>(show, "DroneSelectionButton", "Exit to Drone Selection").PageToLoadDemo = EMainMenuPage.DemoMissionSelection;
    }
}
