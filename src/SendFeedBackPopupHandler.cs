/*
 * Asks the player to send feedback: only OnClickOk calls SeltaVex.Share.SendFeedback, and every
 * button, plus escape, closes SendFeedBackPopup with no result value after a click sound. Start
 * checks that cam and curtain are assigned.
 */
using UnityEngine;
using PriveLio;
using Data;

public class SendFeedBackPopupHandler : MonoBehaviour, IPopupWnd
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
		Scene.ClosePopup( "SendFeedBackPopup" );
	}

	void OnClickOk()
	{
		BMSoundHelper.Play( "button_click" );
		SeltaVex.Share.SendFeedback ();
		Scene.ClosePopup( "SendFeedBackPopup" );
	}

	void OnClickNo()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "SendFeedBackPopup" );
	}

	void OnEscape()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "SendFeedBackPopup" );
	}

	void CheckInspector()
	{
		PriveLio.Diagnostics.Debugger.Assert( cam != null, "SendFeedBackPopupHandler.cam" );
		PriveLio.Diagnostics.Debugger.Assert( curtain != null, "SendFeedBackPopupHandler.curtain" );
	}
}
