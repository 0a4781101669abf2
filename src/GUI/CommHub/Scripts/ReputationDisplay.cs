/*
 * Fills one faction entry with its name, its reputation as a count and a bar, and a slot showing
 * the faction's reward item. Init must run after Faction is set, and it does nothing while
 * FactionManager has no instance.
 */
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Factions;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using UnityEngine;

namespace Assets.Nimbatus.GUI.CommHub.Scripts
{
    public class ReputationDisplay : MonoBehaviour
    {
        public EFactionType Faction;
        public UISprite ReputationProgressSprite;
        public UILabel ProgressLabel;
        public UILabel FactionLabel;
        public ItemSlot ItemSlot;

        public void Init()
        {
            if (FactionManager.Instance != null)
            {
                var reputation = FactionManager.Instance.GetReputation(Faction);
                var factionInfo = FactionManager.Instance.GetFactionInfo(Faction);

                FactionLabel.text = factionInfo.Name;
                // Reputation is shown against MaxReputation, 1000. For example, 250 shows as
                // "250 / 1000" with a fill of 0.25.
                ProgressLabel.text = reputation + " / " + FactionManager.MaxReputation;


                // The 1.0f literal makes this floating-point division; with two integers, 250 /
                // 1000 would give 0.
                var percent = 1.0f/FactionManager.MaxReputation*reputation;
                ReputationProgressSprite.fillAmount = percent;

                ItemSlot.Item = factionInfo.RewardItem;
                // The slot only shows the reward, so drag and drop is turned off before Init runs.
                ItemSlot.AllowDragAndDrop = false;
                ItemSlot.Init();
            }
        }
    }
}
