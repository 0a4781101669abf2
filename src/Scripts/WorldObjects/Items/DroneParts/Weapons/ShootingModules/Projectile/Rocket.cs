/*
 * Each physics step, after the base projectile's update, a guided rocket picks a target point and
 * turns towards it. Laser guidance wins over heat seeking and aims at the mouse. Heat seeking aims
 * at the nearest collider within SeekRange whose rigidbody is not the rocket's own. The turn is
 * capped at TurnSpeed degrees per second, then the velocity is laid along the new right axis at
 * unchanged speed. With no target found, the rocket keeps its course.
 */
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Weapons.ShootingModules.Projectile
{
    /// <summary>
    /// A projectile that can steer: heat seeking towards the nearest target in range, laser
    /// guided towards the mouse.
    /// </summary>
    public class Rocket : Projectile
    {
        public float TurnSpeed = 180f;
        public float SeekRange = 30f;

        internal bool IsHeatSeeking;
        internal bool IsLaserGuided;

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Only a non-kinematic rigidbody is steered, and a rocket with neither flag leaves its
            // flight to the base update.
            if (Rigidbody == null || Rigidbody.isKinematic || !IsHeatSeeking && !IsLaserGuided)
            {
                return;
            }

            Vector3? target = null;
            if (IsLaserGuided)
            {
                target = TransformHelper.GetMousePosition();
            }
            else
            {
                // A rocket on the enemy projectile layer searches the enemy mask; any other layer
                // searches the player mask.
                var mask = gameObject.layer == RuntimeGlobals.EnemyProjectileLayer ? RuntimeGlobals.EnemyCollisionLayerMask : RuntimeGlobals.PlayerCollisionLayerMask;
                Collider nearest = null;
                foreach (var hit in Physics.OverlapSphere(transform.position, SeekRange, mask))
                {
                    if (hit.attachedRigidbody != null && hit.attachedRigidbody != Rigidbody
                        && (nearest == null || Vector3.Distance(hit.transform.position, transform.position) < Vector3.Distance(nearest.transform.position, transform.position)))
                    {
                        nearest = hit;
                    }
                }
                if (nearest != null)
                {
                    target = nearest.transform.position;
                }
            }

            if (target.HasValue)
            {
                // With TurnSpeed 180 and a fixed step of 0.02 s, the heading moves at most 3.6
                // degrees per step.
                var rotation = Quaternion.RotateTowards(transform.rotation, TransformHelper.Get2DRotationTowardsTarget(transform.position, target.Value), TurnSpeed * Time.fixedDeltaTime);
                transform.rotation = rotation;
                Rigidbody.velocity = transform.right * Rigidbody.velocity.magnitude;
            }
        }
    }
}
