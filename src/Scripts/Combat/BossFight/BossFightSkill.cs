/*
 * An attack that a phase runs as a coroutine and waits on.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat.BossFight
{
    public abstract class BossFightSkill : MonoBehaviour
    {
        public abstract IEnumerator Activate();
    }
}
