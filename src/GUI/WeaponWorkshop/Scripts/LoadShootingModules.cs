/*
 * At start and on each click, refills the grid with shooting module slots and recenters on a
 * child, like the impact module loader.
 */
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using UnityEngine;

namespace Assets.Nimbatus.GUI.WeaponWorkshop.Scripts
{
    public class LoadShootingModules : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject ItemPrefab;
        public UIScrollView Panel;
        private UICenterOnChild _centerOnChild;

        public void Start()
        {
            _centerOnChild = GetComponent<UICenterOnChild>();

            OnClick();
        }

        public void OnClick()
        {
            FillupItems<ShootingModule>.FillUp(Panel, Grid, ItemPrefab, false, true,
                module => !ItemManager.HasUpgrade(module));
            _centerOnChild.Recenter();
        }
    }
}
