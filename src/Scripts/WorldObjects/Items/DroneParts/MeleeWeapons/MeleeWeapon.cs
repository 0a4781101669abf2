/*
 * A drone part that deals damage and shows impact particles while it touches something. Each
 * physics step clears a contact flag and turns the particles off. OnCollisionStay, which Unity
 * calls after that step for each ongoing contact, sets the flag again and turns them on. This way
 * emission lasts only while contact lasts. Damage is sent to the first contact's collider on every
 * step that contact with an enemy-layer body persists.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.MeleeWeapons
{
    public class MeleeWeapon : DronePart
    {
        #region Instance fields
        public ParticleSystem[] ImpactParticleSystems;

        public float DamageOnImpact;

        public string ImpactSoundName;
        #endregion Instance fields

        #region Instance methods
        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // Clearing the flag every fixed step makes the particles stop in the first step with
            // no contact.
            _isColliding = false;

            EnableParticles(_isColliding);
        }
        #endregion Instance methods

        #region Instance fields
        private bool _isColliding;
        #endregion Instance fields

        #region Event handling
        public void OnCollisionStay(Collision col)
        {
            _isColliding = true;

            // Damage requires this part to have a rigidbody and health pool, and the other object
            // to have a rigidbody, be on the enemy layer and report at least one contact point.
            if (col != null
                && Rigidbody != null
                && col.rigidbody != null
                && HealthPool != null
                && col.gameObject.layer == RuntimeGlobals.EnemyLayer
                && col.contacts.Length > 0)
            {
                // Damage is applied per physics step of contact, not once per hit, and it is
                // ignored if the collider has no TakeDamage receiver.
                col.contacts[0].otherCollider.gameObject.SendMessage("TakeDamage", DamageOnImpact, SendMessageOptions.DontRequireReceiver);
            }
            // Particles are turned on for any contact, even one that deals no damage.
            EnableParticles(_isColliding);
        }
        #endregion Event handling

        #region Instance methods
        private void EnableParticles(bool enable)
        {
            foreach (var particleSystem in ImpactParticleSystems)
            {
                var em = particleSystem.emission;
                em.enabled = enable;
            }
        }

        public override string GetDetailedTooltip()
        {
            var value = base.GetDetailedTooltip() + LabelHelper.NewLine;
            // A blank line is added after the base tooltip, then the impact damage is shown in
            // orange after a white label.
            value = value + LabelHelper.NewLine + LabelHelper.White + "Impact Damage: " + LabelHelper.Orange + DamageOnImpact;

            return value;
        }
        #endregion Instance methods
    }
}
