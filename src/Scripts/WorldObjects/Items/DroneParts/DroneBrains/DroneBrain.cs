/*
 * Base for drone brains, each holding one skill behind a cooldown that a fill sprite shows.
 * UseSkill checks the cooldown and game state, stamps the shared LastSkillTime, then calls the
 * subclass's ActivateSkill. Update recomputes the remaining time each frame to colour and fill the
 * sprite. CleanUp is left to subclasses to undo lasting effects of their skill.
 */
using Assets.Nimbatus.Scripts.Common;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;
using System.Linq;
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.WorldObjects.Items;

namespace Assets.Nimbatus.Scripts.WorldObjects.Items.DroneParts.DroneBrains
{
	public abstract class DroneBrain : NimbatusItem
	{
		public string SkillName;
		public string SkillSound;
		public float CoolDown;
		public UISprite CoolDownSprite;
		public Color LoadingColor;
		public Color ReadyColor;

		/// <summary>
		/// Static, so one use by any brain restarts the cooldown of every brain, each measured with
		/// its own CoolDown; the start value lies far in the past, so skills are ready at launch.
		/// </summary>
		public static float LastSkillTime = -1000;

		public float RemainingCooldown
		{
			get;
			private set;
		}

		internal bool CanControlDrone;

		public override void Awake()
		{
			base.Awake();
			CanControlDrone = RunningModeSpecifics.Can(ERunningModeSpecific.ControlDrone);
		}

		public override void Update()
		{
			base.Update();

			// Equals LastSkillTime + CoolDown - now, floored at 0: with CoolDown 10, a use at
			// t=100 and now t=104, 6 seconds remain.
			RemainingCooldown = Mathf.Max(0, LastSkillTime - (Time.time - CoolDown));

			if (CoolDownSprite != null)
			{
				if (RemainingCooldown <= 0)
				{
					CoolDownSprite.color = ReadyColor;
				}
				else
				{
					CoolDownSprite.color = LoadingColor;
				}

				if (CanControlDrone)
				{
					// Fraction of the cooldown elapsed: for that example (10 - 6) / 10 = 0.4, and
					// 1 once ready.
					CoolDownSprite.fillAmount = (1.0f / CoolDown) * (CoolDown - RemainingCooldown);
				}
				else
				{
					CoolDownSprite.fillAmount = 0;
				}
			}
		}

		public void UseSkill()
		{
			RemainingCooldown = Mathf.Max(0, LastSkillTime - (Time.time - CoolDown));

			// Recomputed here rather than taken from Update, and the use is ignored while time is
			// stopped or the game is paused.
			if (RemainingCooldown <= 0 && RuntimeGlobals.TimeScale > 0 && !RuntimeGlobals.IsGamePaused)
			{
				if (!string.IsNullOrEmpty(SkillSound))
				{
					AudioController.Play(this.SkillSound);
				}

				// Stamped before activation, so the shared cooldown counts from the moment of use;
				// the remaining cooldown holds from now on, not from this brain's next Update.
				LastSkillTime = Time.time;
				RemainingCooldown = CoolDown;
				ActivateSkill();
			}
		}

		public override string GetDetailedTooltip()
		{
			var result = base.GetDetailedTooltip() + LabelHelper.NewLine;

			result += LabelHelper.White + "Skill: " + LabelHelper.Orange + this.SkillName + LabelHelper.NewLine;
			result += LabelHelper.White + "Cooldown: " + LabelHelper.Orange + this.CoolDown + "s";

			return result;
		}

		protected abstract void ActivateSkill();

		public abstract void CleanUp();
	}
}
