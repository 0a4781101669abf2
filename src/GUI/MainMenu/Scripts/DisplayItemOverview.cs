/*
 * Shows on this object's UILabel how many non-weapon items are unlocked out of all counted ones,
 * leaving out boss-only and template items. Start caches the label, and Update recounts
 * ItemManager.ItemCache every frame and rewrites the text.
 */
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisplayItemOverview : MonoBehaviour
    {
        private UILabel _label;

        private int _unlockedCount;
        private int _lockedCount;

        public void Start()
        {
            _label = GetComponent<UILabel>();
        }

        public void Update()
        {
            _unlockedCount = ItemManager.ItemCache.Count(i => !(i is Weapon) && i.Unlocked && !i.BossOnlyItem && !i.IsTemplate);
            _lockedCount = ItemManager.ItemCache.Count(i => !(i is Weapon) && !i.Unlocked && !i.BossOnlyItem && !i.IsTemplate);

            // The total is the sum of both filtered counts, so 5 unlocked and 3 locked reads "5 /
            // 8" after the orange marker.
            _label.text = "Items: " + LabelHelper.Orange + _unlockedCount + " / " + (_lockedCount + _unlockedCount);
        }
    }
}
