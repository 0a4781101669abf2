/*
 * Drone part joined by its own HingeJoint, which breaks under forces above 15000, and whose
 * tooltip says it turns freely.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using Assets.Nimbatus.Scripts.Common.Helpers;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.Components
{
	public class FreeHinge : DronePart
	{
		public override void Awake()
		{
			// Set before base.Awake runs, so the flag is already true during the base setup.
			IndividualJoint = true;
			base.Awake();
			this.Joint = GetComponent<HingeJoint>();
			this.Joint.breakForce = 15000;
		}

		public override string GetDetailedTooltip()
		{
			var result = base.GetDetailedTooltip() + LabelHelper.NewLine;
			result += LabelHelper.Grey + "Rotates freely around its axis";
			return result;
		}
	}
}
