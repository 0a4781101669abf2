/*
 * At start and on each click, refills the grid with impact module slots through FillupItems and
 * recenters the scroll view on a child.
 */
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using UnityEngine;

namespace Assets.Nimbatus.GUI.WeaponWorkshop.Scripts
{
    public class LoadImpactModules : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject ItemPrefab;
        public UIScrollView Panel;
        private UICenterOnChild _centerOnChild;

        public void Start()
        {
            // Cached before the first OnClick, which uses it to recenter.
            _centerOnChild = GetComponent<UICenterOnChild>();

            OnClick();
        }

        public void OnClick()
        {
            FillupItems<ImpactModule>.FillUp(Panel, Grid, ItemPrefab, false, true);
            _centerOnChild.Recenter();
        }
    }
}
