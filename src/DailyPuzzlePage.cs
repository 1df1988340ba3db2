using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using JsonFx.Json;
using UnityEngine;

public class DailyPuzzlePage : MonoBehaviour
{
	/// <summary>
	/// Cast to int, these values index the per-mode arrays (emptyRankingNotice, myScoreUI,
	/// myScoreCards, rankingScrollArea, buttonShowHide, isMyRankingShow); isMyRankingShow has one
	/// element, so only WORLD (0) fits it.
	/// </summary>
	enum RANKING_MODE
	{
		WORLD,
		FACEBOOK,
		GOOGLE_PLUS,
	}
	
	enum VIEW
	{
		CONNECTING,
		FAIL_TO_CONNECT,
		RANKING_BOARD,
		WINNIER,
	}

	/// <summary>
	/// Vertical spacing between ranking cards in local units; card i sits at y = -i*1.72 - 1, so i
	/// = 2 gives -4.44, and ContentLength is card count times this gap.
	/// </summary>
	const float CARD_GAP = 1.72f;
	const int RETRY_COUNT = 500;
	const string MSG_FAIL_SERVER = "OUCH!\nSome error occurred during\nserver connection.";
	const string MSG_FAIL_INTERNET = "Please check your network connection\nand try again.";
	const string DID_SEE_YESTERDAY_WINNERS_KEY = "DID_SEE_YESTERDAY_WINNERS";

	public Animator lockAnimator;
	public GameObject lockRoot;
	public GameObject unlockRoot;
	public tk2dUIScrollableArea scrollArea;
	public tk2dUIScrollableArea[] rankingScrollArea;
	public tk2dTextMesh[] timeLeftLabels;
	public tk2dTextMesh hintDescription;
	public UserRankingCard[] myScoreCards;
	public GameObject coloredPaper;
	public GameObject loadingMessage;
	public GameObject[] emptyRankingNotice;
	public GameObject[] buttonShowHide;
	public GameObject[] myScoreUI;
	public DailyRankingLoading loading;
	
	[HideInInspector] public DateTime serverDate;

	/// <summary>
	/// Upper bound on server-time fetch attempts in CoSaveScoreToDailyRanking.
	/// </summary>
	const int LOAD_TIME_RETRY_COUNT = 100;

	/// <summary>
	/// Pooled cards that show the player's own entries; emptied on each board refresh, together
	/// with the pool release.
	/// </summary>
	List<UserRankingCard> myrankingCardsInTop100 = new List<UserRankingCard>();
	List<Package> packages;
	List<Package> packageList = new List<Package>();

	/// <summary>
	/// Current ranking mode as an array index; it starts at 0 and is set only to WORLD, which is
	/// also 0.
	/// </summary>
	int mode = 0;
	EaseType ease = EaseType.EaseInOutCubic;
	float duration = 1.2f;
	int currentAniIndex = -1;
	bool isStopBubbleAni = false;
	bool didSuccessLoadTimeData;
	/// <summary>
	/// Per-mode toggle state for the player's own card, flipped only when the slide tween
	/// completes.
	/// </summary>
	bool[] isMyRankingShow = new bool[1];
	
	#region MonoBehaviour
	
	void Awake()
	{
		CheckInspector();
	}
	
	#endregion
	
	#region Public
	
	/// <summary>
	/// The lockedDailyPuzzle flag wins and keeps the lock view. The unlocked board loads only after
	/// the unlock animation has already been played once. Either way SetPlayerId runs afterwards.
	/// </summary>
	public void SetData()
	{
		if(DataContainer<Root>.Data.gameData.record.lockedDailyPuzzle)
		{
			lockRoot.transform.localScale = Vector3.one;
			coloredPaper.SetActive(false);
			
			lockRoot.SetActive(true);
			lockAnimator.Play("lock");
			
			unlockRoot.SetActive(false);
		}
		else if(DataContainer<Root>.Data.gameData.record.showUnlockDailyPuzzleAnimation)
		{
			unlockRoot.transform.localScale = Vector3.one;
			coloredPaper.SetActive(false);
			
			lockRoot.SetActive(false);
			unlockRoot.SetActive(true);
			
			UpdateDailyRankingBoardUI();
		}
		else
		{
			lockRoot.transform.localScale = Vector3.one;
			coloredPaper.SetActive(false);
			
			lockRoot.SetActive(true);
			lockAnimator.Play("lock");
			
			unlockRoot.SetActive(false);
		}
		
		SetPlayerId();
	}
	
