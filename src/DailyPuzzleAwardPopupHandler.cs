/*
 * Shows yesterday's top three daily puzzle players and, when the player placed, grants hints.
 * OnEnterPopup unpacks the parameter array, stores the day the winners were seen in player prefs,
 * then SetData fills up to three rows of name, time, photo and flag. Profile photos load
 * asynchronously, and their callback finishes each row's flag and icon. If the player is in the
 * top three, the rank on the list's last entry picks the medal, the reward sprite and the hints
 * granted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyPuzzleAwardPopupHandler : MonoBehaviour, IPopupWnd 
{
	[SerializeField]
	Camera cam;
	
	[SerializeField]
	GameObject curtain;

	public tk2dSprite[] flags;
	public TextMesh[] names;
	public tk2dTextMesh[] records;
	public tk2dSprite buttonText;
	public tk2dSprite inTop3Medal;
	public tk2dSprite inTop3Reward;
	public GameObject inTop3;
	public GameObject outOfTop3;
	public GameObject coloredPaper;
	public GameObject[] defaultProfileIcon;
	public GameObject[] defaultFlagIcon;
	public ImageToTexture[] imageToTextures;

	/// <summary>
	/// Ranking passed in on entry; entries at indexes 0 to 2 fill the rows, and the last entry is
	/// read as the player's own score when they placed.
	/// </summary>
	List<DailyPuzzleScore> yesterdayDailyRanking;

	void Start()
	{
		CheckInspector();
	}

	void Update()
	{

	}

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup( object param )
	{
		// param must be an object array holding the ranking list, the in-top-3 flag and a DateTime
		// in that order; the last two are unboxed, so a missing or wrong-typed slot throws.
		object[] paramList = param as object[];
		yesterdayDailyRanking = paramList [0] as List<DailyPuzzleScore>;
		bool isInTop3 = ( bool )paramList [1];
		System.DateTime today = ( System.DateTime)paramList [2];

		// Stores the day as a six-digit yyMMdd string under the same key the reset popup writes.
		string date = today.ToString("yyMMdd");
		PlayerPrefs.SetString( "DID_SEE_YESTERDAY_WINNERS", date );

		SetData(isInTop3);

        BMSoundHelper.Play("popup_in", false, 1.0f);
    }

    public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out", false, 1.0f);
    }

	void SetData(bool isInTop3)
	{
		coloredPaper.SetActive( false );

		for( int i = 0; i < yesterdayDailyRanking.Count; i++ )
		{
			// Copies the loop counter because the photo callback runs later; a for-loop variable
			// is shared across iterations, so capturing i directly would see its final value.
			int index = i;

			if( yesterdayDailyRanking[index] == null )
				continue;

			// Only rows 0 to 2 exist in the UI arrays; the null check runs first, so a null entry
			// past the third is skipped rather than ending the loop.
			if( index > 2 )
				break;

			string playerName = yesterdayDailyRanking[index].playername;
			string id = yesterdayDailyRanking[index].fields[ "facebookId" ].ToString();
			string countryCode = yesterdayDailyRanking[index].fields[ "countryCode" ].ToString();
			int rank = ( int )yesterdayDailyRanking[index].rank;
			
			// set records
			int timeInSec = Convert.ToInt32(yesterdayDailyRanking [index].points) / 100;
			int remainTimeMilliSeconds = Convert.ToInt32(yesterdayDailyRanking [index].points) % 100;
			// points counts hundredths of a second: 7345 gives 73 s and 45, shown as 01:13:45;
			// minutes wrap at 60, so hours are dropped.
			records [index].text = string.Format("{0:D2}:{1:D2}:{2:D2}", (timeInSec/60)%60, timeInSec%60, remainTimeMilliSeconds);

			// set player name
			if( playerName.Length > 10 )
				playerName = playerName.Substring( 0, 10 ) + "...";

			names[index].text = playerName;

			// set player profile
			if( id != string.Empty )
			{
				imageToTextures[index].gameObject.SetActive( true );

				// On success the default icon is hidden; on failure the photo object is hidden and
				// the default icon shown; the flag is set in both cases.
				imageToTextures[index].SetUserImageFromId( id, ( bool isComplete ) => {
					
					if( isComplete )
					{
						SetFlag( countryCode, index );

						defaultProfileIcon[index].SetActive( false );
					}
					else
					{
						SetFlag( countryCode, index );

						imageToTextures[index].gameObject.SetActive( false );
						defaultProfileIcon[index].SetActive( true );
					}
				});
			}
			else
			{
				SetFlag( countryCode, index );

				imageToTextures[index].gameObject.SetActive( false );
				defaultProfileIcon[index].SetActive( true );
			}
		}
		
		// set medal & reward
		if( isInTop3 )
		{
			inTop3.SetActive( true );
			// The player's rank comes from the last list entry, which may lie beyond the three
			// shown rows.
			int rank = ( int )yesterdayDailyRanking[yesterdayDailyRanking.Count-1].rank;
			SetMedal( rank );
			SetReward( rank );
			// Hints are added to the wallet as soon as the popup fills, not when the claim button
			// is pressed; rank 1 gives 10, rank 2 gives 5, rank 3 gives 3.
			GainReward( rank );
			outOfTop3.SetActive( false );
			buttonText.spriteName = "btn_claim";
			coloredPaper.SetActive( true );
            BMSoundHelper.Play("congratulation", false, 1.0f);
        }
        else
		{
			inTop3.SetActive( false );
			outOfTop3.SetActive( true );
			buttonText.spriteName = "btn_ok";
		}
	}

	void SetMedal( int rank )
	{
		string medalSpriteName = "medal_";

		if( rank <= 1 )
			medalSpriteName += "1";
		else if( rank == 2 )
			medalSpriteName += "2";
		else if( rank == 3 )
			medalSpriteName += "3";

		inTop3Medal.SetSprite( medalSpriteName );
	}

	void SetReward( int rank )
	{
		string spriteName = "hints";
		
		// Builds names such as award_5hints for rank 2; a rank of 1 or below takes the 10-hint
		// sprite.
		if( rank <= 1 )
			spriteName = "award_10" + spriteName;
		else if( rank == 2 )
			spriteName = "award_5" + spriteName;
		else if( rank == 3 )
			spriteName = "award_3" + spriteName;

		inTop3Reward.SetSprite( spriteName );
	}

	void GainReward( int rank )
	{
		int reward = 0;

		if( rank == 1 )
			reward = 10;
		else if( rank == 2 )
			reward = 5;
		else if( rank == 3 )
			reward = 3;

		PriveLio.Wallet.Gain( "Hint", reward, null );
	}

	void SetFlag( string countryCode, int index )
	{
		// Looks the country code up as a sprite name, then checks that the assigned sprite carries
		// that name; if it doesn't, the flag is hidden and the generic flag is shown.
		int flagIndex = flags[index].GetSpriteIdByName( countryCode );
		flags[index].spriteId = flagIndex;

		if( flags[index].spriteName == countryCode )
		{
			flags[index].gameObject.SetActive( true );
			defaultFlagIcon[index].SetActive( false );
		}
		else
		{
			flags[index].gameObject.SetActive( false );
			defaultFlagIcon[index].SetActive( true );
		}
	}

	/// <summary>
	/// Close, OK and the escape key all return true; only No returns false.
	/// </summary>
	void OnClickClose()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleAwardPopup", true);
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleAwardPopup", true);
	}

	void OnClickNo()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleAwardPopup", false);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleAwardPopup", true);
	}

	void CheckInspector()
	{
        // Asserts that each inspector reference, including the first three slots of every row
        // array, is assigned.
        PriveLio.Diagnostics.Debugger.Assert(cam != null, "DailyPuzzleAwardPopup.cam");
        PriveLio.Diagnostics.Debugger.Assert(curtain != null, "DailyPuzzleAwardPopup.curtain");
        PriveLio.Diagnostics.Debugger.Assert(flags[0] != null, "DailyPuzzleAwardPopup.flags[0]");
		PriveLio.Diagnostics.Debugger.Assert(flags[1] != null, "DailyPuzzleAwardPopup.flags[1]");
		PriveLio.Diagnostics.Debugger.Assert(flags[2] != null, "DailyPuzzleAwardPopup.flags[2]");
		PriveLio.Diagnostics.Debugger.Assert(names[0] != null, "DailyPuzzleAwardPopup.names[0]");
		PriveLio.Diagnostics.Debugger.Assert(names[1] != null, "DailyPuzzleAwardPopup.names[1]");
		PriveLio.Diagnostics.Debugger.Assert(names[2] != null, "DailyPuzzleAwardPopup.names[2]");
        PriveLio.Diagnostics.Debugger.Assert(records[0] != null, "DailyPuzzleAwardPopup.records[0]");
		PriveLio.Diagnostics.Debugger.Assert(records[1] != null, "DailyPuzzleAwardPopup.records[1]");
		PriveLio.Diagnostics.Debugger.Assert(records[2] != null, "DailyPuzzleAwardPopup.records[2]");
		PriveLio.Diagnostics.Debugger.Assert(buttonText != null, "DailyPuzzleAwardPopup.buttonText");
		PriveLio.Diagnostics.Debugger.Assert(inTop3Medal != null, "DailyPuzzleAwardPopup.inTop3Medal");
		PriveLio.Diagnostics.Debugger.Assert(inTop3Reward != null, "DailyPuzzleAwardPopup.inTop3Reward");
		PriveLio.Diagnostics.Debugger.Assert(inTop3 != null, "DailyPuzzleAwardPopup.inTop3");
		PriveLio.Diagnostics.Debugger.Assert(outOfTop3 != null, "DailyPuzzleAwardPopup.outOfTop3");
		PriveLio.Diagnostics.Debugger.Assert(coloredPaper != null, "DailyPuzzleAwardPopup.coloredPaper");
		PriveLio.Diagnostics.Debugger.Assert(imageToTextures[0] != null, "DailyPuzzleAwardPopup.imageToTextures[0]");
		PriveLio.Diagnostics.Debugger.Assert(imageToTextures[1] != null, "DailyPuzzleAwardPopup.imageToTextures[1]");
		PriveLio.Diagnostics.Debugger.Assert(imageToTextures[2] != null, "DailyPuzzleAwardPopup.imageToTextures[2]");
		PriveLio.Diagnostics.Debugger.Assert(defaultProfileIcon[0] != null, "DailyPuzzleAwardPopup.defaultProfileIcon[0]");
		PriveLio.Diagnostics.Debugger.Assert(defaultProfileIcon[1] != null, "DailyPuzzleAwardPopup.defaultProfileIcon[1]");
		PriveLio.Diagnostics.Debugger.Assert(defaultProfileIcon[2] != null, "DailyPuzzleAwardPopup.defaultProfileIcon[2]");
		PriveLio.Diagnostics.Debugger.Assert(defaultFlagIcon[0] != null, "DailyPuzzleAwardPopup.defaultFlagIcon[0]");
		PriveLio.Diagnostics.Debugger.Assert(defaultFlagIcon[1] != null, "DailyPuzzleAwardPopup.defaultFlagIcon[1]");
		PriveLio.Diagnostics.Debugger.Assert(defaultFlagIcon[2] != null, "DailyPuzzleAwardPopup.defaultFlagIcon[2]");
	}
}
