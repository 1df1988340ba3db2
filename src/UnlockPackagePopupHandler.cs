/*
 * The dialog shows the Data.Package passed as the enter parameter. A package with reward text gets
 * the reward board; otherwise it gets the purchase board with the stars still needed. Unlocking
 * buys the shop item named by the package's iap field. On success it clears and saves the
 * package's locked flag, stops ads, hides the banner and has the package scene refresh. The popup
 * closes once the purchase callback returns, whatever the outcome.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class UnlockPackagePopupHandler : MonoBehaviour, IPopupWnd {
	
	[SerializeField]
	private Camera			cam;
	[SerializeField]
	private GameObject		curtain;
	
	public GameObject		btnClose;
	public GameObject		iapBoard;
	public GameObject		rewardBoard;
	
	public tk2dTextMesh		titleText;
	public tk2dTextMesh		starText;
	public tk2dTextMesh		rewardText;
	
	private Data.Package	package;

	void Update()
	{
	}
	
	#region IScene
	
	public void	DoDataExchange()
	{
	}
	
	#endregion
	
	#region IPopupWnd
	
	public void OnEnterPopup(object param)
	{
		package = (Data.Package)param;
		titleText.text = package.display;
		
		if (package.reward != null && package.reward != string.Empty)
		{
			iapBoard.SetActive(false);
			rewardBoard.SetActive(true);
			rewardText.text = package.reward;
		}
		else
		{
			iapBoard.SetActive(true);
			rewardBoard.SetActive(false);
			
			SetNeedStarCount();
			SetPackagePrice();
		}

		BMSoundHelper.Play("popup_in");
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}
	
	#endregion
	
	#region Private Methods
	
	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("UnlockPackagePopup");
	}
	
	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("UnlockPackagePopup");
	}
	
	void OnClickUnlock()
	{
		BMSoundHelper.Play("button_click");
		
		string	itemid = package.iap;
		
		// Any "size" text in the iap ID is removed before lookup, because the shop item ID omits
		// it.
		if( itemid.Contains( "size" ) ) {
			itemid = itemid.Replace( "size", string.Empty );
		}

		ShopItem shopItem = Context.UncleBill.GetShopItemByID(itemid);
		Debugger.Assert(shopItem != null, "shopitem not found : " + itemid);
		
		
		Scene.Lock("Loading");
		StoreService.ProcessBuyItem( shopItem, ( success ) => { 
			
			if (success){
				package.record.locked = false;
				package.SaveContext();
				
				Context.AdManager.Stop();
				if(BannerAnchor.BannerActive == true)
				{
					BannerAnchor.BannerActive = false;
				}
				
				Scene.SendMessage<PackageSceneHandler>("RefreshUI");
				Scene.SendMessage<PackageSceneHandler>("MakePageList");
			}
			
			// Unlock and close run on failure too, so a failed purchase also dismisses the popup.
			Scene.Unlock();
			
			Scene.ClosePopup("UnlockPackagePopup");
		});
	}
	
	IEnumerator CoDelayButton()
	{
		yield return new WaitForSeconds( 0.7f );
		
		btnClose.SetActive(true);
	}
	
	void SetNeedStarCount()
	{
		int currentStarCount = DataContainer<Data.Root>.Data.GetTotalStarCount();
		int needStarCount = package.needForUnlockStarCount;
		
		// A surplus of stars shows 0 rather than a negative number: 30 needed with 45 owned
		// displays 0, and with 20 owned displays 10.
		if ((needStarCount - currentStarCount) < 0)
		{
			starText.text = "0";
		}
		else
		{
			starText.text = (needStarCount - currentStarCount).ToString();
		}
	}
	
	void SetPackagePrice()
	{
		string itemid = package.iap;
		
		if( itemid.Contains( "size" ) ) {
			itemid = itemid.Replace( "size", string.Empty );
		}
		
		ShopItem shopItem = Context.UncleBill.GetShopItemByID(itemid);
		Debugger.Assert(shopItem != null, "shopitem not found : " + itemid);
	}
	#endregion
};
