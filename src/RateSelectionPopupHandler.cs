/*
 * Offers a yes/no choice that leads to a follow-up popup: yes queues RatePopup with PLAY_RATE and
 * no queues SendFeedBackPopup, each with a callback that sends UnLockBoard to PlaySceneHandler
 * when that popup returns. Close and escape close this popup with CANCEL and queue nothing.
 */
using UnityEngine;
using PriveLio;

public class RateSelectionPopupHandler : MonoBehaviour, IPopupWnd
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
		Scene.ClosePopup("RateSelectionPopup", RATE_SELECTION_POPUP_CLOSE_TYPE.CANCEL);
	}

	void OnClickOk()
	{
		BMSoundHelper.Play( "button_click" );
		// The follow-up is queued before ClosePopup, which then reports YES as this popup's
		// result.
		Scene.QueuePopup( "RatePopup", RATE_POPUP_TYPE.PLAY_RATE, (result) => 
			{
				Scene.SendMessage<PlaySceneHandler>("UnLockBoard");
			});
		Scene.ClosePopup( "RateSelectionPopup", RATE_SELECTION_POPUP_CLOSE_TYPE.YES );
	}

	void OnClickNo()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.QueuePopup( "SendFeedBackPopup", null, (result) => 
			{
				Scene.SendMessage<PlaySceneHandler>("UnLockBoard");
			});
		Scene.ClosePopup( "RateSelectionPopup", RATE_SELECTION_POPUP_CLOSE_TYPE.NO );
	}

	void OnEscape()
	{
		BMSoundHelper.Play( "button_click" );
		Scene.ClosePopup( "RateSelectionPopup", RATE_SELECTION_POPUP_CLOSE_TYPE.CANCEL );
	}

	void CheckInspector()
	{
		PriveLio.Diagnostics.Debugger.Assert( cam != null, "RateSelectionPopupHandler.cam" );
		PriveLio.Diagnostics.Debugger.Assert( curtain != null, "RateSelectionPopupHandler.curtain" );
	}
}
