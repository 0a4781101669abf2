/*
 * Each frame, writes the player's level to a label and fills a sprite by the share of experience
 * earned between the current level's threshold and the next. Nothing is updated while
 * PlayerManager has no instance.
 */
using Assets.Nimbatus.Scripts.Characters.Player;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.GUI.CommHub.Scripts
{
    public class DisplayPlayerLevel : MonoBehaviour
    {
        public UISprite CurrentExpDisplaySprite;
        public UILabel LevelLabel;

        public void Update()
        {
            if (PlayerManager.Instance != null)
            {
                var level = PlayerManager.Instance.Level;
                LevelLabel.text = level.ToString();

                // Experience is compared on the same scale as these thresholds, so the bar covers
                // only the stretch from this level's threshold to the next.
                var currentLevelExp = PlayerManager.Instance.GetNeededExperienceForLevel(level);
                var nextLevelExp = PlayerManager.Instance.GetNeededExperienceForLevel(level+1);
                var currentExp = PlayerManager.Instance.Experience;

                var spanNeededForNextLevel = nextLevelExp - currentLevelExp;
                var earnedThisLevel = currentExp - currentLevelExp;

                // Fraction of the current level earned. For thresholds of 100 and 300 with 150
                // experience: 50 / 200 = 0.25. Below the first threshold the bar is empty.
                var percent = Mathf.Clamp01(1.0f/spanNeededForNextLevel*earnedThisLevel);

                // Because of the clamp, experience past the next threshold shows a full bar rather
                // than overflowing.
                CurrentExpDisplaySprite.fillAmount = percent;
            }
        }
    }
}
