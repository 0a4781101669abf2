/*
 * Steers an enemy as part of a flock. A coroutine recomputes a steering vector at random intervals
 * from the chunk's flock center and velocity, the home or player position, and noise; FixedUpdate
 * adds it to the velocity as an acceleration, clamps speed, turns toward the player in pursuit and
 * applies freeze and pitch effects. Kinematic bodies skip both.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Combat;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Characters.Enemies.Behaviours
{
  public class FlockingBehaviour : EnemyBehaviour
  {
    public float MaxVelocity;
    public float MinVelocity;

    public float Randomness;
    public float FollowDistance;
    public float MinDistance;

    public bool KeepDistance;

    internal Vector3 TargetVelocity;
    internal Vector3 TargetPosition;
    internal Vector3 CenterPosition;

    private bool _hasPlanetaryGravity;

    public void Start()
    {
      // Divided by mass once, so mass 2 turns a MaxVelocity of 20 into 10.
      MaxVelocity /= Rigidbody.mass;
      _hasPlanetaryGravity = RunningModeSpecifics.Has(ERunningModeSpecific.PlanetaryGravity);
    }

    public void OnEnable()
    {
      StartCoroutine(StartFlocking());
    }

    public IEnumerator StartFlocking()
    {
      while (true)
      {
        if (!Rigidbody.isKinematic)
        {
          TargetVelocity = Steer();
        }
        var waitTime = Random.Range(0.25f, .5f);
        yield return new WaitForSeconds(waitTime);
      }
    }

    public void FixedUpdate()
    {
      if (Rigidbody.isKinematic)
      {
        return;
      }
      if (!float.IsNaN(TargetVelocity.x) && !float.IsNaN(TargetVelocity.y))
      {
        Rigidbody.velocity += TargetVelocity * Time.fixedDeltaTime;
        var magnitude = Rigidbody.velocity.magnitude;
        if (magnitude > MaxVelocity)
        {
          // Vector3.Lerp clamps t to 1, so with a fixed step of 0.02 the factor 2 snaps speed
          // straight to MaxVelocity; the MinVelocity branch works the same way.
          Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, Rigidbody.velocity.normalized * MaxVelocity, 100 * Time.fixedDeltaTime);
        }
        else if (magnitude < MinVelocity)
        {
          Rigidbody.velocity = Vector3.Lerp(Rigidbody.velocity, Rigidbody.velocity.normalized * MinVelocity, 100 * Time.fixedDeltaTime);
        }
      }
      if (Enemy.InPursuit)
      {
        // Converts the direction to the player from radians to degrees and subtracts 90 so the
        // local up axis faces the player.
        var angle = Mathf.Atan2(RuntimeGlobals.NimbatusPlayer.transform.position.y - transform.position.y, RuntimeGlobals.NimbatusPlayer.transform.position.x - transform.position.x) * 57.29578f - 90f;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Rigidbody.velocity.magnitude * 5f * Time.smoothDeltaTime);
      }
      if (Enemy.IsEffectActiveInParts(ECombatEffect.Freeze))
      {
        Rigidbody.velocity *= 0.1f;
      }
      if (Enemy.IsEffectActiveInParts(ECombatEffect.Pitch))
      {
        // Pitch pushes toward the origin under planetary gravity and downward otherwise, then
        // halves the velocity and turns toward the direction of travel.
        if (_hasPlanetaryGravity)
        {
          Rigidbody.velocity -= transform.position.normalized * 1000f * Time.fixedDeltaTime;
        }
        else
        {
          Rigidbody.velocity -= Vector3.up * 1000f * Time.fixedDeltaTime;
        }
        Rigidbody.velocity *= 0.5f;
        var angle = Mathf.Atan2(Rigidbody.velocity.y, Rigidbody.velocity.x) * 57.29578f - 90f;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Rigidbody.velocity.magnitude * 5f * Time.smoothDeltaTime);
      }
    }

    private Vector3 Steer()
    {
      var randomize = new Vector3((Random.value * 10) - 5, (Random.value * 10) - 5, 0);
      randomize.Normalize();
      randomize *= Randomness;

      var centerVelocity = new Vector3();
      // Without a chunk, CenterPosition keeps its value from the previous call and the flock
      // velocity term is zero.
      if (Enemy.CurrentChunk != null)
      {
        CenterPosition = Enemy.CurrentChunk.FlockCenter - transform.position;
        centerVelocity = Enemy.CurrentChunk.FlockVelocity - Rigidbody.velocity;
      }

      TargetPosition = Enemy.HomePosition - transform.position;
      // Measured in the XY plane; with no player the distance is MaxValue, so pursuit never
      // starts.
      var distance = RuntimeGlobals.NimbatusPlayer != null
        ? Vector2.Distance(transform.position, RuntimeGlobals.NimbatusPlayer.transform.position)
        : float.MaxValue;
      if (RuntimeGlobals.NimbatusPlayer != null && distance < FollowDistance)
      {
        TargetPosition = RuntimeGlobals.NimbatusPlayer.transform.position - transform.position;
        Enemy.InPursuit = true;
        var ray = new Ray(transform.position, transform.up);
        RaycastHit hit;
        var isBlocked = Physics.Raycast(ray, out hit, 3f, RuntimeGlobals.EnemyCollisionLayerMask);
        // When too close and the 3-unit ray ahead is clear, the target is flipped away: a player 4
        // units to the right gives (-8, 0) plus a random offset of up to 4 units.
        if (!isBlocked && KeepDistance && distance < MinDistance)
        {
          var circle = (Vector3)Random.insideUnitCircle * TargetPosition.magnitude;
          TargetPosition = -2* TargetPosition + circle;
        }
      }
      else
      {
        // Out of the player's reach the enemy heads home.
        Enemy.InPursuit = false;
      }
      if (BossManager.ActiveBoss != null && _hasPlanetaryGravity)
      {
        // While a boss is active with planetary gravity, an enemy within 100 units of the origin
        // and more than 15 from the player returns to the flock center.
        if (transform.position.magnitude < 100 && distance > 15)
        {
          TargetPosition = CenterPosition;
          Enemy.InPursuit = false;
        }
      }

      // Weights: 10 toward the flock center, 30 toward the target, 20 random, plus the raw
      // difference from the flock velocity.
      return (CenterPosition.normalized) * 10 + centerVelocity + (TargetPosition.normalized * 30) + randomize.normalized * 20;
    }
  }
}
