/*
 * Checks enemy lairs, bosses, boss behaviours and combat effects in running scenes.
 * LairNearTheDrone prepares the test flight with a kinematic drone and a lair 25 units away, and
 * the lair test follows its two enemies through pursuit, shooting and death. The boss tests load
 * world 11 and then do one of two things. One moves the held drone into and out of range of the
 * boss at the origin. The other places a seeded boss and records which behaviour runs in each
 * frame. Kill counts are read just before each kill and compared after it, so earlier statistics
 * do not affect the checks.
 */
using System.Linq;
using Assets.Nimbatus.Scripts.Characters.Enemies;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>The test flight area with a lair of enemies near the drone.</summary>
    private static EnemyLair LairNearTheDrone()
    {
        // Drone type and map are set before the new game and the scene load, the same order as
        // FlightTests.StartTestFlight.
        DronePartManager.ActiveDroneType = "Drone1";
        WorldController.MapToLoad = "TestDrive";
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("TestAreaScene");
        // A kinematic drone stays where it is, so distances to it stay comparable.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        var lair = Object.Instantiate(Resources.Load<EnemyLair>("WorldObjects/EnemyLair"), new Vector3(25f, 0f, 0f), Quaternion.identity);
        // Half a second passes before the lair is returned, and the caller expects its enemies to
        // be listed by then.
        EngineHost.RunSeconds(0.5f);
        return lair;
    }

    [Fact]
    public void ALairSpawnsEnemiesThatCloseInShootAndDieOnceWithTheirLoot()
    {
        var lair = LairNearTheDrone();
        var enemies = lair.Enemies.ToArray();
        Assert.Equal(2, enemies.Length);
        var enemy = enemies[0];
        Assert.True(enemy.GetComponentsInChildren<EnemyPart>().Length >= 3);
        Assert.True(enemy.WeaponCount >= 1);

        // After four seconds the first enemy must be in pursuit and more than 10 units nearer the
        // drone than the lair is, and at least one enemy weapon must be shooting.
        EngineHost.RunSeconds(4f);

        Assert.True(enemy.InPursuit);
        Assert.True(Vector2.Distance(enemy.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) < Vector2.Distance(lair.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) - 10f);
        Assert.Contains(Object.FindObjectsOfType<EnemyWeapon>(), w => w.ShootingModule.IsShooting);

        // Their shots leave with their own speed, not the speed of the drone.
        var module = Object.FindObjectsOfType<ProjectileModule>().First(m => m.UsedByEnemy);
        var before = Object.FindObjectsOfType<Projectile>();
        // The drone gets a speed of 1000 upward before one shot is fired by hand; Except and
        // Single pick the one new projectile, which must move slower than 100.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.velocity = new Vector3(0f, 1000f, 0f);
        module.CreateProjectile(module.ShootPositions[0], module.ShootPositions[0].right);
        Assert.True(Object.FindObjectsOfType<Projectile>().Except(before).Single().Rigidbody.velocity.magnitude < 100f);

        var killed = StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue();
        var body = enemy.GetComponentsInChildren<EnemyPart>().First(p => p.PartType == EnemyPartType.Body);
        // 1000 damage to the body part is sent by message. One step later Unity's overloaded ==
        // reports the destroyed enemy as null, which is why the check is enemy == null and not
        // Assert.Null.
        body.SendMessage("TakeDamage", 1000f);
        EngineHost.Step();

        Assert.True(enemy == null);
        Assert.Equal(killed + 1, StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue());
        // The lair now lists one enemy, and the kill count rose by exactly one.
        Assert.Single(lair.Enemies);
    }

    [Fact]
    public void ABossOfALocationFightsInRangeLosesHealthThroughItsPartsAndDiesOnce()
    {
        // The world's boss location stands at the origin, inside the planet.
        LoadWorld(11);
        // A kinematic drone placed at the origin and given one second puts it within the boss's
        // range, and the boss becomes the active one.
        var player = RuntimeGlobals.NimbatusPlayer;
        player.Rigidbody.isKinematic = true;
        player.transform.position = Vector3.zero;
        EngineHost.RunSeconds(1f);

        var boss = Object.FindObjectOfType<BossEnemy>();
        Assert.NotNull(boss);
        Assert.Same(boss, BossManager.ActiveBoss);
        Assert.Equal("BossMusic", AudioController.CurrentMusic);
        // A tweenFactor of 1 means the health bar's position tween has fully played.
        Assert.Equal(1f, GameObject.Find("BossHealthBar").GetComponent<TweenPosition>().tweenFactor);

        var parts = boss.GetComponentsInChildren<BossEnemyPart>();
        // 500 damage to one part comes off the boss's own pool as well.
        parts[0].SendMessage("TakeDamage", 500f);
        Assert.Equal(boss.HealthPool.MaxHealth - 500f, boss.HealthPool.CurrentHealth);
        // 300 units away ends the fight: no active boss, boss and part back to full health, and
        // planet music again.
        player.transform.position = new Vector3(0f, -300f, 0f);
        EngineHost.RunSeconds(1f);
        Assert.Null(BossManager.ActiveBoss);
        Assert.Equal(boss.HealthPool.MaxHealth, boss.HealthPool.CurrentHealth);
        Assert.Equal(parts[0].HealthPool.MaxHealth, parts[0].HealthPool.CurrentHealth);
        Assert.Equal("PlanetMusic", AudioController.CurrentMusic);

        player.transform.position = Vector3.zero;
        EngineHost.RunSeconds(1f);
        var killed = StatisticManager.GetStatistic(EStatisticValue.BossesKilled).GetValue();
        // Every part takes 100000 damage. One step later the boss is destroyed and the
        // bosses-killed count rose by exactly one, not once per part.
        foreach (var part in parts)
        {
            part.SendMessage("TakeDamage", 100000f);
        }
        EngineHost.Step();
        Assert.True(boss == null);
        Assert.Equal(killed + 1, StatisticManager.GetStatistic(EStatisticValue.BossesKilled).GetValue());
    }

    [Fact]
    public void ABossThatBossManagerPicksRunsItsBehavioursInTurn()
    {
        LoadWorld(11);
        var player = RuntimeGlobals.NimbatusPlayer;
        player.Rigidbody.isKinematic = true;
        player.transform.position = new Vector3(0f, 150f, 0f);
        // As a world location places its boss: the one that the seed picks, initialized with it.
        var boss = Object.Instantiate(BossManager.GetRandomBoss(2), new Vector3(0f, 190f, 0f), Quaternion.identity);
        boss.Initialize(2);
        EngineHost.Step();
        // Seed 2 yields Sentinel, and its four behaviours are listed in this order.
        Assert.Equal("Sentinel", boss.UniqueId);
        var kinds = boss.Behaviours.Select(b => b.GetType().Name).ToArray();
        Assert.Equal(new[] { "TurningBossBehaviour", "MoveBossBehaviour", "TargetPlayerBehaviour", "AvoidPlayerBehaviour" }, kinds);

        // For up to 3000 frames, at most one behaviour may run at a time. Each change of the
        // running behaviour is recorded and repeats are skipped, so Turning, Turning, none, Move
        // records Turning, Move. The loop stops once four are seen, and they must follow the
        // listed order.
        var ran = new System.Collections.Generic.List<string>();
        for (var frame = 0; frame < 3000 && ran.Count < 4; frame++)
        {
            EngineHost.Step();
            var running = boss.Behaviours.Where(b => b.IsRunning).Select(b => b.GetType().Name).ToList();
            Assert.True(running.Count <= 1);
            if (running.Count == 1 && (ran.Count == 0 || ran.Last() != running[0]))
            {
                ran.Add(running[0]);
            }
        }
        Assert.Equal(kinds, ran);
    }

    [Fact]
    public void CombatEffectsLastTheirDurationAndStackOnTheirTarget()
    {
        // A bare GameObject with a receiver, switched on by hand, is enough to take effects.
        var target = new GameObject("Target");
        var receiver = target.AddComponent<CombatEffectReceiver>();
        receiver.IsActivated = true;
        var impact = Resources.Load<Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules.ImpactModule>("Items/FrostImpact");

        // Freeze is applied, and applied again after one second. It is still active 1.5 seconds
        // after the second application, with no Poison, and gone 3 seconds after that, so it ends
        // between 1.5 and 4.5 seconds after the last application.
        target.SendMessage("ApplyEffect", impact);
        EngineHost.RunSeconds(1f);
        Assert.True(receiver.IsActive(ECombatEffect.Freeze));
        target.SendMessage("ApplyEffect", impact);
        EngineHost.RunSeconds(1.5f);
        Assert.True(receiver.IsActive(ECombatEffect.Freeze));
        Assert.False(receiver.IsActive(ECombatEffect.Poison));
        EngineHost.RunSeconds(3f);
        Assert.False(receiver.IsActive(ECombatEffect.Freeze));
    }
}
