/*
 * Handles a confirm popup about the daily puzzle: entering and leaving play sounds, and each
 * button logs the choice as an analytics event before closing the popup with a result. OK logs
 * "OK" and returns true, while Close and the escape key log "NO" and return false.
 */
using UnityEngine;

public class DailyPuzzleAlertPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	
	[SerializeField]
	GameObject curtain;

	void Update()
	{

	}

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup( object param )
	{
        BMSoundHelper.Play("popup_in", false, 1.0f);
    }

    public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out", false, 1.0f);
    }

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("DailyPuzzleUnlockPopup", "OK", string.Empty);

		Scene.ClosePopup("DailyPuzzleAlertPopup", true);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("DailyPuzzleUnlockPopup", "NO", string.Empty);

		Scene.ClosePopup("DailyPuzzleAlertPopup", false);
	}

	/// <summary>
	/// Escape mirrors Close exactly, so the back key counts as declining.
	/// </summary>
	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		DWATTHelper.logEvent("DailyPuzzleUnlockPopup", "NO", string.Empty);

		Scene.ClosePopup("DailyPuzzleAlertPopup", false);
	}
}
