/*
 * Item rarity tiers in ascending value, Common being the default and Legendary the highest.
 */
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items
{
    public enum ERarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }
}
