/*
 * Fills an info popup's title and body from an INFO_POPUP_TYPE passed as the popup parameter, then
 * reveals its OK button. Both buttons are hidden first; the daily-puzzle variant shows OK only
 * after a 0.7-second coroutine delay, while every other type shows it immediately.
 */
using System.Collections;
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;

public class InfoPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public tk2dTextMesh title;
	public tk2dTextMesh contents;
	public GameObject btnOk;
	public GameObject btnClose;

	INFO_POPUP_TYPE popupType;

	void Update()
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		Debugger.Assert( param != null, "InfoPopupHandler.OnEnterPopup.param" );

		// The cast unboxes param, so anything other than an INFO_POPUP_TYPE value throws here; a
		// type with no branch below keeps whatever title and text were set before.
		popupType = ( INFO_POPUP_TYPE )param;
        if (popupType == INFO_POPUP_TYPE.DAILY_PUZZLE) {
		    title.text = "Daily Puzzle";
			contents.text = "Complete 5 puzzles in a row\nas fast as you can.\nYou should know\nyou can't use the hints.";
        }
        else if (popupType == INFO_POPUP_TYPE.FBSHARE_SUCCESS) {
            title.text = "Share Success";
            contents.text = "Successfully uploaded\nan image to Facebook";
        } else if (popupType == INFO_POPUP_TYPE.FBSHARE_FAIL) {
            title.text = "Share Fail";
            contents.text = "Failed to upload.\nPlease try again later.";
        } else if (popupType == INFO_POPUP_TYPE.NETWORK_ERROR) {
            title.text = "Network Error";
            contents.text = "Please check your network\nenvironment.\nand Try Again!";
        }
        btnOk.SetActive(false);
        // btnClose is hidden here and nothing in this class turns it back on.
        btnClose.SetActive(false);
		if (popupType == INFO_POPUP_TYPE.DAILY_PUZZLE) {
			StartCoroutine ( CoDelayButton() );
		} else {
			btnOk.SetActive (true);
		}
		BMSoundHelper.Play ("popup_in");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popup_out");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup( "InfoPopup" );
	}

	void OnEscape()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup( "InfoPopup" );
	}

	IEnumerator CoDelayButton()
	{
		yield return new WaitForSeconds (0.7f);
		btnOk.SetActive (true);
	}
}
