/*
 * Flies the start drone in the test area with held keys and the mouse. It checks thrust, fuel,
 * energy, weapons, brain skills, self-destruction, repairs and the end-of-flight reward.
 * StartTestFlight sets drone type and map before a new game and the scene load. Target makes the
 * drone kinematic and puts a one-unit sphere with a HealthPool at a point. Hold presses a key for
 * some simulated time and steps once after release. Brain skills are used on Space and share one
 * cooldown, so tests run enough seconds between uses. Tests that repair or rebuild first save the
 * active drone, and the part count from that save is what comes back.
 */
using System.Linq;
using Assets.Nimbatus.GUI.TestFlightScene.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile;
using UnityEngine;
using Xunit;

public class FlightTests : GameTest
{
    /// <summary>A new pilot's test flight with the start drone, as the menu starts it.</summary>
    private static void StartTestFlight()
    {
        DronePartManager.ActiveDroneType = "Drone1";
        WorldController.MapToLoad = "TestDrive";
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("TestAreaScene");
    }

    /// <summary>A thing to shoot at, with health, near the drone, which rests where it is.</summary>
    private static HealthPool Target(Vector3 position)
    {
        // The drone is made kinematic first, so its distance to the target stays fixed.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        var target = new GameObject("Target");
        target.transform.position = position;
        target.AddComponent<SphereCollider>().radius = 1f;
        return target.AddComponent<HealthPool>();
    }

    /// <summary>
    /// The extra step after release lets the key-up be seen before the caller checks anything.
    /// </summary>
    private static void Hold(KeyCode key, float seconds)
    {
        EngineHost.SetKey(key, true);
        EngineHost.RunSeconds(seconds);
        EngineHost.SetKey(key, false);
        EngineHost.Step();
    }

    [Fact]
    public void TheThrusterLiftsTheDroneOnFuelThatRefillsLater()
    {
        StartTestFlight();
        var player = RuntimeGlobals.NimbatusPlayer;
        var start = player.transform.position;
        // Fuel starts at 100, compared to 3 decimal places.
        Assert.Equal(100f, FuelManager.GetCurrentCapacity(), 3);
        // In flight a click on a placed part leaves it on the drone.
        var thruster = Object.FindObjectsOfType<DronePart>().First(p => p.name.StartsWith("Thruster"));
        // The thruster's offset from the player is taken before the click; after flight it must
        // still match within 0.01 and nothing may be dragged.
        var offset = thruster.transform.position - player.transform.position;
        thruster.SendMessage("OnClick");

        Hold(KeyCode.W, 1f);

        Assert.True(player.transform.position.y > start.y + 1f);
        Assert.Null(DragAndDropHelper.DraggedItem);
        Assert.True(Vector3.Distance(offset, thruster.transform.position - player.transform.position) < 0.01f);
        var fuel = FuelManager.GetCurrentCapacity();
        // One second on W uses between 4 and 10 fuel; two seconds without thrust must raise it
        // again.
        Assert.InRange(fuel, 90f, 96f);
        EngineHost.RunSeconds(2f);
        Assert.True(FuelManager.GetCurrentCapacity() > fuel);
        // The root part's grandparent is the player's transform.
        Assert.Same(player.transform, DronePartManager.ActiveRootDronePart.transform.parent.parent);
    }

    [Fact]
    public void TheWeaponShootsAtTheMouseOnEnergyAndHitsTheTarget()
    {
        StartTestFlight();
        var target = Target(new Vector3(8f, 0f, 0f));
        // The mouse points at the target 8 units right. One second of fire must hurt it, use
        // energy and fire at least two projectiles.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));

        Hold(KeyCode.Mouse0, 1f);

        Assert.True(target.CurrentHealth < target.MaxHealth);
        Assert.True(EnergyManager.GetCurrentCapacity() < EnergyManager.GetMaxCapacity());
        Assert.True(StatisticManager.GetStatistic(EStatisticValue.ProjectilesFired).GetValue() >= 2);
    }

