/*
 * Checks item unlocking, enemy weapon generation and the weapon workshop against the game's static
 * managers, with each test first starting a new pilot's save game. Persistence is checked by
 * saving item states or the game, then switching pilot or loading the same folder, and reading
 * ItemManager.ItemCache again. The workshop scene is reloaded whenever unlocks or research change;
 * the tests then centre module slots and click the scene's buttons.
 */
using System.Linq;
using Assets.Nimbatus.GUI.WeaponWorkshop.Scripts;
using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    /// <summary>The managers of items, as the weapon workshop holds them.</summary>
    private static void Managers()
    {
        // Each call loads the workshop scene again, and the tests rely on this to show unlocks and
        // research made since the last load.
        LoadScene("WeaponWorkshopScene");
    }

    private static NimbatusItem Item(string id)
    {
        // First throws when no cached item has the id, so a missing id fails the test at this
        // point.
        return ItemManager.ItemCache.First(i => i.UniqueId == id);
    }

    [Fact]
    public void StartingItemsAndUnlockedOnesAreKeptWithTheirSaveGame()
    {
        SaveGameManager.StartNewGame("Alice");
        Managers();
        // A fresh pilot has these seven drone parts and brains unlocked, compared as an id list
        // sorted with OrderBy.
        Assert.Equal(new[] { "Battery", "FuelTank", "HullPlate", "NovaBrain", "RootDronePart", "StarterBlaster", "Thruster" },
            ItemManager.ItemCache.Where(i => i.Unlocked && (i is DronePart || i is Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains.DroneBrain)).Select(i => i.UniqueId).OrderBy(i => i));

        var unlocked = ItemManager.UnlockRandomDroneItem(additionalCommonChance: 100, additionalRareChance: 100);
        Assert.NotNull(unlocked);
        Assert.True(unlocked.Unlocked);
        // Writes the random unlock into Alice's save folder before another pilot replaces the
        // current save game.
        ItemManager.SaveItemStates();
        var alice = SaveGameManager.GetSaveGameFolderPath();

        SaveGameManager.StartNewGame("Bob");
        // The item is locked for the new pilot Bob, so the unlock belongs to Alice's save and not
        // to the item itself.
        Assert.False(Item(unlocked.UniqueId).Unlocked);
        SaveGameManager.LoadGame(alice);

        Assert.True(Item(unlocked.UniqueId).Unlocked);
        Assert.True(Item("StarterBlaster").Unlocked);
        Assert.Equal("Blaster", ((Weapon)Item("StarterBlaster")).ShootingModule.UniqueId);
    }

    [Fact]
    public void TheSameSeedGivesTheSameEnemyWeaponAndLowLevelsHaveNoUpgrade()
    {
        SaveGameManager.StartNewGame("Alice");
        Managers();

        // Two calls with seed 7 at Low difficulty must pick the same modules. At that level they
        // must also have no upgrade module and only common rarity.
        var first = ItemManager.GenerateRandomEnemyWeapon(7, DifficultyLevel.Low);
        var second = ItemManager.GenerateRandomEnemyWeapon(7, DifficultyLevel.Low);

        Assert.Equal(first.ShootingModule.UniqueId, second.ShootingModule.UniqueId);
        Assert.Equal(first.ImpactModule.UniqueId, second.ImpactModule.UniqueId);
        Assert.Equal(EUpgradeModuleType.None, first.UpgradeModule.UpgradeModuleType);
        Assert.True(first.ShootingModule.UsedByEnemy);
        Assert.All(new[] { first.ShootingModule, (NimbatusItem)first.ImpactModule }, m => Assert.Equal(ERarity.Common, m.Rarity));
    }

    [Fact]
    public void TheWeaponWorkshopBuildsAWeaponOnceFromTheCentredModules()
    {
        SaveGameManager.StartNewGame("Alice");
        Managers();
        Item("Laser").Unlocked = true;
        Item("DiggingImpact").Unlocked = true;
        ItemManager.SaveItemStates();
        Managers();
        // Counted after the reload, so the later check can show that saving adds exactly one
        // weapon.
        var weapons = ItemManager.ItemCache.OfType<Weapon>().Count();

        // The centred modules of the starting weapon give the starting weapon again.
        Click("GenerateButton");
        Assert.Same(Item("StarterBlaster"), Find<ItemSlot>("Result").Item);

        // Skips the Result slot, which can hold an item with the same id as a module slot.
        ItemSlot Slot(string id) => Object.FindObjectsOfType<ItemSlot>().First(s => s.Item != null && s.Item.UniqueId == id && s.name != "Result");
        Find<UICenterOnChild>("ShootingModules").CenterOn(Slot("Laser").transform);
        Find<UICenterOnChild>("ImpactModules").CenterOn(Slot("DiggingImpact").transform);
        // Gives the centring half a second before Generate reads the centred modules.
        EngineHost.RunSeconds(0.5f);
        Click("GenerateButton");
        var built = (Weapon)Find<ItemSlot>("Result").Item;
        // A second Generate and then Save keep the same built instance in Result, and the cache
        // grows by one weapon, not two.
        Click("GenerateButton");
        Click("SaveButton");

        Assert.Equal("Laser", built.ShootingModule.UniqueId);
        Assert.Equal("DiggingImpact", built.ImpactModule.UniqueId);
        Assert.Equal("NoUpgrade", built.UpgradeModule.UniqueId);
        Assert.Same(built, Find<ItemSlot>("Result").Item);
        Assert.Equal(weapons + 1, ItemManager.ItemCache.OfType<Weapon>().Count());

        // The kept weapon comes back with the save game.
        SaveGameManager.LoadGame(SaveGameManager.GetSaveGameFolderPath());
        Assert.Contains(ItemManager.ItemCache.OfType<Weapon>(), w => w.UniqueId == built.UniqueId && w.ShootingModule.UniqueId == "Laser");

        // Frost ammunition, once researched, is an impact module that freezes what it hits.
        Assert.DoesNotContain(Object.FindObjectsOfType<ItemSlot>(), s => s.Item != null && s.Item.UniqueId == "FrostImpact");
        // Research costs credits, so 200 are added and ResearchTechnology must return true. The
        // game is then saved and the workshop reloaded so FrostImpact appears.
        SaveGameManager.AddCurrency(200);
        Assert.True(TechnologyManager.ResearchTechnology(TechnologyManager.TechnologyNodes[ETechnology.FrostAmmunition]));
        SaveGameManager.SaveGame();
        Managers();
        Find<UICenterOnChild>("ImpactModules").CenterOn(Slot("FrostImpact").transform);
        EngineHost.RunSeconds(0.5f);
        Click("GenerateButton");
        Assert.Equal(Assets.Nimbatus.Scripts.Combat.ECombatEffect.Freeze, ((Weapon)Find<ItemSlot>("Result").Item).ImpactModule.Effect);
    }
}
