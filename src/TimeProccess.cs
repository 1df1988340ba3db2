/*
 * Tracks play time in seconds. Timer is realtime since startup minus initRealtimeSinceStartup
 * minus saveTime, and Init chooses those two offsets. isMoveTimer stays true while Timer is below
 * hintTime (30).
 */
using UnityEngine;
using System;

public static class TimeProccess {
		public static float saveTime;
		public static float initRealtimeSinceStartup;
		public static int hintTime=30; // 시간 30이하면 힌트 무료한번
		public static bool hasGotHint=false;

		public static int Timer {
			get {
				return (int) (Time.realtimeSinceStartup - initRealtimeSinceStartup - saveTime);
			}
		}
		
		public static void Init(bool isContinue) {
			if (isContinue) {
				if (PlayerPrefs.HasKey("TimeSave")) {
					initRealtimeSinceStartup = Time.realtimeSinceStartup;
					TimeSpan timeDiff = DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString("lastPlayed"));
					// Resumes from the saved seconds plus the real time since "lastPlayed". For
					// example, TimeSave 40 and 20 s away give saveTime -60, so Timer reads 60 at
					// once.
					saveTime = -(PlayerPrefs.GetInt("TimeSave") + (int) timeDiff.TotalSeconds);
				}
				else {
					initRealtimeSinceStartup = 0;
					// A fresh start makes Timer read 0 right now.
					saveTime = Time.realtimeSinceStartup;
				}
			}
			else {
				initRealtimeSinceStartup = 0;
				saveTime = Time.realtimeSinceStartup;
			}
			
			Debug.Log("saveTime : "+saveTime+", init time : "+initRealtimeSinceStartup+", timer : "+Timer);
		}
		
		public static bool isMoveTimer() {
			if (Timer >= hintTime) {
				return false;
			}
			
			return true;
		}
}
