/*
 * Clicking marks this entry's item as the shop-wide selection, and each frame the background takes
 * the selected or default color by comparing its item with that shared selection.
 */
using Assets.Nimbatus.Scripts.Starmap.Shops;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;

namespace Assets.Nimbatus.GUI.ShopLocation.Scripts
{
  public class SelectItem : MonoBehaviour
  {
    internal NimbatusItem Item;
    public UITexture BackgroundTexture;
    public Color SelectedColor;
    public Color DefaultColor;

    public void OnClick()
    {
      StarmapShop.SelectedItem = Item;
    }

    public void Update()
    {
      BackgroundTexture.color = StarmapShop.SelectedItem == Item ? SelectedColor : DefaultColor;
    }
  }
}
