/*
 * Technology identifiers: None at value 0, seven ammunition effects numbered 1 to 7, then thirteen
 * action modules numbered 8 to 20.
 */
namespace Assets.Nimbatus.Scripts.Technology
{
    public enum ETechnology
    {
        None,            //technologie ID 0 ist leer!

        // Weapons - Upgrade Modules - AmmunitionEffects
        ElectricAmmunition,
        SnowAmmunition,
        PoisonAmmunition,
        DarkMatterAmmunition,
        FrostAmmunition,
        FireAmmunition,
        AcidAmmunition,

        // ActionModules
        HeatSeekingRockets,  //2.2.
        /// <summary>
        /// These names match EUpgradeModuleType, but the numbers differ by 7: HeatSeekingRockets is
        /// 8 here and 1 there.
        /// </summary>
        LaserGuidedRockets,  //2.3.
        ReflectiveLaser,     //2.4.
        AntiGravityGrenade,  //2.5.
        LiquidThrower,       //2.6.
        ReflectiveBullets,   //2.7.
        PiercingBullets,     //2.8.
        ClusterGrenades,     //2.9.
        ClusterRockets,      //2.10.
        CloudThrower,        //2.11.
        StickyGrenades,      //2.12.
        SplitBullets,        //2.13.
        PenetratingLaser,    //2.14.
    }
}
