/*
 * Turns saved game progress into platform achievements and a star leaderboard score. Each public
 * Report method reads the shared data root through DataContainer and builds a key from the common
 * prefix plus a suffix. It then passes the key to SaveKey, which reports it once and records that
 * in PlayerPrefs. The methods keep no state of their own besides PlayerPrefs, so they may be
 * called repeatedly and in any order.
 */
using UnityEngine;
using static PriveLio.Context;

public static class AchievementHandler {

	static string achieveHeadKey = "com.privelio.ap.lineconnecthex.achievement.";

	/// <summary>
	/// Reports the achievement as 100 percent progress, then stores a flag under the key plus
	/// "_Achieved" so later calls for the same key do nothing. The report result is not checked
	/// here because the callback is null, and the flag is written and saved straight after the
	/// call.
	/// </summary>
	static void SaveKey(string achieveKey)
	{
		string saveKey = achieveKey + "_Achieved";
		if(!PlayerPrefs.HasKey(saveKey))
		{
			PriveLio.SocialInfoReporter.ReportProgress(100f, SocialPlatformBase.GetSocialKey(achieveKey), null);
			PlayerPrefs.SetInt(saveKey, 1);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The thresholds are separate ifs, not else-if, so one call unlocks every tier at or below the
	/// count. With 120 clears, beginner, novice, apprentice and trainee all pass through SaveKey,
	/// which skips any already flagged.
	/// </summary>
	public static void ReportLevelClearAchievement()
	{
		string achieveKey = string.Empty;
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 10)
		{
			achieveKey = achieveHeadKey + "beginner";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 30)
		{
			achieveKey = achieveHeadKey + "novice";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 50)
		{
			achieveKey = achieveHeadKey + "apprentice";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 100)
		{
			achieveKey = achieveHeadKey + "trainee";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 300)
		{
			achieveKey = achieveHeadKey + "amateur";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 500)
		{
			achieveKey = achieveHeadKey + "hexaplayer";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 1000)
		{
			achieveKey = achieveHeadKey + "qualifiedplayer";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 1200)
		{
			achieveKey = achieveHeadKey + "expert";
			SaveKey(achieveKey);
		}
	}
	
	/// <summary>
	/// Unlike the achievements, the score has no PlayerPrefs guard, so the current total star count
	/// is sent on every call.
	/// </summary>
	public static void ReportTotalStarAchievement()
	{
		string achieveKey = "com.privelio.ap.lineconnecthex.leaderboard.stars";
		int score = DataContainer<Data.Root>.Data.GetTotalStarCount();
		PriveLio.SocialInfoReporter.ReportScore(score, SocialPlatformBase.GetSocialKey(achieveKey), null);
	}
	
	/// <summary>
	/// Each short key yields two achievements: prefix plus key when the package is cleared, and
	/// prefix plus "perfect" plus key when it is perfect-cleared. The helpers match the short key,
	/// not the full one, against the package tables.
	/// </summary>
	public static void ReportPackageAchievement()
	{
		string [] packageKey = new string[] {
												"classicbeginner",
												"classicchallenger",
												"classicregular",
												"classicpro",
												"classicmaster",
												"terminalbeginner",
												"terminalchallenger",
												"terminalregular",
												"rushhourbeginner",
												"rushhourchallenger"
											};
		for(int i=0, end=packageKey.Length; i<end; i++)
		{
			string achieveKey = achieveHeadKey + packageKey[i];
			if(IsCompleteAchieved(packageKey[i]))
			{
				SaveKey(achieveKey);
			}
			achieveKey = achieveHeadKey + "perfect" + packageKey[i];
			if(IsPerfectAchieved(packageKey[i]))
			{
				SaveKey(achieveKey);
			}
		
		}
	}
	
	public static void ReportRateAchievement()
	{
		if(DataContainer<Data.Root>.Data.gameData.record.rated)
		{
			string achieveKey = achieveHeadKey + "ratehexafan";
			SaveKey(achieveKey);
		}
	}

	/// <summary>
	/// This has no condition, so the caller decides when the tutorial counts as done; SaveKey keeps
	/// it to one report.
	/// </summary>
	public static void ReportTutorialAchievement()
	{
		string achieveKey = achieveHeadKey + "justbegan";
		SaveKey(achieveKey);
	}

	public static void ReportPurchaseAdsfreeAchievement()
	{
		if(DataContainer<Data.Root>.Data.gameData.record.isPurchaseAdsfree)
		{
			string achieveKey = achieveHeadKey + "remember,noads";
			SaveKey(achieveKey);
		}
	}
	
	public static void ReportPurchaseHintAchievement()
	{
		if(DataContainer<Data.Root>.Data.gameData.record.isPurchaseHint)
		{
			string achieveKey = achieveHeadKey + "givemehint";
			SaveKey(achieveKey);
		}
	}
	
	public static void ReportWatchVideoAchievement()
	{
		if(DataContainer<Data.Root>.Data.gameData.record.isWatchVideo)
		{
			string achieveKey = achieveHeadKey + "videostar";
			SaveKey(achieveKey);
		}
	}
	
	/// <summary>
	/// This follows the same cumulative pattern as level clears, with tiers at 1, 10, 50 and 100
	/// hints.
	/// </summary>
	public static void ReportHintCountAchievement()
	{
		string achieveKey = string.Empty;
		if(DataContainer<Data.Root>.Data.gameData.record.hintCount >= 1)
		{
			achieveKey = achieveHeadKey + "igotit";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.gameData.record.hintCount >= 10)
		{
			achieveKey = achieveHeadKey + "needmorehints";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.gameData.record.hintCount >= 50)
		{
			achieveKey = achieveHeadKey + "moreandmore";
			SaveKey(achieveKey);
		}
		if(DataContainer<Data.Root>.Data.gameData.record.hintCount >= 100)
		{
			achieveKey = achieveHeadKey + "hundredhint";
			SaveKey(achieveKey);
		}
	}

	/// <summary>
	/// Returns the didClear flag of the first package table whose achieveKey equals the short key;
	/// a key with no matching table yields false.
	/// </summary>
	static bool IsCompleteAchieved(string achieveKey) 
	{
		bool isClear = false;
		for(int i=0; i<DataContainer<Data.Root>.Data.packageTables.Length; i++)
		{
			if(DataContainer<Data.Root>.Data.packageTables[i].achieveKey == achieveKey)
			{
				if(DataContainer<Data.Root>.Data.packageTables[i].record.didClear)
				{
					isClear = true;
				}
				break;
			}
		}
		return isClear;
	}

	/// <summary>
	/// Does the same lookup as IsCompleteAchieved but returns the table's IsPerfectClear result.
	/// </summary>
	static bool IsPerfectAchieved(string achieveKey) 
	{
		bool isClear = false;
		for(int i=0; i<DataContainer<Data.Root>.Data.packageTables.Length; i++)
		{
			if(DataContainer<Data.Root>.Data.packageTables[i].achieveKey == achieveKey)
			{
				if(DataContainer<Data.Root>.Data.packageTables[i].IsPerfectClear())
				{
					isClear = true;
				}
				break;
			}
		}
		return isClear;
	}
}
