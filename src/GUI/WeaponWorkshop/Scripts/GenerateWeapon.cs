/*
 * Builds a weapon from three modules picked by scrolling centered grids. A coroutine polls the
 * grids every 0.1 seconds and copies each centered slot's item into static selections, which
 * LoadUpgradeModules also reads. Clicking takes the first cached Weapon as a template, combines it
 * with the three selections and the fixed toggle, logs an analytics event and puts the result into
 * a draggable slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.Dragging;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Nimbatus.GUI.WeaponWorkshop.Scripts
{
    public class GenerateWeapon : MonoBehaviour
    {
        public UICenterOnChild ShootingGridCenter;
        public UICenterOnChild ImpactGridCenter;
        public UICenterOnChild UpdateGridCenter;
        public UIToggle FixedToggle;
        public ItemSlot ResultItemSlot;

        /// <summary>
        /// Static, so they outlive this behaviour and are visible to other scripts; each stays null
        /// until its grid has a centered slot.
        /// </summary>
        public static ImpactModule SelectedImpactModule;
        public static ShootingModule SelectedShootingModule;
        public static UpgradeModule SelectedUpgradeModule;

        public void Start()
        {
            StartCoroutine("UpdateSelections");
        }

        public void OnClick()
        {
            // Only the first Weapon in the template cache is used; with none, clicking does
            // nothing.
            var weapon = ItemManager.ItemTemplateCache
                .OfType<Weapon>()
                .FirstOrDefault();

            if (weapon != null)
            {
                var shootingModule = SelectedShootingModule;
                var impactModule = SelectedImpactModule;
                var upgradeModule = SelectedUpgradeModule;

                // All three modules must be selected, otherwise no weapon is made.
                if (shootingModule != null && impactModule != null && upgradeModule != null)
                {
                    var item = ItemManager.GetWeaponFromCache(weapon, shootingModule, impactModule, upgradeModule, FixedToggle.value);
                    if (item != null)
                    {
                        // The analytics event is sent only when the cache returns a weapon.
                        Analytics.CustomEvent("Weapon Generated", new Dictionary<string, object> { { "ShootingModule", shootingModule.Name }, { "ImpactModule", impactModule.Name }, { "UpgradeModule", upgradeModule.Name } });
                        ResultItemSlot.Item = item;
                        ResultItemSlot.AllowDragAndDrop = true;
                        ResultItemSlot.Init();
                    }
                }
            }
        }

        public IEnumerator UpdateSelections()
        {
            // Loops for the behaviour's lifetime, yielding 0.1 seconds between passes.
            while (true)
            {
                // A grid is recentered only while its selection is still null, so a chosen module
                // is not recentered again.
                if (SelectedImpactModule == null)
                {
                    ImpactGridCenter.Recenter();
                }
                if (SelectedShootingModule == null)
                {
                    ShootingGridCenter.Recenter();
                }
                if (SelectedUpgradeModule == null)
                {
                    UpdateGridCenter.Recenter();
                }
                var sCenter = ShootingGridCenter.centeredObject;
                var iCenter = ImpactGridCenter.centeredObject;
                var uCenter = UpdateGridCenter.centeredObject;
                // With no centered object the previous selection is kept; if the centered slot
                // holds another item type, the cast stores null.
                if (sCenter != null)
                {
                    SelectedShootingModule = sCenter
                        .GetComponent<ItemSlot>()
                        .Item as ShootingModule;
                }
                if (iCenter != null)
                {
                    SelectedImpactModule = iCenter
                        .GetComponent<ItemSlot>()
                        .Item as ImpactModule;
                }
                if (uCenter != null)
                {
                    SelectedUpgradeModule = uCenter
                        .GetComponent<ItemSlot>()
                        .Item as UpgradeModule;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
