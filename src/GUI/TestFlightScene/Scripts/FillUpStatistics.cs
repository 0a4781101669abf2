/*
 * At start, creates one statistics row for each statistic enum value except TimeSurvived, parents
 * it to the grid, and tells its ShowStatistics which value to display.
 */
using System;
using Assets.Nimbatus.Scripts.Statistics;
using UnityEngine;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
  public class FillUpStatistics : MonoBehaviour
  {
    public UIGrid TargetGrid;
    public GameObject ControlPrefab;
  
    public void Start()
    {
      foreach (EStatisticValue value in Enum.GetValues(typeof(EStatisticValue)))
      {
        if (value != EStatisticValue.TimeSurvived)
        {
          var entry = Instantiate(ControlPrefab);
          entry.transform.parent = TargetGrid.transform;
          entry.transform.position = TargetGrid.transform.position;
          entry.transform.localScale = new Vector3(1, 1, 1);
          entry.GetComponent<ShowStatistics>().StatisticValue = value;
        }
      }
      // Repositioning runs once, after every row is added, so the grid lays them out together.
      TargetGrid.Reposition();
    }
  }
}
