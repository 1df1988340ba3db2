/*
 * Drives a popup that opens the social platform's leaderboard or achievements screen, and signs
 * the player in first when needed. Each button plays a click sound. If the player is already
 * authenticated, it syncs the matching data and shows the screen at once. Otherwise it locks the
 * scene with a loading state, starts authentication, and on success syncs and shows the screen
 * before clearing the authentication callback. Close and escape both close the popup by its scene
 * name.
 */
using UnityEngine;
using PriveLio;

public class AppleGameCenterPopupHandler : MonoBehaviour, IPopupWnd {
  
  [SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

    public GameObject leaderboard;
    public GameObject achievement;

	#region SERVER
	private static System.Action<bool> action_onLogin;

	private static System.Action<bool> action_onLogout;
	#endregion
	// Update is called once per frame
	void Update () {}

	public void DoDataExchange() {}
	
	
	/// <summary>
	/// The param argument is not read here; entering only plays the opening sound.
	/// </summary>
	public void OnEnterPopup (object param) {
	    
		BMSoundHelper.Play("popup_in");
	}

	public void OnLeavePopup () {

		BMSoundHelper.Play("popup_out");
	}




    void OnClickLeaderboard()
    {
		BMSoundHelper.Play("button_click");

		if (PriveLio.Context.SocialPlatformBase.Authenticated) {

			SocialInfoReporter.SyncLeaderBoard();
			PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
			
		} else {

			// 인증을 받지 않은 상태이다.
			Scene.Lock("Loading");
            PriveLio.Context.SocialPlatformBase.Authenticate((bool success) =>
            {
                // The unlock comes first in the callback, so the loading lock set before
                // Authenticate is released on both success and failure.
                Scene.Unlock();

                if (success == false)
                {
                    // 실패
                    Debug.LogWarning("SocialInit Fail");
                }
                else
                {
                    // 성공
                    SocialInfoReporter.SyncLeaderBoard();
                    PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();

                    // 인증 callback 없도록
                    PriveLio.Context.SocialPlatformBase.Authenticate(null);
                }
            });
		}
    }

    void OnClickAchievement()
    {
		BMSoundHelper.Play("button_click");
		if (PriveLio.Context.SocialPlatformBase.Authenticated) {
			SocialInfoReporter.SyncAchievements();
            PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
		} else {

			// 인증을 받지 않은 상태이다.
			Scene.Lock("Loading");
            // Same flow as the leaderboard button, except that on success it syncs achievements
            // and shows the achievements screen.
            PriveLio.Context.SocialPlatformBase.Authenticate((bool success) =>
            {
                Scene.Unlock();

                if (success == false)
                {
                    // 실패
                    Debug.LogWarning("SocialInit Fail");
                }
                else
                {
                    // 성공
					SocialInfoReporter.SyncAchievements();
                    PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();


                    // 인증 callback 없도록
                    PriveLio.Context.SocialPlatformBase.Authenticate(null);
                }
            });
		}
    }

	void OnClickClose() {
		BMSoundHelper.Play("button_click");
		// Close and escape pass the same popup name, so both must change together if the popup is
		// registered under another name.
		Scene.ClosePopup("AppleGameCenterPopup");
	}

    void OnEscape()
    {
		BMSoundHelper.Play("button_click");
        Scene.ClosePopup("AppleGameCenterPopup");
    }

}
