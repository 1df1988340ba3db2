using System;
using UnityEngine;

namespace PriveLio
{
	public class InventoryItem {
		public string id;
		public int count;
	}

	/// <summary>The player's items by id (hints, gifts, purchases), kept in PlayerPrefs.</summary>
	public static class Wallet {
		const string Prefix = "Wallet.";

		/// <summary>Called with the item and the change after every Gain and Use.</summary>
		public static Action<InventoryItem, int> itemChangedCallback;

		public static int GetItemCount(string id) { return PlayerPrefs.GetInt(Prefix + id, 0); }

		/// <summary>The item, or null when the player never had it.</summary>
		public static InventoryItem Get(string id) {
			return PlayerPrefs.HasKey(Prefix + id) ? new InventoryItem { id = id, count = GetItemCount(id) } : null;
		}

		public static void Gain(string id, int count, string tag = null) { Change(id, count); }

		/// <summary>Gains every reward of a shop item.</summary>
		public static void Gain(ShopItem item, string tag) {
			foreach (ShopItem.Package reward in item.rewards) Gain(reward.itemId, reward.count, tag);
		}

		/// <summary>Takes off that many items (the count may be given as the negative change).</summary>
		public static void Use(string id, int count) { Change(id, -Math.Abs(count)); }

		public static void Save() { PlayerPrefs.Save(); }

		static void Change(string id, int count) {
			PlayerPrefs.SetInt(Prefix + id, GetItemCount(id) + count);
			if (itemChangedCallback != null) itemChangedCallback(Get(id), count);
		}
	}
}
