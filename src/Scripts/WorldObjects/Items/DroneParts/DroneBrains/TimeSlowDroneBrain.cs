/*
 * Slow-motion skill: sets RuntimeGlobals.TimeScale to 0.3, waits, then restores 1.0; CleanUp
 * restores it at once.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Assets.Nimbatus.Scripts.WorldObjects.Items;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public class TimeSlowDroneBrain : DroneBrain
	{
		public float TimeSlowDuration;

		protected override void ActivateSkill()
		{
			StartCoroutine(DoSlowMotion());
		}

		private IEnumerator DoSlowMotion()
		{
			RuntimeGlobals.TimeScale = 0.3f;

			// Waits 0.3 of TimeSlowDuration: a duration of 10 gives 3 seconds.
			yield return new WaitForSeconds(TimeSlowDuration * RuntimeGlobals.TimeScale);

			RuntimeGlobals.TimeScale = 1.0f;
		}

		public override void CleanUp()
		{
			RuntimeGlobals.TimeScale = 1.0f;
		}
	}
}
