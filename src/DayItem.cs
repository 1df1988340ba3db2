/*
 * Drives one day slot of a seven-day attendance reward strip. SetAttendUI switches the slot among
 * three looks by status code and writes the hint count, GetRewardHint rolls a day's hint amount,
 * and CoDailyReward plays the claim animation before running its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using SeltaVex;

public class DayItem : MonoBehaviour
{
	public GameObject today;
	public GameObject hint; 
	public GameObject pack; 
	public tk2dSprite fg;
	public GameObject hintCount;
	public tk2dTextMesh hintCountText;

	public tk2dTextMesh day;
	public GameObject hintCountBg;
	public GameObject hoverImg;
	public Animator animator;
	

	public int GetRewardHint (int day)
	{
		int result = 0;
		// Range(0, 100) yields 0 to 99, so ran < 70 is a 70% chance of the lower count: on day 3 a
		// roll of 42 gives 4 hints and a roll of 85 gives 5; days outside 0 to 6 give 0.
		int ran = UnityEngine.Random.Range (0, 100);
		switch (day) {
		case 0:
			result = ran < 70 ? 1 : 2;
			break;
		case 1:
			result = ran < 70 ? 2 : 3;
			break;
		case 2:
			result = ran < 70 ? 3 : 4;
			break;
		case 3:
			result = ran < 70 ? 4 : 5;
			break;
		case 4:
			result = ran < 70 ? 5 : 6;
			break;
		case 5:
			result = ran < 70 ? 6 : 7;
			break;
		case 6:
			result = ran < 70 ? 7 : 8;
			break;
		default:
			break;
		}
		return result;
	}

	public void SetAttendUI (int index, int status, int rewardCount, bool isGiftPack)
	{
		// Stops the animator and puts fg back to a fixed pose, since CoDailyReward turns the
		// animator on.
		animator.enabled = false;
		fg.transform.localPosition = new UnityEngine.Vector3 (0, 0, -5);
		fg.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));

		if (day != null)
			day.text = string.Format ("Day {0}", index + 1);

		if (status == 0) {
			if (isGiftPack) {
				if (pack != null)
				{
					pack.SetActive (true);
				}
				
				hoverImg.transform.localPosition = new UnityEngine.Vector3 (-2.78f, -0.28f, -5);
				hint.SetActive (false);
			} else {
				if (pack != null)
				{
					pack.SetActive (false);
				}
				
				if (index == 6)
					hoverImg.transform.localPosition = new UnityEngine.Vector3 (-1.11f, -0.45f, -5);
				
				hint.SetActive (true);
			}

			if (day != null)
				day.gameObject.SetActive (false);

			today.SetActive (true);
			fg.gameObject.SetActive (true);
			fg.gameObject.FadeInRecursively (0, 1);
			hoverImg.SetActive (false);
		} else if (status == 1) {
			today.SetActive (false);
			hint.SetActive (false);

			if (day != null) {
				day.gameObject.SetActive (true);
				day.gameObject.FadeInRecursively (0, 1);
			}

			// Index 6 has its own background; other days alternate by parity, with even days using
			// the gr sprite and odd days the or sprite.
			if (index == 6)
				fg.spriteName = "dailyreward_7daybg";
			else
				fg.spriteName = index % 2 == 0 ? "dailyreward_daybg_gr" : "dailyreward_daybg_or";

			fg.gameObject.SetActive (true);
			fg.gameObject.FadeInRecursively (0, 1);

			hoverImg.SetActive (false);
		} else {
			today.SetActive (false);
			hint.SetActive (true);
			hintCount.SetActive (true);
			if (day != null)
				day.gameObject.SetActive (false);
			hoverImg.SetActive (true);
			hoverImg.FadeIn (0, 1);
			fg.gameObject.SetActive (false);
		}

		// The count is written for every status; Commit applies the new text to the tk2d mesh.
		hintCountText.text = rewardCount.ToString ();
		hintCountText.Commit ();
	}

	public IEnumerator CoDailyReward (System.Action callback = null)
	{
		// Must be run as a coroutine: after one second the animator starts and the hover image
		// hides, then one second later the image fades back in before the callback runs.
		yield return new WaitForSeconds (1.0f);

		animator.enabled = true;
		hoverImg.SetActive (false);

		yield return new WaitForSeconds (1.0f);

		hoverImg.FadeIn (1, 1);

		if (callback != null)
			callback ();
	}
}
