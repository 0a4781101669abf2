/*
 * Starts world events, a mission and pickups in world 11 and checks their effects on terrain,
 * health, currency, energy, speed and saved data. OpenCells counts terrain cells inside radius 226
 * whose volume is below one half, which gives a before-and-after measure of carving. Targets are
 * plain GameObjects with a sphere collider and a HealthPool, placed in the path of meteors or
 * snow. Several checks save and load, or continue the game, to show the state comes back.
 */
using System.Linq;
using Assets.Nimbatus.GUI.MainScene.Scripts;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Events;
using Assets.Nimbatus.Scripts.World.Missions;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.EventObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using UnityEngine;
using Xunit;

public class EventTests : GameTest
{
    /// <summary>
    /// Samples each integer point from -226 to 225 in x and y and keeps those strictly inside
    /// radius 226, about 160,000 samples. It counts the ones whose volume is below 0.5.
    /// </summary>
    private static int OpenCells()
    {
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        var open = 0;
        for (var x = -226; x < 226; x++)
            for (var y = -226; y < 226; y++)
                if (new Vector2(x, y).magnitude < 226f && terrain.GetData(new Vector3(x, y, 0f)).Value.Volume < 0.5f)
                    open++;
        return open;
    }

    [Fact]
    public void AConsoleStartedMeteorShowerCarvesAndHurtsAndComesBackAfterALoad()
    {
        LoadWorld(11);
        var open = OpenCells();
        // The console command starts the shower with argument 10, and the event then reports a
        // duration of 30.
        Assert.True(DeveloperConsole.Execute("StartEvent MeteorShower 10"));
        var shower = WorldEventManager.GetWorldEvent(WorldEventType.MeteorShower);
        Assert.Equal(30f, shower.Duration);

        // A target stands in the way of the first two meteors that come near the planet; the others strike it.
        var targets = new System.Collections.Generic.List<Assets.Nimbatus.Scripts.Combat.HealthPool>();
        var aimed = new System.Collections.Generic.HashSet<Meteor>();
        for (var frame = 0; frame < 800; frame++)
        {
            EngineHost.Step();
            // Only falling meteors (not kinematic) within radius 222 qualify. Count is tested
            // before Add, so no third meteor is taken, and Add returns false for one already aimed
            // at, so no meteor gets two targets.
            foreach (var meteor in Object.FindObjectsOfType<Meteor>().Where(m => !m.GetComponent<Rigidbody>().isKinematic && m.transform.position.magnitude < 222f && aimed.Count < 2 && aimed.Add(m)))
            {
                var target = new GameObject("Target");
                // The target goes 3 units ahead of the meteor along its velocity.
                target.transform.position = meteor.transform.position + meteor.GetComponent<Rigidbody>().velocity.normalized * 3f;
                target.AddComponent<SphereCollider>();
                targets.Add(target.AddComponent<Assets.Nimbatus.Scripts.Combat.HealthPool>());
            }
        }

        // More than 10 newly open cells show that meteors carved the planet; on failure the
        // message lists where the meteors are.
        Assert.True(OpenCells() > open + 10, $"open {open} -> {OpenCells()} meteors " + string.Join(";", Object.FindObjectsOfType<Meteor>().Select(m => m.transform.position.ToString())));
        Assert.Contains(targets, t => t.CurrentHealth < t.MaxHealth);
        // Save, then continue the last game; two steps let the load finish before the duration is
        // read again.
        RuntimeGlobals.WorldController.Save();
        WorldController.ContinueLastGame();
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(30f, WorldEventManager.GetWorldEvent(WorldEventType.MeteorShower).Duration);
    }

    [Fact]
    public void SnowHurtsWhatItsParticlesTouchAndABossAttackRingsThePlanet()
    {
        LoadWorld(11);
        // Snow is started directly with 0 as its second argument.
        WorldEventManager.StartEvent(WorldEventType.Snow, 0f);
        EngineHost.Step();
        // Single requires exactly one particle impact object, which must sit more than 90 above
        // the drone.
        var snow = Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Thrower.ParticleImpact>().Single();
        Assert.True(snow.transform.position.y > RuntimeGlobals.NimbatusPlayer.transform.position.y + 90f);
        // A target under the falling snow.
        var target = new GameObject("Target").AddComponent<SphereCollider>();
        // The target is 40 below the snow's source and must lose health within five seconds.
        target.transform.position = new Vector3(snow.transform.position.x, snow.transform.position.y - 40f, 0f);
        var health = target.gameObject.AddComponent<Assets.Nimbatus.Scripts.Combat.HealthPool>();
        EngineHost.RunSeconds(5f);
        Assert.True(health.CurrentHealth < health.MaxHealth);

        // Half a second after the console starts HarvesterAttack, three bosses stand beyond the
        // surface and the event is no longer returned.
        Assert.True(DeveloperConsole.Execute("StartEvent HarvesterAttack 0"));
        EngineHost.RunSeconds(0.5f);
        // Each boss appears beyond the planet's surface (its radius plus 20 of surface noise).
        var surface = RuntimeGlobals.WorldController.DataGenerator.SphereRadius + 20f;
        Assert.Equal(3, Object.FindObjectsOfType<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>().Count(b => b.transform.position.magnitude > surface));
        Assert.Null(WorldEventManager.GetWorldEvent(WorldEventType.HarvesterAttack));
    }

