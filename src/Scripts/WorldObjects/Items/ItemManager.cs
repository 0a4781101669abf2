/*
 * Loads every item asset under the Resources "Items" folder into static lists, records which ones
 * the player has unlocked, and keeps those unlock states in a binary file in the save folder.
 * Awake hooks the save-game loaded event. On each load the lists are rebuilt from the assets, the
 * saved states are applied on top, and the result is written straight back. The unlock paths
 * (random drops, workshop weapons, the console command, demo mode) set Unlocked and rewrite the
 * file at once. Enemy weapons are assembled from a separate enemy pool, and shooting module
 * lookups follow upgrade chains. The lists stay null until LoadItemCache has run.
 */
using Assets.Nimbatus.GUI.MainScene.Scripts;

using Assets.Nimbatus.Scripts.Characters.Enemies.Weapons;
using Assets.Nimbatus.Scripts.Common.Console;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Technology;
using Assets.Nimbatus.Scripts.World;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using Assets.Nimbatus.Scripts.WorldObjects.Pickups;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items
{
    public class ItemManager : MonoBehaviour
    {
        public const float CommonDropChance = 0.8f;
        public const float RareDropChance = 0.4f;
        public const float EpicDropChance = 0.025f;
        public const float LegendaryDropChance = 0.005f;

        /// <summary>
        /// Name of the unlock-state file, combined with the save folder path on every save and
        /// load.
        /// </summary>
        private const string Filename = "Items.nimbatusItems";

        public EnemyWeapon EnemyWeaponBase;
        public string DropSound;
        public string SelectSound;

        public static bool NoItemDrops = false;

        /// <summary>
        /// Optional display. When it is set, both UnlockRandomDroneItem overloads show the item
        /// they unlocked.
        /// </summary>
        public static ShowItemView ItemView = null;

        /// <summary>
        /// Copied from EnemyWeaponBase in Awake. GenerateRandomEnemyWeapon returns null until it is
        /// set.
        /// </summary>
        public static EnemyWeapon EnemyWeaponTemplate = null;

        /// <summary>
        /// Subscribes before checking HasBeenLoaded, and calls the handler directly if a save was
        /// already loaded before this object woke, so the cache is built in either order.
        /// </summary>
        internal void Awake()
        {
            RuntimeGlobals.Initialize();
            ItemManager.EnemyWeaponTemplate = EnemyWeaponBase;

            SaveGameManager.GameLoaded += this.SaveGameManager_GameLoaded;
            // The console command credits 10000 currency and then unlocks every item and
            // technology.
            DeveloperConsole.RegisterCommand("Give me all your money", UnlockItems);
            if (SaveGameManager.HasBeenLoaded)
            {
                this.SaveGameManager_GameLoaded(null, null);
            }
        }

        /// <summary>
        /// Runs after Awake, so in demo mode the cache built there is fully unlocked and saved.
        /// </summary>
        internal void Start()
        {
            if (SaveGameManager.HasBeenLoaded && RuntimeGlobals.DemoMode)
            {
                UnlockAllItems();
            }
        }

        private void UnlockItems(string[] args)
        {
            SaveGameManager.AddCurrency(10000);
            UnlockAllItems();
        }
        /// <summary>
        /// Needs ItemCache and TechnologyManager.TechnologyNodes to be loaded. Both the item file
        /// and the technology save are rewritten.
        /// </summary>
        public static void UnlockAllItems()
        {
            foreach (var item in ItemManager.ItemCache)
            {
                item.Unlocked = true;
            }
            ItemManager.SaveItemStates();
            foreach (var technology in TechnologyManager.TechnologyNodes.Values)
            {
                technology.Unlocked = true;
            }
            SaveableMonobehaviour<TechnologyManager>.Save();
        }

        public static List<Pickup> Pickups { get; set; }

        /// <summary>
        /// Holds player items that are neither templates nor boss-only, plus generated items and
        /// workshop weapons added later through AddItemToCache.
        /// </summary>
        public static List<NimbatusItem> ItemCache { get; set; }

        /// <summary>
        /// Holds every item not marked player-only, including templates and boss-only items, so it
        /// can overlap ItemCache.
        /// </summary>
        public static List<NimbatusItem> EnemyItemCache { get; set; }

        /// <summary>
        /// Templates are matched by UniqueId against the TemplateID stored for generated items in
        /// the state file.
        /// </summary>
        public static List<NimbatusItem> ItemTemplateCache { get; set; }

        /// <summary>
        /// Unsubscribes so that a later save load does not call into this disabled object.
        /// </summary>
        public void OnDisable()
        {
            SaveGameManager.GameLoaded -= this.SaveGameManager_GameLoaded;
            RuntimeGlobals.CleanUp();
        }

        /// <summary>
        /// The order matters. LoadItemCache resets Unlocked to the starting defaults,
        /// LoadItemStates re-applies the saved unlocks, and SaveItemStates writes the merged
        /// result. After the first load, a demo or default asset therefore becomes a real save
        /// file.
        /// </summary>
        private void SaveGameManager_GameLoaded(object sender, EventArgs e)
        {
            LoadItemCache();
            LoadItemStates();
            SaveItemStates();
        }

        /// <summary>
        /// Record format: an int32 count, then for each item an id string, an int32 stack count and
        /// a bool generated flag, followed by generation info if that flag is set. FileMode.Create
        /// truncates any old file. Count and loop use the same predicate, so the count matches the
        /// number of records. Starting items are written even when not unlocked.
        /// </summary>
        public static void SaveItemStates()
        {
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                using (BinaryWriter binWriter = new BinaryWriter(fs))
                {
                    var unlockedItemCount = ItemManager.ItemCache.Count(item => item.Unlocked || item.IsStartingItem);
                    binWriter.Write(unlockedItemCount);
                    foreach (var item in ItemManager.ItemCache.Where(item => item.Unlocked || item.IsStartingItem))
                    {
                        // Generated items are stored under their template's id, because their own
                        // UniqueId has no asset to match when loading.
                        if (item.NeedsToBeGenerated)
                            binWriter.Write(item.TemplateID);
                        else
                            binWriter.Write(item.UniqueId);

                        binWriter.Write(item.StackCount);
                        binWriter.Write(item.NeedsToBeGenerated);

                        // Generation info is written only for generated items, the ones for which
                        // LoadItemStates reads it back through GenerateItemFromTemplate.
                        if (item.NeedsToBeGenerated)
                        {
                            item.WriteGenerationInfo(binWriter);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes its data from the save file if one exists, otherwise from the demo or default
        /// asset under StartDrone. If none is found, the states LoadItemCache set are left as they
        /// are.
        /// </summary>
        private static void LoadItemStates()
        {
            string path = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);
            Stream fs = null;
            if (File.Exists(path))
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            }
            else if (RuntimeGlobals.DemoMode)
            {
                var asset = Resources.Load("StartDrone/DemoItems") as TextAsset;
                if (asset != null)
                {
                    fs = new MemoryStream(asset.bytes);
                }
            }
            else
            {
                var asset = Resources.Load("StartDrone/DefaultItems") as TextAsset;
                if (asset != null)
                {
                    fs = new MemoryStream(asset.bytes);
                }
            }

            if (fs != null)
            {
                using (fs)
                {
                    using (BinaryReader binReader = new BinaryReader(fs))
                    {
                        // Fields are read in exactly the order SaveItemStates writes them.
                        var itemCount = binReader.ReadInt32();

                        for (int i = 0; i < itemCount; i++)
                        {
                            var id = binReader.ReadString();
                            var stackCount = binReader.ReadInt32();
                            bool needsToBeGenerated = binReader.ReadBoolean();
                            if (needsToBeGenerated)
                            {
                                // For a generated item the stored id is a TemplateID, so it is
                                // looked up among templates and not in ItemCache.
                                var template = ItemManager.ItemTemplateCache.FirstOrDefault(item => item.UniqueId == id);
                                if (template != null)
                                {
                                    // GenerateItemFromTemplate reads the generation info that
                                    // WriteGenerationInfo wrote, leaving the reader at the next
                                    // record.
                                    var newItem = template.GenerateItemFromTemplate(binReader);
                                    ItemManager.AddItemToCache(newItem);
                                    newItem.Unlocked = true;
                                    newItem.StackCount = stackCount;
                                }
                            }
                            else
                            {
                                // This only ever unlocks. Items absent from the file keep the
                                // Unlocked value LoadItemCache gave them, and ids no longer in the
                                // cache are passed over.
                                var item = ItemManager.ItemCache.FirstOrDefault(wo => wo.UniqueId == id);
                                if (item != null)
                                {
                                    item.Unlocked = true;
                                    item.StackCount = stackCount;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every call replaces all four lists with new ones. Generated items and workshop weapons
        /// added earlier disappear until LoadItemStates adds them back. The three LoadAll passes
        /// over the same folder filter differently, so one asset can sit in several lists.
        /// </summary>
        private static void LoadItemCache()
        {
            ItemManager.ItemCache = new List<NimbatusItem>();

            var items = Resources.LoadAll("Items", typeof(NimbatusItem)).OfType<NimbatusItem>().Where(i => !i.IsTemplate && !i.BossOnlyItem);
            foreach (var item in items)
            {
                // Resets unlock state on the loaded assets. Starting items begin unlocked, and
                // everything else begins locked until the saved states are applied.
                if (item.IsStartingItem)
                {
                    item.Unlocked = true;
                }
                else
                {
                    item.Unlocked = false;
                }
                ItemManager.ItemCache.Add(item);
            }

            Pickups = new List<Pickup>();

            var pickUpItems = Resources.LoadAll("Items", typeof(Pickup)).OfType<Pickup>();
            foreach (var item in pickUpItems)
            {
                Pickups.Add(item);
            }

            ItemManager.EnemyItemCache = new List<NimbatusItem>();

            var enemyItems = Resources.LoadAll("Items", typeof(NimbatusItem)).OfType<NimbatusItem>().Where(i => !i.PlayerOnlyItem);
            foreach (var item in enemyItems)
            {
                ItemManager.EnemyItemCache.Add(item);
            }

            ItemManager.ItemTemplateCache = new List<NimbatusItem>();
            var templates = Resources.LoadAll("Items", typeof(NimbatusItem)).OfType<NimbatusItem>().Where(i => i.IsTemplate);
            foreach (var template in templates)
            {
                ItemManager.ItemTemplateCache.Add(template);
            }
        }

        /// <summary>
        /// An item qualifies only if it is a weapon module or drone part, meets its requirements,
        /// is still locked, is not a root part, and has the given rarity. Shooting modules whose
        /// upgrade target is already unlocked are left out.
        /// </summary>
        public static List<NimbatusItem> GetLockedDroneItems(ERarity rarity)
        {
            var lockedItems = new List<NimbatusItem>();
            foreach (var item in ItemCache)
            {
                if (!(item is WeaponModule) && !(item is DronePart))
                    continue;

                if (!item.MeetsRequirements())
                    continue;

                if (item.Unlocked)
                    continue;

                if (item is RootDronePart)
                    continue;

                if (item.Rarity != rarity)
                    continue;

                if (item is ShootingModule)
                {
                    var sm = (item as ShootingModule);
                    if (sm.UpgradeTo != null && sm.UpgradeTo.Unlocked)
                        continue;
                }

                lockedItems.Add(item);
            }

            return lockedItems;
        }

        /// <summary>
        /// Same filters as the rarity overload, but across all rarities.
        /// </summary>
        public static List<NimbatusItem> GetLockedDroneItems()
        {
            var lockedItems = new List<NimbatusItem>();
            foreach (var item in ItemCache)
            {
                if (!(item is WeaponModule) && !(item is DronePart))
                    continue;

                if (!item.MeetsRequirements())
                    continue;

                if (item.Unlocked)
                    continue;

                if (item is RootDronePart)
                    continue;

                if (item is ShootingModule)
                {
                    var sm = (item as ShootingModule);
                    if (sm.UpgradeTo != null && sm.UpgradeTo.Unlocked)
                        continue;
                }

                lockedItems.Add(item);
            }

            return lockedItems;
        }

        /// <summary>
        /// Duplicates are ignored, so re-adding an item that is already cached does not create a
        /// second save record.
        /// </summary>
        public static void AddItemToCache(NimbatusItem item)
        {
            if (!ItemCache.Contains(item))
            {
                ItemCache.Add(item);
            }
        }

        /// <summary>
        /// The additional chances are added in percentage points. Passing additionalRareChance 10,
        /// for example, raises the rare threshold from 40 to 50.
        /// </summary>
        public static NimbatusItem UnlockRandomDroneItem(float additionalCommonChance = 0, float additionalRareChance = 0, float additionalEpicChance = 0, float additionalLegendaryChance = 0)
        {
            var commonItems = GetLockedDroneItems(ERarity.Common);
            var rareItems = GetLockedDroneItems(ERarity.Rare);
            var epicItems = GetLockedDroneItems(ERarity.Epic);
            var legendaryItems = GetLockedDroneItems(ERarity.Legendary);

            // The roll is in 0..100, so the drop chances, fractions, count as percentages times
            // 100: LegendaryDropChance 0.005 is a 0.5 in 100 chance, and the additional chances
            // are percentages. Tiers are tried from rarest down, and a tier with no locked items
            // falls through to the next one for the same roll.
            var random = UnityEngine.Random.Range(0f, 100f);
            NimbatusItem droppedItem = null;
            // Worked example with no bonuses, where the thresholds are 0.5, 2.5, 40 and 80. A roll
            // of 1.7 misses legendary and tries epic. If no epic items are locked, it tries rare,
            // then common. A roll of 85 passes no threshold and returns null.
            if (random < ItemManager.LegendaryDropChance * 100f + additionalLegendaryChance)
                droppedItem = legendaryItems.RandomItem<NimbatusItem, NimbatusItem>();
            if (droppedItem == null && random < ItemManager.EpicDropChance * 100f + additionalEpicChance)
                droppedItem = epicItems.RandomItem<NimbatusItem, NimbatusItem>();
            if (droppedItem == null && random < ItemManager.RareDropChance * 100f + additionalRareChance)
                droppedItem = rareItems.RandomItem<NimbatusItem, NimbatusItem>();
            if (droppedItem == null && random < ItemManager.CommonDropChance * 100f + additionalCommonChance)
                droppedItem = commonItems.RandomItem<NimbatusItem, NimbatusItem>();

            if (droppedItem != null)
            {
                // The unlock is on disk before another scene reads the item states.
                droppedItem.Unlocked = true;
                SaveItemStates();

                if (ItemView != null)
                {
                    ItemView.ShowItem(droppedItem);
                }
            }

            return droppedItem;
        }

        /// <summary>
        /// Picks from a single rarity with no roll, and returns null when nothing is unlocked.
        /// </summary>
        public static NimbatusItem UnlockRandomDroneItem(ERarity rarity)
        {
            var items = GetLockedDroneItems(rarity);
            var item = items.RandomItem<NimbatusItem, NimbatusItem>();
            if (item != null)
            {
                item.Unlocked = true;
                SaveItemStates();
                if (ItemView != null)
                {
                    ItemView.ShowItem(item);
                }
            }
            return item;
        }

        /// <summary>
        /// Reads one item record. The id is matched against ItemCache, and the record's remaining
        /// data is read by the item's own Load. Returns null if the cache is not built or the id
        /// has no match.
        /// </summary>
        public static NimbatusItem LoadItem(BinaryReader reader, bool unlockedOnly, NimbatusItem oldItem = null)
        {
            var id = reader.ReadString();
            if (ItemCache != null)
            {
                // An item matches when it is a starting item, already unlocked, or its Unlocked
                // equals unlockedOnly. With unlockedOnly false, locked items match too. With true,
                // only starting or unlocked ones do.
                var item = ItemCache.FirstOrDefault(wo => wo.UniqueId == id && (wo.IsStartingItem || wo.Unlocked || wo.Unlocked == unlockedOnly));
                // Only a known id that failed the unlock test is treated as skipped. An id unknown
                // to the cache gets no further reads here.
                var skippedItem = item == null ? ItemCache.FirstOrDefault(wo => wo.UniqueId == id) : null;
                if (skippedItem != null)
                {
                    // A known item that may not be loaded is still read, into a copy that is
                    // thrown away, so the rest of the stream stays in step.
                    var skipped = UnityEngine.Object.Instantiate(skippedItem);
                    skipped.Load(reader);
                    var skippedPart = skipped as DronePart;
                    if (skippedPart != null)
                    {
                        skippedPart.Delete();
                    }
                    // DestroyImmediate removes the throwaway copy within this call, not at the end
                    // of the frame.
                    UnityEngine.Object.DestroyImmediate(skipped.gameObject);
                }
                if (item != null)
                {
                    NimbatusItem instance;
                    // With oldItem given, the data is loaded into that existing instance instead
                    // of a new copy of the cached asset.
                    if (oldItem != null)
                    {
                        instance = oldItem;
                    }
                    else
                    {
                        instance = UnityEngine.Object.Instantiate(item);
                    }
                    if (instance != null)
                    {
                        instance.gameObject.SetActive(true);
                        // A failing Load is only logged, and the partly loaded instance is still
                        // returned.
                        try
                        {
                            instance.Load(reader);
                        }
                        catch (Exception ex)
                        {
                            Debug.Log(ex);
                        }

                        return instance;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A cached weapon is reused when its shooting, impact and upgrade module ids and its
        /// fixed-rotation flag all match. Only for a new weapon does weaponTemplate matter. ToList
        /// iterates a snapshot of the cache.
        /// </summary>
        public static NimbatusItem GetWeaponFromCache(Weapon weaponTemplate, ShootingModule shootingModule, ImpactModule impactModule, UpgradeModule upgradeModule, bool fixedRotation)
        {
            foreach (var weapon in ItemCache.OfType<Weapon>().ToList())
            {
                if (upgradeModule.UniqueId == weapon.UpgradeModule.UniqueId &&
                    weapon.ShootingModule.FixedRotation == fixedRotation &&
                    weapon.ShootingModule.UniqueId == shootingModule.UniqueId &&
                    weapon.ImpactModule.UniqueId == impactModule.UniqueId)
                {
                    return weapon;
                }
            }

            var newWeapon = UnityEngine.Object.Instantiate(weaponTemplate);
            if (newWeapon != null)
            {
                newWeapon.Name = "Weapon";
                // A fresh GUID gives the built weapon its own UniqueId, separate from the template
                // it was made from.
                newWeapon.UniqueId = System.Guid.NewGuid().ToString();
                newWeapon.InitializeWeapon(shootingModule.UniqueId, impactModule.UniqueId, upgradeModule.UniqueId, weaponTemplate.UniqueId, fixedRotation);
                // The player owns what the workshop built, so it is listed and saved.
                newWeapon.Unlocked = true;
                ItemManager.AddItemToCache(newWeapon);
                ItemManager.SaveItemStates();
                return newWeapon;
            }
            return null;
        }

        /// <summary>
        /// Maps difficulty to the highest rarity allowed and whether upgrades are kept. Low gives
        /// common without upgrades, Medium common with upgrades, High rare, and Maximum epic. Any
        /// other level keeps common without upgrades. A fixed seed makes the result repeatable for
        /// the same cache contents.
        /// </summary>
        public static EnemyWeapon GenerateRandomEnemyWeapon(int seed, DifficultyLevel level, bool bossWeapon = false)
        {
            var rarity = ERarity.Common;
            var withUpgrades = false;
            switch (level)
            {
                case DifficultyLevel.Low:
                    rarity = ERarity.Common;
                    withUpgrades = false;
                    break;
                case DifficultyLevel.Medium:
                    rarity = ERarity.Common;
                    withUpgrades = true;
                    break;
                case DifficultyLevel.High:
                    rarity = ERarity.Rare;
                    withUpgrades = true;
                    break;
                case DifficultyLevel.Maximum:
                    rarity = ERarity.Epic;
                    withUpgrades = true;
                    break;
            }

            return GenerateRandomEnemyWeapon(new System.Random(seed), rarity, withUpgrades, bossWeapon);
        }

        /// <summary>
        /// Each pool takes items whose rarity is at or below the given one by enum value. The
        /// generator is consumed in a fixed order (shooting, impact, then upgrade), which keeps
        /// seeded results stable.
        /// </summary>
        public static EnemyWeapon GenerateRandomEnemyWeapon(System.Random random, ERarity rarity, bool withUpgrades, bool bossWeapon)
        {
            if (EnemyWeaponTemplate != null)
            {
                var weapon = UnityEngine.Object.Instantiate(ItemManager.EnemyWeaponTemplate);
                if (weapon != null)
                {
                    // Boss weapons draw only boss-only shooting modules, and normal weapons draw
                    // only the others. The impact and upgrade pools are not split this way.
                    var shootingModule = EnemyItemCache.Where(i => i.Rarity <= rarity && (bossWeapon ? i.BossOnlyItem : !i.BossOnlyItem)).OfType<ShootingModule>().ToList().RandomItem<ShootingModule, ShootingModule>(random);
                    var impactModule = EnemyItemCache.Where(i => i.Rarity <= rarity).OfType<ImpactModule>().ToList().RandomItem<ImpactModule, ImpactModule>(random);
                    // The upgrade pool is filtered by the chosen shooting module's
                    // AllowedUpgrades; if no shooting module was found, the pool is empty and the
                    // null check below returns null.
                    var upgradeModule = EnemyItemCache.Where(i => i.Rarity <= rarity).OfType<UpgradeModule>().Where(um => shootingModule != null && shootingModule.AllowedUpgrades.Contains(um.UpgradeModuleType)).ToList().RandomItem<UpgradeModule, UpgradeModule>(random);

                    if (upgradeModule != null && shootingModule != null && impactModule != null)
                    {
                        // An upgrade is still picked and required to be non-null even without
                        // upgrades, which keeps the random sequence the same. It is then swapped
                        // for the module whose type is None.
                        if (!withUpgrades)
                        {
                            upgradeModule = EnemyItemCache.OfType<UpgradeModule>().FirstOrDefault(u => u.UpgradeModuleType == EUpgradeModuleType.None);
                        }

                        weapon.InitializeWeapon(shootingModule, impactModule, upgradeModule);
                        return weapon;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the furthest unlocked step of the module's upgrade chain instead of the module
        /// itself. If no cached shooting module has the id, it returns null.
        /// </summary>
        public static ShootingModule GetShootingModuleWithId(string uniqueId)
        {
            foreach (var shootingModule in ItemManager.ItemCache.OfType<ShootingModule>())
            {
                if (shootingModule.UniqueId == uniqueId)
                {
                    if (shootingModule.UpgradeTo != null)
                    {
                        return GetUpgradedVersion(shootingModule);
                    }

                    return shootingModule;
                }
            }

            return null;
        }

        public static UpgradeModule GetUpgradeModuleWithId(string uniqueId)
        {
            return ItemManager.ItemCache.OfType<UpgradeModule>().FirstOrDefault(item => item.UniqueId == uniqueId);
        }

        public static ImpactModule GetImpactModuleWithId(string uniqueId)
        {
            return ItemManager.ItemCache.OfType<ImpactModule>().FirstOrDefault(item => item.UniqueId == uniqueId);
        }

        /// <summary>
        /// Looks only at the direct next step of the chain. It is true just when that step exists
        /// and is unlocked.
        /// </summary>
        public static bool HasUpgrade(ShootingModule module)
        {
            if (module.UpgradeTo == null)
                return false;

            if (module.UpgradeTo.Unlocked)
                return true;

            return false;
        }

        /// <summary>
        /// Walks the chain recursively and stops at the first link whose target is missing or
        /// locked. For example, A to B (unlocked) to C (locked) returns B.
        /// </summary>
        public static ShootingModule GetUpgradedVersion(ShootingModule module)
        {
            if (module.UpgradeTo == null)
                return module;

            if (!module.UpgradeTo.Unlocked)
                return module;

            return GetUpgradedVersion(module.UpgradeTo);
        }

        /// <summary>
        /// True when any cached shooting module of that weapon type is unlocked. Starting items
        /// count, because LoadItemCache marks them unlocked.
        /// </summary>
        public static bool HasBeenUnlocked(EShootingModuleType generalWeaponRequirement)
        {
            return ItemManager.ItemCache.OfType<ShootingModule>().Any(sm => sm.WeaponType == generalWeaponRequirement && sm.Unlocked);
        }
    }
}
