/*
 * Each frame, shows the selected item's tooltip in a label, or clears the label when nothing is
 * selected.
 */
using Assets.Nimbatus.Scripts.WorldObjects.Items.Selection;
using UnityEngine;

namespace Assets.Nimbatus.GUI.DroneWorkshop.Scripts
{
	public class DisplayItemStats : MonoBehaviour
	{
		public UILabel Label;

		public void Update()
		{
			if (ItemSelector.SelectedItem != null)
			{
				Label.text =  ItemSelector.SelectedItem.GetTooltip();
			}
			else
			{
				Label.text = string.Empty;
			}
		}
	}
}
