/*
 * Offers a few locked drone items for sale at one star map location and unlocks the selected item
 * when it is bought. The items on offer are chosen by the location's seed. After one purchase the
 * shop lists nothing, and that flag is saved and copied with the location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Nimbatus.Scripts.Common.Helpers;
using Assets.Nimbatus.Scripts.Persistence;
using Assets.Nimbatus.Scripts.WorldObjects.Items;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Starmap.Shops
{
	public class StarmapShop : StarmapLocation
	{
		/// <summary>
		/// Static, so the selection is shared by all shops until SetDefaultSettings clears it.
		/// </summary>
		public static NimbatusItem SelectedItem;
		public int NumberOfItems = 3;
		public bool HasBeenBought;

		public override void InitializeFromSeed(int seed)
		{
			base.InitializeFromSeed(seed);
			Name = StringHelper.GenerateRandomName(StarmapManager.PlanetNames, 3, RandomGenerator) + "'s Shop";
		}

		public List<NimbatusItem> GetItems()
		{
			// Seeded by the location, so repeated calls draw the same random values.
			var rnd = new System.Random(Seed);
			if (HasBeenBought)
			{
			    return new List<NimbatusItem>();
			}

			// The sort key is rarity times 10 plus a value from −11 to 9, so rarity 1 scores −1 to
			// 19 and rarity 2 scores 9 to 29. Lower rarities tend to come first, but neighboring
			// rarities overlap.
			return ItemManager.GetLockedDroneItems().OrderBy(x => (int) x.Rarity*10 + rnd.Next(-11, 10)).Take(NumberOfItems).ToList();
		}

		public void BuySelectedItem()
		{
			if (SelectedItem == null)
			{
				return;
			}
			// Only locked, affordable items are bought. Item states and the lowered credits are
			// saved right after charging.
			if (!SelectedItem.Unlocked && SaveGameManager.HasEnoughCurrency(SelectedItem.Price))
			{
				SelectedItem.Unlocked = true;
				SaveGameManager.RemoveCurrency(SelectedItem.Price);
				ItemManager.SaveItemStates();
				SaveGameManager.SaveGame();
				HasBeenBought = true;
			}
		}

		public override void SetDefaultSettings()
		{
			HasBeenBought = false;
			SelectedItem = null;
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save(writer);

			writer.Write(HasBeenBought);
		}

		public override void Load(BinaryReader reader)
		{
			base.Load(reader);

			HasBeenBought = reader.ReadBoolean();
		}

		public override void Initialize(StarmapLocation location)
		{
			base.Initialize(location);

			var loaded = location as StarmapShop;
			if (loaded != null)
			{
				HasBeenBought = loaded.HasBeenBought;
			}
		}
	}
}
