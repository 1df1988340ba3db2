/*
 * Shows the result of a daily puzzle clear: the current and best times, a new-record badge and the
 * player's standing. OnEnterPopup reads everything from a string dictionary and picks one of three
 * layouts from the rank: a medal for ranks 1 to 3, a layout with no rank for 0, and a "Top" line
 * otherwise. OK, Close and the escape key each close the popup with a null result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyPuzzleClearPopupHandler : MonoBehaviour, IPopupWnd 
{
	[SerializeField]
	Camera cam;
	
	[SerializeField]
	GameObject curtain;

	public tk2dTextMesh currentRecordText;
	public tk2dTextMesh currentRecordShadowText;
	public tk2dTextMesh bestRecordText;
	public tk2dTextMesh messageText;
	public tk2dTextMesh rankText;
	public tk2dTextMesh rankShadowText;
	public tk2dTextMesh rankPrefixText;
	public tk2dSprite medal;
	public GameObject bestClearImage;
	public GameObject btnOk;
	public GameObject coloredPaper;
	public GameObject star;
	public Transform iconRoot;

	bool isNewHighRecord;

	bool IsLastLevel
	{
		get
		{
			return ( DataContainer<Data.Root>.Data.currentLevelNumber == DataContainer<Data.Root>.Data.currentPackage.levels.Length );
		}
	}

	void Awake()
	{
		CheckInspector();
	}

	public void DoDataExchange()
	{

	}

	public void OnEnterPopup( object param )
	{
        // param must be a string dictionary with the keys isNewHighRecord, currentRecord,
        // bestRecord, rank and isInTop100; a missing key throws, and the bool values must parse as
        // True or False.
        PriveLio.Diagnostics.Debugger.Assert(param != null, "DailyPuzzleClearPopupHandler.OnEnterPopup.param");

		Dictionary<string, string> dailyPuzzleClearPopupData = param as Dictionary<string, string>;

		this.isNewHighRecord = Convert.ToBoolean( dailyPuzzleClearPopupData[ "isNewHighRecord" ] );
		bestClearImage.SetActive( isNewHighRecord );

		float curTime = Convert.ToSingle( dailyPuzzleClearPopupData[ "currentRecord" ] );
		// The float is truncated to int before dividing: 7345.6 becomes 7345, giving 73 seconds
		// and 45 hundredths, shown as 01:13:45.
		int timeInSec = ( int )curTime / 100;
		int remainTimeMilliSeconds = ( int )curTime % 100;
		currentRecordText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (timeInSec/60)%60, timeInSec%60, remainTimeMilliSeconds);
		currentRecordShadowText.text = currentRecordText.text;

		float bestTime = Convert.ToSingle( dailyPuzzleClearPopupData[ "bestRecord" ] );
		int timeInSecBest = ( int )bestTime / 100;
		int remainTimeMilliSecondsBest = ( int )bestTime % 100;
		bestRecordText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (timeInSecBest/60)%60, timeInSecBest%60, remainTimeMilliSecondsBest);

		int rank = Convert.ToInt32( dailyPuzzleClearPopupData[ "rank" ] );
		bool isInTop100 = Convert.ToBoolean( dailyPuzzleClearPopupData[ "isInTop100" ] );
		
		// Both rank labels are switched back on at each entry because the rank-0 branch hides
		// them.
		rankText.gameObject.SetActive( true );
		rankPrefixText.gameObject.SetActive( true );
		
		// Ranks 1 to 3 show the matching medal under a "Total" prefix and keep the icon group at
		// its origin.
		if( rank > 0 && rank < 4 )
		{
            BMSoundHelper.Play("congratulation", false, 1.0f);

            star.SetActive(false);
            SetMedal(rank);
            rankText.text = "No." + rank.ToString();
            rankShadowText.text = rankText.text;
            rankPrefixText.text = "Total";
            messageText.text = "What a gorgeous!";
            iconRoot.transform.localPosition = Vector3.zero;
        }
        else if( rank == 0 )
		{
            // Rank 0 shows no standing: the medal and rank labels are hidden, and the icon group
            // is raised by 0.63 to fill the gap.
            BMSoundHelper.Play("clear_dailypuzzle", false, 1.0f);

            star.SetActive( true );
			medal.gameObject.SetActive( false );
			rankText.gameObject.SetActive( false );
			rankPrefixText.gameObject.SetActive( false );
			iconRoot.transform.localPosition = new Vector3(0f, 0.63f, 0f );
		}
		else
		{
            BMSoundHelper.Play("clear_dailypuzzle", false, 1.0f);

            // Inside the top 100 the rank shows as a plain number; otherwise the value gets a
            // percent sign, so 15 becomes 15%. Negative ranks also land in this branch.
            if ( isInTop100 )
			{
				rankText.text = rank.ToString();
				rankShadowText.text = rankText.text;
			}
			else
			{
				rankText.text = rank.ToString() + "%";
				rankShadowText.text = rankText.text;
			}
				
			star.SetActive( true );
			medal.gameObject.SetActive( false );
			rankPrefixText.text = "Top";
			messageText.text = "Challenge the higher record!";
			iconRoot.transform.localPosition = Vector3.zero;
		}
	}

	public void OnWillLeavePopup()
	{

	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popup_out", false, 1.0f);
    }

	/// <summary>
	/// OK, Close and escape all close with a null result.
	/// </summary>
	void OnClickOk()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleClearPopup", null);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleClearPopup", null);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button_click", false, 1.0f);

		Scene.ClosePopup("DailyPuzzleClearPopup", null);
	}

	void SetMedal( int rank )
	{
		// Called only with ranks 1 to 3, giving medal_1 to medal_3; the other layouts hide the
		// medal, so it is switched back on here.
		string medalSpriteName = "medal_" + rank;

		medal.SetSprite( medalSpriteName );

		medal.gameObject.SetActive( true );
	}

	void CheckInspector()
	{
        // Asserts each inspector reference is assigned; called from Awake.
        PriveLio.Diagnostics.Debugger.Assert(cam != null, "DailyPuzzleClearPopupHandler.cam");
        PriveLio.Diagnostics.Debugger.Assert(curtain != null, "DailyPuzzleClearPopupHandler.curtain");
        PriveLio.Diagnostics.Debugger.Assert(currentRecordText != null, "DailyPuzzleClearPopupHandler.currentRecordText");
        PriveLio.Diagnostics.Debugger.Assert(currentRecordShadowText != null, "DailyPuzzleClearPopupHandler.currentRecordShadowText");
        PriveLio.Diagnostics.Debugger.Assert(bestRecordText != null, "DailyPuzzleClearPopupHandler.bestRecordText");
        PriveLio.Diagnostics.Debugger.Assert(messageText != null, "DailyPuzzleClearPopupHandler.messageText");
        PriveLio.Diagnostics.Debugger.Assert(rankText != null, "DailyPuzzleClearPopupHandler.rankText");
        PriveLio.Diagnostics.Debugger.Assert(rankShadowText != null, "DailyPuzzleClearPopupHandler.rankShadowText");
        PriveLio.Diagnostics.Debugger.Assert(rankPrefixText != null, "DailyPuzzleClearPopupHandler.rankPrefixText");
        PriveLio.Diagnostics.Debugger.Assert(medal != null, "DailyPuzzleClearPopupHandler.medal");
        PriveLio.Diagnostics.Debugger.Assert(bestClearImage != null, "DailyPuzzleClearPopupHandler.bestClearImage");
        PriveLio.Diagnostics.Debugger.Assert(btnOk != null, "DailyPuzzleClearPopupHandler.btnOk");
        PriveLio.Diagnostics.Debugger.Assert(coloredPaper != null, "DailyPuzzleClearPopupHandler.coloredPaper");
        PriveLio.Diagnostics.Debugger.Assert(star != null, "DailyPuzzleClearPopupHandler.star");
        PriveLio.Diagnostics.Debugger.Assert(iconRoot != null, "DailyPuzzleClearPopupHandler.iconRoot");
	}
}
