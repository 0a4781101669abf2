/*
 * Base for weapon parts, with a flag that marks modules used by enemies.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons
{
    public class WeaponModule : NimbatusItem
    {
        internal bool UsedByEnemy;
    }
}
