/*
 * Keeps the mission assets loaded from the StarMap resources folder and the one mission now being
 * played, and turns that mission's state into HUD and end-screen texts. GetRandomMission makes a
 * scaled copy for each planet, and StartMission only stores the chosen one. While no mission is
 * current, the text methods return an empty, failure or no-reward text.
 */
namespace Assets.Nimbatus.Scripts.World.Missions
{
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Nimbatus.Scripts.Common.Helpers;
    using Assets.Nimbatus.GUI.Common.Scripts;
    
    using UnityEngine;

    public class PlanetaryMissionManager : MonoBehaviour
    {
        /// <summary>
        /// Set by StartMission; null means no mission is running.
        /// </summary>
        public static PlanetaryMission CurrentMission;
        public static List<PlanetaryMission> Missions;

        public void Awake()
        {
            InitMissions();
        }

        public static void InitMissions()
        {
            // Loads only once, and later calls keep the first list.
            if (Missions != null)
                return;

            Missions =
                Resources.LoadAll("StarMap", typeof(PlanetaryMission)).OfType<PlanetaryMission>().ToList();
        }

        public static void StartMission(PlanetaryMission mission)
        {
            CurrentMission = mission;
        }

        public static PlanetaryMission GetRandomMission(System.Random randomGenerator, DifficultyLevel level)
        {
            InitMissions();

            // Scale writes onto the mission object itself, so every holder of that object sees the
            // new reward and target.
            // Each planet scales and finishes its own copy of the mission, kept across scenes.
            PlanetaryMission mission = Object.Instantiate(Missions.RandomItem<PlanetaryMission, PlanetaryMission>(randomGenerator));
            // Keeps the copy alive across scene changes.
            DontDestroyOnLoad(mission.gameObject);
            mission.Scale(level);
            return mission;
        }

        public static string GetMissionDescription()
        {
            if (CurrentMission == null)
            {
                return string.Empty;
            }

            return CurrentMission.GetStatusText();
        }

        public static string GetMissionProgress()
        {
            if (CurrentMission == null)
            {
                return string.Empty;
            }

            return CurrentMission.GetProgressText();
        }

        public static string GetEndScreenStatusText()
        {
            // HasBeenReached reads the statistic again, so the result reflects the value at the
            // moment of the call.
            if (CurrentMission != null && CurrentMission.HasBeenReached())
            {
                if (CurrentMission.SpaceShipReached)
                    return LabelHelper.Orange + "Mission Successful!";
                else
                    return LabelHelper.Orange + "Mission Successful!";
            }
            else
            {
                return LabelHelper.Orange + "Mission Failed!";
            }
        }

        public static string GetRewardStatusText()
        {
            if (CurrentMission != null && CurrentMission.HasBeenReached())
            {
                // The bonus line appears once the ship is reached; by then, Finish with a
                // surviving drone has already put the bonus into CurrencyReward.
                return LabelHelper.Grey +
                               " Reward: " + LabelHelper.Orange + CurrentMission.CurrencyReward + " Credits"
                               + (CurrentMission.SpaceShipReached ?
                                      LabelHelper.NewLine + LabelHelper.Grey + "20% Bonus for reaching the Spaceship"
                                      : string.Empty);
            }
            else
            {
                return LabelHelper.Grey + " No Reward";
            }
        }
    }
}
