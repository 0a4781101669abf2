/*
 * Weapon module that carries an upgrade type and an all-weapons flag.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules
{
    public class UpgradeModule : WeaponModule
    {
        public EUpgradeModuleType UpgradeModuleType;
        public bool AllWeapons;
    }
}