    [Fact]
    public void TheBrainsSkillHitsWhatIsNearAndThenWaitsForItsCooldown()
    {
        StartTestFlight();
        var target = Target(new Vector3(5f, 0f, 0f));
        // Combat effects reach it, as they reach enemies.
        target.gameObject.AddComponent<CombatEffectReceiver>();

        // The first press deals exactly 50 and a second press right after deals nothing; after
        // five more seconds a third press brings the total to 100.
        Hold(KeyCode.Space, 0.3f);
        Assert.Equal(target.MaxHealth - 50f, target.CurrentHealth);
        Hold(KeyCode.Space, 0.3f);
        Assert.Equal(target.MaxHealth - 50f, target.CurrentHealth);
        EngineHost.RunSeconds(5f);
        Hold(KeyCode.Space, 0.3f);
        Assert.Equal(target.MaxHealth - 100f, target.CurrentHealth);
    }

    [Fact]
    public void SelfDestructionEndsTheGameOnceAndTheConsoleRepairsTheDrone()
    {
        StartTestFlight();
        // The drone is saved before Repair Drone; repairing an intact drone keeps its part count.
        DronePartManager.SaveActiveDrone();
        var parts = DronePartManager.GetNumberOfDroneParts<DronePart>(DronePartManager.ActiveRootDronePart);
        DeveloperConsole.Execute("Repair Drone");
        Assert.Equal(parts, DronePartManager.GetNumberOfDroneParts<DronePart>(DronePartManager.ActiveRootDronePart));

        var target = Target(new Vector3(10f, 0f, 0f));
        // X for 0.1 seconds breaks the root, and the target 10 away takes 500, floored at 0: a
        // maximum of 300 leaves 0, one of 800 leaves 300.
        Hold(KeyCode.X, 0.1f);
        Assert.True(DronePartManager.ActiveRootDronePart.IsBroken);
        Assert.Equal(target.MaxHealth - 500f < 0 ? 0f : target.MaxHealth - 500f, target.CurrentHealth);
        // Three seconds later the game is over.
        EngineHost.RunSeconds(3f);
        Assert.True(RuntimeGlobals.IsGameOver);
    }

    [Fact]
    public void ARepairKeepsThePoolsABrokenBatteryTakesItsShareAndASpikeHurtsAnEnemy()
    {
        StartTestFlight();
        DronePartManager.SaveActiveDrone();
        DeveloperConsole.Execute("Repair Drone");
        EngineHost.Step();
        // After a repair both energy and fuel maximums are 100.
        Assert.Equal(100f, EnergyManager.GetMaxCapacity());
        Assert.Equal(100f, FuelManager.GetMaxCapacity());

        // Using 90 leaves 10. Destroying the one battery (Single throws otherwise) takes both the
        // remaining charge and the capacity to 0.
        EnergyManager.UseEnergy(90f);
        DronePartManager.GetAllDroneParts<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Batteries.Battery>(DronePartManager.ActiveRootDronePart).Single().HealthPool.TakeDamage(1000f);
        Assert.Equal(0f, EnergyManager.GetCurrentCapacity());
        Assert.Equal(0f, EnergyManager.GetMaxCapacity());

        // A shield whose prefab names no impact particles flies without an error.
        var shield = Object.Instantiate(Resources.Load<DronePart>("Items/Shield"));
        // Activate, attach at local (0, -1, 0), step once, then ActivatePhysics; half a second of
        // flight follows.
        shield.gameObject.SetActive(true);
        shield.AttachTo(DronePartManager.ActiveRootDronePart);
        shield.transform.localPosition = new Vector3(0f, -1f, 0f);
        EngineHost.Step();
        shield.ActivatePhysics();
        EngineHost.RunSeconds(0.5f);

        // An enemy that touches the spike, and holds its fire, is hurt by it.
        RuntimeGlobals.FreezeEnemies = true;
        var spike = Object.Instantiate(Resources.Load<DronePart>("Items/Spike"));
        spike.gameObject.SetActive(true);
        spike.AttachTo(DronePartManager.ActiveRootDronePart);
        spike.transform.localPosition = new Vector3(0f, -2f, 0f);
        spike.ActivatePhysics();
        // A crawler is placed half a unit below the spike. Health summed over all its pools must
        // drop within five frames.
        var enemy = Object.Instantiate(Resources.Load<GameObject>("Enemies/Crawler"), spike.transform.position + new Vector3(0f, -0.5f, 0f), Quaternion.identity);
        EngineHost.Step();
        var health = enemy.GetComponentsInChildren<HealthPool>();
        var before = health.Sum(pool => pool.CurrentHealth);
        EngineHost.Frames(5);
        Assert.True(health.Sum(pool => pool.CurrentHealth) < before);
    }

