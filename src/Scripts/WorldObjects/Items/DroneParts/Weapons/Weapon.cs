/*
 * Builds a drone weapon from a shooting, an impact and an upgrade module. It wires the impact and
 * upgrade modules into the shooting module and takes the highest of the three rarities. Each frame
 * it turns a press of the main or secondary key into StartShooting, and no press into
 * StopShooting, while SetBroken passes the broken state down. A generated weapon is saved as its
 * name, its id, three module ids and the fixed-rotation flag. It is rebuilt by cloning a template
 * and calling InitializeWeapon, which instantiates new module copies and leaves the object
 * inactive.
 */
using System.IO;
using UnityEngine;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ImpactModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile;
using Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules;
using LabelHelper = Assets.Nimbatus.GUI.Common.Scripts.LabelHelper;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons
{
    public class Weapon : BindableDronePart
    {
        public ShootingModule ShootingModule;
        public ImpactModule ImpactModule;
        public UpgradeModule UpgradeModule;

        public override void Awake()
        {
            base.Awake();

            // Modules assigned on the prefab are wired here only when all three exist. Generated
            // weapons are wired in InitializeWeapon instead.
            if (ShootingModule != null && ImpactModule != null && UpgradeModule != null)
            {
                ShootingModule.ImpactModule = ImpactModule;
                ShootingModule.UpgradeModule = UpgradeModule;
                ShootingModule.UsedByEnemy = false;
                ImpactModule.UsedByEnemy = false;
                UpgradeModule.UsedByEnemy = false;
                // Rarity is the highest of the three compared as integers, so rarities of 1, 3 and
                // 2 give 3.
                Rarity = (ERarity)Mathf.Max((int)ShootingModule.Rarity, (int)ImpactModule.Rarity, (int)UpgradeModule.Rarity);
            }
        }

        public override void SetBroken(bool isBroken)
        {
            base.SetBroken(isBroken);
            ShootingModule.IsBroken = isBroken;
        }

        public float GetDamagePerSecond()
        {
            var projectileModule = ShootingModule as ProjectileModule;
            var hasBigProjectile = projectileModule != null && projectileModule.Projectile.HasExplosion;

            // Damage times shots per second times the number of emitters, then times 5 for
            // exploding projectiles. For example, Damage 10, AttackSpeed 0.5 and two positions
            // give 40.
            return ImpactModule.Damage*(1f/ShootingModule.AttackSpeed)*ShootingModule.GetNumberOfShootingPositions()*(hasBigProjectile ? 5 : 1);
        }

        public override void Update()
        {
            base.Update();

            // When this returns early, the shooting module keeps its previous IsShooting value.
            if (IsBroken || !CanControlDrone || RuntimeGlobals.IsGamePaused) return;

            if (IsMainKeyPressed() || IsSecondaryKeyPressed())
            {
                ShootingModule.StartShooting();
            }
            else
            {
                ShootingModule.StopShooting();
            }
        }

        public override string GetDetailedTooltip()
        {
            var result = base.GetDetailedTooltip() + LabelHelper.NewLine;
            result += LabelHelper.White + "Fixed Rotation: " + LabelHelper.Orange + ShootingModule.FixedRotation + LabelHelper.NewLine + LabelHelper.NewLine;
            result += ShootingModule.GetTooltip() + LabelHelper.NewLine + LabelHelper.NewLine;
            result += ImpactModule.GetTooltip() + LabelHelper.NewLine + LabelHelper.NewLine;
            result += UpgradeModule.GetTooltip();
            return result;
        }

        public void InitializeWeapon(string shootingModuleID, string impactModuleID, string upgradeModuleID, string templateID, bool fixedPosition)
        {
            NeedsToBeGenerated = true;
            IsTemplate = false;

            // Each module is a new instance parented under this weapon, so the weapon holds its
            // own copies of the items ItemManager returns.
            ShootingModule = Instantiate(ItemManager.GetShootingModuleWithId(shootingModuleID));
            ShootingModule.transform.parent = transform;
            ShootingModule.FixedRotation = fixedPosition;

            ImpactModule = Instantiate(ItemManager.GetImpactModuleWithId(impactModuleID));
            ImpactModule.transform.parent = transform;

            UpgradeModule = Instantiate(ItemManager.GetUpgradeModuleWithId(upgradeModuleID));
            UpgradeModule.transform.parent = transform;

            Icon = ShootingModule.Icon;

            ShootingModule.ImpactModule = ImpactModule;
            // This assignment triggers ApplyUpgradeModule on the shooting module.
            ShootingModule.UpgradeModule = UpgradeModule;
            Rarity = (ERarity)Mathf.Max((int)ShootingModule.Rarity, (int)ImpactModule.Rarity, (int)UpgradeModule.Rarity);

            // The weapon is left inactive until it is activated elsewhere.
            gameObject.SetActive(false);

            TemplateID = templateID;
        }

        public override NimbatusItem GenerateItemFromTemplate(BinaryReader reader)
        {
            var instance = Instantiate(this);

            instance.Name = reader.ReadString();
            instance.UniqueId = reader.ReadString();

            var shootingModuleID = reader.ReadString();
            var impactModuleID = reader.ReadString();
            var upgradeModuleID = reader.ReadString();
            var fixedPos = reader.ReadBoolean();

            // The template's own UniqueId becomes the TemplateID, while the instance keeps the id
            // just read.
            instance.InitializeWeapon(shootingModuleID, impactModuleID, upgradeModuleID, UniqueId, fixedPos);
            return instance;
        }

        public override void WriteGenerationInfo(BinaryWriter writer)
        {
            // The field order must match the order of the reads in GenerateItemFromTemplate.
            writer.Write(Name);
            writer.Write(UniqueId);
            writer.Write(ShootingModule.UniqueId);
            writer.Write(ImpactModule.UniqueId);
            writer.Write(UpgradeModule.UniqueId);
            writer.Write(ShootingModule.FixedRotation);
        }
    }

    
}
