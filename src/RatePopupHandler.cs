/*
 * Shows a rating prompt whose text and title sprite depend on the RATE_POPUP_TYPE given on entry.
 * Rating opens the store, marks the saved record as rated, reports the rate achievement only on
 * that first rating, and logs an analytics event before closing.
 */
using PriveLio.Diagnostics;
using UnityEngine;

using Data;
using PriveLio;
using PriveLio.Store;

using System;

public class RatePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dTextMesh contents;
	public tk2dSprite title;

	RATE_POPUP_TYPE rateType;

    void Awake()
    {
		Debugger.Assert( cam != null, "RatePopupHandler.cam" );
		Debugger.Assert( curtain != null, "RatePopupHandler.curtain" );
		Debugger.Assert( contents != null, "RatePopupHandler.contents" );
		Debugger.Assert( title != null, "RatePopupHandler.title" );
    }

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		// A null param throws on unboxing; any value other than ENJOYING_LINECONNECT or PLAY_RATE
		// falls to the last branch.
		rateType = (RATE_POPUP_TYPE) param;
		if( rateType == RATE_POPUP_TYPE.ENJOYING_LINECONNECT )
		{
			contents.text = "Please let us know what you think.";
			title.spriteName = "havingfun";
		}
		else if( rateType == RATE_POPUP_TYPE.PLAY_RATE )
		{
			contents.text = "Then how about a rating\non the Store for other players?";
			title.spriteName = "rate_us";
		}
		else
		{
			contents.text = "Wanna update more?\nPlease let us know what you think.";
			title.spriteName = "havingfun";
		}
		BMSoundHelper.Play ("popup_in");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popup_out");
	}

	void OnClickRate()
	{
		BMSoundHelper.Play ("button_click");

		UncleBill.OpenStore ();

		// This check limits the save and the achievement report to the first rating; later clicks
		// still open the store and log the event.
		if ( DataContainer<Root>.Data.gameData.record.rated == false ) {
			DataContainer<Root>.Data.gameData.record.rated = true;
			DataContainer<Root>.Data.gameData.SaveContext ();
			AchievementHandler.ReportRateAchievement ();
		}
        
		// Every type other than ENJOYING_LINECONNECT, PLAY_RATE included, logs "ComingSoon".
		var arg = rateType == RATE_POPUP_TYPE.ENJOYING_LINECONNECT ? "ReviewPopup" : "ComingSoon";
		DWATTHelper.logEvent ("Rate", new object[] { arg, String.Empty });

		Scene.ClosePopup ("RatePopup");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup( "RatePopup" );
	}

	void OnEscape()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup ("RatePopup");
	}
}