    [Fact]
    public void TwoWeaponsOnOneKeyBothHitAndTheTimeSlowBrainSharesTheCooldown()
    {
        StartTestFlight();
        var root = DronePartManager.ActiveRootDronePart;
        // A weapon from the first template with Laser shooting, KineticImpact and NoUpgrade
        // modules, mounted in the same order as the shield, gives two weapons on the same default
        // key.
        var laser = (Weapon)ItemManager.GetWeaponFromCache((Weapon)ItemManager.ItemTemplateCache.First(), (ShootingModule)ItemManager.ItemCache.First(i => i.UniqueId == "Laser"),
            (ImpactModule)ItemManager.ItemCache.First(i => i.UniqueId == "KineticImpact"), (UpgradeModule)ItemManager.ItemCache.First(i => i.UniqueId == "NoUpgrade"), false);
        var mounted = Object.Instantiate(laser);
        mounted.gameObject.SetActive(true);
        mounted.AttachTo(root);
        mounted.transform.localPosition = new Vector3(1f, 1f, 0f);
        EngineHost.Step();
        mounted.ActivatePhysics();
        var target = Target(new Vector3(8f, 0f, 0f));
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));

        // Half a second on the mouse must deal at least 30 damage and raise DamageDone to at least
        // 30.
        Hold(KeyCode.Mouse0, 0.5f);

        Assert.True(target.CurrentHealth <= target.MaxHealth - 30f);
        Assert.True(StatisticManager.GetStatistic(EStatisticValue.DamageDone).GetValue() >= 30f);

        // The Nova brain's skill puts the Time Slow brain's on cooldown too.
        Hold(KeyCode.Space, 0.1f);
        // Right after Nova's skill, TimeSlowBrain's press leaves timeScale at 1. Ten seconds later
        // a press slows time to 0.3, and eleven seconds after that it is back to 1.
        root.DroneBrain = (DroneBrain)ItemManager.ItemCache.First(i => i.UniqueId == "TimeSlowBrain");
        EngineHost.Step();
        Hold(KeyCode.Space, 0.1f);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.RunSeconds(10f);
        Hold(KeyCode.Space, 0.1f);
        Assert.Equal(0.3f, Time.timeScale, 3);
        EngineHost.RunSeconds(11f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheTestFlightEndsWithItsStatisticsAHighScoreAndTheRewardOfTheTimeSurvived()
    {
        StartTestFlight();
        // Enemies already exist at start. Half the energy is used before the pickup test.
        var reward = Object.FindObjectOfType<ShowReward>();
        var target = Target(new Vector3(8f, 0f, 0f));
        // Enemies come in waves, and a pickup that reaches the drone is taken.
        Assert.NotEmpty(Object.FindObjectsOfType<Assets.Nimbatus.Scripts.Characters.Enemies.Enemy>());
        EnergyManager.UseEnergy(50f);
        var energy = EnergyManager.GetCurrentCapacity();
        // Between two parts, it touches both at once and is taken once.
        var root = DronePartManager.ActiveRootDronePart.transform.position;
        // ElementAt(1) skips the root itself at distance 0 and gives the nearest other part; the
        // pickup goes midway between the two.
        var next = Object.FindObjectsOfType<DronePart>().Select(p => p.transform.position).OrderBy(p => Vector3.Distance(p, root)).ElementAt(1);
        Object.Instantiate(Resources.Load<GameObject>("Items/Pickups/EnergyPickup"), (root + next) / 2f, Quaternion.identity);
        EngineHost.Frames(2);
        // Two frames later energy rose by 10 to 10.5, not 20, so touching two parts pays once.
        Assert.InRange(EnergyManager.GetCurrentCapacity() - energy, 10f, 10.5f);
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));

        // 31 seconds of fire then 3 seconds on X. The time survived lies between 31.5 and 33.5 and
        // equals the new high score.
        Hold(KeyCode.Mouse0, 31f);
        Hold(KeyCode.X, 3f);

        Assert.True(RuntimeGlobals.IsGameOver);
        var survived = StatisticManager.GetStatistic(EStatisticValue.TimeSurvived).GetValue();
        Assert.InRange(survived, 31.5, 33.5);
        Assert.Equal(survived, StatisticManager.GetStatistic(EStatisticValue.CombatSimulationHighscore).GetValue());
        // The reward slot shows a common item, now unlocked, and the next reward is at 120
        // seconds.
        Assert.True(reward.ItemSlot.gameObject.activeSelf);
        Assert.Equal(ERarity.Common, reward.ItemSlot.Item.Rarity);
        Assert.True(reward.ItemSlot.Item.Unlocked);
        Assert.Contains("120s", reward.NextRewardLabel.text);
        var rows = Find<UIGrid>("Statistics").GetComponentsInChildren<ShowStatistics>();
        // One statistics row for every enum value but one.
        Assert.Equal(System.Enum.GetValues(typeof(EStatisticValue)).Length - 1, rows.Length);
        // DamageDone shows one decimal with a nonzero leading digit: 45.0 matches, 0.5 does not.
        Assert.Matches(@"^[1-9]\d*\.\d$", rows.First(r => r.StatisticValue == EStatisticValue.DamageDone).ValueLabel.text);
        Assert.All(rows, row => Assert.EndsWith(": ", row.DescriptionLabel.text));
    }

    [Fact]
    public void TheOtherBrainsThrowABombCallAFlockAndRebuildTheDrone()
    {
        StartTestFlight();
        var root = DronePartManager.ActiveRootDronePart;
        DronePartManager.SaveActiveDrone();
        var parts = DronePartManager.GetNumberOfDroneParts<DronePart>(root);
        var target = Target(new Vector3(30f, 0f, 0f));
        DroneBrain Brain(string id) => (DroneBrain)ItemManager.ItemCache.First(i => i.UniqueId == id);

        // The pirate brain throws a bomb moving right faster than 10.
        root.DroneBrain = Brain("PirateBrain");
        Hold(KeyCode.Space, 0.1f);
        var bomb = Object.FindObjectOfType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons.SimpleProjectile>();
        Assert.True(bomb.Rigidbody.velocity.x > 10f);
        // A foe keeps close to the bomb until it goes off.
        for (var frame = 0; frame < 150 && bomb.Collider.enabled; frame++)
        {
            // For up to 150 frames while the bomb's collider is enabled, the target is kept 3
            // units to its right; it then takes exactly 100.
            target.transform.position = bomb.transform.position + new Vector3(3f, 0f, 0f);
            EngineHost.Step();
        }
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(target.MaxHealth - 100f, target.CurrentHealth);

        // The brains share one cooldown, each counted with its own length.
        EngineHost.RunSeconds(15f);
        // After 15 seconds PoliceBrain calls five attack drones. A press 15 seconds later still
        // finds five, so no second flock came yet.
        root.DroneBrain = Brain("PoliceBrain");
        Hold(KeyCode.Space, 0.1f);
        Assert.Equal(5, Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons.AttackDrone>().Length);
        EngineHost.RunSeconds(15f);
        Hold(KeyCode.Space, 0.1f);
        Assert.Equal(5, Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.Weapons.AttackDrone>().Length);

        // After 30 more seconds a hull plate is destroyed, one part fewer. RepairBrain then
        // restores the saved count, read from the current root.
        EngineHost.RunSeconds(30f);
        DronePartManager.GetAllDroneParts<DronePart>(root).First(p => p.UniqueId == "HullPlate").HealthPool.TakeDamage(1000f);
        Assert.Equal(parts - 1, DronePartManager.GetNumberOfDroneParts<DronePart>(root));
        root.DroneBrain = Brain("RepairBrain");
        Hold(KeyCode.Space, 0.1f);
        Assert.Equal(parts, DronePartManager.GetNumberOfDroneParts<DronePart>(DronePartManager.ActiveRootDronePart));
    }
}
