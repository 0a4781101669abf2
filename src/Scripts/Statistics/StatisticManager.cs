using System;
using System.Collections.Generic;
using System.IO;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Statistics
{
    /// <summary>
    /// A class capable of accessing and modifying the statistics of a game.
    /// </summary>
    public class StatisticManager : MonoBehaviour
    {
        /// <summary>
        /// Gets the level statistics.
        /// </summary>
        private static readonly Dictionary<EStatisticValue, StatisticValue> LevelStatistics = new Dictionary<EStatisticValue, StatisticValue>();

        /// <summary>
        /// Gets the global statistics.
        /// </summary>
        private static readonly Dictionary<EStatisticValue, StatisticValue> GlobalStatistics = new Dictionary<EStatisticValue, StatisticValue>();

        private static string _globalStatisticsPath;

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        public void Awake()
        {
            // This loads in Awake if a game was already loaded before this object existed, since
            // the GameLoaded event will not fire again.
            if (SaveGameManager.HasBeenLoaded)
            {
                SaveGameManager_GameLoaded(null, null);
            }
        }

        /// <summary>
        /// Called when the object is enabled.
        /// </summary>
        public void OnEnable()
        {
            SaveGameManager.GameSaved += SaveGameManager_GameSaved;
            SaveGameManager.GameLoaded += SaveGameManager_GameLoaded;
        }

        /// <summary>
        /// Called when the object is disabled.
        /// </summary>
        public void OnDisable()
        {
            SaveGameManager.GameSaved -= SaveGameManager_GameSaved;
            SaveGameManager.GameLoaded -= SaveGameManager_GameLoaded;

            // This saves on disable when a game was loaded but never saved, so global statistics
            // are not lost on scene unload.
            if (!SaveGameManager.HasBeenSaved && SaveGameManager.HasBeenLoaded)
            {
                SaveGameManager_GameSaved(null, null);
            }
        }

        /// <summary>
        /// Handles the SaveGameManager.GameLoaded event.
        /// </summary>
        private void SaveGameManager_GameLoaded(object sender, EventArgs e)
        {
            // The statistics of another save game replace those of the one before; the same save
            // game keeps the values gathered in this session.
            if (_globalStatisticsPath != SaveGameManager.GetSaveGameFolderPath())
            {
                _globalStatisticsPath = SaveGameManager.GetSaveGameFolderPath();
                GlobalStatistics.Clear();
                LoadGlobalStatistics();
            }
        }

        /// <summary>
        /// Handles the SaveGameManager.GameSaved event.
        /// </summary>
        private void SaveGameManager_GameSaved(object sender, EventArgs e)
        {
            SaveGlobalStatistics();
        }

        /// <summary>
        /// Resets all level statistics.
        /// </summary>
        public static void ResetLevelStatistics()
        {
            LevelStatistics.Clear();
        }

        /// <summary>
        /// Loads the level statistics from the specified reader object.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadLevelStatistics(BinaryReader reader)
        {
            // The format is a count followed by that many (key, value) records, matching
            // SaveLevelStatistics. Existing entries are overwritten per key, not cleared first.
            var count = reader.ReadInt32();

            for (var i = 0; i < count; i++)
            {
                // An unknown integer is cast without checking, so it becomes an unnamed enum key
                // instead of failing.
                EStatisticValue statisticType = (EStatisticValue)reader.ReadInt32();
                StatisticValue statistic = GetOrAddStatistic(statisticType);

                statistic.Load(reader);
            }
        }

        /// <summary>
        /// Saves the level statistics into the specified writer object.
        /// </summary>
        public static void SaveLevelStatistics(BinaryWriter writer)
        {
            writer.Write(LevelStatistics.Count);

            foreach (var statistic in LevelStatistics)
            {
                writer.Write((int)statistic.Key);
                statistic.Value.Save(writer);
            }
        }

        /// <summary>
        /// Loads the global statistics.
        /// </summary>
        public static void LoadGlobalStatistics()
        {
            string filename = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), "gameStatistics.dat");

            if (File.Exists(filename))
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        // This uses the same count-then-records layout that SaveGlobalStatistics
                        // writes. Loaded values are merged into the dictionary by key.
                        var count = reader.ReadInt32();

                        for (var i = 0; i < count; i++)
                        {
                            EStatisticValue statisticType = (EStatisticValue)reader.ReadInt32();
                            StatisticValue statistic = GetOrAddGlobalStatistic(statisticType);

                            statistic.Load(reader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the global statistics.
        /// </summary>
        public static void SaveGlobalStatistics()
        {
            string filename = Path.Combine(SaveGameManager.GetSaveGameFolderPath(), "gameStatistics.dat");

            // FileMode.Create truncates the previous file, so the whole set is rewritten each
            // time.
            using (FileStream stream = new FileStream(filename, FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(GlobalStatistics.Count);

                    foreach (var statistic in GlobalStatistics)
                    {
                        writer.Write((int)statistic.Key);
                        statistic.Value.Save(writer);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the statistic with the specified key if value is higher.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="group">The group.</param>
        /// <param name="global">Indicates whether the statistic is global or local.</param>
        /// <param name="unitType">Type of the unit.</param>
        public static void SetValueIfHigher(EStatisticValue key, double value, EStatisticValueGroup group, bool global = false, EStatisticUnitType unitType = EStatisticUnitType.None)
        {
            // Unit and group are overwritten on every call, whichever branch is taken.
            var stat = global ? GetOrAddGlobalStatistic(key) : GetOrAddStatistic(key);
            stat.UnitType = unitType;
            stat.Group = group;

            // A new statistic starts at 0, so a negative value is never recorded as the first
            // high.
            if (stat.GetValue() <= value)
            {
                stat.Set(value);
            }
        }

        /// <summary>
        /// Sets the statistic with the specified key if value is lower.
        /// </summary>
        public static void SetValueIfLower(EStatisticValue key, double value, EStatisticValueGroup group, bool global = false, EStatisticUnitType unitType = EStatisticUnitType.None)
        {
            var isNew = !(global ? GlobalStatistics : LevelStatistics).ContainsKey(key);
            var stat = global ? GetOrAddGlobalStatistic(key) : GetOrAddStatistic(key);
            stat.UnitType = unitType;
            stat.Group = group;

            // A new statistic starts at 0, so its first value is always kept as the minimum.
            if (isNew || stat.GetValue() >= value)
            {
                stat.Set(value);
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        public static void SetValue(EStatisticValue key, double value, EStatisticValueGroup group, bool global = false, EStatisticUnitType unitType = EStatisticUnitType.None)
        {
            var stat = global ? GetOrAddGlobalStatistic(key) : GetOrAddStatistic(key);
            stat.UnitType = unitType;
            stat.Group = group;
            stat.Set(value);
        }

        /// <summary>
        /// Adds the value.
        /// </summary>
        public static void AddValue(EStatisticValue key, double value = 1, EStatisticValueGroup group = EStatisticValueGroup.Player, bool global = false, EStatisticUnitType unitType = EStatisticUnitType.None)
        {
            var stat = global ? GetOrAddGlobalStatistic(key) : GetOrAddStatistic(key);
            stat.UnitType = unitType;
            stat.Group = group;
            stat.Add(value);
        }

        /// <summary>
        /// Gets the statistic description.
        /// </summary>
        public static string GetDescription(EStatisticValue key)
        {
            return EnumHelper.GetEnumDescription(key);
        }

        /// <summary>
        /// Gets the statistic.
        /// </summary>
        /// <param name="key">The key.</param>
        public static StatisticValue GetStatistic(EStatisticValue key)
        {
            // Global takes precedence. A key missing from both dictionaries is added as a new
            // level statistic with value 0.
            if (GlobalStatistics.ContainsKey(key))
            {
                return GetOrAddGlobalStatistic(key);
            }

            return GetOrAddStatistic(key);
        }

        /// <summary>
        /// Gets the or adds the statistic.
        /// </summary>
        private static StatisticValue GetOrAddStatistic(EStatisticValue key)
        {
            if (!LevelStatistics.ContainsKey(key))
            {
                // A new entry starts at 0 with unit None and the default group.
                LevelStatistics.Add(key, new StatisticValue());
            }

            return LevelStatistics[key];
        }

        /// <summary>
        /// Gets the or adds the global statistic.
        /// </summary>
        private static StatisticValue GetOrAddGlobalStatistic(EStatisticValue key)
        {
            if (!GlobalStatistics.ContainsKey(key))
            {
                GlobalStatistics.Add(key, new StatisticValue());
            }

            return GlobalStatistics[key];
        }
    }
}
