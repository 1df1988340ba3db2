/*
 * On entry the overlay stops ads and waits two frames. It then places and scales the form against
 * the banner and starts a static 10-second countdown, closing itself once the countdown drops
 * below zero. Buying the ad-free item locks the scene, saves the purchase flag and refreshes the
 * current scene's UI on success.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;

using Data;

public class RemoveAdsOverlayHandler : MonoBehaviour, IUIOverlay {
	
	public Camera				cam;
	[SerializeField]
	GameObject					curtain;
	
	public Transform			form;
	public Transform			yes;
	public tk2dTextMesh			timerText;
	
	public BannerAnchor			banner;
	
	static float	time = 10.0f;
	
	#region IScene
	
	public void	DoDataExchange()
	{
	}
	
	#endregion
	
	#region IUIOverlay
	
	public void OnEnterUIOveray(object param)
	{
		Context.AdManager.Stop();

		StartCoroutine(coUpdatePosition(OrientationObserver.Orientation));
	}
	
	IEnumerator coUpdatePosition( ScreenOrientation _orient )
	{
		yield return null;
		yield return null;
		
		float bannerHeight = AdManager.GetBannerHeightInPixel();
		
		form.localPosition = new Vector3(0, banner.transform.localPosition.y*-0.5f, 0);
		// The form shrinks in proportion when the banner is under 120 pixels tall; a 90-pixel
		// banner gives scale 0.75, and taller banners keep scale 1.
		if (bannerHeight/120f < 1f)
		{
			form.localScale = new Vector3(bannerHeight/120f, bannerHeight/120f, 1);
		}
		else
		{
			form.localScale = new Vector3(1, 1, 1);
		}
		
		SetTimer();
	}
	
	public void OnLeaveUIOveray()
	{
		// Stopping by name works because SetTimer starts CoTimer with the same string name.
		StopCoroutine("CoTimer");
	}
	#endregion
	
	#region Private Methods
	
	void SetTimer()
	{
		StopCoroutine("CoTimer");
		StartCoroutine("CoTimer");
	}
	
	IEnumerator CoTimer()
	{	
		while( time >= 0 )
		{
			yield return null;
			time -= Time.deltaTime;
			// Below 4 seconds the countdown label appears and the yes button moves left; the cast
			// truncates, so 3.7 seconds shows as (3).
			if (time < 4)
			{
				timerText.gameObject.SetActive(true);
				timerText.text = string.Format("({0})", (int)time);
				yes.localPosition = new Vector3(-0.71f, -0.08f, -1);
			}
			else
			{
				timerText.gameObject.SetActive(false);
				yes.localPosition = new Vector3(0, -0.08f, -1);
			}
		}
		
		Director.CloseOverlay();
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
		
		// The scene stays locked until this callback runs, and the callback unlocks it whether or
		// not the purchase succeeded.
		StoreService.ProcessBuyItem( shopItem, ( success ) => { 
			
			if (success){
				DataContainer<Data.Root>.Data.gameData.record.isPurchaseAdsfree = true;
				DataContainer<Data.Root>.Data.gameData.SaveContext();

				// upload achievement
				AchievementHandler.ReportPurchaseAdsfreeAchievement();
				
				Director.CloseOverlay();
				DWATTHelper.logEvent("Buy_Item", "RemoveAds", "Bottom");
				
				if( Scene.CurrentScene().name == "MainScene" )
				{
					Scene.SendMessage<MainSceneHandler>( "RefreshUI", null );
				}
				else if( Scene.CurrentScene().name == "PlayScene" )
				{
					Scene.SendMessage<PlaySceneHandler>( "ReArrangeUI", null );
				}
			}
			
			Scene.Unlock();
		});
	}
	#endregion
};
