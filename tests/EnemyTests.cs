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
        DronePartManager.ActiveDroneType = "Drone1";
        WorldController.MapToLoad = "TestDrive";
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("TestAreaScene", () =>
        {
            FlightTests.TestAreaScene();
            new GameObject("Enemies").AddComponent<EnemyManager>();
            var lair = Object.Instantiate(Resources.Load<EnemyLair>("WorldObjects/EnemyLair"), new Vector3(25f, 0f, 0f), Quaternion.identity);
            lair.name = "Lair";
        });
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        return Object.FindObjectOfType<EnemyLair>();
    }

    [Fact]
    public void ALairSpawnsEnemiesThatCloseInShootAndDieOnceWithTheirLoot()
    {
        var lair = LairNearTheDrone();
        var enemies = Object.FindObjectsOfType<Enemy>();
        Assert.Equal(2, enemies.Length);
        var enemy = enemies[0];
        Assert.True(enemy.GetComponentsInChildren<EnemyPart>().Length >= 3);
        Assert.True(enemy.WeaponCount >= 1);

        EngineHost.RunSeconds(4f);

        Assert.True(enemy.InPursuit);
        Assert.True(Vector2.Distance(enemy.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) < Vector2.Distance(lair.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) - 10f);
        Assert.Contains(Object.FindObjectsOfType<EnemyWeapon>(), w => w.ShootingModule.IsShooting);

        var killed = StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue();
        var body = enemy.GetComponentsInChildren<EnemyPart>().First(p => p.PartType == EnemyPartType.Body);
        body.SendMessage("TakeDamage", 1000f);
        EngineHost.Step();

        Assert.True(enemy == null);
        Assert.Equal(killed + 1, StatisticManager.GetStatistic(EStatisticValue.EnemiesKilled).GetValue());
        Assert.Single(lair.Enemies);
    }
}