	/// <summary>
	/// CoUnLockBubble waits 0.5 s and then starts CoUnlockAnimation by name.
	/// </summary>
	public void ShowUnlockAnimation()
	{
		StartCoroutine("CoUnLockBubble");
	}
	
	public void ShowBubbleAnimation()
	{
		isStopBubbleAni = false;
	}
	
	#endregion
	
	#region Event
	
	void OnEnable(){}
	
	/// <summary>
	/// These strings must match the coroutine method names exactly. Coroutines started from an
	/// IEnumerator object, such as CoSaveScoreToDailyRanking, are not covered by these name-based
	/// stops.
	/// </summary>
	void OnDisable()
	{
		StopCoroutine("coUpdateTimeLeftFromServerTime");
		StopCoroutine("coUpdateTimeLeftFromLocalTime");
		StopCoroutine("CoUpdateDailyRankingData");
		StopCoroutine("CoStartTimer");
	}
	
	#endregion
	
	#region Private
	
	/// <summary>
	/// Makes up to LOAD_TIME_RETRY_COUNT server-time fetches. After a successful fetch it makes up
	/// to 10 save attempts one second apart, then invokes the callback.
	/// </summary>
	IEnumerator CoSaveScoreToDailyRanking(string record, Action callback)
	{
		didSuccessLoadTimeData = false;
		
		// Convert.ToInt32 throws FormatException on non-numeric text; the only caller passes a
		// non-empty stored string.
		int offlineRecord = Convert.ToInt32(record);
		
		for(int retry = 0; retry < LOAD_TIME_RETRY_COUNT; retry++)
		{
			// Once one time fetch succeeds, the outer loop ends after that fetch's save attempts,
			// whatever the save result.
			if(didSuccessLoadTimeData) break;
			
			var www = DailyRanking.GetServerTime();
			yield return www;
			
			if(www.error == null)
			{
				didSuccessLoadTimeData = true;
				
				string formatString = "yyyyMMddHHmmss";
				string dateString = www.text.ToString();
				// This local hides the serverDate field, so the field is left unchanged here.
				var serverDate = DateTime.ParseExact(dateString, formatString, null);
				
				bool didSuccessSave = false;
				for(int retrySave = 0; retrySave < 10; retrySave++)
				{
					if(didSuccessSave) break;
					
					// The stored offline record is cleared once the save reports success; a failed
					// save keeps it for the next try.
					DailyRanking.SaveBestScore(offlineRecord, serverDate, success => { 
						didSuccessSave = success;
						if(!success) return;
						PlayerPrefs.SetString("DAILY_PUZZLE_OFFLINE_RECORD", string.Empty);
						PlayerPrefs.Save();
					});
					
					// The one-second wait gives the asynchronous save callback time to set
					// didSuccessSave before the next check.
					yield return new WaitForSeconds(1.0f);
				}
			}
			else
			{
				didSuccessLoadTimeData = false;
				// 실패
			}
		}
		
		// The callback runs once, after the tries end, so it also fires after failed time fetches.
		if(callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Parses the yyyyMMddHHmmss server text into the serverDate field and counts down one second
	/// per tick to DailyRanking.GetTomorrow. The labels use the Hours/Minutes/Seconds components,
	/// so a span of 3h 5m 9s shows "03h", "05m", "09s".
	/// </summary>
	IEnumerator coUpdateTimeLeftFromServerTime(string dateString)
	{
		string formatString = "yyyyMMddHHmmss";
		serverDate = DateTime.ParseExact(dateString, formatString, null);

		// ParseExact throws FormatException when the text does not match the pattern.
		var ts = DailyRanking.GetTomorrow(dateString) - serverDate;
		
		while(true)
		{
			timeLeftLabels[0].text = string.Format("{0:D2}h", ts.Hours);
			timeLeftLabels[1].text = string.Format("{0:D2}m", ts.Minutes);
			timeLeftLabels[2].text = string.Format("{0:D2}s", ts.Seconds);
			
			yield return new WaitForSeconds(1);
			
			ts = ts.Subtract(TimeSpan.FromSeconds(1));
			
			// At zero it resets the stored day data and reloads the board; that reload restarts a
			// countdown, so this one ends.
			if(ts.TotalSeconds <= 0)
			{
				ResetDailyRankingData();
				UpdateDailyRankingBoardUI();
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Counts down to the next local midnight. Unlike the server version it keeps running after a
	/// reset, recomputing the span to the following midnight.
	/// </summary>
	IEnumerator coUpdateTimeLeftFromLocalTime()
	{
		var ts = DateTime.Today.AddDays(1) - DateTime.Now;

		while(true)
		{
			timeLeftLabels[0].text = string.Format("{0:D2}h", ts.Hours);
			timeLeftLabels[1].text = string.Format("{0:D2}m", ts.Minutes);
			timeLeftLabels[2].text = string.Format("{0:D2}s", ts.Seconds);

			yield return new WaitForSeconds(1);
			
			ts = ts.Subtract(TimeSpan.FromSeconds(1));
			
			if(ts.TotalSeconds <= 0)
			{
				ResetDailyRankingData();
				
				ts = DateTime.Today.AddDays(1) - DateTime.Now;
			}
		}
	}
	
	/// <summary>
	/// The flag is saved first so that SetData takes the unlocked branch next time even if the
	/// animation is cut short.
	/// </summary>
	IEnumerator CoUnlockAnimation()
	{
		// 한번 보여준 것으로 마킹
		DataContainer<Root>.Data.gameData.record.showUnlockDailyPuzzleAnimation = true;
		DataContainer<Root>.Data.gameData.SaveContext();

		yield return new WaitForSeconds(0.1f);

		coloredPaper.SetActive(true);

		lockAnimator.Play("unLock");
		
		yield return new WaitForSeconds(1.0f);
		
		HOTween.To(lockRoot.transform, 0.5F, 
					"localScale", Vector3.zero);
		
		// The unlock root starts at zero scale so the tween grows it from nothing while the lock
		// shrinks over the same 0.5 s.
		unlockRoot.transform.localScale = Vector3.zero;
		unlockRoot.SetActive(true);
		
		HOTween.To(unlockRoot.transform, 0.5F, 
					"localScale", Vector3.one);
		
		yield return new WaitForSeconds(0.5f);
		
		lockRoot.SetActive(false);
		
		yield return new WaitForSeconds(0.7f);
		
		coloredPaper.SetActive(false);

		UpdateDailyRankingBoardUI();
	}
	
	IEnumerator CoUnLockBubble()
	{
		yield return new WaitForSeconds(0.5f);
		
		lockAnimator.enabled = true;
		StartCoroutine("CoUnlockAnimation");
	}

	public void StopBubbleAnimation()
	{
		isStopBubbleAni = true;
	}
	
	public void StartTimer()
	{
		StartCoroutine("CoStartTimer");
	}
	
	void OnClickLockDailyPuzzle(tk2dUIItem item)
	{
		Debugger.Assert(item != null, "DailyPuzzlePage.OnClickLockDailyPuzzle.item");
	}
	
	/// <summary>
	/// Slides the current mode's card parent over 0.2 s. The Kill call stops any slide still
	/// running on that transform before a new one begins.
	/// </summary>
	void OnClickShowHideMyProfile()
	{
		var card = myScoreCards[mode];
		var myRankingCard = card.transform.parent;
		HOTween.Kill(myRankingCard);
		
		Vector3 pos = Vector3.zero;
		// When the flag is false, the card moves to y -1.6 and the flag then becomes true with the
		// On child shown; when true, it moves back to 0 and flips to false.
		if(isMyRankingShow[mode])
		{
			pos = Vector3.zero;
		}
		else
		{
			pos = new Vector3(0f, -1.6f, 0f);
		}
		var tweenParams = new TweenParms()
			.Prop("localPosition", pos)
			.OnComplete(
			delegate
			{
				isMyRankingShow[mode] = !isMyRankingShow[mode];
				
				if(isMyRankingShow[mode])
				{
					buttonShowHide[mode].transform.Find("Off").gameObject.SetActive(false);
					buttonShowHide[mode].transform.Find("On").gameObject.SetActive(true);
				}
				else
				{
					buttonShowHide[mode].transform.Find("Off").gameObject.SetActive(true);
					buttonShowHide[mode].transform.Find("On").gameObject.SetActive(false);
				}
			});
		
		HOTween.To(myRankingCard, 0.2f, tweenParams);
	}
	
	/// <summary>
	/// Both paths call CheckDailyRewardTime before starting a countdown, so a stale day's data is
	/// cleared before the timer shows.
	/// </summary>
	IEnumerator CoStartTimer()
	{
		// 서버에 접속해서 서버 타임을 가져온다.
		// 실패시 로컬타임을 사용한다.
		var www1 = DailyRanking.GetServerTime();
		yield return www1;
		
		if(www1.error != null)
		{
			// 로컬 타임을 가져온다.
			CheckDailyRewardTime(DateTime.Now.ToString("yyyyMMdd"));
			StartCoroutine("coUpdateTimeLeftFromLocalTime");
		}
		else if(www1.text == null)
		{
			CheckDailyRewardTime(DateTime.Now.ToString("yyyyMMdd"));
			StartCoroutine("coUpdateTimeLeftFromLocalTime");
		}
		else
		{
			// 서버에서 다음 트랜잭션 정각에 데일리 퍼즐 랭킹 초기화 할 수 있도록
			// 서버 타임 확인 후 다음 초기화 시간을 체크함.
			string now = www1.text;
			
			CheckDailyRewardTime(now);
			
			StartCoroutine("coUpdateTimeLeftFromServerTime", now);
		}
	}
	
	/// <summary>
	/// Requests the rankings and then the server time. After both finish it hides the loading
	/// spinner. A ranking failure, an empty parse result or missing time text falls back to a
	/// server-error message and the local countdown.
	/// </summary>
	IEnumerator CoUpdateDailyRankingData()
	{
		// www를 통해서 Daily Puzzle 정보 전달받는 코드
		WWW www1 = DailyRanking.GetWWW();

		// 로딩시간 계산
		float t = Time.realtimeSinceStartup;

		UnityEngine.Debug.Log("CoUpdateDailyRankingData Begin");
		
		yield return www1;

		t = Time.realtimeSinceStartup - t;

		var www2 = DailyRanking.GetServerTime();
		yield return www2;
		
		loading.gameObject.SetActive(false);

		if(www1.error != null)
		{
			// 서버 접속 실패
			UnityEngine.Debug.LogError("CoUpdateDailyRankingData : " + www1.error);
			loadingMessage.SetActive(true);
			loadingMessage.GetComponent<tk2dTextMesh>().text = MSG_FAIL_SERVER;

			// 로컬 타임을 가져온다.
			CheckDailyRewardTime(DateTime.Now.ToString("yyyyMMdd"));
			StartCoroutine("coUpdateTimeLeftFromLocalTime");
		}
		else
		{
			UnityEngine.Debug.Log("CoUpdateDailyRankingData End");
			// 서버 접속 성공
			DailyRankingInfo rankingInfo = JsonReader.Deserialize<DailyRankingInfo>(www1.text);
			
			// Success needs both a parsed ranking and server time text; otherwise the page takes
			// the same fallback as a failed connection.
			if(rankingInfo == null || www2.text == null)
			{
				loadingMessage.SetActive(true);
				loadingMessage.GetComponent<tk2dTextMesh>().text = MSG_FAIL_SERVER;

				// 로컬 타임을 가져온다.
				CheckDailyRewardTime(DateTime.Now.ToString("yyyyMMdd"));
				StartCoroutine("coUpdateTimeLeftFromLocalTime");
			}
			else
			{
				string now = www2.text;

				CheckDailyRewardTime(now);

				// 서버에서 다음 트랜잭션 정각에 데일리 퍼즐 랭킹 초기화 할 수 있도록
				// 서버 타임 확인 후 다음 초기화 시간을 체크함.
				StartCoroutine("coUpdateTimeLeftFromServerTime", now);
				
				// 모든 랭킹 저장
				var todayRanking = rankingInfo.lineconnecthex_daily_today;
				UpdateUserRankings(RANKING_MODE.WORLD, todayRanking);
				mode = (int)RANKING_MODE.WORLD;
				
				var yesterdayRanking = rankingInfo.lineconnecthex_daily_yesterday;
				
				var didSeeYesterDayAward = PlayerPrefs.GetString(DID_SEE_YESTERDAY_WINNERS_KEY);
				// StartCoroutine runs coUpdateTimeLeftFromServerTime up to its first yield at
				// once, so serverDate has already been set from this response when it is read
				// here.
				var yesterDayString = serverDate.ToString("yyMMdd");
				var didSeeAward = string.Equals(yesterDayString, didSeeYesterDayAward);
				if(didSeeAward == false)
				{
					ShowDailyPuzzleAward(RANKING_MODE.WORLD, yesterdayRanking);
				}
			}
		}
	}

	/// <summary>
	/// An empty list shows the notice and the empty-player card. Otherwise it fills the player's
	/// card from entries matching Profile.ADID, lays out one pooled card per entry, and sets the
	/// scroll content length.
	/// </summary>
	void UpdateUserRankings(RANKING_MODE mode, List<DailyPuzzleScore> todayRanking)
	{
		bool emptyRanking = todayRanking.Any() == false;
		emptyRankingNotice[(int)mode].SetActive(emptyRanking);
		if(emptyRanking == true)
		{
			SetEmptyPlayerData(mode);
		}
		else
		{
			// 유저 아이디에 해당하는 카드 찾기
			bool found = false;
			var inTop100 = IsMyRankinginTop100(todayRanking);
			
			for(int i = 0; i < todayRanking.Count; i++)
			{
				// A null entry ends the list for both loops and for IsMyRankinginTop100.
				if(todayRanking[i] == null)	break;
				
				if(todayRanking[i].playerid == PriveLio.Profile.ADID)
				{
					myScoreUI[(int)mode].SetActive(true);
					var card = myScoreCards[(int)mode];
					
					// IsMyRankinginTop100 returns 2 when the player appears more than once and 1
					// when once; with several matches, the last matching entry fills the card.
					if(inTop100 > 1)
					{
						card.SetDataForMyCard(todayRanking[i], true);
					}
					else if(inTop100 == 1)
					{
						card.SetDataForMyCard(todayRanking[i], false);
					}
					
					found = true;
				}
			}
			
			tk2dUIScrollableArea area = rankingScrollArea[(int)mode];
			var guideLine = area.transform.Find("Contents");
			// 최대 100개 정보만 표시해준다.
			for(int i = 0; i < todayRanking.Count; i++)
			{
				if(todayRanking[i] == null)	break;
				
				var isMyScore = todayRanking[i].playerid == PriveLio.Profile.ADID;
				// 상단에 정보를 별도로 표시해주므로 마지막에 자신의 순위와 겹치는 
				// 카드를 안나오게 한다.
				if(i == todayRanking.Count-1 && isMyScore)
				{
					break;
				}
				
				var card = BMPool.GetItem<UserRankingCard>("UserRankingCard", guideLine);
				if(isMyScore)
				{
					myrankingCardsInTop100.Add(card);
				}
				
				card.SetData(todayRanking[i]);
				
				// Cards stack downward by index, starting 1 unit below the content origin.
				card.transform.localPosition = new Vector3(0, i*-CARD_GAP-1, 0);
				card.transform.localScale = Vector3.one;
			}
			
			if(found == false)
			{
				SetEmptyPlayerData(mode);
			}

			int rankingLength;
			if(found == true)
			{
				// 마지막 순위 유저는 표시하지 않으므로 제외 시킴.
				rankingLength = todayRanking.Count - 1; // contents 길이 구하기 위해서 -1
			}
			else
			{
				rankingLength = todayRanking.Count;
			}

			area.ContentLength = rankingLength*CARD_GAP;
		}
	}

	/// <summary>
	/// Counts entries matching Profile.ADID up to the first null and caps the result: 0, 1, or 2
	/// for two or more.
	/// </summary>
	int IsMyRankinginTop100(List<DailyPuzzleScore> rankingList)
	{
		var result = 0;
		
		for(int i = 0; i < rankingList.Count; i++)
		{
			if(rankingList[i] == null) break;
			
			if(rankingList[i].playerid == PriveLio.Profile.ADID) result++;
		}
		
		if(result > 1)
			return 2;
		else if(result == 1)
			return 1;
		else
			return 0;
	}

	/// <summary>
	/// Only the first three entries (i 0 to 2) are checked for the player. A match queues the award
	/// popup with the list, the flag and serverDate; otherwise the reset popup gets serverDate. An
	/// empty list queues nothing.
	/// </summary>
	void ShowDailyPuzzleAward(RANKING_MODE mode, List<DailyPuzzleScore> yesterdayRanking)
	{
		bool emptyRanking = yesterdayRanking.Any() == false;
		if(emptyRanking == true)
		{
			return;
		}
		
		int index = -1;
		
		for (int i = 0; i < yesterdayRanking.Count; i++)
		{
			if(yesterdayRanking[i] == null) break;
			if(i == 3) break;
			
			if(yesterdayRanking[i].playerid == PriveLio.Profile.ADID)
			{
				index = i;
			}
		}
		
		var iswinner = false;
		
		if(index > -1 && index <= 3)
		{
			iswinner = true;
		}
		
		if(iswinner)
		{
			var param = new object[] { yesterdayRanking, iswinner, serverDate };
			Scene.QueuePopup("DailyPuzzleAwardPopup", param, null);
		}
		else
		{
			var param = new object[] { serverDate };
			Scene.QueuePopup("DailyPuzzleResetPopup", param, null);
		}
	}
	
	void SetEmptyPlayerData(RANKING_MODE mode)
	{
		myScoreUI[(int)mode].SetActive(true);
		var card = myScoreCards[(int)mode];
		
		card.SetDataForMyCardEmpty();
	}
	
	void UpdateDailyRankingBoardUI()
	{
		loadingMessage.SetActive(false);
		
		loading.gameObject.SetActive(true);
		loading.AnimateConnecting("Connecting ...");

		// The player's card area stays hidden until the ranking data turns it back on.
		myScoreUI[mode].SetActive(false);
		
		// Stale cards go back to the pool before new data arrives, so repeated refreshes don't
		// stack cards.
		AbandonAllCards();
		
		myrankingCardsInTop100.Clear();

		// 오프라인 상태이면 리턴
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			// 오프라인
			loadingMessage.SetActive(true);
			loadingMessage.GetComponent<tk2dTextMesh>().text = MSG_FAIL_INTERNET;
			loading.gameObject.SetActive(false);
			
			// 로컬 타임을 가져온다.
			CheckDailyRewardTime(DateTime.Now.ToString("yyyyMMdd"));
			StartCoroutine("coUpdateTimeLeftFromLocalTime");
			
			return;
		}

		string offlineRecord = PlayerPrefs.GetString("DAILY_PUZZLE_OFFLINE_RECORD", string.Empty);
		// A pending offline score is uploaded first; the ranking fetch runs in the callback so the
		// board can include that score.
		if(offlineRecord != string.Empty)
		{
			// 데일리 퍼즐 랭킹 오프라인 성적 저장

			StartCoroutine(CoSaveScoreToDailyRanking(offlineRecord, 
			delegate 
			{
				// 성적 저장 이후 다시 갱신
				StartCoroutine("CoUpdateDailyRankingData");

				// The hint text depends on the DAILY_PUZZLE_REWARD flag, which
				// ResetDailyRankingData sets back to 0.
				if(PlayerPrefs.GetInt("DAILY_PUZZLE_REWARD", 0) == 0)
				{
					hintDescription.text = "Solve puzzles within 2 min\n" +
										   "and get a hint! Once a day!";
				}
				else
				{
					hintDescription.text = "Rank in the Top3\n" +
										   "and Get lots of hints!";
				}

				hintDescription.Commit();
			}));
		}
		else
		{
			StartCoroutine("CoUpdateDailyRankingData");

			if(PlayerPrefs.GetInt("DAILY_PUZZLE_REWARD", 0) == 0)
			{
				hintDescription.text = "Solve puzzles within 2 min\n" +
									   "and get a hint! Once a day!";
			}
			else
			{
				hintDescription.text = "Rank in the Top3\n" +
									   "and Get lots of hints!";
			}

			hintDescription.Commit();
		}
	}
	
	/// <summary>
	/// Clears the stored date, record, offline record and reward flag that belong to the current
	/// daily puzzle day.
	/// </summary>
	void ResetDailyRankingData()
	{
		PlayerPrefs.SetString("DAILY_PUZZLE_DATE", string.Empty);
		PlayerPrefs.SetString("DAILY_PUZZLE_RECORD", string.Empty);
		PlayerPrefs.SetString("DAILY_PUZZLE_OFFLINE_RECORD", string.Empty);
		PlayerPrefs.SetInt("DAILY_PUZZLE_REWARD", 0);
		PlayerPrefs.Save();
	}
	
	void AbandonAllCards()
	{
		var items = BMPool.GetUsingItems("UserRankingCard");
		for(int i = 0; i < items.Count; i++)
		{
			BMPool.Abandon(items[i]);
		}
	}
	
	/// <summary>
	/// PLAYER_ID defaults to ADID. While it still equals ADID, a new id of "ID" plus eight random
	/// digits, such as "ID04718263", is stored; after that the stored id stays.
	/// </summary>
	void SetPlayerId()
	{
		var androidId = PriveLio.Profile.ADID;
		var playerId = PlayerPrefs.GetString("PLAYER_ID", androidId);
		
		string newId = "ID";
		string digits = "0123456789";

		if(playerId.Equals(androidId))
		{
			for(int i = 0; i < 8; i++)
			{
				newId += digits[UnityEngine.Random.Range(0, digits.Length)];
			}
			PlayerPrefs.SetString("PLAYER_ID", newId);
			PlayerPrefs.Save();
		}
	}
	
	void PrintDailyPuzzleData(DailyRankingInfo rankingInfo)
	{
		for(int i = 0; i < rankingInfo.lineconnecthex_daily_today.Count; i++)
		{
			UnityEngine.Debug.Log("i : " + i + ", rank : " + rankingInfo.lineconnecthex_daily_today[i].rank);
		}
	}
	
	/// <summary>
	/// Compares the first eight characters (yyyyMMdd) with the stored DAILY_PUZZLE_DATE and resets
	/// on a mismatch; an empty stored date resets nothing. Substring throws if the text is shorter
	/// than eight characters.
	/// </summary>
	void CheckDailyRewardTime(string timeStr)
	{
		var today = timeStr.Substring(0, 8);
		var early = PlayerPrefs.GetString("DAILY_PUZZLE_DATE", string.Empty);
		
		if(early != string.Empty)
		{
			if(today != early)
			{
				ResetDailyRankingData();
			}
		}
	}
	
	void CheckInspector()
	{
		Debugger.Assert(lockRoot != null, "DailyPuzzlePage.lockRoot");
		Debugger.Assert(unlockRoot != null, "DailyPuzzlePage.unlockRoot");
		Debugger.Assert(scrollArea != null, "DailyPuzzlePage.scrollArea");
		Debugger.Assert(timeLeftLabels != null, "DailyPuzzlePage.timeLeftLabels");
		Debugger.Assert(hintDescription != null, "DailyPuzzlePage.hintDescription");
		Debugger.Assert(coloredPaper != null, "DailyPuzzlePage.coloredPaper");
	}
	
	#endregion
}

#region DailyPuzzleInfo

/// <summary>
/// Target of JsonReader.Deserialize; the field names must match the JSON keys for today's and
/// yesterday's lists.
/// </summary>
public class DailyRankingInfo
{
	public List<DailyPuzzleScore> lineconnecthex_daily_today;
	public List<DailyPuzzleScore> lineconnecthex_daily_yesterday;
}

#endregion

#region DailyPuzzleScore

public class DailyPuzzleScore : PlayerScore
{
	public float rank
	{
		get{ return GetFloat("rank"); }
		set{ SetProperty("rank", value); }
	}

	public DateTime date
	{
		private set{ SetProperty("date", value); }
		// When no date key is present, the getter returns the current local time.
		get{ return ContainsKey("date") ? (DateTime)this["date"] : DateTime.Now; }
	}
	
	public DailyPuzzleScore()
	{
	}

	/// <summary>
	/// Copies every key into the base dictionary except "date", which is read as seconds since the
	/// Unix epoch, so a value of 86400 gives one day after the epoch.
	/// </summary>
	public DailyPuzzleScore(System.Collections.IDictionary data)
	{
		foreach(string key in data.Keys)
		{
			if(key == "date")
			{
				DateTime dtTime = new DateTime(1970,1,1,0,0,0);
				date = dtTime.AddSeconds(Convert.ToDouble(data[key]));
			}
			else
			{
				base[key] = data[key];
			}

		}
	}
}

#endregion
