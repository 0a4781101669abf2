/*
 * Data for one survival reward tier: required seconds, display name and reward rarity.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items;

namespace Assets.Nimbatus.GUI.TestFlightScene.Scripts
{
  public class RewardLevel : UnityEngine.MonoBehaviour
  {
    public int TimeNeeded;
    public string Name;
    public ERarity RewardRarity;
  }
}
