/*
 * Submits and fetches daily leaderboard scores. Each calendar day gets its own table, named with a
 * yyMMdd date suffix. SaveBestScore sends the player's score under a nickname, and that nickname
 * falls back to a generated ID kept in PlayerPrefs. GetWWW and GetServerTime build requests that
 * the caller must wait on. GetTomorrow turns a server timestamp into the next midnight.
 * SaveDummyScores fills a day's table with 110 generated entries.
 */
using UnityEngine;
using System;
using System.Text;

using PriveLio;

public static class DailyRanking
{
    public static void SaveBestScore(int score, DateTime date, Action<bool> callback)
    {
        // Scores from different days land in separate tables because the table name ends with the
        // two-digit year, month and day.
        string suffix = date.ToString("yyMMdd");
        string dailyTable = string.Format("lineconnecthex_daily_{0}", suffix);
        string uid = Profile.ADID;
        string nickname = PlayerPrefs.GetString("MyFacebookName");
        
        // With no stored name, the persistent generated ID stands in, so the nickname stays the
        // same across sessions.
        if (string.IsNullOrEmpty(nickname))
            nickname = GetPlayerId();

        string countryCode = NativeInterface.GetCurrentLocaleID().ToUpper();
        PDictionary fields = new PDictionary {
                { "facebookId", PlayerPrefs.GetString("MyFacebookId") },
                { "countryCode", countryCode }
        };
        PlayerScore ps = new PlayerScore
        {
            playername = nickname,
            playerid = uid,
            points = score,
            table = dailyTable,
            fields = fields,
            lowest = true,
            allowduplicates = false
        };

        Playtomic.Leaderboards.Save(ps, (r) => {
            Debug.Log("Save publickey:" + Context.BMPlatform.appID + " playername : " + nickname + " playerid : " + uid + " score:" + score + " dailyTable : " + dailyTable + " r.success : " + r.success);
            // The callback is optional, and it receives only the success flag from the save
            // result.
            if (callback != null)
                callback(r.success);
        });
    }

    /// <summary>
    /// The request carries this device's player id with a fixed public key, ascending order and the
    /// gmt timezone. The caller must wait for it to finish before reading the response.
    /// </summary>
    public static WWW GetWWW()
    {
        string playerid = Profile.ADID;
        WWW www = new WWW("http://support.games.example/support/leaderboard/top_rank.php?" +
            "playerid=" + playerid +
            "&publickey=" + "lineconnecthex" +
            "&order=" + "asc" +
            "&timezone=" + "gmt");

        return www;
    }

    public static WWW GetServerTime()
    {
        return new WWW("http://api.games.example/api/time.php");
    }

    /// <summary>
    /// The string must match yyyyMMddHHmmss exactly, or ParseExact throws. For example, 15:30:00 on
    /// any day becomes 00:00:00 of the next day.
    /// </summary>
    public static DateTime GetTomorrow(string dateString)
    {
        string format = "yyyyMMddHHmmss";
        DateTime date = DateTime.ParseExact(dateString, format, null);
        // Formatting with literal zeros in place of the time drops the hour, minute and second, so
        // reparsing yields midnight.
        string tomorrowString = date.AddDays(1).ToString("yyyyMMdd000000");
        return DateTime.ParseExact(tomorrowString, format, null);
    }

    static string GetPlayerId()
    {
        string deviceuniqueIdentifier = PriveLio.Profile.ADID;
        // PlayerPrefs returns the device id as the default when nothing is stored, so equality
        // here means no ID has been saved yet.
        string id = PlayerPrefs.GetString("PLAYER_ID", deviceuniqueIdentifier);
        string newId = "ID";
        string digits = "0123456789";
        if (id.Equals(deviceuniqueIdentifier))
        {
            // Generated IDs are "ID" followed by eight random decimal digits, for example
            // ID04718263.
            for (int i = 0; i < 8; ++i)
            {
                newId += digits[UnityEngine.Random.Range(0, digits.Length)];
            }
            PlayerPrefs.SetString("PLAYER_ID", newId);
            PlayerPrefs.Save();
            return newId;
        }

        return id;
    }

    public static string[] countryCodes = { "AD", "KR", "GB", "US", "AR", "RU", "BE", "DE" };

    public static void SaveDummyScores(int score, DateTime date, Action<bool> callback)
    {
        string suffix = date.ToString("yyMMdd");
        string dailyTable = string.Format("lineconnecthex_daily_{0}", suffix);

        int uid = 1111111111;
        string nickname = "1111111111";

        string countryCode = "KR";

        // Entry i scores 21000 + i*100, so scores run from 21000 to 31900.
        for(int i = 0; i < 110; ++i)
        {
            PDictionary fields = new PDictionary
            {
                { "facebookId", string.Empty },
                { "countryCode", countryCode }
            };

            // The code is picked after fields is built, so entry 0 uses KR and each later entry
            // uses the code drawn in the previous pass.
            countryCode = countryCodes[UnityEngine.Random.Range(0, countryCodes.Length)];

            // uid grows by the running sum, giving 1111111111 + i(i+1)/2, which reaches 1111117106
            // at i = 109 and stays within int range.
            uid += i;
            nickname = GetPlayerDummyId(uid.ToString());

            score = 21000;
            score += i * 100; 

            PlayerScore ps = new PlayerScore
            {
                playername = nickname,
                playerid = uid.ToString(),
                points = score,
                table = dailyTable,
                fields = fields,
                lowest = true,
                allowduplicates = false
            };
            // Copying i gives each lambda its own value, because all lambdas would otherwise share
            // the one loop variable.
            int index = i;
            Playtomic.Leaderboards.Save(ps, (r) => {
                // Only the save made for the last entry reports back, and its result may arrive
                // before the results of earlier saves.
                if (callback != null && index == 109)
                    callback(r.success);
            });
        }
        
    }

    static string GetPlayerDummyId(string uid)
    {
        // The comparison below is against the argument itself, so the method always returns a
        // fresh random "ID" plus eight digits.
        string deviceuniqueIdentifier = uid;
        string newId = "ID";
        string digits = "0123456789";
        if (deviceuniqueIdentifier.Equals(uid))
        {
            for (int i = 0; i < 8; ++i)
            {
                newId += digits[UnityEngine.Random.Range(0, digits.Length)];
            }
            return newId;
        }

        return deviceuniqueIdentifier;
    }
}
