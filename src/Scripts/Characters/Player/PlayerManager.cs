/*
 * Persists the player's experience and travel distance to Player.nimbatusData. It derives the
 * level from experience along a square-root curve, and GetNeededExperienceForLevel is the inverse
 * of that curve.
 */
using System;
using System.IO;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Nimbatus.Scripts.Characters.Player
{
    public class PlayerManager : SaveableMonobehaviour<PlayerManager>
    {
		public static int MaxLevel = 20;

        public int TravelDistance { get; private set; }
        internal int Experience;

        internal int Level
        {
            get
            {
                return GetLevelFromExperience(this.Experience);
            }
        }

        private int GetLevelFromExperience(int experience)
        {
            // Level is a tenth of the square root, truncated and never below 1: 3000 experience
            // gives 5.47, so level 5, and 99 experience still gives level 1.
            return (int)Mathf.Max(1, 0.1f * Mathf.Sqrt(experience));
        }

        public int GetNeededExperienceForLevel(int level)
        {
            // Level 5 needs (5 / 0.1)² = 2500 experience, and level 20 needs 40000.
            return (int)Mathf.Pow(level / 0.1f, 2);
        }

        #region ISaveable implementation

        internal override string Filename
        {
            get
            {
                return "Player.nimbatusData";
            }
        }

		protected override void PreLoad()
		{
			this.Experience = 0;
			this.TravelDistance = 0;
			if (RuntimeGlobals.DemoMode)
			{
				this.Experience = 3000;
				this.TravelDistance = 10;
				// Demo mode starts at 3000 experience, which is level 5, and writes it out right
				// away.
				Save();
			}
		}

        public void AddExperience(int amount)
        {
            this.Experience += amount;
        }

		public void SetExperience(int amount)
		{
			this.Experience = amount;
		}

        public void IncreaseTravelDistance()
		{
			this.TravelDistance++;
		}

        protected override void LoadFromFile(BinaryReader reader)
        {
            // Reads the fields in the same order SaveToFile writes them; changing one method
            // without the other corrupts loaded values.
            this.Experience = reader.ReadInt32();
            this.TravelDistance = reader.ReadInt32();
        }

        protected override void SaveToFile(BinaryWriter writer)
        {
            writer.Write(this.Experience);
            writer.Write(this.TravelDistance);
        }
        #endregion
    }
}
