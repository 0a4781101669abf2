// The test flight area, as the Unity editor would hold it: the player's drone and a camera with
// no terrain, two enemy spawn points, and the results panel that fills at game over.
using Assets.Nimbatus.GUI.TestFlightScene.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using UnityEngine;
using static Scene;

/// <summary>
/// Builds the test area and provides Flight, the terrain-free setup that the racing and wave attack
/// scenes reuse.
/// </summary>
public static class TestAreaScene
{
    public static void Build()
    {
        var root = NewRoot();
        Flight(ERunningMode.TestFlight);
        // Two spawn points mirror each other across the player's start at the origin, each 30
        // units to the side and 15 up.
        SpawnPoint(new Vector3(-30f, 15f, 0f));
        SpawnPoint(new Vector3(30f, 15f, 0f));
        // The in-game menu and the results panel both go under this UI Root.
        var ui = Child(null, "UI Root");
        MainScene.IngameMenu(ui);
        var results = Child(ui, "Results");
        var reward = results.AddComponent<ShowReward>();
        // The slot is instantiated from the GUI/ItemSlot resource under Results and renamed, so it
        // can be found as Results/RewardItem.
        reward.ItemSlot = Object.Instantiate(Resources.Load<GameObject>("GUI/ItemSlot"), results.transform).GetComponent<ItemSlot>();
        reward.ItemSlot.name = "RewardItem";
        reward.ItemDescriptionLabel = Add<UILabel>("RewardDescription", results);
        reward.NextRewardLabel = Add<UILabel>("NextReward", results);
        // Four levels in rising order of TimeNeeded (30, 120, 300, 600), with rarity rising from
        // Common to Legendary; each level is its own child of Results.
        reward.RewardLevels = new[]
        {
            Level(results, "Bronze", 30, ERarity.Common), Level(results, "Silver", 120, ERarity.Rare),
            Level(results, "Gold", 300, ERarity.Epic), Level(results, "Platinum", 600, ERarity.Legendary)
        };
        results.AddComponent<SetHighScore>();
        var statistics = Add<UIGrid>("Statistics", results);
        // FillUpStatistics fills the grid on its own object with rows copied from
        // GUI/StatisticRow.
        var fill = statistics.gameObject.AddComponent<FillUpStatistics>();
        fill.TargetGrid = statistics;
        fill.ControlPrefab = Resources.Load<GameObject>("GUI/StatisticRow");
        // Button takes a Component as its parent, so the results object is passed as its
        // transform.
        Button<ExitToDroneWorkshop>(results.transform, "BackToWorkshopButton", "Back to the Workshop");
        root.SetActive(true);
    }

    /// <summary>A flight without terrain: the managers, the world controller, the player and the camera.</summary>
    public static void Flight(ERunningMode mode)
    {
        // Each caller passes its own mode: TestFlight, DroneRace or AmbushEvent.
        Add<SetRunningMode>("Mode").RunningMode = mode;
        MainScene.Managers();
        Add<EnemyManager>("Enemies");
        Add<PickupManager>("Pickups");
        Add<FactionManager>("Factions");
        // Turning off terrain generation leaves the flight without terrain.
        Add<WorldController>("World").GenerateTerrain = false;
        // The player is placed at the origin, and its object is handed to the camera.
        MainScene.Camera(MainScene.Player(Vector3.zero).gameObject);
    }

    /// <summary>Waves of enemies that grow harder while the flight lasts.</summary>
    private static void SpawnPoint(Vector3 position)
    {
        // Each call adds a separate spawn point directly under the scene root.
        var spawn = Add<EnemySpawnPoint>("EnemySpawnPoint");
        spawn.transform.position = position;
        // Both points use the same settings: low starting difficulty, 2 enemies per wave, 2 waves
        // per level and a TimePerWave of 30.
        spawn.StartDifficulty = DifficultyLevel.Low;
        spawn.EnemiesPerWave = 2;
        spawn.WavesPerLevel = 2;
        spawn.TimePerWave = 30f;
    }

    /// <summary>
    /// Makes one reward level as a child of parent, with its object name and its Name field set to
    /// the same text.
    /// </summary>
    private static RewardLevel Level(GameObject parent, string name, int time, ERarity rarity)
    {
        var level = Add<RewardLevel>(name, parent);
        level.Name = name;
        level.TimeNeeded = time;
        level.RewardRarity = rarity;
        return level;
    }
}
