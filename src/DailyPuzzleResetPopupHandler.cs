/*
 * Marks yesterday's winners as seen on entry and closes with a result on any button. The parameter
 * is an object array whose first slot is the day, stored as a six-digit yyMMdd string under the
 * same prefs key the award popup writes.
 */
using UnityEngine;

public class DailyPuzzleResetPopupHandler : MonoBehaviour, IPopupWnd 
{
	[SerializeField]
	Camera cam;
	
	[SerializeField]
	GameObject curtain;

	void Start()
	{
	}

	void Update()
	{

	}

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup( object param )
	{
		// A null or non-array param fails at the index.
		object[] paramList = param as object[];
		System.DateTime today = ( System.DateTime)paramList [0];
		
		string date = today.ToString("yyMMdd");
		PlayerPrefs.SetString( "DID_SEE_YESTERDAY_WINNERS", date );

        BMSoundHelper.Play("popup_in", false, 1.0f);
    }
    
	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out", false, 1.0f);
    }

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleResetPopup", true);
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleResetPopup", true);
	}

	/// <summary>
	/// Only No returns false; Close, OK and the escape key return true.
	/// </summary>
	void OnClickNo()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleResetPopup", false);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);
		
		Scene.ClosePopup("DailyPuzzleResetPopup", true);
	}

	void CheckInspector()
	{
        PriveLio.Diagnostics.Debugger.Assert(cam != null, "DailyPuzzleResetPopupHandler.cam");
        PriveLio.Diagnostics.Debugger.Assert(curtain != null, "DailyPuzzleResetPopupHandler.curtain");
	}
}
