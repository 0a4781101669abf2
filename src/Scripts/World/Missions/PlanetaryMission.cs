/*
 * Holds one planet mission: a target on a statistic and a credit reward, both scaled by
 * difficulty, plus the texts shown for it. HasBeenReached reads the statistic each time and caches
 * the value, which GetProgressText uses right after. GetStatusText also points the spaceship
 * navigator arrow. Finish pays the reward once per location.
 */
namespace Assets.Nimbatus.Scripts.World.Missions
{

    using Scripts.Persistence;
    using GUI.Common.Scripts;
    using GUI.MainScene.Scripts;
    using Scripts.Characters.Player;
    using Scripts.Statistics;
    using Scripts.Starmap;

    using UnityEngine;

    public class PlanetaryMission : MonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        public string UniqueId;
        /// <summary>
        /// The last value read by HasBeenReached, and current only right after that call.
        /// </summary>
        private double _currentValue;

        public string MissionTitle;

        public EStatisticValue StatisticValue;

        public double BaseTargetValue;
        internal double TargetValue;
        public int BaseCurrencyReward = 150;

        public string StatusText;

        internal int CurrencyReward;

        internal bool SpaceShipReached = false;

        /// <summary>
        /// The planet this mission belongs to.
        /// </summary>
        internal StarmapLocation Location;

        public void Scale(DifficultyLevel level)
        {
            // Sets a factor of (level + 2) / 2, so enum values 0, 1 and 2 give 1, 1.5 and 2.
            float relativeLevel = (((int)level) + 2) * 0.5f;
            // For example, 150 at a factor of 1.5 gives 225; the cast drops any fraction.
            this.CurrencyReward = (int)(this.BaseCurrencyReward * relativeLevel);
            this.SpaceShipReached = false;
            // Targets of 1 or less are not scaled: a base of 1 stays 1, while a base of 10 becomes
            // 15 at a factor of 1.5.
            if (this.BaseTargetValue > 1)
            {
                this.TargetValue = this.BaseTargetValue * relativeLevel;
            }
            else
            {
                this.TargetValue = this.BaseTargetValue;
            }
        }

        public bool HasBeenReached()
        {
            this._currentValue = StatisticManager.GetStatistic(StatisticValue).GetValue();
            return this._currentValue >= this.TargetValue;
        }

        public string GetProgressText()
        {
            if (HasBeenReached())
            {
                if (!SpaceShipReached)
                    return "-";
                else
                    return "-";
            }

            // Relies on the HasBeenReached call above to have refreshed _currentValue.
            return string.Format("{0} / {1}", System.Math.Min (_currentValue, this.TargetValue), this.TargetValue);
        }

        public string GetStatusText()
        {
            if (HasBeenReached())
            {
                if (!SpaceShipReached)
                {
                    // Once the goal is met, points the arrow at the landing zone until the ship is
                    // reached.
                    SpaceShipNavigator.ShowIndicator = true;
                    SpaceShipNavigator.TargetTransform = RuntimeGlobals.SpaceShip.LandingZone.transform;
                    return "Return to Spaceship";
                }
                else
                {
                    SpaceShipNavigator.ShowIndicator = false;
                    return "Mission Complete";
                }
            }

            // Measures the player's distance from the origin; beyond the sphere radius plus 50,
            // the arrow points back to the world.
            float distance = Vector2.Distance(RuntimeGlobals.NimbatusPlayer.transform.position,
                                              Vector2.zero);

            if (distance > RuntimeGlobals.WorldController.DataGenerator.SphereRadius + 50)
            {
                SpaceShipNavigator.ShowIndicator = true;
                SpaceShipNavigator.TargetTransform = RuntimeGlobals.WorldController.transform;
            }
            else
            {
                SpaceShipNavigator.ShowIndicator = false;
            }

            return this.StatusText;
        }

        public string GetDescription()
        {
            // Uses the current starmap location when no Location was set.
            if ((Location ?? StarmapManager.CurrentLocation).HasBeenCompleted)
                return "Mission Complete";

            // In demo mode the reward line is left out.
            return LabelHelper.Grey + "Mission: " + LabelHelper.White + this.MissionTitle
                   + (RuntimeGlobals.DemoMode == true ? "" : System.Environment.NewLine + LabelHelper.Grey + "Reward: " + LabelHelper.Orange + this.CurrencyReward + " Credits");
        }


        public void Finish(bool droneSurvived)
        {
            // Returns early when the goal is not reached or the location is already completed, so
            // the reward is paid at most once.
            if (HasBeenReached() == false || StarmapManager.CurrentLocation.HasBeenCompleted == true)
                return;

            if (droneSurvived)
            {
                // Raises CurrencyReward itself by 20%, for example from 225 to 270, and
                // GetRewardStatusText later shows that raised value.
                CurrencyReward = (int)(CurrencyReward * 1.2f);
            }

            SaveGameManager.AddCurrency(CurrencyReward);
            PlayerManager.Instance.AddExperience(100);

            StarmapManager.CurrentLocation.HasBeenCompleted = true;
        }
    }
}
