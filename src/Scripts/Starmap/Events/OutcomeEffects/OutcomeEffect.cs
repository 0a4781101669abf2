/*
 * Base for outcome effects; IsApplicable defaults to true and subclasses may override it.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Events.OutcomeEffects
{
	using UnityEngine;

	public abstract class OutcomeEffect : MonoBehaviour
	{
		public virtual bool IsApplicable()
		{
			return true;
		}

		public abstract void Apply();
		public abstract string GetDescription();
	}
}
