/*
 * Shows on this object's UILabel how many technology nodes are unlocked out of all nodes,
 * recounting every frame in Update with the label cached in Start.
 */
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainMenu.Scripts
{
    public class DisplayTechnologyOverview : MonoBehaviour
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
            // The nodes are key-value pairs, and only each Value's Unlocked flag is checked.
            _unlockedCount = TechnologyManager.TechnologyNodes.Count(i => i.Value.Unlocked);
            _lockedCount = TechnologyManager.TechnologyNodes.Count(i => !i.Value.Unlocked);

            // For example, 4 unlocked and 6 locked reads "4 / 10".
            _label.text = "Technology: " + LabelHelper.Orange + _unlockedCount + " / " + (_lockedCount + _unlockedCount);
        }
    }
}
