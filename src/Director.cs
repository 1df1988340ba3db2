/*
 * Sets up the game at launch and holds app-wide ad state. Awake initializes the platform and the
 * Facebook SDK, resets daily counters from saved view times, runs one-time data migrations, caps
 * sound channels, picks the ad mode from UncleBill.IsRich and subscribes to wallet changes. Start
 * then shows terms when needed, switches to MainScene and starts collecting push messages. The
 * static flags isShowRemoveAdsOverlay and BannerAnchor.BannerActive are set in Awake and later
 * cleared by CloseOverlay and SetAds. IsAdInterstitialReward depends on Awake clearing the
 * ADREWARD pref on every launch.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Promotion;
using PriveLio.Store;
using SeltaVex;
using Facebook.Unity;
using UnityEngine;

public class Director : MonoBehaviour {

// =============================================================================

	public static bool rated = false;
	/// <summary>
	/// True while the remove-ads overlay counts as open, so CloseOverlay closes it at most once
	/// until the flag is set again.
	/// </summary>
	public static bool isShowRemoveAdsOverlay = false; // 이하, RemoveAds레이어를 위한 처리
	/// <summary>
	/// Highest ADREWARD_COUNT value that IsAdInterstitialReward can still raise within one day.
	/// </summary>
	public static int TOTAL_ADREWARD = 3;
	public static string unlockPackageGroupName;
	public static Banner banner;

	/// <summary>
	/// Stays null until OnPushMessageArrived receives its first message.
	/// </summary>
	public static List<ControlCenter.Msg> pushMessages;
	
// =============================================================================
	
	private SeltaVex.PromotionPlanner.Plan plan = null;
	private static bool sendTokenToAppsFlyer = false;
	static InitDelegate blu = null;
	
// =============================================================================
	
	void Awake()
	{
		Platform.Init();
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}else{
			FB.Init(() => {
				FB.ActivateApp();
			});
		}
		Input.multiTouchEnabled = false;
		
		// 이하 Vega 처리
		Scene.EnableAndroidEscapeEvent = true;
		Scene.TransitionName = "Delay"; // 화면 전환 애니메이션 Delay 변경
		Scene.SceneChangeTime = 0.0f;

		// Days counts whole 24-hour spans, so a save at 23:00 and a launch at 08:00 the next day
		// gives 0 and the interstitial count is kept. A missing or unparsable time resets the
		// count.
		if( PlayerPrefs.HasKey("RemoveAdsViewTime") )
		{
			DateTime saveTime = new DateTime();
			TimeSpan timeSpan = new TimeSpan();

			if (DateTime.TryParse(PlayerPrefs.GetString("RemoveAdsViewTime"), out saveTime))
			{
				timeSpan = DateTime.Now - saveTime;
				if( timeSpan.Days > 0 )
					DataContainer<Data.Root>.Data.gameData.record.dailyAdInterstitialCount = 0;
			}
			else
			{
				DataContainer<Data.Root>.Data.gameData.record.dailyAdInterstitialCount = 0;
			}
		}
		else
			DataContainer<Data.Root>.Data.gameData.record.dailyAdInterstitialCount = 0;

		// Same reset rule as above, applied to the leading perfect-clear counter.
		if( PlayerPrefs.HasKey("LeadingPerfectClearBarViewTime") )
		{
			DateTime saveTime = new DateTime();
			TimeSpan timeSpan = new TimeSpan();

			if (DateTime.TryParse(PlayerPrefs.GetString("LeadingPerfectClearBarViewTime"), out saveTime))
			{
				timeSpan = DateTime.Now - saveTime;
				if( timeSpan.Days > 0 )
					DataContainer<Data.Root>.Data.gameData.record.dailyLeadingPerfectClearCount = 0;
			}
			else
			{
				DataContainer<Data.Root>.Data.gameData.record.dailyLeadingPerfectClearCount = 0;
			}
		}
		else
			DataContainer<Data.Root>.Data.gameData.record.dailyLeadingPerfectClearCount = 0;

		// Both migrations run after the daily resets and before any ad setup, and each returns
		// early once its pref marker is present.
		MigrationBestStartCount();

		DailyPuzzleDataMigration();

		SetMaxChannelForClip();


		// These flags must be set before SetAds, which reads BannerAnchor.BannerActive in its paid
		// branch.
		if(UncleBill.IsRich)
		{
			isShowRemoveAdsOverlay = false;
			BannerAnchor.BannerActive = false;
		}
		else
		{
			isShowRemoveAdsOverlay = true;
			BannerAnchor.BannerActive = true;
		}

		SetAds();

		// Subscribed from Awake, so both handlers are attached before Start switches scenes.
		Context.AdManager.OnShown += OpenedInterstitial;

		Wallet.itemChangedCallback += OnMsgItemChange;

		LoadPromotion();

		string suffix = "_private";
		string url = "http://playtomic.privelio.com:3000/";
		Playtomic.Initialize("YOUR_PLAYTOMIC_GAME_ID", "YOUR_PLAYTOMIC_GAME_ID" + suffix, url);
		// Clearing this flag on each launch lets IsAdInterstitialReward grant at most one reward
		// per launch.
		PlayerPrefs.SetInt("ADREWARD", 0);
		PlayerPrefs.Save();
		RewardVideoAd.Init();
	}

	// =========================================================================
	
	void Start () {
		// The terms are shown only for the Korean system language and only until BMTerms reports
		// agreement. The scene change runs in either case.
		if(	Application.systemLanguage == SystemLanguage.Korean &&
			BMTerms.IsTermsAgree() == false)
		{
			BMTerms.ShowTerms();
		}

		Scene.ChangeTo("MainScene");

		Handheld.StopActivityIndicator();
		DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT");

		// Each arriving message is appended to the static pushMessages list.
		ControlCenter.OnMessageArrived += OnPushMessageArrived;
	}

	// =========================================================================
	
	private void OpenedInterstitial(AdManager.AdType type) {
	}

	// =========================================================================
	
	void Update()
	{
		
	}

	// =========================================================================

	void OnGUI () {
		GUI.Label(new Rect(0, 0, 1, 1), string.Empty);
	}
	
	// =========================================================================
	
	void OnApplicationPause(bool paused)
	{
		// Alarms are registered on both pause and quit. On resume, the Google Game Service popup
		// is told to show its sign-out button if it is the one open.
		if (paused) {
			LCHAlarm.RegisterAlarm();
		}else{
			if (Scene.IsPopupOpen() && Scene.CurrentPopup().name == "GoogleGameServicePopup") {
				Scene.SendMessage<GoogleGameServicePopupHandler>("SetButtonSignOut");
			}
		}
	}
	
	// =========================================================================

	void OnApplicationQuit()
	{
		LCHAlarm.RegisterAlarm();
	}
	
	// =========================================================================
	
	void LoadPromotion()
	{
		SeltaVex.PromotionPlanner.LoadSchedules( (bool success) => {
			if(success)
			{
				plan = SeltaVex.PromotionPlanner.CurrentPlan;
			}
		});
	}
	
	// =========================================================================
	
	void MigrationBestStartCount()
	{
		string key = "MigrationBestStartCount";
		string bundleVersion = NativeInterface.GetBundleVersion();

		// The marker holds the bundle version, so the migration runs once per installed version.
		if(PlayerPrefs.GetString(key, string.Empty) == bundleVersion)
		{
			// 이미 이쪽 버전의 마이그레이션을 이미 진행한 경우 item UI 깜박거림 방지용
			return;
		}

		Debug.Log("MigrationBestStartCount start time : " + DateTime.Now);

		for(int packageIndex = 0; packageIndex < DataContainer<Data.Root>.Data.packageTables.Length; ++packageIndex)
		{
			Data.Package package = DataContainer<Data.Root>.Data.packageTables[packageIndex];
			if(package.isCommingSoon)
				continue;
			
			for(int levelIndex = 0; levelIndex < package.levels.Length; ++levelIndex)
			{
				Data.Level level = package.levels[levelIndex];
				
				int starCount = CommonFunc.CalculateStarCount(level);

				// Only levels that already have stars and whose stored count differs from the
				// recalculated one are rewritten. Stored 2 with calculated 3 saves 3. Stored 3
				// with calculated 2 keeps 3, but the move count is still rewritten to the
				// three-star value.
				if(	0 < level.record.bestStarCount 
				&&	level.record.bestStarCount != starCount)
				{
					int saveStarCount = level.record.bestStarCount > starCount ? level.record.bestStarCount : starCount;
					int moveCount = GetMoveCountByStarCount(level, saveStarCount);

					level.record.bestStarCount = saveStarCount;
					level.record.bestMoveCount = moveCount;
					
					level.SaveContext();
				}
			}
		}

		// The version marker is written even when no level changed.
		PlayerPrefs.SetString(key, bundleVersion);
		PlayerPrefs.Save();

		Debug.Log("MigrationBestStartCount end time : " + DateTime.Now);
	}

	void DailyPuzzleDataMigration()
	{
		// Runs once: the marker is written only after at least one numeric record was found.
		if(PlayerPrefs.HasKey("DailyPuzzleMigration"))
		{
			return;
		}

		// DAILY_PUZZLE_RECORD에 저장되있단 기록들이 다는 정상 기록이 아니므로
		// 이중에서 가장 최소값을 기준으로 변경해줌
		string originRecord = PlayerPrefs.GetString("DAILY_PUZZLE_RECORD", string.Empty);
		// Empty pieces are skipped, so an input of "12,5,,9" yields [12, 5, 9]. The smallest
		// value, 5, becomes both the online and the offline record.
		string[] parts = originRecord.Split(',');
		List<int> records = new List<int>();
		
		for(int i = 0; i < parts.Length; ++i)
		{
			if(string.IsNullOrEmpty(parts[i]))
				continue;
			
			records.Add(Convert.ToInt32(parts[i]));
		}
		
		string record = string.Empty;
		// With no records, nothing is written and the migration is tried again on the next launch.
		if(records.Count > 0)
		{
			int[] ary = records.ToArray();
			Array.Sort(ary);
			record = ary[0].ToString();
			
			PlayerPrefs.SetString("DAILY_PUZZLE_RECORD", record);
			PlayerPrefs.SetString("DAILY_PUZZLE_OFFLINE_RECORD", record);
			PlayerPrefs.SetInt("DailyPuzzleMigration", 1);
			PlayerPrefs.Save();
			Debug.Log("Migration topRecord : " + record);
		}
	}

	int GetMoveCountByStarCount(Data.Level level, int starCount)
	{
		// With 7 paths, three stars give 7 moves and any other star count gives 7 + 3 = 10. The
		// integer division rounds down.
		int minMoveCount = level.paths.Length;
		int maxMoveCount = minMoveCount + minMoveCount / 2;

		if(starCount == 3)
		{
			return minMoveCount;
		}
		else
		{
			return maxMoveCount;
		}
	}
	
	// =========================================================================
	
	private void OnMsgItemChange(InventoryItem item, int count)
	{
		// Any wallet change while UncleBill.IsRich is true closes the overlay, stops ads through
		// CloseOverlay and refreshes the main scene UI if it is showing.
		if(UncleBill.IsRich)
		{
			CloseOverlay();
			
			if(Scene.CurrentScene().name == "MainScene")
			{
				Scene.SendMessage<MainSceneHandler>("RefreshUI");
			}
		}
	}
	
	// =========================================================================
	
	private void OnPushMessageArrived(ControlCenter.Msg msg)
	{
		Debug.Log("OnPushMessageArrived");
		// The list is created lazily, so readers must handle null before the first push.
		if(pushMessages == null)
		{
			pushMessages = new List<ControlCenter.Msg>(); // 이 listㅔ는 msg를 파해치는 코드가 없어 추가됨.
		}
		pushMessages.Add(msg);
	}

	// =========================================================================
	
	public static bool IsAdInterstitialReward()
	{
		// No reward is offered until the ad manager reports two impressions, or while the hint
		// popup is open.
		if(Context.AdManager.ImpressionCount < 2 )
		{
			return false;
		}
		if(Scene.IsPopupOpen() && Scene.CurrentPopup().name == "GetHintPopup")
		{
			return false;
		}

		bool result = false;
		string date = PlayerPrefs.GetString("ADREWARD_TIME", "NONE");
		int adCount = PlayerPrefs.GetInt("ADREWARD_COUNT", 0);

		// ADREWARD_TIME is stored as a date at midnight, so Days > 0 means a later calendar date.
		// A date of today at 00:00 with a check at 01:00 tomorrow gives 1 day.
		if(date.Equals("NONE"))//첫 실행
		{
			PlayerPrefs.SetString("ADREWARD_TIME", DateTime.Now.ToString("yyyy/MM/dd"));
			PlayerPrefs.SetInt("ADREWARD", 1);
			PlayerPrefs.SetInt("ADREWARD_COUNT", 1);//광고 한번 본거
			result = true;
		}
		else
		{
			TimeSpan interval = DateTime.Now - DateTime.Parse(date);
			// On a new day, the count restarts at 1 and the stored date moves forward.
			if(PlayerPrefs.GetInt("ADREWARD", 0) == 0 && interval.Days > 0)//제일 처음이면서 날짜가 지난 경우
			{
				PlayerPrefs.SetString("ADREWARD_TIME", DateTime.Now.ToString("yyyy/MM/dd"));
				PlayerPrefs.SetInt("ADREWARD", 1);
				PlayerPrefs.SetInt("ADREWARD_COUNT", 1);//광고 한번 본거
				result = true;
			}
			else if(adCount < TOTAL_ADREWARD && PlayerPrefs.GetInt("ADREWARD", 0) == 0)//보낸적 없을때
			{
				PlayerPrefs.SetInt("ADREWARD", 1);
				PlayerPrefs.SetInt("ADREWARD_COUNT", ++adCount);
				result = true;
			}
		}
		return result;
	}

	// =========================================================================

	private void SetMaxChannelForClip()
	{
		// Each clip is capped at the given number of simultaneous channels. Connect and disconnect
		// sounds allow 3 so that quick successive links can overlap, and every other clip allows
		// 1.
		BMSound.Instance.warnOnSkip = false;

		BMSoundHelper.SetMaxChannelForClip ("popup_in", 1);
		BMSoundHelper.SetMaxChannelForClip ("popup_out", 1);
		BMSoundHelper.SetMaxChannelForClip ("button_click", 1);
		BMSoundHelper.SetMaxChannelForClip ("button_back", 1);
		
		BMSoundHelper.SetMaxChannelForClip ("clear_star1", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_star2", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_star3", 1);
		BMSoundHelper.SetMaxChannelForClip ("rotation", 1);
		BMSoundHelper.SetMaxChannelForClip ("bestmedal", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_fireworks1", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_fireworks2", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_fireworks3", 1);
		
		BMSoundHelper.SetMaxChannelForClip ("connect_metro", 3);
		BMSoundHelper.SetMaxChannelForClip ("connect_tram", 3);
		BMSoundHelper.SetMaxChannelForClip ("connect_bus", 3);
		BMSoundHelper.SetMaxChannelForClip ("connect_taxi", 3);
		BMSoundHelper.SetMaxChannelForClip ("connect_cruise", 3);
		BMSoundHelper.SetMaxChannelForClip ("connect_air", 3);
		BMSoundHelper.SetMaxChannelForClip ("disconnect", 3);

		BMSoundHelper.SetMaxChannelForClip ("giftbox_reward", 1);
		BMSoundHelper.SetMaxChannelForClip ("congratulation", 1);
		BMSoundHelper.SetMaxChannelForClip ("connect_fail", 1);
		BMSoundHelper.SetMaxChannelForClip ("hint", 1);
		BMSoundHelper.SetMaxChannelForClip ("clear_dailypuzzle", 1);
		BMSoundHelper.SetMaxChannelForClip ("notify_input", 1);
		BMSoundHelper.SetMaxChannelForClip ("complete", 1);
		
		BMSoundHelper.SetMaxChannelForClip ("giftbox_open", 1);
		BMSoundHelper.SetMaxChannelForClip ("empty", 1);
		BMSoundHelper.SetMaxChannelForClip ("gain_item", 1);
		BMSoundHelper.SetMaxChannelForClip ("stamp", 1);
		BMSoundHelper.SetMaxChannelForClip ("glowing", 1);
	}

	// =========================================================================

	public static void CloseOverlay()
	{
		// The overlay is closed only once. SetAds runs on every call, so calling this again
		// reapplies the ad mode.
		if(isShowRemoveAdsOverlay)
		{
			isShowRemoveAdsOverlay = false;
			Scene.CloseOverlay("RemoveAdsOverlay");
		}

		SetAds();
	}

	// =========================================================================

	private static void SetAds()
	{
		if(!UncleBill.IsRich)
		{
			Context.AdManager.Run (AdManagerMode.Banner | AdManagerMode.Interstitial | AdManagerMode.Video);
			// On first run, interstitials are postponed with SkipInterstitial(180.0f) after the
			// banner, interstitial and video ads start.
			if(Context.BMPlatform.isFirstRun)
			{
				Context.AdManager.SkipInterstitial(180.0f);
			}
		}
		else
		{
			// In the paid branch, all ads stop and the banner flag is cleared so the banner stays
			// hidden.
			Context.AdManager.Stop ();

			if(BannerAnchor.BannerActive)
			{
				BannerAnchor.BannerActive = false;
			}
		}
	}
}
