/*
 * Fills one leaderboard card from a daily puzzle score: rank number or medal, name, profile
 * picture, country flag and clear time. SetData handles any entry, SetDataForMyCard handles the
 * player's own entry by rank or as a top percentage, and SetDataForMyCardEmpty handles a player
 * with no score. Pictures load through imageToTexture, whose callback sets the flag and then
 * either hides the default profile icon or falls back to it. For the local player, when progress
 * sync is on and Facebook login is active, the name and Facebook id stored in PlayerPrefs replace
 * those from the score.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using Facebook.Unity;

public class UserRankingCard : BMRecycler {
	public GameObject record;
	public tk2dSprite rankingIcon;	
	public tk2dSprite flag;
	public tk2dTextMesh time;
	public tk2dTextMesh rankingText;
	public tk2dTextMesh percent;
	public TextMesh nameText;
	public GameObject newIcon;

	public GameObject picture;	
	public GameObject defaultProfileIcon;
	public GameObject defaultFlagIcon;

	public ImageToTexture imageToTexture;

	#region NGUI property

	public int Ranking { get; set; }

	#endregion



	#region public method

	public void SetData(DailyPuzzleScore data) {
		Debugger.Assert(data != null, "UserRankingCard.SetData : parameter data is null");

		string playerId = data.playerid;
		string playerName = data.playername;
		string fbId = GetFacebookId(data);
		string countryCode = GetCountryCode(data);
		int rank = (int)data.rank;
		Ranking = rank;


		rankingText.text = string.Format("#{0}", rank);


	
		// For the local player with sync and login both on, a non-empty stored Facebook name
		// replaces the name from the score.
		if(playerId == Profile.ADID  && DataContainer.Data.gameData.record.isProgressSync && FB.IsLoggedIn) 
		{string myName = PlayerPrefs.GetString("MyFacebookName", string.Empty);
			if(myName != string.Empty && playerName != myName)
			{
				playerName = myName;
			}
		}
		// Names longer than 10 characters are cut to their first 10 characters followed by "...".
		if(playerName.Length > 10) 
			playerName = playerName.Substring(0, 10) + "...";
		nameText.text = playerName;
		
		
		if(fbId != string.Empty)
		{
			picture.SetActive(true);
			// The flag is set inside the callback, so it updates only when loading finishes. On
			// failure the picture is hidden and the default profile icon is shown.
			imageToTexture.SetUserImageFromId(fbId, isComplete => {
				if(isComplete){
					SetFlag(countryCode);
					defaultProfileIcon.SetActive(false);
				} else { 
					SetFlag(countryCode);
					picture.SetActive(false);
					defaultProfileIcon.SetActive(true);
				}
			});

		} else { 
			SetFlag(countryCode);
			picture.SetActive(false);
			defaultProfileIcon.SetActive(true);
		}

		//Base clear time.
		int recordTime = System.Convert.ToInt32(data.points);
		
		// points are in hundredths of a second. Example: 12345 gives 123 s and 45, shown as
		// 02:03:45; minutes wrap at 60, so hours are not shown.
		int timeInSec = recordTime/100;
		int sec = recordTime%100;
		time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (timeInSec/60)%60, timeInSec%60, sec);
		
		
		//If the User is within top3, set ranking icon.
		if (rank <= 3){
			rankingIcon.spriteName = string.Format("medal_{0}", rank);
		}

		// Ranks 1 to 3 show only the medal sprite named after the rank; higher ranks show only the
		// "#rank" text.
		rankingIcon.gameObject.SetActive(rank <= 3);
		rankingText.gameObject.SetActive(rank > 3);
	}

	public void SetDataForMyCard(DailyPuzzleScore data, bool isTop100 = true) {
		Debugger.Assert(data != null, "UserRankingCard.SetData : parameter data is null");

		string playerId = data.playerid;
		string countryCode = GetCountryCode(data);
		int rank = (int)data.rank;
		Ranking = rank;		

		// Outside the top 100, rank holds a percentage: "TOP" in smaller type is raised above a
		// percent label, so rank 5 reads TOP 5%.
		if (isTop100){
			rankingText.text = string.Format("#{0}", rank);
			rankingText.scale = Vector3.one * 0.7f;
			rankingText.transform.localPosition = new Vector3(-0.04f, 0, -1);	
			rankingText.gameObject.SetActive(true);
			percent.gameObject.SetActive(false);

		} else {
			rankingText.text = "TOP";
			rankingText.scale = Vector3.one * 0.4f;

			rankingText.transform.localPosition = new Vector3(-0.04f, 0.33f, -1);
			rankingText.gameObject.SetActive(true);

			percent.text = string.Format("{0}%", rank);
			percent.gameObject.SetActive(true);
		}

		int recordTime = System.Convert.ToInt32(data.points);
		int timeInSec = recordTime/100;
		int sec = recordTime%100;
		time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (timeInSec/60)%60, timeInSec%60, sec);

		if(DataContainer.Data.gameData.record.isProgressSync && FB.IsLoggedIn){
			
			string myFId = PlayerPrefs.GetString("MyFacebookId", string.Empty);
			if(myFId != string.Empty)
			{
				picture.SetActive(true);
				imageToTexture.SetUserImageFromId(myFId, isComplete => {
					if(isComplete){
						SetFlag(countryCode);
						defaultProfileIcon.SetActive(false);
					} else { 
						SetFlag(countryCode);
						picture.SetActive(false);
						defaultProfileIcon.SetActive(true);
					}
				});
			}
			else
			{				
				SetFlag(countryCode);
				picture.SetActive(false);
				defaultProfileIcon.SetActive(true);
				
			}
		} else {	
			SetFlag(countryCode);
			picture.SetActive(false);
			defaultProfileIcon.SetActive(true);
		}
		
		newIcon.SetActive(false);
	}

	public void SetDataForMyCardEmpty(){

		string playerId = Profile.ADID;
		// With no score, the flag comes from the device locale, upper-cased to compare with the
		// sprite names.
		string countryCode = NativeInterface.GetCurrentLocaleID().ToUpper();

		rankingText.text = "-";
		rankingText.scale = Vector3.one * 0.7f;
		rankingText.transform.localPosition = new Vector3(-0.04f, 0, -1);	
		percent.gameObject.SetActive(false);
	

		time.text = string.Format("{0}", "-");
		
		if(DataContainer.Data.gameData.record.isProgressSync && FB.IsLoggedIn){
			
			string myFId = PlayerPrefs.GetString("MyFacebookId", string.Empty);
			if(myFId != string.Empty)
			{
				picture.SetActive(true);
				imageToTexture.SetUserImageFromId(myFId, isComplete => {
					if(isComplete){
						SetFlag(countryCode);
						defaultProfileIcon.SetActive(false);
					} else { 
						SetFlag(countryCode);
						picture.SetActive(false);
						defaultProfileIcon.SetActive(true);
					}
				});
			}
			else
			{				
				SetFlag(countryCode);
				picture.SetActive(false);
				defaultProfileIcon.SetActive(true);
				
			}
		} else {	
			SetFlag(countryCode);
			picture.SetActive(false);
			defaultProfileIcon.SetActive(true);
		}
		
		newIcon.SetActive(false);
	}

	public void SetFlag(string countryCode){
		int spriteId = flag.GetSpriteIdByName(countryCode);
		flag.spriteId = spriteId;
		
		// The assigned sprite's name is compared back with the code, so a code with no matching
		// sprite, such as an empty one, shows the default flag icon.
		if (flag.spriteName == countryCode){
			flag.gameObject.SetActive(true);
			defaultFlagIcon.SetActive(false);
		} else {
			flag.gameObject.SetActive(false);
			defaultFlagIcon.SetActive(true);	
		}

	}

	public string GetFacebookId(DailyPuzzleScore data){
		string fbid = string.Empty;
		if(data.ContainsKey("fields")){
		fbid = data.fields["facebookId"].ToString();
		// Because && binds tighter than ||, the local player gets the stored id either when the
		// score's id is empty, or whenever sync and login are both on.
		if(fbid == string.Empty && data.playerid == Profile.ADID ||
			DataContainer.Data.gameData.record.isProgressSync && FB.IsLoggedIn && data.playerid == Profile.ADID)
			{
				fbid = PlayerPrefs.GetString("MyFacebookId", string.Empty);
			}		
		}
		else{
			fbid = string.Empty;
		}
		return fbid;
	}
	public string GetCountryCode(DailyPuzzleScore data){
		if(data.ContainsKey("fields")){
			// Without a fields entry the code is empty, and SetFlag then shows the default flag.
			return data.fields["countryCode"].ToString();
		} else {
			return string.Empty;
		}
	}
	#endregion
}
