/*
 * Runs a boss fight as nested coroutines. StartBossFight plays the optional intro, then each phase
 * in list order, waiting for one to finish before starting the next and recording it as the
 * current phase. PreLoad fills caches of phase and skill components found under
 * Resources/BossFights. The save file holds no data.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat.BossFight
{
	public class BossFightManager : SaveableMonobehaviour<BossFightManager>
	{
		internal BossFightPhase CurrentBossFightPhase;
		public List<BossFightPhase> BossFightPhases;
		public BossFightIntro Intro;
		public BossFightIntro OutroSuccess;
		public BossFightIntro OutroFail;

		private List<BossFightPhase> _bossPhaseCache = new List<BossFightPhase>();
		private List<BossFightSkill> _bossSkillCache = new List<BossFightSkill>();

		public void StartBossFight()
		{
			StartCoroutine(RunBossFight());
		}

		private IEnumerator RunBossFight()
		{
			if (this.Intro != null)
			{
				yield return StartCoroutine(Intro.Show());
			}

			foreach (var phase in this.BossFightPhases)
			{
				// Set before the phase runs, so other code sees the active phase for its whole
				// duration.
				this.CurrentBossFightPhase = phase;
				yield return StartCoroutine(phase.Run());
			}
		}

		protected override void PreLoad()
		{
            LoadBossFightCache();
        }

        private void LoadBossFightCache()
        {
            // Each cache loads only while it is empty, so repeated PreLoad calls reuse the first
            // result.
            if (!this._bossPhaseCache.Any())
            {
                this._bossPhaseCache = new List<BossFightPhase>();
                this._bossPhaseCache = Resources.LoadAll<BossFightPhase>("BossFights").ToList();
            }

            if (!this._bossSkillCache.Any())
            {
                this._bossSkillCache = new List<BossFightSkill>();
                this._bossSkillCache = Resources.LoadAll<BossFightSkill>("BossFights").ToList();
            }
        }

        internal override string Filename
        {
            get
            {
                return "BossFight.nimbatusData";
            }
        }
        protected override void LoadFromFile(BinaryReader reader)
        {
        }

        protected override void SaveToFile(BinaryWriter writer)
        {
        }
    }
}