    [Fact]
    public void AReachedMissionPaysOnceWhenTheDroneLandsAtTheSpaceShip()
    {
        // The location is kept across scene loads and made current. Missions is cleared before a
        // mission is drawn with seed 3 and Low difficulty, and the mission is tied to this
        // location before the world loads.
        var planet = new GameObject("Planet").AddComponent<StarmapLocation>();
        Object.DontDestroyOnLoad(planet);
        StarmapManager.CurrentLocation = planet;
        PlanetaryMissionManager.Missions = null;
        var mission = PlanetaryMissionManager.GetRandomMission(new System.Random(3), DifficultyLevel.Low);
        mission.Location = planet;
        WorldController.Mission = mission;
        LoadWorld(11);
        var ship = Object.FindObjectOfType<SpaceShip>().gameObject;
        var status = Find<DisplayMissionStatus>("MissionStatus");
        Assert.Same(mission, PlanetaryMissionManager.CurrentMission);
        Assert.Equal(mission.StatusText, status.StatusLabel.text);
        // Progress starts at 0 out of the target value.
        Assert.Equal("0 / " + mission.TargetValue, status.ProgressLabel.text);

        // Adding the full target to the mission's statistic completes it; one step updates the
        // status text.
        StatisticManager.AddValue(mission.StatisticValue, mission.TargetValue);
        EngineHost.Step();
        Assert.Equal("Return to Spaceship", status.StatusLabel.text);
        var credits = SaveGameManager.Currency;
        // The drone lands in the ship's zone; each of its parts enters it.
        RestTheDrone();
        RuntimeGlobals.NimbatusPlayer.transform.position = ship.GetComponent<SpaceShip>().LandingZone.transform.position;
        // Three frames let every part enter the landing zone.
        EngineHost.Frames(3);

        // The reward is the base times 1.2, truncated by the int cast: a base of 157 gives 188.4,
        // so 188.
        Assert.Equal(credits + (int)(mission.BaseCurrencyReward * 1.2f), SaveGameManager.Currency);
        Assert.True(planet.HasBeenCompleted);
        Assert.Equal("Mission Complete", mission.GetDescription());
        Assert.Contains("Mission Successful", status.EndLabel.text);
        Assert.Contains("20% Bonus", status.RewardLabel.text);
        // The end of the game has its way out; the reward is kept on disk.
        Click("EndExitButton");
        Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Loading the save folder again must give the same currency.
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        Assert.Equal(credits + (int)(mission.BaseCurrencyReward * 1.2f), SaveGameManager.Currency);
    }

    [Fact]
    public void PickupsReachTheDroneAndDropsAreKeptWithTheSaveGame()
    {
        LoadWorld(11);
        RestTheDrone();
        var part = DronePartManager.ActiveRootDronePart.transform;
        var energy = EnergyManager.GetCurrentCapacity();
        // After 50 energy is used, an energy pickup sits 1.9 above the root part in its local
        // space. Half a second later the capacity is about 40 below the start, so the pickup gave
        // back about 10.
        EnergyManager.UseEnergy(50f);
        // Pickups in the drone's way, just above its top part.
        Object.Instantiate(Resources.Load<Pickup>("Items/Pickups/EnergyPickup"), part.TransformPoint(new Vector3(0f, 1.9f, 0f)), Quaternion.identity);
        EngineHost.RunSeconds(0.5f);
        Assert.InRange(EnergyManager.GetCurrentCapacity(), energy - 40.01f, energy - 39.5f);

        Object.Instantiate(Resources.Load<Pickup>("Items/Pickups/SpeedPickup"), part.TransformPoint(new Vector3(0f, 1.9f, 0f)), Quaternion.identity);
        EngineHost.RunSeconds(1f);
        // The speed pickup sets the modifier to 5, and five seconds later it is back to 1.
        Assert.Equal(5f, RuntimeGlobals.DroneSettings.SpeedModifier);
        EngineHost.RunSeconds(5f);
        Assert.Equal(1f, RuntimeGlobals.DroneSettings.SpeedModifier);

        // One transmitter is dropped, and its count survives SaveGame followed by LoadGame.
        DropableItemManager.DropItem(EDropableItemType.Transmitter, new Vector3(0f, 60f, 0f));
        Assert.Equal(1, DropableItemManager.GetCount(EDropableItemType.Transmitter));
        SaveGameManager.SaveGame();
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        Assert.Equal(1, DropableItemManager.GetCount(EDropableItemType.Transmitter));
    }

    /// <summary>The drone rests where it is.</summary>
    private static void RestTheDrone()
    {
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
    }
}
