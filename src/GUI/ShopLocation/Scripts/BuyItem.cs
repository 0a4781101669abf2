/*
 * Buys the shop's selected item when clicked and, if the purchase went through, returns to mission
 * control one second later.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap;
using Assets.Nimbatus.Scripts.Starmap.Shops;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
    public class BuyItem : MonoBehaviour
    {
        #region Methods
        
        public void OnClick()
        {
            var shop = StarmapManager.CurrentLocation as StarmapShop;

            if (shop != null)
            {
                shop.BuySelectedItem();
                if (shop.HasBeenBought)
                {
                    // Invoked by name, so LoadMissionControl must keep this exact name.
                    this.Invoke("LoadMissionControl", 1f);
                }
            }
        }

        public void LoadMissionControl()
        {
            NimbatusSceneManager.LoadScene("MissionControlScene");
        }

        #endregion
    }
}
