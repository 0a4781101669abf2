/*
 * Exercises the generated planet. It checks that a seed gives the same terrain and objects, and
 * that digs, added material, dropped items and lairs survive save and continue. It also covers
 * falling boulders, breaking crystals, the menu's planet preview, the camera, dungeon traps and
 * the boss location. Surface samples the foreground terrain along one horizontal line to
 * fingerprint a world, and WaitForTheDungeon steps the engine until a dungeon has been built.
 * Several tests Save, then set a different static seed before ContinueLastGame to show the saved
 * seed wins.
 */
using System.Linq;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using Assets.Nimbatus.Scripts.WorldObjects;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    private static float[] Surface()
    {
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        // Samples 64 points 1.5 apart at height 30, from x = −48 for i = 0 to x = 46.5 for i = 63,
        // each giving the terrain volume there.
        return Enumerable.Range(0, 64).Select(i => terrain.GetData(new Vector3(i * 1.5f - 48f, 30f, 0f)).Value.Volume).ToArray();
    }

    [Fact]
    public void TheSameSeedGivesTheSameWorldAndADigStaysAfterSaveAndLoad()
    {
        LoadWorld(11);
        var first = Surface();
        // World objects are fingerprinted by id plus position and sorted, so discovery order does
        // not matter.
        var objects = Object.FindObjectsOfType<WorldTerrainObject>().Select(o => o.UniqueId + o.transform.position).OrderBy(s => s).ToArray();
        // The line must cross both filled and empty terrain, otherwise equal surfaces would prove
        // little.
        Assert.Contains(first, v => v > 0.5f);
        Assert.Contains(first, v => v < 0.5f);
        Assert.NotEmpty(objects);

        // With the saved level deleted and seed 11 set, loading MainScene must rebuild the same
        // surface and objects.
        WorldController.DeleteLevel("SaveGame");
        WorldController.Seed = 11;
        WorldController.HasBeenGenerated = true;
        LoadScene("MainScene");
        Assert.Equal(first, Surface());
        Assert.Equal(objects, Object.FindObjectsOfType<WorldTerrainObject>().Select(o => o.UniqueId + o.transform.position).OrderBy(s => s).ToArray());

        // A dig inside the planet, the surface changed as it was, and a save.
        var dig = new Vector3(0f, -32f, 0f);
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        Assert.True(terrain.GetData(dig).Value.Volume > 0.5f);
        // A sphere of radius 4 is dug at the depth point, and a radius-2 sphere of material 1000
        // is added near the surface at height 46.
        TerrainModificationHelper.LerpRemoveTerrainSphere(terrain, dig, 4, 0);
        TerrainModificationHelper.LerpAddTerrainSphere(terrain, 1000, new Vector3(0f, 46f, 0f), 2, 0);
        Assert.Equal(0f, terrain.GetData(dig).Value.Volume);
        RuntimeGlobals.WorldController.Save();

        // Seed 12 is set before continuing, so finding 11 afterwards shows the seed came from the
        // save.
        WorldController.Seed = 12;
        WorldController.HasBeenGenerated = true;
        WorldController.ContinueLastGame();
        EngineHost.RunSeconds(1f);
        Assert.Equal(11, WorldController.Seed);
        terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        Assert.Equal(0f, terrain.GetData(dig).Value.Volume);
        // The added material is read back one unit from the sphere's centre in x and y, within its
        // radius of 2.
        Assert.Equal(1000, terrain.GetData(new Vector3(-1f, 45f, 0f)).Value.MaterialType);
        Assert.Equal(objects, Object.FindObjectsOfType<WorldTerrainObject>().Select(o => o.UniqueId + o.transform.position).OrderBy(s => s).ToArray());

        // Seed 12 with no save gives a different surface, so equal surfaces earlier came from the
        // seed.
        WorldController.DeleteLevel("SaveGame");
        WorldController.Seed = 12;
        WorldController.HasBeenGenerated = true;
        LoadScene("MainScene");
        Assert.NotEqual(first, Surface());
    }

    [Fact]
    public void ALooseBoulderFallsAndACrystalBreaksByDamage()
    {
        LoadWorld(11);
        // The first physics boulder starts attached to the terrain.
        var boulder = Object.FindObjectsOfType<PhysicWorldTerrainObject>().First();
        var start = boulder.transform.position;
        Assert.True(boulder.IsAttachedToTerrain());

        // Removing a radius-2 sphere one unit below the boulder frees it. Within a second it is no
        // longer kinematic and is more than one unit closer to the planet centre.
        TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain, start - new Vector3(0f, 1f, 0f), 2, 0);
        EngineHost.RunSeconds(1f);

        Assert.False(boulder.GetComponent<Rigidbody>().isKinematic);
        Assert.True(boulder.transform.position.magnitude < start.magnitude - 1f);

        var crystal = Object.FindObjectsOfType<DestroyableTerrainObject>().First();
        // The first crystal lies in the desert zone of seed 11, and 1000 damage destroys it after
        // one step.
        Assert.Equal(NimbatusTerrainClimateZoneType.Desert, RuntimeGlobals.WorldController.ClimateZoneManager.GetClimateZone(crystal.transform.position).ZoneType);
        crystal.SendMessage("TakeDamage", 1000f);
        EngineHost.Step();
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(crystal == null);
    }

    [Fact]
    public void TheMenusPreviewDescribesTheSeedsZonesAndTheCameraFollowsTheDrone()
    {
        WorldController.Seed = 11;
        LoadScene("MainMenuScene");
        // With seed 11 the preview's zone manager picks two active zones, neither of them lava,
        // and the description lists them in order.
        var draw = Find<Assets.Nimbatus.GUI.MainMenu.Scripts.DrawTerrain>("PlanetPreview");
        var zones = draw.GetComponent<NimbatusClimateZoneManager>();

        var active = zones.ActiveClimateZones;
        Assert.Equal(2, active.Count);
        Assert.DoesNotContain(NimbatusTerrainClimateZoneType.Lava, active);
        Assert.Equal("Zones: " + string.Join(", ", active), draw.GetDescription());
        var dots = GameObject.Find("Vector DotsPlanetPreview").GetComponent<Vectrosity.VectorPointsHolder>();
        // The preview's points carry 256 colours with more than two distinct values.
        Assert.Equal(256, dots.Colors.Count);
        Assert.True(dots.Colors.Distinct().Count() > 2);

        // The world's camera follows the player's drone, away from the space ship.
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("MainScene");
        var camera = GameObject.Find("Main Camera");
        // The drone is held still and moved far out. After two seconds the camera is within 0.5 of
        // it, the Vector2 conversion ignoring z, and stays at z = −10.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        RuntimeGlobals.NimbatusPlayer.transform.position = new Vector3(120f, 120f, 0f);
        EngineHost.RunSeconds(2f);
        Assert.True(Vector2.Distance(camera.transform.position, RuntimeGlobals.NimbatusPlayer.transform.position) < 0.5f);
        Assert.Equal(-10f, camera.transform.position.z);
    }

    [Fact]
    public void ALevelFromItsFileKeepsItsBouldersLooseItsLairsEnemyTypeAndTheDrops()
    {
        LoadWorld(11);
        // A lair in the open above the planet, kept with the level as the terrain keeps those it places.
        var spot = new Vector3(0f, 246f, 0f);
        // The lair is found again by its exact position each time, since loading brings in new
        // objects.
        EnemyLair Lair() => Object.FindObjectsOfType<EnemyLair>().First(l => l.transform.position == spot);
        RuntimeGlobals.WorldController.RegisterWorldObject(Object.Instantiate(Resources.Load<EnemyLair>("WorldObjects/EnemyLair"), spot, Quaternion.identity));
        // A second passes so the new lair picks its enemy type, which must match after loading.
        EngineHost.RunSeconds(1f);
        var enemyType = Lair().SelectedEnemy.name;
        // A transmitter dropped ten units below the lair must be the only dropped item after
        // loading.
        Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems.DropableItemManager.DropItem(Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems.EDropableItemType.Transmitter, new Vector3(0f, 236f, 0f));
        EngineHost.Step();
        RuntimeGlobals.WorldController.Save();

        WorldController.ContinueLastGame();
        EngineHost.RunSeconds(1f);

        Assert.Single(Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems.DropableItem>());
        var lair = Lair();
        Assert.Equal(enemyType, lair.SelectedEnemy.name);
        // The loaded lair counts the enemies it spawns anew and goes on spawning up to its limit.
        // The drone waits above the lair, so its enemies leave it for the drone.
        RuntimeGlobals.NimbatusPlayer.Rigidbody.isKinematic = true;
        // The drone is placed 25 units further out from the planet centre along the lair's
        // direction.
        RuntimeGlobals.NimbatusPlayer.transform.position = lair.transform.position + lair.transform.position.normalized * 25f;
        // With SpawnTime 1 and eight seconds of engine time, the live enemies reach
        // MaxNumberOfEnemies.
        lair.SpawnTime = 1f;
        EngineHost.RunSeconds(8f);
        Assert.Equal(lair.MaxNumberOfEnemies, lair.Enemies.Count(e => e != null));
        var boulder = Object.FindObjectsOfType<PhysicWorldTerrainObject>().First();
        var start = boulder.transform.position;
        // start − start.normalized is one unit toward the centre from the boulder, so freeing it
        // shows that boulders loaded from file are still loose.
        TerrainModificationHelper.LerpRemoveTerrainSphere(RuntimeGlobals.WorldController.ForeGroundTerrain, start - start.normalized, 2, 0);
        EngineHost.RunSeconds(1f);
        Assert.False(boulder.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void ADungeonTrapFiresWhileTheDroneIsInItsTriggerAndStopsWhenItLeavesAndItsTurretsTurn()
    {
        LoadWorld(11);
        // The trap and turrets are looked up only once the dungeon is built.
        WaitForTheDungeon(Object.FindObjectOfType<Assets.Nimbatus.Scripts.WorldObjects.WorldLocations.DungeonGenerator>());
        var trap = Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DungeonObjects.WeaponTrap>().First();
        var turret = Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DungeonObjects.TurnAround>().First().transform;
        var aim = turret.rotation;
        // Single requires the trap to carry exactly one weapon.
        var gun = trap.Weapons.Single();
        var player = RuntimeGlobals.NimbatusPlayer;
        player.Rigidbody.isKinematic = true;
        // With the drone held still where it is, the gun is not shooting after half a second.
        EngineHost.RunSeconds(0.5f);
        Assert.False(gun.ShootingModule.IsShooting);

        // Moving the drone onto the trap starts firing within half a second and turns the turret.
        player.transform.position = trap.transform.position;
        EngineHost.RunSeconds(0.5f);
        Assert.True(gun.ShootingModule.IsShooting);
        Assert.NotEqual(aim, turret.rotation);

        // Away from the trap its round of fire ends.
        player.transform.position = new Vector3(0f, 120f, 0f);
        // 3.5 s after leaving, the firing has stopped.
        EngineHost.RunSeconds(3.5f);
        Assert.False(gun.ShootingModule.IsShooting);
    }

    /// <summary>The dungeon is laid out by a worker thread, then built tile by tile.</summary>
    private static void WaitForTheDungeon(Assets.Nimbatus.Scripts.WorldObjects.WorldLocations.DungeonGenerator location)
    {
        // Steps up to 2000 frames with a 1 ms sleep each, until rebuilding ends and at least ten
        // children exist. It returns after the limit even if the dungeon is unfinished.
        for (var frame = 0; frame < 2000 && (location.IsRebuilding || location.transform.childCount < 10); frame++)
        {
            EngineHost.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    [Fact]
    public void TheBossLocationAndItsDungeonStandAtTheOriginAndKeepTheTerrainClear()
    {
        LoadWorld(11);
        // An extra second passes after loading before the dungeon is looked up.
        EngineHost.RunSeconds(1f);

        var location = Object.FindObjectOfType<Assets.Nimbatus.Scripts.WorldObjects.WorldLocations.DungeonGenerator>();
        WaitForTheDungeon(location);
        // The dungeon sits at the origin, and the terrain at (3, 3) inside it is cleared to volume
        // 0.
        Assert.Equal(Vector3.zero, location.transform.position);
        Assert.False(location.IsRebuilding);
        Assert.True(location.transform.childCount > 10);
        Assert.Equal(0f, RuntimeGlobals.WorldController.ForeGroundTerrain.GetData(new Vector3(3f, 3f, 0f)).Value.Volume);
        Assert.NotNull(Object.FindObjectOfType<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>());
        // Tiles are fingerprinted by name plus position, leaving out the boss.
        var tiles = location.transform.Cast<Transform>().Where(t => t.GetComponent<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>() == null).Select(t => t.name + t.position).OrderBy(n => n).ToArray();

        RuntimeGlobals.WorldController.Save();
        // Save writes the location to Location_0_0.location in the chunk path.
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(WorldController.Chunkpath, "Location_0_0.location")));
        // Continuing with seed 12 set must rebuild the same tiles from that saved file.
        WorldController.Seed = 12;
        WorldController.ContinueLastGame();
        EngineHost.RunSeconds(1f);
        location = Object.FindObjectOfType<Assets.Nimbatus.Scripts.WorldObjects.WorldLocations.DungeonGenerator>();
        WaitForTheDungeon(location);
        Assert.Equal(tiles, location.transform.Cast<Transform>().Where(t => t.GetComponent<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>() == null).Select(t => t.name + t.position).OrderBy(n => n).ToArray());
    }
}
