/*
 * Base for one boss-fight stage. Run keeps activating its skill and waits for each activation to
 * finish, until ShouldPhaseEnd returns true; without a skill it waits one frame per check.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat.BossFight
{
    [System.Serializable]
    public abstract class BossFightPhase : MonoBehaviour
    {
        public BossFightSkill Skill;

        public abstract bool ShouldPhaseEnd();

        public IEnumerator Run()
        {
            while (!ShouldPhaseEnd())
            {
                if (this.Skill != null)
                {
                    yield return StartCoroutine(Skill.Activate());
                }
                else
                {
                    yield return null;
                }
            }
            yield return true;
        }
    }
}
