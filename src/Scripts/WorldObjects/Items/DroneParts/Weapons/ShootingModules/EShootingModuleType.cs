/*
 * Shooting module kinds for weapons, with None as the zero default value.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules
{
    public enum EShootingModuleType
    {
        None,
        Projectile,
        Laser,
        RockerLauncher,
        GrenadeLauncher,
        ParticleThrower
    }
}
