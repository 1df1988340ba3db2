/*
 * Limits rewarded videos to DAILY_REWARD_COUNT (5) per day. PlayerPrefs keep the current day under
 * "REWARD_DATE", stored as a "yyyy/MM/dd 00:00:00" string, and the number of videos shown that day
 * under "REWARD_COUNT". When the stored day differs from today, the count goes back to zero. A
 * video may be offered only while the count is below the limit and the ad manager has one ready.
 */
using UnityEngine;
using System;
using PriveLio;

public static class RewardVideoAd
{
	static int DAILY_REWARD_COUNT=5;
	static string rewardDateKey="REWARD_DATE";
	static string rewardCountKey="REWARD_COUNT";
	static public void Init()
	{
		SetRewardDate();
	}
	
	static public bool IsPossibleToShowVideo()
	{
		Debug.Log("Context.AdManager.IsPossibleToShowVideo() : "+Context.AdManager.IsPossibleToShowVideo());
		return (IsAvailableReward() && Context.AdManager.IsPossibleToShowVideo());
	}

	static public void ShowVideo(Action<bool> callback)
	{

		Context.AdManager.ShowVideo("rvzone", (result) =>
		{
			callback(result);
			// Counts every completed ShowVideo call, whatever `result` was, and runs after the
			// caller's callback.
			SetRewardCount();
			
		}, 0);
	}
	
	static public void SetRewardCount()
	{
		int rewardCount = PlayerPrefs.GetInt(rewardCountKey,0);
		rewardCount++;
		PlayerPrefs.SetInt(rewardCountKey,rewardCount);
		PlayerPrefs.Save();
	}
	
	static bool IsAvailableReward()
	{
		bool isAvailableReward=false;
		string date=PlayerPrefs.GetString(rewardDateKey,"NONE");
		// No stored day yet means nothing has been counted, so a reward is allowed.
		if(date=="NONE")
		{
			isAvailableReward=true;
		}
		else
		{
			// Today's date string matches the stored one, so the count for today applies. A
			// different day resets the count through SetRewardDate.
			if(DateTime.Now.ToString("yyyy/MM/dd 00:00:00")==date)
			{
				int cnt=PlayerPrefs.GetInt(rewardCountKey,0);
				if(cnt<DAILY_REWARD_COUNT)
				{
					isAvailableReward=true;
				}
			}
			else
			{
				SetRewardDate();
				isAvailableReward=true;
			}
		}
		return isAvailableReward;
	}

	static void SetRewardDate()
	{
		string date=PlayerPrefs.GetString(rewardDateKey,"NONE");
		
		if(DateTime.Now.ToString("yyyy/MM/dd 00:00:00")!=date)
		{
			PlayerPrefs.SetInt(rewardCountKey,0);
			PlayerPrefs.SetString(rewardDateKey,DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
			PlayerPrefs.Save();
		}
	}
}
