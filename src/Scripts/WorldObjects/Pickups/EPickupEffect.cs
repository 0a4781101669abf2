/*
 * Pickup effects: add energy, add fuel or increase speed; AddEnergy is the default.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Pickups
{
    public enum EPickupEffect
    {
        AddEnergy,
        AddFuel,
        IncreaseSpeed,
    }
}
