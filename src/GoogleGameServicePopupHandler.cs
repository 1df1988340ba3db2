/*
 * Drives a popup with sign-in, leaderboard and achievement buttons tied to
 * Context.SocialPlatformBase. On entry, SetButton mirrors the current authentication state,
 * enabling the leaderboard and achievement colliders and swapping their sprites only when signed
 * in. Leaderboard and achievement clicks open the platform UI at once when authenticated;
 * otherwise they lock the scene with "Loading", authenticate, unlock in the callback, and on
 * success sync data through SocialInfoReporter before showing the UI. The sign-in button toggles,
 * signing out through PlayGamesPlatform and relabelling from the sign-in callback's result.
 */
using PriveLio;
using Data;
using UnityEngine;

public class GoogleGameServicePopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public GameObject signin;
	public GameObject leaderboard;
	public GameObject achievement;

	void Update()
	{
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup( object param )
	{
		// Buttons start from whatever authentication state already holds, so a session that is
		// already signed in gets the enabled layout immediately.
		SetButton (Context.SocialPlatformBase.Authenticated);
		BMSoundHelper.Play ("popup_in");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play ("popup_out");
	}

	void OnClickLeaderboard()
	{
		BMSoundHelper.Play ("button_click");

	    if (Context.SocialPlatformBase.Authenticated) {
	        SocialInfoReporter.SyncLeaderBoard();
	        Context.SocialPlatformBase.ShowLeaderboardUI();
	    } else {
	        // The scene stays locked until the Authenticate callback fires; Scene.Unlock runs
	        // first in that callback on both success and failure, so a failed sign-in does not
	        // leave input blocked.
	        Scene.Lock("Loading");
	        Context.SocialPlatformBase.Authenticate((success) => {
	            Scene.Unlock();
	            if (success) {
	                // Syncing comes before ShowLeaderboardUI so the leaderboard data is pushed
	                // before it is displayed.
	                SocialInfoReporter.SyncLeaderBoard();
	                Context.SocialPlatformBase.ShowLeaderboardUI();
	                Context.SocialPlatformBase.Authenticate(null);
	            } else {
	                Debug.LogWarning("SocialInit Fail");
	            }
	        });
	    }
	}

	void OnClickAchievement()
	{	
        BMSoundHelper.Play("button_click");

	    if (Context.SocialPlatformBase.Authenticated) {
	        SocialInfoReporter.SyncAchievements();
	        Context.SocialPlatformBase.ShowAchievementsUI();
	    } else {
	        Scene.Lock("Loading");
	        Context.SocialPlatformBase.Authenticate((success) => {
	            Scene.Unlock();
	            if (success) {
	                SocialInfoReporter.SyncAchievements();
	                Context.SocialPlatformBase.ShowAchievementsUI();
	                Context.SocialPlatformBase.Authenticate(null);
	            } else {
	                Debug.LogWarning("SocialInit Fail");
	            }
	        });
	    }
	}

	void OnClickSignInOut()
	{
		BMSoundHelper.Play ("button_click");
	    if (Context.SocialPlatformBase.Authenticated) {
	        // Sign-out goes to the Play Games platform instance directly rather than through
	        // SocialPlatformBase, and the labels reset at once without waiting for any callback.
	        GooglePlayGames.PlayGamesPlatform.Instance.SignOut ();
	        SetButton (false);
	    } else {
	        Scene.Lock("Loading");
	        Context.SocialPlatformBase.Authenticate((success) => {
	            Scene.Unlock();
	            Context.SocialPlatformBase.Authenticate(null);
	            // SetButton takes the callback's success flag, so a failed sign-in keeps the
	            // signed-out layout.
	            SetButton(success);
	        });
	    }
	}

	void OnClickClose()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup( "GoogleGameServicePopup" );
	}

	/// <summary>
	/// Both branches touch the same three objects; each needs a child named "Text" or "Bg" carrying
	/// the expected tk2d component, or Find or GetComponent yields null and the next member access
	/// throws.
	/// </summary>
	void SetButton( bool isSignin)
	{
		if (isSignin) {
			signin.transform.Find ("Text").GetComponent<tk2dTextMesh> ().text = "Sign out";
			leaderboard.GetComponent<Collider> ().enabled = true;
			leaderboard.transform.Find ("Bg").GetComponent<tk2dSprite> ().SetSprite ("gamecenter_active");
			achievement.GetComponent<Collider> ().enabled = true;
			achievement.transform.Find ("Bg").GetComponent<tk2dSprite> ().SetSprite ("gamecenter_active");
		} else {
			signin.transform.Find ("Text").GetComponent<tk2dTextMesh> ().text = "Sign in";
			leaderboard.GetComponent<Collider> ().enabled = false;
			leaderboard.transform.Find ("Bg").GetComponent<tk2dSprite> ().SetSprite ("gamecenter_inactive");
			achievement.GetComponent<Collider> ().enabled = false;
			achievement.transform.Find ("Bg").GetComponent<tk2dSprite> ().SetSprite ("gamecenter_inactive");
		}
	}

	void OnEscape()
	{
		BMSoundHelper.Play ("button_click");
		Scene.ClosePopup( "GoogleGameServicePopup" );
	}

	void SetButtonSignOut()
	{
		// Invoke looks the method up by name after 0.8 seconds, so this string must match
		// SignOutButton exactly.
		Invoke ("SignOutButton", 0.8f);
	}

	void SignOutButton()
	{
        // The buttons reset only if authentication has actually dropped by the time the delay
        // ends; a still-authenticated state leaves them as they are.
        if (!Context.SocialPlatformBase.Authenticated) {
			SetButton (false);
		}
	}

}
