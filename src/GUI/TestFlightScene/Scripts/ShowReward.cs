/*
 * After the game ends, picks reward tiers from the survival time: the highest tier passed unlocks
 * one random drone item of its rarity, shown in the slot with its tooltip, and the lowest tier not
 * yet passed is announced as the next goal. The work runs once, guarded by a flag.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Statistics;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
  public class ShowReward : MonoBehaviour
  {
    private bool _hasBeenUnlocked;
    public ItemSlot ItemSlot;
    public UILabel ItemDescriptionLabel;
    public UILabel NextRewardLabel;
    public RewardLevel[] RewardLevels;

    public void Awake()
    {
      ItemSlot.gameObject.SetActive(false);
      _hasBeenUnlocked = false;
      NextRewardLabel.text = string.Empty;
      ItemDescriptionLabel.text = string.Empty;
    }

    public void Update()
    {
      // Checked each frame until game over; once a survival statistic exists, the flag stops
      // further passes.
      if (_hasBeenUnlocked == false && RuntimeGlobals.IsGameOver)
      {
        var survivalTime = StatisticManager.GetStatistic(EStatisticValue.TimeSurvived);
        // A missing statistic leaves the flag unset, so the check repeats next frame.
        if (survivalTime != null)
        {
          var timeSurvived = survivalTime.GetValue();
          NimbatusItem itemToUnlock = null;
          RewardLevel currentLevelToUnlock = null;
          RewardLevel nextRewardLevel = null;
          foreach (RewardLevel level in RewardLevels)
          {
            // Passing is strict: surviving exactly TimeNeeded does not earn that tier. With tiers
            // at 60, 120 and 300 and 150 survived, the current tier becomes 120 and the next
            // becomes 300.
            if (timeSurvived > level.TimeNeeded)
            {
              if (currentLevelToUnlock != null)
              {
                if (currentLevelToUnlock.TimeNeeded < level.TimeNeeded)
                {
                  currentLevelToUnlock = level;
                }
              }
              else
              {
                currentLevelToUnlock = level;
              }
            }
            else if (nextRewardLevel != null)
            {
              if (nextRewardLevel.TimeNeeded > level.TimeNeeded)
              {
                nextRewardLevel = level;
              }
            }
            else
            {
              nextRewardLevel = level;
            }
          }
          if (currentLevelToUnlock != null)
          {
            // Only one item is unlocked, from the highest tier passed.
            itemToUnlock = ItemManager.UnlockRandomDroneItem(currentLevelToUnlock.RewardRarity);
          }
          // When every tier is passed, no next tier is found and the label stays empty.
          if (nextRewardLevel != null)
          {
            NextRewardLabel.text = "You need to survive for " + LabelHelper.Orange + nextRewardLevel.TimeNeeded + "s"
              + LabelHelper.White + " to unlock the " + LabelHelper.GetColorEncoding(nextRewardLevel.RewardRarity) + nextRewardLevel.Name + LabelHelper.White + " reward.";
          }
          if (itemToUnlock != null)
          {
            ShowItem(itemToUnlock);
          }
          _hasBeenUnlocked = true;
        }
      }
    }

    public void ShowItem(NimbatusItem item)
    {
      ItemSlot.gameObject.SetActive(true);
      ItemSlot.Item = item;
      ItemSlot.AllowDragAndDrop = false;
      ItemSlot.Init();
      ItemDescriptionLabel.text = ItemSlot.Item.GetTooltip();
    }
  }
}
