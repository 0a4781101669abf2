/*
 * Copies the running mode set in the Inspector into RuntimeGlobals on wake, then reapplies the
 * sound settings.
 */
using UnityEngine;
using Assets.Nimbatus.Scripts.Persistence;

namespace Assets.Nimbatus.Scripts.Common.LevelTransition
{
    public class SetRunningMode : MonoBehaviour
    {
        public ERunningMode RunningMode;

        public void Awake()
        {
            RuntimeGlobals.RunningMode = RunningMode;
            GameSettings.ApplySoundSettings();
        }
    }
}
