/*
 * Asks whether the player wants to leave, recording on entry that the alert has been shown and
 * logging each choice as an analytics event. Close, OK and the escape key log "Stay" and close
 * with true; only No logs "Leave" and closes with false.
 */
using UnityEngine;

public class EscapeAlertPopupHandler : MonoBehaviour, IPopupWnd 
{
	[SerializeField]
	Camera cam;

	[SerializeField]
	GameObject curtain;
	
	void Start()
	{
		CheckInspector();
	}

	void Update()
	{

	}

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup( object param )
	{
		// Saved at once, so the shown flag persists even if the app quits while this popup is
		// open.
		PlayerPrefs.SetInt( "ShowEscapeAlert", 1 );
		PlayerPrefs.Save();

		DWATTHelper.logEvent("EscapeAlert", "View", string.Empty);

        BMSoundHelper.Play("popup_in", false, 1.0f);
    }

    public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out", false, 1.0f);
    }

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("EscapeAlert", "Stay", string.Empty);

		Scene.ClosePopup("EscapeAlertPopup", true);
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("EscapeAlert", "Stay", string.Empty);

		Scene.ClosePopup("EscapeAlertPopup", true);
	}

	void OnClickNo()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("EscapeAlert", "Leave", string.Empty);

		Scene.ClosePopup("EscapeAlertPopup", false);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("EscapeAlert", "Stay", string.Empty);

		Scene.ClosePopup("EscapeAlertPopup", true);
	}

	void CheckInspector()
	{
        PriveLio.Diagnostics.Debugger.Assert(cam != null, "EscapeAlertPopupHandler.cam");
        PriveLio.Diagnostics.Debugger.Assert(curtain != null, "EscapeAlertPopupHandler.curtain");
	}
}
