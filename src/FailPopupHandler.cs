/*
 * Shows the fail popup and closes it with a FAIL_POPUP_CLOSE_TYPE naming the player's choice.
 * Continue is offered only when RewardVideoAd can show a video, and it closes with CONTINUE once
 * the video completes. Retry resets the board and closes with RETRY; close and escape give CLOSE.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using UnityEngine;

public class FailPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public GameObject btnRetry;
    public GameObject btnContinue;

    private void Awake()
    {
        Debugger.Assert(this.cam != null, "FailPopupHandler.cam");
        Debugger.Assert(this.curtain != null, "FailPopupHandler.curtain");
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        if (RewardVideoAd.IsPossibleToShowVideo())
        {
            // With continue shown, retry sits 2 units left; otherwise it is centred at x 0, and y
            // stays -0.92 either way.
            this.btnRetry.transform.localPosition = new Vector3(-2f, -0.92f, 0f);
            this.btnContinue.SetActive(true);
        }
        else
        {
            this.btnRetry.transform.localPosition = new Vector3(0f, -0.92f, 0f);
            this.btnContinue.SetActive(false);
        }
        BMSoundHelper.Play("popup_in", false, 1f);
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1f);
    }

    private void OnClickContinue()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Without network no video is tried; an info popup reports the error and this popup
            // stays open.
            Scene.ShowPopup("InfoPopup", INFO_POPUP_TYPE.NETWORK_ERROR, null);
        }
        else
        {
            RewardVideoAd.ShowVideo(delegate (bool complete)
            {
                // An incomplete video grants nothing and leaves the popup open.
                if (complete)
                {
                    // The watched flag is saved before the achievement report and the CONTINUE
                    // close.
                    Root.Data.gameData.record.isWatchVideo = true;
                    Root.Data.gameData.SaveContext();
                    AchievementHandler.ReportWatchVideoAchievement();
                    Scene.ClosePopup("FailPopup", FAIL_POPUP_CLOSE_TYPE.CONTINUE);
                }
                return;
            });
        }
    }

    private void OnClickRetry()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        // The board reset is sent to PlaySceneHandler before the popup closes with RETRY.
        Scene.SendMessage<PlaySceneHandler>("ResetBoard", null, SendMessageOptions.RequireReceiver);
        Scene.ClosePopup("FailPopup", FAIL_POPUP_CLOSE_TYPE.RETRY);
    }

    private void OnClickClose()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.ClosePopup("FailPopup", FAIL_POPUP_CLOSE_TYPE.CLOSE);
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.ClosePopup("FailPopup", FAIL_POPUP_CLOSE_TYPE.CLOSE);
    }
}
