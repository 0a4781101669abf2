/*
 * Button handler that sends the boss location screen to the page chosen in the inspector.
 */
using UnityEngine;

namespace Assets.Nimbatus.GUI.BossLocation.Scripts
{
    public class NavigateToBossLocationPage : MonoBehaviour
    {
        public EBossLocationPage Page;

        public void OnClick()
        {
            BossLocationNavigator.Instance.NavigateTowards(Page);
        }
    }
}
