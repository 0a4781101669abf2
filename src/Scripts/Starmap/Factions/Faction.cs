/*
 * Data for one faction, matched to reputation entries by FactionType; FactionManager loads these
 * from resources.
 */
namespace Assets.Nimbatus.Scripts.Starmap.Factions
{
	using WorldObjects.Items;
	using UnityEngine;

	public class Faction : MonoBehaviour
	{
		public EFactionType FactionType;

		public string Name;

		[Multiline(10)]
		public string Description;

		public NimbatusItem RewardItem;

		public UISprite Icon;
	}
}
