/*
 * Asks whether to quit the current puzzle: only OnClickOk closes the popup with true, while the
 * close button and escape both close it with false, each after a click sound.
 */
using UnityEngine;
using PriveLio;

public class QuitThisPuzzlePopupHandler : MonoBehaviour, IPopupWnd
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
		BMSoundHelper.Play("popup_in");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out");
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup( "QuitThisPuzzlePopup", true );
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("QuitThisPuzzlePopup", false);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("QuitThisPuzzlePopup", false);
	}
}
