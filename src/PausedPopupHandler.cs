/*
 * Handles a paused-game popup that closes with a true result from close, OK and escape, and with
 * false only from OnClickNo. Start asserts that cam and curtain were assigned in the Inspector,
 * and entering or leaving the popup plays a sound.
 */
using UnityEngine;

public class PausedPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	void Start()
	{
		CheckInspector ();
	}

	void Update() 
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		BMSoundHelper.Play( "popup_in" );
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play( "popup_out" );
	}

	void OnClickClose()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "PausedPopup", true );
	}

	void OnClickOk()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "PausedPopup", true );
	}

	void OnClickNo()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "PausedPopup", false );
	}

	void OnEscape()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "PausedPopup", true );
	}

	void CheckInspector()
	{
		PriveLio.Diagnostics.Debugger.Assert( cam != null, "PausedPopupHandler.cam" );
		PriveLio.Diagnostics.Debugger.Assert( curtain != null, "PausedPopupHandler.curtain" );
	}
}
