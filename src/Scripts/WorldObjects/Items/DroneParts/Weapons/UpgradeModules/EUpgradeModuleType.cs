/*
 * Upgrade module kinds; None is 0 and the others run 1 to 13. The names match ETechnology's action
 * modules, which are numbered 8 to 20 there, so the values differ by 7.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.UpgradeModules
{
    public enum EUpgradeModuleType
    {
        None,
        HeatSeekingRockets,  //2.2.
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
