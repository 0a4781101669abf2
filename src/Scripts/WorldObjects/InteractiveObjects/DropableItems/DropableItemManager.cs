/*
 * Keeps static counts of how many items of each type have been dropped. The counts are saved to
 * and loaded from a binary file in the save game folder. It hooks into SaveGameManager's load and
 * save events. On load, it fills a prefab cache from the Items resources and reads the counts. On
 * save, it writes them back. DropItem spawns a prefab from the cache and increments its count, so
 * it needs a completed load first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DropableItems
{
    public class DropableItemManager : MonoBehaviour
    {
        private const string Filename = "Drops.nimbatusItems";
        private static Dictionary<EDropableItemType, int> _itemList;
        private static Dictionary<EDropableItemType, DropableItem> _itemCache;
        public static DropableItemManager Instance;

        internal void Awake()
        {
            Instance = this;
            SaveGameManager.GameLoaded += SaveGameManager_GameLoaded;
            SaveGameManager.GameSaved += SaveGameManager_GameSaved;
            // If the save was loaded before this Awake, the GameLoaded event has already fired.
            // The handler is called directly so the cache and counts still get filled.
            if(SaveGameManager.HasBeenLoaded)
            {
                SaveGameManager_GameLoaded(null, null);
            }
        }

        public void OnDisable()
        {
            SaveGameManager.GameLoaded -= SaveGameManager_GameLoaded;
            SaveGameManager.GameSaved -= SaveGameManager_GameSaved;
        }

        private void SaveGameManager_GameSaved(object sender, System.EventArgs e)
        {
            SaveItemStates();
        }

        private void SaveGameManager_GameLoaded(object sender, System.EventArgs e)
        {
            LoadItemCache();
            LoadItemStates();
        }

        public static DropableItem DropItem(EDropableItemType itemType, Vector3 position)
        {
            // The type must have a prefab found under Resources/Items. An unknown type throws
            // KeyNotFoundException, and both dictionaries stay null until a load has run.
            DropableItem droppableItemPrefab = _itemCache[itemType];
            DropableItem droppedItem = Instantiate(droppableItemPrefab, position, Quaternion.identity);
            if (_itemList.ContainsKey(itemType))
            {
                _itemList[itemType]++;
            }
            else
            {
                _itemList.Add(itemType, 1);
            }

            return droppedItem;
        }

        public static int GetCount(EDropableItemType itemType)
        {
            if (_itemList.ContainsKey(itemType))
            {
                return _itemList[itemType];
            }

            return 0;
        }

        /// <summary>
        /// Only types already present are zeroed. An unknown type is left absent, and GetCount
        /// still returns 0 for it.
        /// </summary>
        public static void Reset(EDropableItemType itemType)
        {
            if (_itemList.ContainsKey(itemType))
            {
                _itemList[itemType] = 0;
            }
        }

        public static void SaveItemStates()
        {
            // When no counts are held, nothing is written.
            if (_itemList == null || _itemList.Count <= 0)
            {
                return;
            }

            string filePath = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);
            // FileMode.Create replaces any earlier file.
            using (FileStream fs = new FileStream(filePath, FileMode.Create))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    // The file layout is one Int32 entry count, then an Int32 type and an Int32
                    // count for each entry. Two entries make 4 + 2 × 8 = 20 bytes.
                    bw.Write(_itemList.Count());

                    foreach (var item in _itemList)
                    {
                        bw.Write((int)item.Key);
                        bw.Write(item.Value);
                    }
                }
            }
        }

        private static void LoadItemStates()
        {
            // A fresh dictionary replaces the old counts on each load. Without a file, every type
            // starts at zero.
            _itemList = new Dictionary<EDropableItemType, int>();

            string filePath = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), Filename);
            if (File.Exists(filePath))
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        var count = br.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            var itemType = br.ReadInt32();
                            var itemCount = br.ReadInt32();
                            // Pairs are read in the same order SaveItemStates writes them. A type
                            // that repeats in the file throws on Add.
                            _itemList.Add((EDropableItemType)itemType, itemCount);
                        }
                    }
                }
            }
        }
        private static void LoadItemCache()
        {
            _itemCache = new Dictionary<EDropableItemType, DropableItem>();
            // Every DropableItem asset under Resources/Items is cached, keyed by its ItemType.
            var resources = Resources.LoadAll("Items", typeof(DropableItem)).OfType<DropableItem>().ToList();

            foreach (var resource in resources)
            {
                // Two prefabs with the same ItemType make Add throw ArgumentException, so each
                // type may appear only once.
                _itemCache.Add(resource.ItemType, resource);
            }
        }
    }
}
