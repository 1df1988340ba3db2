/*
 * Drives a popup that walks the player through connecting or disconnecting a Facebook account so
 * progress can be synced. OnEnterPopup receives a state and a retry count, and SetText fills the
 * title, message, button sprite and icon for that state. OnClickOK branches on the same state to
 * log in, log out or close. Logging in chains the Facebook login, then FacebookSync.LogIn, then
 * RunSync, which syncs level clear info and then purchase info before closing with true or false.
 * Close, escape and the final OK presses close with null; the login and logout paths close with
 * true or false.
 */
using PriveLio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookConnect2PopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public GameObject btnOk;
    public GameObject btnClose;
    public tk2dTextMesh message;
    public tk2dTextMesh title;
    public tk2dSprite buttonText;
    public tk2dSprite stateIcon;
    /// <summary>
    /// Read only in the LOGIN_FAIL case: a value of 1 turns OK into a plain close, and any other
    /// value makes OK retry the login.
    /// </summary>
    public int retryCnt;
    /// <summary>
    /// Set only in OnEnterPopup; SetText and OnClickOK both switch on it, so the text shown and the
    /// OK action come from the same state.
    /// </summary>
    private FacebookConnectState facebookState;

    private void Update()
    {
    }

    public void DoDataExchange()
    {
    }

    public void OnEnterPopup(object param)
    {
        // param must be an object array holding a FacebookConnectState first and a boxed int
        // second; any other shape throws on these casts or on the index.
        object[] args = (object[]) param;
        this.facebookState = (FacebookConnectState) args[0];
        this.retryCnt = (int) args[1];
        // Runs after both fields are set, because the fail case of SetText reads retryCnt.
        this.SetText();
        BMSoundHelper.Play("popup_in", false, 1f);
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out", false, 1f);
    }

    private void OnClickClose()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.ClosePopup("FacebookConnect2Popup", null);
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("button_click", false, 1f);
        Scene.ClosePopup("FacebookConnect2Popup", null);
    }

    private IEnumerator CoDelayButton()
    {
        yield return new WaitForSeconds(0.7f);
        this.btnOk.SetActive(true);
    }

    private void SetText()
    {
        // Stays empty in the states that hide the icon; only the states that show it pass a name
        // to CommonFunc.SetItemSprite.
        string iconName = string.Empty;
        switch (this.facebookState)
        {
            case FacebookConnectState.LOGIN_STEP1:
            {
                this.message.text = "Save and Synchronize your\nprogress by connecting facebook.\nIt will help to load\nyour progress on all devices.";
                this.title.text = "PROGRESS SYNC";
                this.buttonText.spriteName = "btn_connect";
                this.btnClose.SetActive(true);
                this.stateIcon.gameObject.SetActive(false);
                break;
            }
            case FacebookConnectState.LOGIN_STEP2:
            {
                this.message.text = "Successfully connected!\nFrom now on, Your progress is\nsynchronized with your account.";
                this.title.text = "SUCCESS";
                this.buttonText.spriteName = "btn_ok";
                // Close is hidden on success, so OK, which just closes in this state, is the
                // visible way out.
                this.btnClose.SetActive(false);
                iconName = "btn_sync_connect";
                this.stateIcon.gameObject.SetActive(true);
                CommonFunc.SetItemSprite(this.stateIcon, iconName);
                break;
            }
            case FacebookConnectState.LOGIN_FAIL:
            {
                this.message.text = "Sorry, we cannot load the progress\nfrom your Facebook account.";
                this.title.text = "FAIL";
                // Kept in step with OnClickOK: with retryCnt 1 the button reads ok and only
                // closes; with any other count it reads connect and logs in again.
                if (this.retryCnt == 1)
                {
                    this.buttonText.spriteName = "btn_ok";
                }
                else
                {
                    this.buttonText.spriteName = "btn_connect";
                }
                this.btnClose.SetActive(true);
                iconName = "icon_warning";
                this.stateIcon.gameObject.SetActive(true);
                CommonFunc.SetItemSprite(this.stateIcon, iconName);
                break;
            }
            case FacebookConnectState.LOGOUT_STEP1:
            {
                this.message.text = "Your progress will no longer\nbe saved by disconnecting\nyour facebook account.";
                this.title.text = "DISCONNECT?";
                this.buttonText.spriteName = "btn_ok";
                this.btnClose.SetActive(true);
                this.stateIcon.gameObject.SetActive(false);
                break;
            }
            case FacebookConnectState.LOGOUT_STEP2:
            {
                this.message.text = "Successfully disconnected.";
                this.title.text = "DISCONNECT!";
                this.buttonText.spriteName = "btn_ok";
                this.btnClose.SetActive(false);
                iconName = "btn_sync_connect_fail";
                this.stateIcon.gameObject.SetActive(true);
                CommonFunc.SetItemSprite(this.stateIcon, iconName);
                break;
            }
        }
    }

    private void OnClickOK(tk2dUIItem item)
    {
        BMSoundHelper.Play("button_click", false, 1f);
        switch (this.facebookState)
        {
            case FacebookConnectState.LOGIN_STEP1: this.LogIn(); break;
            case FacebookConnectState.LOGIN_STEP2: Scene.ClosePopup("FacebookConnect2Popup", null); break;
            case FacebookConnectState.LOGIN_FAIL:
                {
                    // Same retryCnt test as SetText, so the action matches the button sprite the
                    // player sees.
                    if (this.retryCnt == 1)
                    {
                        Scene.ClosePopup("FacebookConnect2Popup", null);
                    }
                    else
                    {
                        this.LogIn();
                    }
                    break;
                }
            case FacebookConnectState.LOGOUT_STEP1: this.LogOut(); break;
            case FacebookConnectState.LOGOUT_STEP2: Scene.ClosePopup("FacebookConnect2Popup", null); break;
        }
    }

    private void LogIn()
    {
        // With no network an alert is shown and the popup closes with false before any login
        // attempt.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NativeInterface.ShowAlert("error", "check_network", "ok", delegate (bool close)
            {
                return;
            });
            Scene.ClosePopup("FacebookConnect2Popup", false);
        }
        else if (!Facebook.Unity.FB.IsLoggedIn)
        {
            // The lock taken here is released in the login callback before FacebookSync.LogIn;
            // RunSync locks again for the sync.
            if (!Scene.IsLocked)
            {
                Scene.Lock("Loading");
            }
           // Asks only for the user_friends read permission. The callback goes on to
           // FacebookSync.LogIn without reading result, and RunSync then decides success from
           // FacebookSync.IsLogin.
           Facebook.Unity.FB.LogInWithReadPermissions(new List<string> {
                "user_friends"
            }, result =>
            {
                if (Scene.IsLocked)
                {
                    Scene.Unlock();
                }
                FacebookSync.LogIn(delegate (bool success)
                {
                    this.RunSync();
                    return;
                });
            });
        }
        else
        {
            // Already logged in to Facebook: the popup closes with false and no sync runs.
            Scene.ClosePopup("FacebookConnect2Popup", false);
        }
    }

    private void RunSync()
    {
        // False here closes the popup with false, and nothing is synced or saved.
        if (FacebookSync.IsLogin())
        {
            if (!Scene.IsLocked)
            {
                Scene.Lock("Loading");
            }
            // Each callback call passes a sync message, a package and an isFinish flag. Every call
            // that is not CONFLICT_DEFAULT saves that package, and the call with isFinish set
            // starts the purchase sync.
            FacebookSync.SyncAllPackageLevelClearInfo(delegate (SYNC_MESSAGE sync, Data.Package package, bool isFinish)
            {
                // CONFLICT_DEFAULT skips saving this package, but isFinish is still checked below,
                // so the chain goes on.
                if (sync != SYNC_MESSAGE.CONFLICT_DEFAULT)
                {
                    FacebookSync.SavePackageLevelClearInfo(package);
                }
                if (isFinish)
                {
                    FacebookSync.SyncPurchasedInfo(delegate (SYNC_MESSAGE sync2)
                    {
                        // Only a result other than CONFLICT_DEFAULT saves purchases, records the
                        // sync time and closes with true; CONFLICT_DEFAULT closes with false and
                        // saves nothing.
                        if (sync2 != SYNC_MESSAGE.CONFLICT_DEFAULT)
                        {
                            FacebookSync.SavePurchasedInfo();
                            FacebookSync.SetSyncTime();
                            Scene.ClosePopup("FacebookConnect2Popup", true);
                        }
                        else
                        {
                            Scene.ClosePopup("FacebookConnect2Popup", false);
                        }
                        return;
                    });
                }
                return;
            });
        }
        else
        {
            Scene.ClosePopup("FacebookConnect2Popup", false);
        }
    }

    private void LogOut()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NativeInterface.ShowAlert("error", "check_network", "ok", delegate (bool close)
            {
                return;
            });
            Scene.ClosePopup("FacebookConnect2Popup", false);
        }
        else
        {
            // The Facebook logout comes first, then FacebookSync.Logout, and the popup closes with
            // true without waiting on any result.
            Facebook.Unity.FB.LogOut();
            FacebookSync.Logout();
            Scene.ClosePopup("FacebookConnect2Popup", true);
        }
    }
}
