/*
 * Grants one daily attendance reward each time the popup opens and shows the week's progress. A
 * comma-separated PlayerPrefs string holds a cycle counter in slot 0 and seven day slots, where
 * "0" marks an unclaimed day and any other value is the amount given. On entry it also stores
 * today's date and starts a new cycle when day seven is filled. It then rewards the first
 * unclaimed day, saves the string and plays the reveal coroutine. That coroutine hides the confirm
 * button until it ends, and escape is ignored while the button is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;

public class AttendPopupHandler : MonoBehaviour, IPopupWnd {

	public DayItem[] daily;
	public GameObject coloredPapaer;
	public GameObject confirmButton;

	public void DoDataExchange() {
		
	}

	#region Daily reward	

	string[] dailyRewardInfo;
	public void OnEnterPopup(object param) {
		
		
		string rewardKey = "REWARD";

		string reward = PlayerPrefs.GetString(rewardKey, "0,0,0,0,0,0,0,0");		

		
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Today.ToString("yyyy/MM/dd"));

		PlayerPrefs.Save();

		coloredPapaer.SetActive(false);
		dailyRewardInfo = reward.Split(',');


		
	// Example: stored "2,1,1,1,1,1,1,1" becomes "3,0,0,0,0,0,0,0", so the counter goes up and all
	// seven days reset.
	if(dailyRewardInfo[7] != "0")
		{	
			PlayerPrefs.SetString(rewardKey, (Convert.ToInt32(dailyRewardInfo[0]) + 1) + ",0,0,0,0,0,0,0");
			PlayerPrefs.Save();
			reward = PlayerPrefs.GetString(rewardKey, "0,0,0,0,0,0,0,0");
			dailyRewardInfo = reward.Split(',');
		}

		
		int first = -1;
		for(int i = 1; i < 8; i ++) {
			if(first == -1 && dailyRewardInfo[i] == "0") {
				int rewardCount = 1;
				// Day seven gives a numbered gift while the counter is below 3: counter 0 gives
				// gift1 and counter 2 gives gift3. From counter 3 on, day seven gives hints like
				// the other days.
				if(i == 7 && Convert.ToInt32(dailyRewardInfo[0]) < 3){

					//8,9,10일차에 따라 보상이 달라짐									
					PriveLio.Wallet.Gain("gift" + (Convert.ToInt32(dailyRewardInfo[0]) + 1), 1, "daily");

					//select open giftbox 

					daily[i-1].SetAttendUI(i-1, 0, rewardCount, true);
					

				} else {
					
					rewardCount = daily[i-1].GetRewardHint(i -1);	
					PriveLio.Wallet.Gain("Hint", rewardCount, "daily");

					daily[i-1].SetAttendUI(i-1, 0, rewardCount, false);
					
				}


				// Writing the count into the slot marks the day as claimed before SetDailyReward
				// saves the string.
				dailyRewardInfo[i] = rewardCount.ToString();
				SetDailyReward();
				first = i;

				StartCoroutine(CoDailyReward( i- 1));

			} else if(dailyRewardInfo[i] == "0") {
				daily[i-1].SetAttendUI(i-1, 1, Convert.ToInt32(dailyRewardInfo[i]), false);				
			} else {
				daily[i-1].SetAttendUI(i-1, -1, Convert.ToInt32(dailyRewardInfo[i]), false);				
			}
		}

		BMSoundHelper.Play("popup_in");
	}
	void SetDailyReward() {		
		string reward = dailyRewardInfo[0];		
		for(int i = 1; i < 8; i ++) {
			reward += "," + dailyRewardInfo[i];
		}		
		PlayerPrefs.SetString("REWARD", reward);		
		PlayerPrefs.Save();
	}	
	
	IEnumerator CoDailyReward(int index)
	{		
		confirmButton.SetActive(false);
		
		StartCoroutine(daily[index].CoDailyReward(null));
		
		yield return new WaitForSeconds(1.4f);
		BMSoundHelper.Play("giftbox_open");

		
		coloredPapaer.SetActive(true);
		
		yield return new WaitForSeconds(0.4f);		
		BMSoundHelper.Play("giftbox_reward");
		
		yield return new WaitForSeconds(1.0f);
		confirmButton.SetActive(true);
	}
	
	#endregion		
	public void OnLeavePopup () {
		BMSoundHelper.Play("popup_out");
	}

	void OnClosePopup() {
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("AttendPopup");
	}
	
	void OnEscape(){
		if(!confirmButton.activeSelf)
			return;// do stop
		Scene.ClosePopup("AttendPopup");
	}
}
