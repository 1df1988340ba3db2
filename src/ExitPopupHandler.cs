/*
 * Confirms quitting the game. OK quits the application through the native interface without
 * closing the popup, while Close and the escape key just close it with a null result.
 */
using UnityEngine;

public class ExitPopupHandler : MonoBehaviour, IPopupWnd 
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

    /// <summary>
    /// Only plays the entry sound; the parameter is ignored.
    /// </summary>
    public void OnEnterPopup( object param )
    {
        BMSoundHelper.Play("popup_in", false, 1.0f);
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1.0f);
    }

#region Events
    void OnClickOk()
    {
        BMSoundHelper.Play("button_click", false, 1.0f);

        PriveLio.NativeInterface.ApplicationQuit();
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button_click", false, 1.0f);

        Scene.ClosePopup("ExitPopup", null);
    }

    void OnEscape()
    {
        BMSoundHelper.Play("button_click", false, 1.0f);

        Scene.ClosePopup("ExitPopup", null);
    }
#endregion Events
}
