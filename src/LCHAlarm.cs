/*
 * Schedules local notifications through Alarm. RegisterAlarm first clears every registered alarm,
 * then adds ten comeback alarms on fixed day offsets and one daily alarm for the next day. Both
 * registration steps do nothing when the saved record's notice flag is off. The daily message is
 * chosen from the comma-separated "REWARD" PlayerPrefs string.
 */
using UnityEngine;
using System;
using PriveLio;

public static class LCHAlarm {
    private static int[] ALARM_DAYS = new int[]{2, 3, 4, 5, 6, 7, 14, 17, 20, 28};
	private static int[] DAILY_ALARM_HOURS = new int[]{12, 18};
	private static string[] ALARM_MESSAGES = new string[]{"Plz Come Back to Solve the Traffic Problem!","Connect & Solve! Comeback and Play!"};
	private static string[] DAILY_ALARM_MESSAGES = new string[]{
        "Get your 1+ Free hints & Connect hexa!",
        "Get your 2+ Free hints & Connect hexa!",
        "Get your 3+ Free hints & Connect hexa!",
        "Get your 4+ Free hints & Connect hexa!",
        "Get your 5+ Free hints & Connect hexa!",
        "Get your 6+ Free hints & Connect hexa!",
        "Get your Special Reward & Connect hexa!"
    };

    public static void RegisterAlarm() {
        AllUnRegister();
        RegisterComebackAlarm();
        RegisterDailyAlarm();
    }

	public static void RegisterComebackAlarm() {
		if(!Data.Root.Data.gameData.record.notice) return;
        string title = "Line Connect Hexa";

        for(int i=0;i<ALARM_DAYS.Length;i++) {
            // Each alarm fires ALARM_DAYS[i] days from today at 18:30, and the two messages
            // alternate by i%2. For example, "comeback0" fires in 2 days with the first message,
            // and "comeback9" fires in 28 days with the second.
            Alarm.Register("comeback"+i, title, ALARM_MESSAGES[(i%2)], GetFireTickAfterDays(ALARM_DAYS[i], DAILY_ALARM_HOURS[1], 30));           
        }
    }
    
    public static void RegisterDailyAlarm() {
		if(!Data.Root.Data.gameData.record.notice) return;
        string rewardStr = PlayerPrefs.GetString("REWARD","0,0,0,0,0,0,0,0");
        string[] str = rewardStr.Split(',');
        
        // "REWARD" holds eight comma-separated flags, and at least eight are needed for this
        // index. A nonzero last flag means the cycle is complete, so the flags are treated as all
        // zero.
        if(str[7].ToString()!="0") {
            rewardStr = "0,0,0,0,0,0,0,0";
            str = rewardStr.Split(',');
        }
        
        int canAlarmIndex=-1;
        // Finds the first "0" among flags 1 to 7, and flag i selects message i-1. For example,
        // "1,1,1,0,..." gives i=3 and the "3+" message. Flag 7 is always "0" by now, so the index
        // is never left at -1.
        for(int i=1;i<8;i++) {
            if(str[i]=="0") {
                canAlarmIndex=i-1;
                break;
            }
        }

        string title = "Line Connect Hexa";
        Alarm.Register("daily", title, DAILY_ALARM_MESSAGES[canAlarmIndex], GetFireTickAfterDays(1,DAILY_ALARM_HOURS[0],30));
    }
    
	/// <summary>
	/// Counts from today's midnight. For example, (1, 12, 30) gives tomorrow at 12:30:00.
	/// </summary>
	private static DateTime GetFireTickAfterDays(int addDays, int addHours, int addMinute) {
		DateTime now = DateTime.Today;
		now = now.AddDays(addDays).AddHours(addHours).AddMinutes(addMinute);
		return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute,0);
	}

	public static void AllUnRegister() {
        Alarm.AllUnregister();
    }
}
