/*
 * Represents one hint pack in the shop, keyed by its iap id, remembering in PlayerPrefs whether it
 * was bought before. SetForm loads the reward count and shows the first-purchase or regular badge;
 * OnClickBuyHint buys under a loading lock, grants the reward again on a first buy, saves the flag
 * and refreshes the scene's UI.
 */
using UnityEngine;
using System;

using PriveLio;
using Data;
using Data;
using PriveLio.Diagnostics;

public class StoreItem : MonoBehaviour {

	public GameObject firstPurchase;
	public GameObject originCount;

	public string iap;

	int count;
	bool didPurchase;
	string key = string.Empty;

	public void SetForm()
	{
		key = "PURCHASED_" + iap;

		// count is read from the first reward only while it is still zero; later calls keep the
		// cached value.
		if (count == 0) {
			var item = Context.UncleBill.GetShopItemByID (iap);
			var reward = item.rewards [0];
			count = reward.count;
		}

		didPurchase = PlayerPrefs.GetInt (key, 0) == 1;

		if (didPurchase) {
			firstPurchase.SetActive (false);
			originCount.SetActive (true);
		} else {
			firstPurchase.SetActive (true);
			originCount.SetActive (false);
		}
	}

	public void OnClickBuyHint( Action callback )
	{
		var item = Context.UncleBill.GetShopItemByID (iap);
        var itemCount = Wallet.GetItemCount (item.rewards [0].itemId);
        // On a first purchase the expected gain doubles: with a reward count of 10, the assert
        // below expects 20 more items.
        var addItemCount = count;

        if (didPurchase == false) {
            addItemCount = count * 2;
        }

		Scene.Lock ("Loading");

		StoreService.ProcessBuyItem ( item, (success) => 
		{
			if( success )
			{
				DataContainer<Root>.Data.gameData.record.isPurchaseHint = true;
				DataContainer<Root>.Data.gameData.SaveContext();
				AchievementHandler.ReportPurchaseHintAchievement();

				// The extra grant depends on didPurchase still being false, which is why SetForm
				// runs only after the flag is saved.
				if( didPurchase == false ) {
					Wallet.Gain (item.rewards [0].itemId, item.rewards [0].count, "iap");
					Wallet.Save ();
				}

				PlayerPrefs.SetInt( key, 1 );
				PlayerPrefs.Save();
                SetForm();

				DWATTHelper.logEvent("Buy_Hint", new object[]{iap, string.Empty});
                var newItemCount = Wallet.GetItemCount (item.rewards [0].itemId);
                Debugger.Assert(newItemCount == itemCount + addItemCount, string.Format("{0} purchase error", iap));

                Context.AdManager.Stop();
                if (BannerAnchor.BannerActive) {
                    BannerAnchor.BannerActive = false;
                }
                if (Scene.CurrentScene().name == "MainScene") {
                    Scene.SendMessage<MainSceneHandler>("RefreshUI");
                }
                if (Scene.CurrentScene().name == "PlayScene") {
					Scene.SendMessage<PlaySceneHandler>("ReArrangeUI");
					Scene.SendMessage<PlaySceneHandler>("SetHintText");
				}
			}
			// The callback and Unlock run whether or not the purchase succeeded.
			if( callback != null ) callback();
			Scene.Unlock(); 
        });
	}
}
