namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules
{
    /// <summary>
    /// ThrowerModule reacts only to LiquidThrower and CloudThrower; other types are handled
    /// elsewhere or ignored by it.
    /// </summary>
    public enum EUpgradeModuleType
    {
        DamageLvl1,
        DamageLvl2,
        DamageLvl3,
        LaserBeam,
        LongRange,
        StarBomb,
        LiquidLava,
        LiquidNapalm,
        LiquidWater,
        LiquidAcid,
        CloudPoison,
        CloudGas,
        CloudSpores,
        DoubleShot,
        TripleShot,
        QuadShot,
        Bounce,
        MegaAmmo,
        MegaMag,
        BatteryChargeSpeed,
        GreaterChanceCurrency,
        GreaterChanceItem,
        LiquidThrower,
        CloudThrower
    }

    /// <summary>
    /// Its UpgradeModuleType is applied to the shooting module as soon as it is assigned there.
    /// </summary>
    public class UpgradeModule : WeaponModule
    {
        public EUpgradeModuleType UpgradeModuleType;
        public bool AllWeapons;
    }
}
