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
