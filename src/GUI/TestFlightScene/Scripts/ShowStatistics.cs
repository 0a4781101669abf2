/*
 * Each frame, writes the description and formatted value of one statistic into whichever labels
 * are set, doing nothing while the statistic is missing.
 */
using System;
using Assets.Nimbatus.Scripts.Statistics;
using UnityEngine;
using System.Globalization;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
  public class ShowStatistics : MonoBehaviour
  {
    public UILabel DescriptionLabel;
    public UILabel ValueLabel;
    public EStatisticValue StatisticValue;
  
    public void Update()
    {
      var statistic = StatisticManager.GetStatistic(StatisticValue);
      if (statistic != null)
      {
        var description = StatisticManager.GetDescription(StatisticValue) + ": ";
        // Rounded to one decimal and formatted with the invariant culture, so 12.34 shows as
        // "12.3" with a point; the unit suffix follows.
        var value = Math.Round(statistic.GetValue(), 1).ToString("0.0", CultureInfo.InvariantCulture);
        value += statistic.GetUnitString();
        if (DescriptionLabel != null)
        {
          DescriptionLabel.text = description;
        }
        if (ValueLabel != null)
        {
          ValueLabel.text = value;
        }
      }
    }
  }
}
