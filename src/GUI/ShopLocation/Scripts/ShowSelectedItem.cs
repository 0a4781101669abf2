/*
 * Each frame, presents the shop's current selection: unlocked items play the tween in reverse, and
 * locked ones fill in the title and a buy prompt and play it forward.
 */
using Assets.Nimbatus.GUI.Common.Scripts;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.Starmap.Shops;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
  public class ShowSelectedItem : MonoBehaviour
  {
    private TweenPosition _tween;
    public UILabel BuyLabel;
    public UILabel TitleLabel;

    public void Awake()
    {
      _tween = GetComponent<TweenPosition>();
    }

    public void Update()
    {
      // With no selection nothing is touched, so the panel keeps whatever state it last had.
      if (StarmapShop.SelectedItem != null)
      {
        ShowItem(StarmapShop.SelectedItem);
      }
    }

    public void ShowItem(NimbatusItem item)
    {
      if (item.Unlocked)
      {
        _tween.Play(false);
      }
      else
      {
        // Only the buy prompt depends on affordability; the title is set for every locked item.
        if (SaveGameManager.HasEnoughCurrency(item.Price))
        {
          BuyLabel.text = "Buy for " + LabelHelper.Orange + "[" + item.Price + " Credits ]";
        }
        else
        {
          BuyLabel.text = "Not enough credits to buy";
        }
        TitleLabel.text = item.Name;
        _tween.Play(true);
      }
    }
  }
}
