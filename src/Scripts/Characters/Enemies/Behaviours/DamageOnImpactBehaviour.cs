/*
 * Damages player-layer objects an enemy touches: on first contact it sends knock damage from the
 * impact plus the fixed Damage, and while contact lasts it applies Damage scaled by the time since
 * the last hit.
 */
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Behaviours
{
  public class DamageOnImpactBehaviour : EnemyBehaviour
  {
    public float Damage;
    private float _lastDmgTime;

    public void OnCollisionEnter(Collision col)
    {
      if (col != null && Rigidbody != null && col.rigidbody != null && col.gameObject.layer == RuntimeGlobals.PlayerLayer && col.contacts.Length > 0)
      {
        // The other body's share of momentum: with masses 1 (self) and 3 (other) and a relative
        // speed of 8, this is 3·8/4 = 6, and koVector's length is 6·1 = 6.
        var targetVelocity = (col.rigidbody.mass * col.relativeVelocity) / (Rigidbody.mass + col.rigidbody.mass);
        var koVector = targetVelocity * Rigidbody.mass;
        // The collider that was hit takes the impact damage from the knock; the other body takes
        // the fixed Damage too.
        col.contacts[0].otherCollider.gameObject.SendMessage("TakeDamage", koVector.magnitude, SendMessageOptions.DontRequireReceiver);
        col.gameObject.SendMessage("TakeDamage", Damage, SendMessageOptions.DontRequireReceiver);
        _lastDmgTime = Time.time;
      }
    }

    public void OnCollisionStay(Collision col)
    {
      if (col != null && Rigidbody != null && col.rigidbody != null && col.gameObject.layer == RuntimeGlobals.PlayerLayer)
      {
        var healthPool = col.gameObject.GetComponent<HealthPool>();
        if (healthPool != null)
        {
          // Capped at Damage per call: Damage 10 after 0.2 s gives 2, and after 2 s gives 10.
          healthPool.TakeDamage(Mathf.Min(Damage, Damage * (Time.time - _lastDmgTime)));
          _lastDmgTime = Time.time;
        }
      }
    }
  }
}
