// Stand-in for the billing service: a small catalogue of shop items, and every purchase and
// restore fails (nothing is paid here). IsRich is false unless a test's own call sets it.
using System;
using UnityEngine;

public class ShopItem
{
	public class Package
	{
		public string itemId;
		public int count;
	}

	public string name;
	public string priceId;
	public bool consumable;
	public Package[] rewards;
	public string price;

	public string GetServerPrice() { return price; }
}

public class UncleBillContext
{
	/// <summary>Hint packs "tier1".."tier3" (5, 20, 60 hints) are consumable; any other id is a one-time item of its own name.</summary>
	public ShopItem GetShopItemByID(string id) {
		int tier = id.StartsWith("tier") ? int.Parse(id.Substring(4)) : 0;
		return new ShopItem {
			name = id, priceId = "price." + id, consumable = tier > 0, price = tier > 0 ? "$" + (tier * 2 - 1) + ".99" : "$1.99",
			rewards = new[] { new ShopItem.Package { itemId = tier > 0 ? "Hint" : id, count = tier > 0 ? new[] { 5, 20, 60 }[tier - 1] : 1 } },
		};
	}

	public ShopItem GetShopItemByPriceID(string priceId) {
		return priceId.StartsWith("price.") ? GetShopItemByID(priceId.Substring(6)) : null;
	}
}

public static class StoreService
{
	/// <summary>Asks the store to sell the item: it answers that the purchase failed.</summary>
	public static void ProcessBuyItem(ShopItem item, Action<bool> callback) {
		Debug.Log("Store: purchase of " + item.name + " failed (no payment here)");
		if (callback != null) callback(false);
	}
}

namespace PriveLio.Store
{
	public static class UncleBill
	{
		/// <summary>Whether the player paid to remove ads.</summary>
		public static bool IsRich { get; set; }

		/// <summary>How often the store page was opened.</summary>
		public static int StoreOpened { get; private set; }

		/// <summary>Restores nothing: the callback gets no items.</summary>
		public static void RestoreAllPurchases(Action<string[]> callback) {
			Debug.Log("Store: restore failed");
			if (callback != null) callback(null);
		}

		public static void OpenStore() {
			StoreOpened++;
			Debug.Log("Store: page opened");
		}
	}
}
