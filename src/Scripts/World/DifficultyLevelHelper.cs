/*
 * Picks a difficulty level from the player's level with a random roll, using fixed level brackets.
 */
using System;
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.World
{
    public static class DifficultyLevelHelper
    {
        public static DifficultyLevel GetRandomDifficultyLevel(System.Random rndGenerator)
        {
            // Drawn before the null check, so the generator advances even when Medium is returned;
            // rnd is 0 to 99.
            int rnd = rndGenerator.Next(0, 100);

            if (PlayerManager.Instance == null)
                return DifficultyLevel.Medium;

            int level = PlayerManager.Instance.Level;

            if (level <= 2)
            {
                return DifficultyLevel.Low;
            }
            else if (level <= 4)
            {
                // Rolls of 51 to 99 pass, so levels 3 and 4 give Medium 49% of the time and Low
                // 51%.
                if (rnd > 50)
                    return DifficultyLevel.Medium;
                return DifficultyLevel.Low;
            }
            else if (level <= 6)
            {
                // Levels 5 and 6: Medium for rolls 21–99 (79%), High for 0–20 (21%).
                if (rnd > 20)
                    return DifficultyLevel.Medium;
                return DifficultyLevel.High;
            }
            else if (level <= 8)
            {
                if (rnd > 50)
                    return DifficultyLevel.Medium;
                return DifficultyLevel.High;
            }
            else if (level <= 10)
            {
                if (rnd > 50)
                    return DifficultyLevel.High;
                return DifficultyLevel.Maximum;
            }
            else
            {
                return DifficultyLevel.Maximum;
            }
        }

        public static DifficultyLevel GetRandomDifficultyLevel(int seed)
        {
            // The same seed and player level always give the same result.
            return GetRandomDifficultyLevel(new System.Random(seed));
        }
    }
}
