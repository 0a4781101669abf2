/*
 * Spins the object in place around its own position every frame, counterclockwise-axis for Left
 * and the opposite axis otherwise, at Speed degrees per second.
 */
namespace Assets.Nimbatus.Scripts.WorldObjects.InteractiveObjects.DungeonObjects
{
    using UnityEngine;

    public class TurnAround : MonoBehaviour
    {
        public ETurnDirection TurnDirection;
        public float Speed;

        public void Update()
        {
            transform.RotateAround(transform.position, 
                TurnDirection == ETurnDirection.Left ? Vector3.forward : Vector3.back, Time.deltaTime * Speed);
        }
    }
}
