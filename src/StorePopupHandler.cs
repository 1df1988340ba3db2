/*
 * On entry the store popup shows or hides the ad-free offer by the wallet's ad-free count and lays
 * out the hint items to match. It also sizes the hint counter and has each StoreItem set up its
 * form. Hint purchases go through StoreItem and refresh the counter when done. The ad-free
 * purchase and restore flows lock the scene, update saved data or the wallet, stop ads, hide the
 * banner and have the current scene handler refresh its UI. A restore also unlocks each non-basic
 * package whose item is now owned.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class StorePopupHandler : MonoBehaviour, IPopupWnd {
	
	[SerializeField]
	private Camera		cam;
	[SerializeField]
	private GameObject	curtain;
	
	public Transform	hint5;
	public Transform	hint20;
	public Transform	hint60;
	public GameObject	adfree;
	public GameObject	restore;
	
	public tk2dTextMesh			hintText;
	public tk2dTextMesh[]		priceTexts;
	public tk2dTextMesh[]		priceShadowTexts;
	public StoreItem[]			storeItems;
	
	void Awake()
	{
		Debugger.Assert( cam != null, "StorePopupHandler.cam" );
		Debugger.Assert( curtain != null, "StorePopupHandler.curtain" );
		
		Debugger.Assert( hint5 != null, "StorePopupHandler.hint5" );
		Debugger.Assert( hint20 != null, "StorePopupHandler.hint20" );
		Debugger.Assert( hint60 != null, "StorePopupHandler.hint60" );
		
		Debugger.Assert( adfree != null, "StorePopupHandler.adfree" );
		Debugger.Assert( restore != null, "StorePopupHandler.restore" );

		Debugger.Assert( hintText != null, "StorePopupHandler.hintText" );
		// priceTexts and priceShadowTexts must each hold at least four entries; a shorter array
		// throws here.
		Debugger.Assert( priceTexts[0] != null, "StorePopupHandler.priceTexts[0]" );
		Debugger.Assert( priceTexts[1] != null, "StorePopupHandler.priceTexts[1]" );
		Debugger.Assert( priceTexts[2] != null, "StorePopupHandler.priceTexts[2]" );
		Debugger.Assert( priceTexts[3] != null, "StorePopupHandler.priceTexts[3]" );
		Debugger.Assert( priceShadowTexts[0] != null, "StorePopupHandler.priceShadowTexts[0]" );
		Debugger.Assert( priceShadowTexts[1] != null, "StorePopupHandler.priceShadowTexts[1]" );
		Debugger.Assert( priceShadowTexts[2] != null, "StorePopupHandler.priceShadowTexts[2]" );
		Debugger.Assert( priceShadowTexts[3] != null, "StorePopupHandler.priceShadowTexts[3]" );
	}
	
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
		if (Wallet.GetItemCount("adfree") > 0)
		{
			adfree.SetActive(false);
		}
		else
		{
			adfree.SetActive(true);
		}
		ReArrangeItem();
		
		SetHintText();
		
		BMSoundHelper.Play("popup_in");
		
		SetForm();
	}
	
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}
	
	#endregion
	
	#region Private Methods
	
	void SetForm()
	{	

		int	cnt = storeItems.Length;
		StoreItem comp = null;
		for (int i = 0; i < cnt; ++i)
		{
			comp = storeItems[i];
			comp.SetForm();
		}
	}
	
	void OnClickBuyHint(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		// The hint counter is refreshed from the callback that StoreItem invokes, not right after
		// the click.
		item.GetComponent<StoreItem>().OnClickBuyHint(()=>{
			SetHintText();
		});
	}
	
	void OnClickBuyAdFree(tk2dUIItem button)
	{		
		BMSoundHelper.Play("button_click");
		
		if(Wallet.GetItemCount("adfree") > 0){
			return;
		}
		
		ShopItem shopItem = Context.UncleBill.GetShopItemByID("adfree");
		Debugger.Assert(shopItem != null, "shopitem not found : " + button.transform.name );
		
		Scene.Lock("Loading");
		
		StoreService.ProcessBuyItem( shopItem, ( success ) => { 

			if (success){
				// The offer must be hidden before ReArrangeItem runs, because ReArrangeItem picks
				// its layout from adfree.activeSelf.
				adfree.SetActive(false);
				ReArrangeItem();
				
				DataContainer<Data.Root>.Data.gameData.record.isPurchaseAdsfree = true;
				DataContainer<Data.Root>.Data.gameData.SaveContext();				
				
				// upload achievement
				AchievementHandler.ReportPurchaseAdsfreeAchievement();
				
				Context.AdManager.Stop();
				if(BannerAnchor.BannerActive == true)
				{
					BannerAnchor.BannerActive = false;
				}
					
				if( Scene.CurrentScene().name == "MainScene" )
				{
					Scene.SendMessage<MainSceneHandler>( "RefreshUI", null );
				}
				else if( Scene.CurrentScene().name == "PlayScene" )
				{
					Scene.SendMessage<PlaySceneHandler>( "ReArrangeUI", null );
				}
			}
			
			// Unlock runs on success and on failure alike, balancing the Lock above.
			Scene.Unlock();
		});
	}
	
	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("StorePopup");
	}
	
	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("StorePopup");
	}
	
	void ReArrangeItem()
	{	
		// With the ad-free offer shown, the three hint items sit higher and closer together at
		// 0.05, -2.12 and -4.29; without it they spread to -0.5, -3 and -5.5.
		if (adfree.activeSelf)
		{
			hint5.localPosition = new Vector3(0, 0.05f, 0);
			hint20.localPosition = new Vector3(0, -2.12f, 0);
			hint60.localPosition = new Vector3(0, -4.29f, 0);
		}
		else
		{
			hint5.localPosition = new Vector3(0, -0.5f, 0);
			hint20.localPosition = new Vector3(0, -3f, 0);
			hint60.localPosition = new Vector3(0, -5.5f, 0);
		}
	}
	
	void SetHintText()
	{
		int	length = CommonFunc.GetHintDigit();
		// Text scale shrinks by 0.1 for each digit beyond two, from the length
		// CommonFunc.GetHintDigit returns, with a floor of 0.3: 3 digits give 0.6, and 6 or more
		// give 0.3.
		if( length <= 2 ) {
			hintText.scale = new Vector3( 0.7f, 0.7f, 0.7f );
		} else {
			float	scale = 0.7f - (length-2)*0.1f;
			if( scale < 0.3f ) scale = 0.3f;
			hintText.scale = Vector3.one * scale;
		}
		hintText.text = string.Format("x{0}", Wallet.GetItemCount("Hint"));
		hintText.Commit();
	}
	
	void SetItemPrice()
	{
		priceTexts[0].text = Context.UncleBill.GetShopItemByID("tier1").GetServerPrice();
		priceTexts[1].text = Context.UncleBill.GetShopItemByID("tier2").GetServerPrice();
		priceTexts[2].text = Context.UncleBill.GetShopItemByID("tier3").GetServerPrice();
		priceTexts[3].text = Context.UncleBill.GetShopItemByID("adfree").GetServerPrice();
		
		SetPriceShadowText();
	}
	
	void SetPriceShadowText()
	{
		// Copies each price into the shadow label at the same index, so priceShadowTexts must be
		// at least as long as priceTexts.
		for(int i = 0; i < priceTexts.Length; ++i)
		{
			priceShadowTexts[i].text = priceTexts[i].text;
		}
	}
	
	void OnClickRestore()
	{
		BMSoundHelper.Play("button_click");
		Scene.Lock("Loading");
		// RestoreItem invokes this callback even when the store returns no items; it unlocks the
		// scene first, then applies the ad-free and IsRich results.
		RestoreItem(()=>{
			Scene.Unlock ();
			Debug.Log(Wallet.GetItemCount("adfree"));
			if (Wallet.GetItemCount("adfree") > 0){
				adfree.SetActive(false);
				ReArrangeItem();
			}
			
			if(PriveLio.Store.UncleBill.IsRich == true)
			{
				Context.AdManager.Stop();
				if(BannerAnchor.BannerActive == true)
				{
					BannerAnchor.BannerActive = false;
				}
				
				if(Scene.CurrentScene().name == "PlayScene")
				{
					Scene.SendMessage<PlaySceneHandler>( "ReArrangeUI", null );
				}
				else if(Scene.CurrentScene().name == "MainScene")
				{
					Scene.SendMessage<MainSceneHandler>( "RefreshUI", null );
				}
				
				UnlockPackage();
			}
		});
	}
	
	void RestoreItem(System.Action callback)
	{
		Debug.Log("First Phase of RestoreItem");
		
		// Each returned price ID is mapped to a shop item. Only non-consumables are restored, and
		// only when the wallet holds none of the first reward's item, so an owned item is not
		// granted again.
		PriveLio.Store.UncleBill.RestoreAllPurchases( ( items ) => {
			
			if( items != null ) {
				foreach( string priceID in items )
				{	
					ShopItem purchrasedItem = Context.UncleBill.GetShopItemByPriceID( priceID );

					if( purchrasedItem != null && purchrasedItem.consumable == false ) {
						ShopItem.Package itemPackage = purchrasedItem.rewards[0];
						
						InventoryItem	iitem = Wallet.Get (itemPackage.itemId);
						if( iitem == null || iitem.count == 0 )
						{
							Debug.Log( "UncleBill.UpdateInventory.. Restoring : " + purchrasedItem.name );
							Wallet.Gain( purchrasedItem, "restore" );
						}
					} else {
						Debug.Log( "UncleBill.UpdateInventory Skipping Item : " + priceID );
					}
				}
				
				// The restored flag is stored only when the store returned a list, not when items
				// is null.
				PlayerPrefs.SetInt( "PriveLioPlatform.UncleBill.Restored", 1 );
			}
			
			Platform.SafeCallback( callback );
		});
	}
	
	void UnlockPackage()
	{
		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables;
		
		for(int i = 0; i < packages.Length; ++i){
			
			// Basic-group packages are skipped. For the others, any "size" text is stripped from
			// the name to get the wallet item ID; a name of pack1size checks item pack1.
			if(packages[i].packageGroupName == "basic"){
				continue;
			}
			
			string	itemid = packages[i].name;
			if( itemid.Contains( "size" ) ) {
				itemid = itemid.Replace( "size", string.Empty );
			}

			if(Wallet.GetItemCount(itemid) > 0){
				packages[i].record.locked = false;
				packages[i].SaveContext();
			}
		}
	}
	#endregion
};
