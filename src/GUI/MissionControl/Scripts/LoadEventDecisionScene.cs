using Assets.Nimbatus.Scripts.Common.LevelTransition;
using Assets.Nimbatus.Scripts.Starmap;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MissionControl.Scripts
{
    /// <summary>
    /// Launches the drone into the scene that the chosen event decision names, such as a wave
    /// fight.
    /// </summary>
    public class LoadEventDecisionScene : MonoBehaviour
    {
        public void OnClick()
        {
            NimbatusSceneManager.LoadScene(StarmapTravelManager.CurrentEventDecision.CustomSceneName);
        }
    }
}
