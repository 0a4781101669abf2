/*
 * Drives whole-game scenarios through the engine host and checks physics contacts against plain
 * colliders and against the planet's terrain. The first test builds its own colliders with Box and
 * puts a Recorder on each. Each Recorder logs its contact callbacks in arrival order, so the
 * assertions compare exact message sequences from both sides of every contact. The two planet
 * tests load world 11 and let the drone settle for six seconds. They then change the terrain, by a
 * direct sphere removal or by a digging shot, and measure the effect through the drone's distance
 * from the origin or through summed cell volumes.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.World.Terrain.Common;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using UnityEngine;
using Xunit;

public class ContactTests : GameTest
{
    /// <summary>Keeps the contact messages that its object gets.</summary>
    private class Recorder : MonoBehaviour
    {
        /// <summary>
        /// Each entry is "&lt;callback&gt; &lt;other object's name&gt;", appended in delivery
        /// order; the list is never cleared, so a test sees every contact since the object was
        /// made.
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>
        /// collision.collider is the other object's collider, so the entry names what this object
        /// touched rather than the object itself.
        /// </summary>
        private void OnCollisionEnter(Collision collision) { Messages.Add("CollisionEnter " + collision.collider.name); }

        private void OnTriggerEnter(Collider other) { Messages.Add("TriggerEnter " + other.name); }

        private void OnTriggerExit(Collider other) { Messages.Add("TriggerExit " + other.name); }
    }

    /// <summary>
    /// Adds a box collider with the given position, size and trigger flag to a new GameObject, then
    /// adds T to that same object and returns it; the collider stays reachable through the returned
    /// component's gameObject.
    /// </summary>
    private static T Box<T>(string name, Vector3 position, Vector3 size, bool trigger) where T : Component
    {
        var box = new GameObject(name).AddComponent<BoxCollider>();
        box.transform.position = position;
        box.size = size;
        box.isTrigger = trigger;
        return box.gameObject.AddComponent<T>();
    }

    [Fact]
    public void AFallingBodyPassesATriggerAndComesToRestOnASolidCollider()
    {
        SaveGameManager.StartNewGame("Pilot");
        LoadScene("TestAreaScene");
        // Gate and Floor share x 20 and a 4 by 1 by 2 size. The gate trigger spans y 4.5 to 5.5
        // and the floor's solid top is at y 0.5, so a ball dropped at y 8 must cross the gate
        // before it lands.
        var gate = Box<Recorder>("Gate", new Vector3(20f, 5f, 0f), new Vector3(4f, 1f, 2f), true);
        var floor = Box<Recorder>("Floor", new Vector3(20f, 0f, 0f), new Vector3(4f, 1f, 2f), false);
        var ball = new GameObject("Ball");
        ball.transform.position = new Vector3(20f, 8f, 0f);
        // A new SphereCollider has radius 0.5, and a new Rigidbody uses gravity, so the ball falls
        // with no further setup.
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>();
        var falling = ball.AddComponent<Recorder>();

        EngineHost.RunSeconds(3f);

        // With radius 0.5 on a top face at y 0.5, the ball's centre rests at y 1.0; the range
        // allows a little contact offset, and the low speed shows it has stopped.
        Assert.InRange(ball.transform.position.y, 0.99f, 1.02f);
        Assert.InRange(ball.GetComponent<Rigidbody>().velocity.magnitude, 0f, 0.2f);
        // Exactly one CollisionEnter on the floor means the ball never left the floor and touched
        // it again; the gate reports both entry and exit of its trigger.
        Assert.Equal(new[] { "TriggerEnter Ball", "TriggerExit Ball" }, gate.Messages);
        Assert.Equal(new[] { "CollisionEnter Ball" }, floor.Messages);
        // The ball's own log gives the order: gate entered, gate left, floor hit.
        Assert.Equal(new[] { "TriggerEnter Gate", "TriggerExit Gate", "CollisionEnter Floor" }, falling.Messages);
    }

    [Fact]
    public void TheDroneRestsOnThePlanetUntilADigOpensAHoleUnderIt()
    {
        LoadWorld(11);
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        var root = DronePartManager.ActiveRootDronePart.transform;

        // Six seconds let the drone settle. One more second must keep its distance from the origin
        // within 0.1, which shows it is resting and not still falling.
        EngineHost.RunSeconds(6f);
        var rest = root.position.magnitude;
        EngineHost.RunSeconds(1f);

        Assert.InRange(root.position.magnitude, rest - 0.1f, rest + 0.1f);
        Assert.True(root.position.magnitude < 221f);
        // The surface under the drone: the first solid cell coming in from above it.
        var surface = 236f;
        // Steps inward from radius 236 in 0.1 steps along the drone's direction until a sample has
        // volume of at least 0.5. For example, if solid cells start at 218.4, surface ends near
        // 218.4 and rest must lie between 218.4 and 221.4.
        while (terrain.GetData(root.position.normalized * surface).Value.Volume < 0.5f)
        {
            surface -= 0.1f;
        }
        Assert.InRange(rest, surface, surface + 3f);
        // On the surface the drone is out of the range of the boss at the planet's centre, and the
        // planet holds a portal for its mission.
        Assert.NotNull(Object.FindObjectOfType<Assets.Nimbatus.Scripts.Characters.Enemies.BossEnemy>());
        Assert.Null(Assets.Nimbatus.Scripts.Characters.Enemies.BossManager.ActiveBoss);
        Assert.NotEmpty(Object.FindObjectsOfType<Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.EnemyLair>());

        // Removes terrain around a point 4 units inward from the drone, toward the origin; the
        // trailing 4 and 0 are passed as they stand.
        TerrainModificationHelper.LerpRemoveTerrainSphere(terrain, root.position - root.position.normalized * 4f, 4, 0);
        EngineHost.RunSeconds(2f);

        // Two seconds after the removal the drone must be more than 2 units nearer the origin than
        // its resting distance, which shows it fell into the opening.
        Assert.True(root.position.magnitude < rest - 2f);
    }

    [Fact]
    public void AShotWithTheDiggingImpactDigsTheTerrainThatItHits()
    {
        LoadWorld(11);
        EngineHost.RunSeconds(6f);
        var root = DronePartManager.ActiveRootDronePart;
        // Builds a weapon from the first template with the Blaster shooting, DiggingImpact impact
        // and NoUpgrade modules; the final false is passed as it stands.
        var digger = (Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.Weapon)Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.GetWeaponFromCache(
            (Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.Weapon)Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.ItemTemplateCache.First(),
            (Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.ShootingModule)Item("Blaster"),
            (Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules.ImpactModule)Item("DiggingImpact"),
            (Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules.UpgradeModule)Item("NoUpgrade"), false);
        // Same mounting order as in FlightTests: activate the copy, attach it to the root at local
        // (1, 1, 0), step once, then ActivatePhysics.
        var mounted = Object.Instantiate(digger);
        mounted.gameObject.SetActive(true);
        mounted.AttachTo(root);
        mounted.transform.localPosition = new Vector3(1f, 1f, 0f);
        EngineHost.Step();
        mounted.ActivatePhysics();
        var terrain = RuntimeGlobals.WorldController.ForeGroundTerrain;
        var ground = root.transform.position - root.transform.position.normalized * 5f;
        // Sums the volume of the 9 by 9 grid of integer offsets from -4 to +4 around a point 5
        // units below the drone, 81 samples. A drop of more than 1 in this sum means at least one
        // cell's worth of volume was removed.
        float Solid() => Enumerable.Range(-4, 9).SelectMany(x => Enumerable.Range(-4, 9).Select(y => terrain.GetData(ground + new Vector3(x, y, 0f)).Value.Volume)).Sum();
        var before = Solid();
        // The mouse aims at that ground point; one second of holding the left button fires, and
        // the extra half second lets the last shots land.
        EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(ground));

        EngineHost.SetKey(KeyCode.Mouse0, true);
        EngineHost.RunSeconds(1f);
        EngineHost.SetKey(KeyCode.Mouse0, false);
        EngineHost.RunSeconds(0.5f);

        Assert.True(Solid() < before - 1f);
    }

    private static Assets.Nimbatus.Scripts.WorldObjects.Items.NimbatusItem Item(string id)
    {
        // First throws when no cached item has the id.
        return Assets.Nimbatus.Scripts.WorldObjects.Items.ItemManager.ItemCache.First(i => i.UniqueId == id);
    }
}
