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
    private static void PlanetLevel(int seed)
    {
        WorldController.Seed = seed;
        WorldController.HasBeenGenerated = true;
        LoadScene("MainScene");
    }

    private static int OpenCells()
    {
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        var open = 0;
        for (var x = -40; x < 40; x++)
            for (var y = -40; y < 40; y++)
                if (new Vector2(x, y).magnitude < 36f && terrain.GetData(new Vector3(x, y, 0f)).Value.Volume < 0.5f)
                    open++;
        return open;
    }

    [Fact]
    public void AConsoleStartedMeteorShowerCarvesAndHurtsAndComesBackAfterALoad()
    {
        SaveGameManager.StartNewGame("Pilot");
        PlanetLevel(11);
        var open = OpenCells();
        Assert.True(DeveloperConsole.Execute("StartEvent MeteorShower 10"));
        var shower = WorldEventManager.GetWorldEvent(WorldEventType.MeteorShower);
        Assert.Equal(30f, shower.Duration);

        var hurt = 0;
        for (var frame = 0; frame < 800; frame++)
        {
            EngineHost.Step();
            foreach (var meteor in Object.FindObjectsOfType<Meteor>().Where(m => !m.GetComponent<Rigidbody>().isKinematic && m.transform.position.magnitude < 30f))
            {
                var target = new GameObject("Target");
                target.transform.position = meteor.transform.position + Vector3.right;
                target.AddComponent<SphereCollider>();
                var health = target.AddComponent<Assets.Nimbatus.Scripts.Combat.HealthPool>();
                meteor.SendMessage("OnCollisionEnter", new Collision { collider = target.GetComponent<Collider>() });
                hurt += health.CurrentHealth < health.MaxHealth ? 1 : 0;
            }
        }

        Assert.True(OpenCells() > open + 10, $"open {open} -> {OpenCells()} meteors " + string.Join(";", Object.FindObjectsOfType<Meteor>().Select(m => m.transform.position.ToString())));
        Assert.True(hurt > 0);
        RuntimeGlobals.WorldController.Save();
        WorldController.ContinueLastGame();
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(30f, WorldEventManager.GetWorldEvent(WorldEventType.MeteorShower).Duration);
    }

    [Fact]
    public void SnowHurtsWhatItsParticlesTouchAndABossAttackRingsThePlanet()
    {
        SaveGameManager.StartNewGame("Pilot");
        PlanetLevel(11);
        WorldEventManager.StartEvent(WorldEventType.Snow, 0f);
        EngineHost.Step();
        var snow = Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Thrower.ParticleImpact>().Single();
        Assert.True(snow.transform.position.y > RuntimeGlobals.NimbatusPlayer.transform.position.y + 90f);
        var target = new GameObject("Target").AddComponent<SphereCollider>();
        var health = target.gameObject.AddComponent<Assets.Nimbatus.Scripts.Combat.HealthPool>();
        snow.GetComponent<ParticleSystem>().CollisionEvents[target.gameObject] = new System.Collections.Generic.List<ParticleCollisionEvent>
        {
            new ParticleCollisionEvent { colliderComponent = target, intersection = target.transform.position, normal = Vector3.up }
        };
        snow.SendMessage("OnParticleCollision", target.gameObject);
        Assert.True(health.CurrentHealth < health.MaxHealth);

        Assert.True(DeveloperConsole.Execute("StartEvent HarvesterAttack 0"));
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(3, Object.FindObjectsOfType<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>().Count(b => Mathf.Abs(b.transform.position.magnitude - 150f) < 1f));
        Assert.Null(WorldEventManager.GetWorldEvent(WorldEventType.HarvesterAttack));
    }

    [Fact]
    public void AReachedMissionPaysOnceWhenTheDroneLandsAtTheSpaceShip()
    {
        SaveGameManager.StartNewGame("Pilot");
        var planet = new GameObject("Planet").AddComponent<StarmapLocation>();
        Object.DontDestroyOnLoad(planet);
        StarmapManager.CurrentLocation = planet;
        PlanetaryMissionManager.Missions = null;
        var mission = PlanetaryMissionManager.GetRandomMission(new System.Random(3), DifficultyLevel.Low);
        mission.Location = planet;
        WorldController.Mission = mission;
        PlanetLevel(11);
        var ship = Object.FindObjectOfType<SpaceShip>().gameObject;
        var status = Find<DisplayMissionStatus>("MissionStatus");
        Assert.Same(mission, PlanetaryMissionManager.CurrentMission);
        Assert.Equal(mission.StatusText, status.StatusLabel.text);
        Assert.Equal("0 / " + mission.TargetValue, status.ProgressLabel.text);

        StatisticManager.AddValue(mission.StatisticValue, mission.TargetValue);
        EngineHost.Step();
        Assert.Equal("Return to Spaceship", status.StatusLabel.text);
        var credits = SaveGameManager.Currency;
        var drone = DronePartManager.ActiveRootDronePart.GetComponent<Collider>();
        ship.GetComponent<SpaceShip>().LandingZone.SendMessage("OnTriggerEnter", drone);
        ship.GetComponent<SpaceShip>().LandingZone.SendMessage("OnTriggerEnter", drone);
        EngineHost.Step();

        Assert.Equal(credits + (int)(mission.BaseCurrencyReward * 1.2f), SaveGameManager.Currency);
        Assert.True(planet.HasBeenCompleted);
        Assert.Equal("Mission Complete", mission.GetDescription());
        Assert.Contains("Mission Successful", status.EndLabel.text);
        Assert.Contains("20% Bonus", status.RewardLabel.text);
    }

    [Fact]
    public void PickupsReachTheDroneAndDropsAreKeptWithTheSaveGame()
    {
        SaveGameManager.StartNewGame("Pilot");
        PlanetLevel(11);
        RestTheDrone();
        var part = DronePartManager.ActiveRootDronePart.GetComponent<Collider>();
        var energy = EnergyManager.GetCurrentCapacity();
        EnergyManager.UseEnergy(50f);
        var pickup = Object.Instantiate(Resources.Load<Pickup>("Items/Pickups/EnergyPickup"));
        pickup.SendMessage("OnTriggerEnter", part);
        EngineHost.RunSeconds(0.5f);
        Assert.InRange(EnergyManager.GetCurrentCapacity(), energy - 40.01f, energy - 39.5f);

        var speed = Object.Instantiate(Resources.Load<Pickup>("Items/Pickups/SpeedPickup"));
        speed.SendMessage("OnTriggerEnter", part);
        EngineHost.RunSeconds(1f);
        Assert.Equal(5f, RuntimeGlobals.DroneSettings.SpeedModifier);
        EngineHost.RunSeconds(5f);
        Assert.Equal(1f, RuntimeGlobals.DroneSettings.SpeedModifier);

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
