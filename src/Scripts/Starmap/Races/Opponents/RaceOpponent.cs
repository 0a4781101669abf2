/*
 * Drives an AI racer along the generated track. Awake registers the racer with the current race
 * location and picks a random pace factor. While the race runs, each physics step does two things.
 * FixedUpdate raises Speed toward what is needed to match a share of the player's speed.
 * RaceToNextWayPoint then turns the body toward a point near the next waypoint from
 * RaceTrackManager and pushes it forward. If the race is not running, or the game is paused,
 * loading, frozen or movement-blocked, the body is made kinematic so it stays in place.
 */
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Races.RacetrackGeneration;
using Assets.Nimbatus.Scripts.WorldObjects;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap.Races.Opponents
{
	public class RaceOpponent : NimbatusWorldObject
	{
		public tk2dSprite ColoredMaterial;
		/// <summary>
		/// Set by RaceTrackManager right after instantiation and applied to particles and trail in
		/// Start.
		/// </summary>
		internal Color Color;
		internal float Speed;
		internal Vector2 CurrentTargetPosition;
		internal TrackPart CurrentWayPoint;

        private System.Collections.Generic.IEnumerator<TrackPart> _trackEnumerator;
        private RaceTrackManager _raceTrack;
        private StarmapRaceLocation _race;
        /// <summary>
        /// Fraction of the player's speed this racer aims for, fixed once in Awake between 0.7 and
        /// 0.95.
        /// </summary>
        private float _velocityModifier;
        private ParticleSystem[] _particleSystems;

        public override void Awake()
        {
            base.Awake();
            _race = StarmapManager.CurrentLocation as StarmapRaceLocation;
            if (_race != null)
            {
                _race.RegisterRacer(transform);
            }
            _raceTrack = FindObjectOfType<RaceTrackManager>();
            _velocityModifier = Random.Range(0.7f, 0.95f);
            _particleSystems = GetComponentsInChildren<ParticleSystem>();
        }

        /// <summary>
        /// Start runs after Instantiate has returned, so it sees the Color that
        /// RaceTrackManager.PlaceOpponents assigns right after spawning; Awake runs too early to
        /// see it.
        /// </summary>
        public void Start()
        {
            foreach (var particleSystem in _particleSystems)
            {
                particleSystem.startColor = Color;
            }
            var trail = GetComponentInChildren<TrailRenderer>();
            trail.material.color = Color;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (!RuntimeGlobals.IsGamePaused && !RuntimeGlobals.IsGameLoading && !RuntimeGlobals.FreezeGame && !RuntimeGlobals.IsMovementBlocked)
            {
                if (_race.IsRunning)
                {
                    // Speed only ever rises here. Example: player at 50, modifier 0.8, drag 1 and
                    // fixed step 0.02 give a target of 40 and a required acceleration of about
                    // 40.8, so Speed keeps its spawn value of 150.
                    Speed = Mathf.Max(Speed, GetRequiredAcceleration(RuntimeGlobals.NimbatusPlayer.Rigidbody.velocity.magnitude * _velocityModifier, Rigidbody.drag));
                    if (_trackEnumerator == null)
                    {
                        _trackEnumerator = _raceTrack.CurrentParts.GetEnumerator();
                    }

                    // Vector2.zero marks an unset target; the first list entry is the start tile.
                    if (CurrentTargetPosition == Vector2.zero)
                    {
                        CurrentTargetPosition = _raceTrack.CurrentParts.First.Value.transform.position;
                    }

                    Rigidbody.isKinematic = false;
                    RaceToNextWayPoint();

                }
                else
                {
                    Rigidbody.isKinematic = true;
                }
            }
            else
            {
                Rigidbody.isKinematic = true;
            }

            if (Rigidbody != null)
            {
                // Caps the speed at 100 units per second, whatever pushed the body.
                if (Rigidbody.velocity.magnitude > 100)
                {
                    Rigidbody.velocity = Rigidbody.velocity.normalized * 100;
                }
            }
        }

        /// <summary>
        /// Velocity change per step that balances drag, assuming drag scales velocity by (1 -
        /// drag·dt) each step: solving v = (v + Δ)(1 - d) gives Δ = v·d / (1 - d).
        /// </summary>
        float GetRequiredVelocityChange(float aFinalSpeed, float aDrag)
        {
            float drag = Mathf.Clamp01(aDrag* Time.fixedDeltaTime);
            return aFinalSpeed * drag / (1 - drag);
        }

        /// <summary>
        /// Turns the per-step change into a rate; RaceToNextWayPoint multiplies it back by the
        /// fixed step in AddForce.
        /// </summary>
        float GetRequiredAcceleration(float aFinalSpeed, float aDrag)
        {
            return GetRequiredVelocityChange(aFinalSpeed, aDrag) / Time.fixedDeltaTime;
        }

		public float GetDistanceToNextWayPoint()
		{
			if (CurrentWayPoint != null)
			{
			    return Vector2.Distance(transform.position, CurrentWayPoint.WayPoint.transform.position);
			}
			// 1000 is returned as the distance when no waypoint has been chosen yet.
			return 1000;
		}

		public TrackPart GetCurrentWayPoint()
		{
			return CurrentWayPoint;
		}

		private void RaceToNextWayPoint()
		{
			var trackPart = _raceTrack.GetNextWayPoint(transform.position);
			var wayPoint = trackPart.WayPoint;

			// A new aim point is drawn only when the waypoint changes. The racer therefore keeps
			// one steady target inside the waypoint's sphere, scaled by its x scale, instead of
			// jittering every step.
			if (trackPart != CurrentWayPoint)
			{
				CurrentWayPoint = trackPart;
				CurrentTargetPosition = CurrentWayPoint.WayPoint.transform.position;
				CurrentTargetPosition += Random.insideUnitCircle*(wayPoint.radius * wayPoint.transform.lossyScale.x);
			}

			if (CurrentWayPoint != null)
			{
				float speedModifier = 0.1f;
				// Anything on the enemy layer within 5 units ahead makes the turn a hundred times
				// faster. With a 0.02 step the lerp factor becomes 10, which snaps to the target,
				// instead of the usual 0.1.
				if (Physics.Raycast(transform.position, transform.up, 5, RuntimeGlobals.EnemyCollisionLayerMask))
				{
					speedModifier = 10;
				}

				// Atan2 gives the heading from the x axis; subtracting 90 degrees lines it up with
				// transform.up, the racer's nose.
				float angle = Mathf.Atan2(CurrentTargetPosition.y - transform.position.y, CurrentTargetPosition.x - transform.position.x)* 180 / Mathf.PI - 90;
				Rigidbody.rotation = Quaternion.Lerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), 50* Time.fixedDeltaTime* speedModifier);
			    // VelocityChange ignores mass, so each step adds Speed·dt to the velocity along
			    // the nose.
			    Rigidbody.AddForce(transform.up * Time.fixedDeltaTime*Speed, ForceMode.VelocityChange);
			}
		}
	}
}
