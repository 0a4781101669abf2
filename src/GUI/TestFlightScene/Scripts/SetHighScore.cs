/*
 * Every frame, passes the current TimeSurvived value to SetValueIfHigher as the combat simulation
 * highscore, under the Highscores group with a time unit.
 */
using Assets.Nimbatus.Scripts.Statistics;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
    public class SetHighScore : MonoBehaviour
    {
        public void Update() 
        {
            var value = StatisticManager.GetStatistic(EStatisticValue.TimeSurvived).GetValue();
            StatisticManager.SetValueIfHigher(EStatisticValue.CombatSimulationHighscore, value, EStatisticValueGroup.Highscores, true, EStatisticUnitType.Time);
        }  
    }
}
