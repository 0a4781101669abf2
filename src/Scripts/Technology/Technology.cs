/*
 * Holds one researchable technology: its type, parent types, optional weapon or part requirement,
 * price and display data. Unlock marks it researched and charges its price.
 */
using System;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Technology
{
    [RequireComponent(typeof(tk2dSprite))]
    public class Technology : MonoBehaviour
    {
        public ETechnology TechnologyType;
        public ETechnology[] ParentTechnologyTypes;
        public EShootingModuleType GeneralWeaponRequirement;
        public DronePart SpecificItemRequirement;
        public tk2dSprite Sprite;
        public string Name;
        [Multiline(6)]
        [SerializeField, HideInInspector]
        public string Description;
        /// <summary>
        /// Not serialized, so it is runtime state only; TechnologyManager sets it from
        /// StartingTechnology and from the save file.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public bool Unlocked;
        public bool StartingTechnology;
        public int Price = 100;

        /// <summary>
        /// True while a required weapon type or a specific part is still locked. A None weapon
        /// requirement and a null part both count as no requirement.
        /// </summary>
        public bool HasOpenRequirements()
        {
            if (GeneralWeaponRequirement != EShootingModuleType.None && !ItemManager.HasBeenUnlocked(GeneralWeaponRequirement)
                || SpecificItemRequirement != null && !SpecificItemRequirement.Unlocked)
            {
                return true;
            }
            else return false;
        }

        public void Unlock()
        {
            // The guard makes repeat calls free: the price is deducted only on the first unlock.
            if(!Unlocked)
            {
                Unlocked = true;
                SaveGameManager.RemoveCurrency(Price);
            }
        }

        public void OnTooltip(bool show)
        {
            // The tooltip is shown in both cases and then cleared when show is false, so one
            // handler serves hover enter and exit.
            UITooltip.Show(GetTooltip());
            if (!show) UITooltip.Show(null);

        }

        public virtual string GetTooltip()
        {
            return LabelHelper.Blue + Name;
        }
    }
}
