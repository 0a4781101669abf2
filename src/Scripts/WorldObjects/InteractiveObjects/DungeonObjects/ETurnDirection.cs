using Assets.Nimbatus.Scripts.Characters.Core;
using Assets.Nimbatus.Scripts.WorldObjects.Core.Bases;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.Core;
using Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.Core.DungeonObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DungeonObjects
{
    /// <summary>
    /// Element of DungeonField determining the change of direction
    /// </summary>
    public enum ETurnDirection
    {
        /// <summary>
        /// Right is 0, so an unset turn reads as Right.
        /// </summary>
        Right,
        Left
    }
}
