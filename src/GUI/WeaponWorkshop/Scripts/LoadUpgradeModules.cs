/*
 * Fills the upgrade module grid to match the selected shooting module. A coroutine started in
 * Start checks GenerateWeapon's static selection every 0.1 seconds and refills only when that
 * module's UniqueId differs from the last one used, so nothing is filled here until a shooting
 * module is selected.
 */
using System.Collections;
using System.Linq;
using Assets.Nimbatus.GUI.DroneWorkshop.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using UnityEngine;

namespace Assets.Nimbatus.GUI.WeaponWorkshop.Scripts
{
    public class LoadUpgradeModules : MonoBehaviour
    {
        public UIGrid Grid;
        public GameObject ItemPrefab;
        public UIScrollView Panel;
        /// <summary>
        /// Null at first, so the first selected shooting module always differs and triggers a fill.
        /// </summary>
        private string _oldShootingModuleId;
        private UICenterOnChild _centerOnChild;

        public void Start()
        {
            _centerOnChild = GetComponent<UICenterOnChild>();
            StartCoroutine("UpdateSelection");
        }

        /// <summary>
        /// Without a shooting module every upgrade module is listed.
        /// </summary>
        private void FillUp(ShootingModule shootingModule = null)
        {
            if (shootingModule == null)
            {
                FillupItems<UpgradeModule>.FillUp(Panel, Grid, ItemPrefab, false, true);
            }
            else
            {
                FillupItems<UpgradeModule>.FillUp(Panel, Grid, ItemPrefab, false, true, 
                module => (module.AllWeapons || shootingModule.AllowedUpgrades.Contains(module.UpgradeModuleType)));
            }
            _centerOnChild.Recenter();
        }

        public IEnumerator UpdateSelection()
        {
            while (true)
            {
                if (GenerateWeapon.SelectedShootingModule != null
                    && _oldShootingModuleId != GenerateWeapon.SelectedShootingModule.UniqueId)
                {
                    FillUp(GenerateWeapon.SelectedShootingModule);
                    _oldShootingModuleId = GenerateWeapon.SelectedShootingModule.UniqueId;
                    _centerOnChild.Recenter();
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
