/*
 * Show is a one-frame placeholder: it yields once and ends, so awaiting it costs a frame.
 */
using System.Collections;
using Assets.Nimbatus.Scripts.Persistence;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Combat.BossFight
{
    public class BossFightIntro : MonoBehaviour
    {
        public IEnumerator Show()
        {
            yield return true;
        } 
    }
}
