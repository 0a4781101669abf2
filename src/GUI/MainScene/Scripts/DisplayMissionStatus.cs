using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.World.Missions;
using UnityEngine;

namespace Assets.Nimbatus.GUI.MainScene.Scripts
{
    /// <summary>
    /// The mission of the level: its status and progress while it runs, its result, its reward
    /// and the exits once the game is over.
    /// </summary>
    public class DisplayMissionStatus : MonoBehaviour
    {
        public UILabel StatusLabel;
        public UILabel ProgressLabel;
        public UILabel EndLabel;
        public UILabel RewardLabel;
        public GameObject EndExits;

        public void Update()
        {
            StatusLabel.text = PlanetaryMissionManager.GetMissionDescription();
            ProgressLabel.text = PlanetaryMissionManager.GetMissionProgress();
            EndExits.SetActive(RuntimeGlobals.IsGameOver);
            if (RuntimeGlobals.IsGameOver)
            {
                EndLabel.text = PlanetaryMissionManager.GetEndScreenStatusText();
                RewardLabel.text = PlanetaryMissionManager.GetRewardStatusText();
            }
        }
    }
}
