/*
 * Drone part categories whose Description attributes give display labels that differ from the
 * member names; for example None shows as All and RangedWeapon as Weapons. None is value 0 and so
 * the default.
 */
using Assets.Nimbatus.Scripts.Technology;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts
{
    using System.ComponentModel;

    /// <summary>
    /// Defines the drone part type of a CommonDronePart.
    /// </summary>
    public enum EDronePartType
    {
        [Description("All")]
        None,
        [Description("Basic Parts")]
        BasicPart,
        [Description("Weapons")]
        RangedWeapon,
        [Description("Thruster")]
        Thruster, 
        [Description("Shields")]
        Shield,
        [Description("Batteries")]
        Battery,
        [Description("Fuel Tanks")]
        FuelTank,
        [Description("Melee Weapons")]
        MeleeWeapon,
        [Description("Mec. Parts")]
        MechanicalPart
    }
}
