/*
 * Runs the play screen of a hex line-connecting puzzle as a Unity MonoBehaviour. OnEnterScene
 * reads the mode, level list and start level, builds the board and calls RefreshLevelInfo.
 * RefreshLevelInfo is the hub that every level change, retry and clear passes through: it clamps
 * the shared level number, sets up the timer bar, lays out or rotates the board, and updates the
 * labels, buttons and tutorial. Button handlers, popup callbacks and HOTween sequences all
 * coordinate through board.isLock, which blocks input while a popup or animation owns the screen.
 * Per-frame Update drives the hint-button bounce, the dot spread effect and the fill-percentage
 * counter.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using LineConnectHexa;
using UnityEngine;
using IAP = PriveLio.Store.UncleBill;
using PriveLio;
using SeltaVex;

public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
	#region Inspector
	[SerializeField] Camera cam;
	[SerializeField] GameObject curtain;

	public tk2dTextMesh levelText;
	public tk2dTextMesh sizeText;
	public tk2dTextMesh moveText;
	public tk2dTextMesh fillText;
	public tk2dTextMesh bestMoveText;
	public tk2dTextMesh hintText;

	public GameObject undo;
	public GameObject starRoot;
	public GameObject prev;
	public GameObject next;
	public GameObject hint;
	public GameObject video;
	public GameObject boardBackGround;

	public tk2dSprite hintIcon;
	public TutorialHandler tutorial;

	public Transform centerT;

	public Transform boardRoot;
	public Transform formRoot;
	public Transform buttonsRoot;
	public Transform bannerAnchor;

	public tk2dSprite background;

	public tk2dSprite[] stars;

	public Board board;

	// For Optimizing
	static float hintAnimationTimeStamp;
	/// <summary>
	/// Shared by every instance because it is static, like the hint stamp above it; it holds the
	/// board.StateElpSec value of the last spread-spot pulse. OnLeaveScene and the leave-scene
	/// popup paths reset both stamps to zero.
	/// </summary>
	static float spotAnimationTimeStamp;
	/// <summary>
	/// Holds the fill percentage shown on fillText. UpdateFillrate moves its Value toward
	/// currentFillrate a step per frame instead of jumping there.
	/// </summary>
	tk2dTextWrap<int> txCurrentFillrate;
	/// <summary>
	/// Kept so a running hint bounce can be killed before a new one starts, and the button snapped
	/// back to hintStartPosition.
	/// </summary>
	Tweener hintAnimationTweener;
	Vector3 hintStartPosition;
	Vector3 prevStartPosition;
	Vector3 undoStartPosition;
	#endregion

	/// <summary>
	/// Passed as the count to board.PrevLevel and board.NextLevel, while currentLevelNumber is
	/// always changed by exactly one next to those calls.
	/// </summary>
	const int BOARD_ITEM_COUNT = 1;

	int boardPageIndex = 0;
	/// <summary>
	/// Target fill percentage, from 0 to 100, computed in SetPlayInfoText; the label catches up to
	/// it gradually.
	/// </summary>
	int currentFillrate = 0;
	int prevTime;
	int loadedLevelNumber;
	float clearTime;
	string loadedLevelFileName = string.Empty;
	bool isStopClearTime = true;
	/// <summary>
	/// Makes sure DWATTHelper.endStageEvent fires at most once per stage. Each path that ends a
	/// stage checks it and then sets it; only InitDWATTFlag clears it.
	/// </summary>
	bool isDWATTend;
	/// <summary>
	/// Written from currentLevel.isRotate in editor mode by RefreshLevelInfo.
	/// </summary>
	bool isEditorBoardRotate = false;
	/// <summary>
	/// True while the pause popup is up, and it stays true if the player leaves from that popup.
	/// This stops OnApplicationPause from stacking a second pause popup.
	/// </summary>
	bool isPausedPopup;

	/// <summary>
	/// Level array passed in by OnEnterScene. SetButtons and IsShowRate use its Length as the last
	/// valid one-based level number.
	/// </summary>
	Data.Level[] levels;
	MODE mode;

	Sequence seq;
	
	[ HideInInspector ] public List< Board > boardList = new List< Board >( );
	
	#region MonoBehaviour Functions
	/// <summary> Called when the script instance is being loaded. </summary>
	private void Awake( )
	{
		// Checks every inspector reference at load time so a missing link shows up at once instead
		// of as a null reference later. The stars checks assume the array has at least three
		// entries, matching the fixed loop in SetStar.
		PriveLio.Diagnostics.Debugger.Assert( cam != null, "PlaySceneHandler.cam" );
		PriveLio.Diagnostics.Debugger.Assert( curtain != null, "PlaySceneHandler.curtain" );

		PriveLio.Diagnostics.Debugger.Assert( levelText != null, "PlaySceneHandler.levelText" );
		PriveLio.Diagnostics.Debugger.Assert( sizeText != null, "PlaySceneHandler.sizeText" );
		PriveLio.Diagnostics.Debugger.Assert( moveText != null, "PlaySceneHandler.moveText" );
		PriveLio.Diagnostics.Debugger.Assert( fillText != null, "PlaySceneHandler.fillText" );
		PriveLio.Diagnostics.Debugger.Assert( bestMoveText != null, "PlaySceneHandler.bestMoveText" );
		PriveLio.Diagnostics.Debugger.Assert( hintText != null, "PlaySceneHandler.hintText" );

		PriveLio.Diagnostics.Debugger.Assert( undo != null, "PlaySceneHandler.undo" );
		PriveLio.Diagnostics.Debugger.Assert( starRoot != null, "PlaySceneHandler.starRoot" );
		PriveLio.Diagnostics.Debugger.Assert( prev != null, "PlaySceneHandler.prev" );
		PriveLio.Diagnostics.Debugger.Assert( next != null, "PlaySceneHandler.next" );
		PriveLio.Diagnostics.Debugger.Assert( hint != null, "PlaySceneHandler.hint" );
		PriveLio.Diagnostics.Debugger.Assert( boardBackGround != null, "PlaySceneHandler.boardBackGround" );

		PriveLio.Diagnostics.Debugger.Assert( centerT != null, "PlaySceneHandler.centerT" );

		PriveLio.Diagnostics.Debugger.Assert( boardRoot != null, "PlaySceneHandler.boardRoot" );
		PriveLio.Diagnostics.Debugger.Assert( formRoot != null, "PlaySceneHandler.formRoot" );
		PriveLio.Diagnostics.Debugger.Assert( buttonsRoot != null, "PlaySceneHandler.buttonsRoot" );
		PriveLio.Diagnostics.Debugger.Assert( bannerAnchor != null, "PlaySceneHandler.bannerAnchor" );

		PriveLio.Diagnostics.Debugger.Assert( background != null, "PlaySceneHandler.background" );

		PriveLio.Diagnostics.Debugger.Assert( stars[0] != null, "PlaySceneHandler.stars[0]" );
		PriveLio.Diagnostics.Debugger.Assert( stars[1] != null, "PlaySceneHandler.stars[1]" );
		PriveLio.Diagnostics.Debugger.Assert( stars[2] != null, "PlaySceneHandler.stars[2]" );
		
		PriveLio.Diagnostics.Debugger.Assert( board != null, "PlaySceneHandler.board" );

		// Records the resting local positions before any tween moves these buttons. HintTongTong
		// and AnimationUndo restore or tween back to these values.
		hintStartPosition = hint.transform.localPosition;
		prevStartPosition = prev.transform.localPosition;
		undoStartPosition = undo.transform.localPosition;

		// Makes the fill label through the wrapper, starting at currentFillrate (0). The converter
		// turns the integer into text such as "Fill: 42%".
		txCurrentFillrate = new tk2dTextWrap< int >( fillText, currentFillrate, string.Empty );
		txCurrentFillrate.SetCustomConverter( (val) => string.Format( "Fill: {0}%", val ) );
	}
	
	/// <summary> Update is called every frame, if the MonoBehaviour is enabled. </summary>
	private void Update( )
	{
		// The idle hint nudge, the spot pulse and the fill counter only run in GAME mode, so
		// editor sessions skip them.
		if( mode == MODE.GAME )
		{
			HintTongTong( );
			ProcessSpreadSpot( );
			UpdateFillrate( );
		}
	}
	#endregion

	#region IGameScene
	/// <summary>
	/// Transfers data to and from the controls in the dialog box.
	/// </summary>
	public void DoDataExchange( )
	{
		
	}

	/// <summary> Called when enter this scene. </summary>
	public void OnEnterScene( object param )
	{
		PriveLio.Diagnostics.Debugger.Assert( param != null, "PlaySceneHandler.OnEnterScene.param" );

		// param must be an object array laid out as [MODE, Data.Level[], int one-based level]. A
		// different shape throws an InvalidCastException or IndexOutOfRangeException here.
		object[] param_list = (object[])param;
		mode = (MODE)param_list[0];	
		levels = (Data.Level[])param_list[1];		
		int level = (int)param_list[2];	
	
		isPausedPopup = false;
		
		// Init must run before Make so the board knows the level set and the mode. Make takes a
		// zero-based index, hence level - 1.
		board.Init( this.levels, mode );
		board.Make( level - 1 );

		// Stores the one-based level number in the shared data before RefreshLevelInfo reads and
		// clamps it.
		Data.Root.Data.currentLevelNumber = level;
		SetHintText( );

		// The UI is re-anchored around the banner height only when IAP.IsRich is true.
		if( IAP.IsRich )
		{
			ReArrangeUI( );
		}

		// The half-second delay is passed to the intro band popups and the rotation animation.
		// Later level changes pass 0.
		RefreshLevelInfo( 0.5f );
		board.StartDWATTStage( );
	}

	/// <summary> Called to start the exits scene's transition.  </summary>
	public void OnLeaveScene( )
	{
		// Resets the static idle timers and stops the running hint bounce and spot pulse, so a
		// later visit starts its idle countdowns from zero.
		hintAnimationTimeStamp = 0;
		spotAnimationTimeStamp = 0;
		if( hintAnimationTweener != null )
			HOTween.Kill( hintAnimationTweener );
		board.SpreadSpot( false );
		board.ResetBoard( true );
		// Kills any rotation sequence keyed on centerT's instance id, then reparents the board
		// under formRoot with a neutral transform.
		HOTween.Kill( centerT.GetInstanceID( ) );
		InitBoardTransform( );
		// Leaving in the middle of a stage reports it as ended by the system with stars -1, unless
		// a clear already reported it.
		if( !isDWATTend )
		{
			DWATTHelper.endStageEvent( endUser : false, stars : -1 );
			isDWATTend = true;
		}
		if( BMSoundHelper.EnableBGM )
		{
			if( !BMSoundHelper.IsPlaying( "main_bg" ) )
				BMSoundHelper.PlayBGM( "main_bg", loop : true );
		}

		// Fades the current background music out over half a second on leaving.
		BMSoundHelper.StopBGM( 1, true, 0.5f );
		if( Director.isShowRemoveAdsOverlay )
			Scene.CloseOverlay( "RemoveAdsOverlay" );
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Unity calls this when the app is paused or resumed. Only a pause (true) with no pause popup
	/// already open shows the popup.
	/// </summary>
	void OnApplicationPause ( bool pauseStatus )
	{
		if( isPausedPopup )
			return;

		if( pauseStatus )
			ShowPausedPopup( );
	}

	void ShowPausedPopup( )
	{
		if( isPausedPopup )
			return;
		
		// Does nothing while any other popup is open, so the pause popup never covers another
		// dialog.
		if( Scene.IsPopupOpen( ) )
			return;

		isPausedPopup = true;

		// Locks board input until the popup closes. A false result means quit: the elapsed stage
		// time and both idle timers are cleared and the scene goes to LevelScene. A true result
		// resumes play and allows the next pause popup.
		board.isLock = true;
		Scene.ShowPopup( "PausedPopup", null, ( result ) =>
		{
			board.isLock = false;
			if( !( bool )result )
			{
				board.StateElpSec = 0;
				ResetSpotAnimationTimeStamp( );
				ResetHintAnimationTimeStamp( );
				Scene.ChangeTo( "LevelScene" );
			}
			else
				isPausedPopup = false;

		} );
	}
	
	/// <summary> Called when the prev button is clicked. </summary>
	void OnClickPrev( )
	{
		// Ignored while the board is locked, for example during a popup or a rotation animation.
		if( board.isLock )
			return;

		BMSoundHelper.Play( "button_click" );

		// Stops running rotation tweens on centerT and position tweens on boardRoot, so the new
		// level's layout isn't overwritten by an old animation.
		HOTween.Kill ( centerT.GetInstanceID ( ) );
		HOTween.Kill ( boardRoot.GetInstanceID ( ) );

		// Moving away reports the current stage as ended by the system before the next stage is
		// started with StartDWATTStage.
		if( !isDWATTend )
		{
			DWATTHelper.endStageEvent ( endUser : false, stars : -1 );
			isDWATTend = true;
		}

		// The board and the shared level number move together. RefreshLevelInfo then clamps the
		// number into [1, package length] and rebuilds the UI without delay.
		board.PrevLevel ( BOARD_ITEM_COUNT );
		--Data.Root.Data.currentLevelNumber;
			
		RefreshLevelInfo( 0 );
		board.StartDWATTStage ( );
	}

	/// <summary> Called when the Next button is clicked. </summary>
	void OnClickNext( )
	{
		if( board.isLock )
			return;

		BMSoundHelper.Play( "button_click" );

		HOTween.Kill ( centerT.GetInstanceID ( ) );
		HOTween.Kill ( boardRoot.GetInstanceID ( ) );

		if( !isDWATTend )
		{
			DWATTHelper.endStageEvent ( endUser : false, stars : -1 );
			isDWATTend = true;
		}
		
		// Mirrors OnClickPrev going forward. SetButtons hides or disables Next on the last level
		// or a locked one, so this path normally only runs when a next level exists.
		board.NextLevel( BOARD_ITEM_COUNT );
		++Data.Root.Data.currentLevelNumber;

		RefreshLevelInfo( 0 );
		board.StartDWATTStage ( );
	}

	/// <summary> Called when the Reset button is clicked. </summary>
	void OnClickReset( )
	{
		if( board.isLock )
			return;

		BMSoundHelper.Play( "button_click" );

		HOTween.Kill ( centerT.GetInstanceID ( ) );
		HOTween.Kill ( boardRoot.GetInstanceID ( ) );
		
		// Rebuilds the current level from scratch. currentLevelNumber is one-based, so 1 is
		// subtracted for Make.
		board.ResetBoard( false );
		board.Make ( Data.Root.Data.currentLevelNumber - 1 );

		// A rotated level's dots and letters are turned 90 degrees again after the rebuild.
		if ( Data.Root.Data.currentLevel.isRotate )
			board.RotateDotAndLetter( 90 );
		
		// Timed levels skip the refresh here; other levels refresh without re-running the rotation
		// intro (isRotate false).
		if ( Data.Root.Data.currentLevel.isTimer )
		{
		}
		else
		{
			RefreshLevelInfo( 0f, false );
		}
	}

	/// <summary> Called when the Hint button is clicked. </summary>
	void OnClickHint( )
	{
		if( board.isLock )
			return;

		BMSoundHelper.Play( "button_click" );

		// Pressing hint restarts both idle countdowns, so the button nudge and spot pulse wait a
		// full interval again.
		hintAnimationTimeStamp = board.StateElpSec;
		spotAnimationTimeStamp = board.StateElpSec;
		
		// With no hints in the wallet, the store popup opens and the board stays locked until it
		// closes. The hint count and button are then redrawn in case hints were bought.
		if( Wallet.GetItemCount( "Hint" ) <= 0 )
		{
			board.isLock = true;
			Scene.QueuePopup( "StorePopup", null, ( result ) =>
			{
				board.isLock = false;
				SetHintText( );
				SetHintButton( );
			} );
		}
		else
		{
			// The board consumes a hint from its own side; this handler never calls the local
			// UseHint.
			board.UseHint( );
		}
	}

	/// <summary> Called when the Video button is clicked. </summary>
	void OnClickVideo( )
	{
		BMSoundHelper.Play( "button_click" );
		
		// Shows a network error instead of trying to load a reward video offline.
		if( Application.internetReachability == NetworkReachability.NotReachable )
			Scene.ShowPopup( "InfoPopup", INFO_POPUP_TYPE.NETWORK_ERROR );
		else
		{
			RewardVideoAd.ShowVideo ( ( complete ) =>
			{
				// Only a fully watched video records the watch, reports the achievement and grants
				// one hint. The button state is refreshed either way, since video availability may
				// have changed.
				if( complete )
				{
					Data.Root.Data.gameData.record.isWatchVideo = true;
					Data.Root.Data.gameData.SaveContext ( );
					AchievementHandler.ReportWatchVideoAchievement ( );
					
					GainHint( 1 );
				}
				
				SetHintButton( );
			} );
		}
	}

	/// <summary> Called when the Undo button is clicked. </summary>
	void OnClickUndo( )
	{
		BMSoundHelper.Play( "button_click" );
		board.Undo( );
	}

	/// <summary> Called when the back button is clicked. </summary>
	void OnClickBack( )
	{
		BMSoundHelper.Play( "button_back" );
		Scene.ChangeTo ( "LevelScene" );		
	}
	
	void SetLevelText( int _levelNum = 0 )
	{
		// GetCurrentLevelIndex is zero-based, so 1 is added. A non-zero _levelNum overrides it.
		int levelNumber = board.GetCurrentLevelIndex( ) + 1;

		if( _levelNum != 0 )
			levelNumber = _levelNum;
		
		levelText.text = string.Format( "LEVEL-{0}", levelNumber );
		
		// A square board other than width 5 shows "WxH", e.g. 6 by 6 gives "6x6". Width 5, or any
		// non-square board, shows "size W", e.g. 6 by 7 gives "size 6".
		if( board.Width != 5 && board.Width == board.Height )
			sizeText.text = string.Format( "{0}x{1}", board.Width, board.Height );
		else
			sizeText.text =  string.Format( "size {0}", board.Width );
	}
	
	void SetUndoButton( bool isActive )
	{
		// Undo and Prev share a slot: turning one on turns the other off. The early return keeps
		// the bounce from replaying when the state doesn't change.
		if( undo.activeSelf == isActive )
			return;
		
		undo.SetActive( isActive );
		prev.SetActive( !isActive );
		if( isActive )
			undo.Bounce( );
	}

	void SetHintButton( )
	{
		// Three states: hints owned shows the lit hint button; no hints with a video ready shows
		// the video button; otherwise the dim hint button, whose click leads to the store.
		if( Wallet.GetItemCount( "Hint" ) > 0 )
		{
			hint.SetActive( true );
			hintIcon.spriteName = "btn_hints_on";
			video.SetActive( false );
		}
		else if ( RewardVideoAd.IsPossibleToShowVideo ( ) )
		{
			hint.SetActive( false );
			video.SetActive( true );
		}
		else
		{
			hint.SetActive( true );
			hintIcon.spriteName = "btn_hints";
			video.SetActive( false );
		}
	}

	void SetButtons( )
	{
		int levelNumber = Data.Root.Data.currentLevelNumber;

		// Prev is hidden on level 1. Next is hidden once the one-based number reaches
		// levels.Length.
		if( levelNumber <= 1 )
		{
			prev.SetActive( false );
		}
		else
		{
			prev.SetActive( true );
		}

		if( levelNumber >= levels.Length )
		{
			next.SetActive( false );
		}
		else
		{
			next.SetActive( true );

			if( mode != MODE.EDITOR )
			{
				// levels[levelNumber] is the next level because levelNumber is one-based. For
				// example, on level 3 it checks levels[3], which is level 4. A locked next level
				// shows a faded icon and its collider is disabled, so it can't be clicked. Editor
				// mode skips this check.
				tk2dSprite icon = next.transform.Find ( "Icon" ).GetComponent<tk2dSprite> ( );

				if( levels[ levelNumber ].record.locked )
				{
					Color color = icon.color;
					color.a = 0.2f;
					icon.color = color;
					next.GetComponent<Collider> ( ).enabled = false;
				}
				else
				{
					Color color = icon.color;
					color.a = 1.0f;
					icon.color = color;
					next.GetComponent<Collider> ( ).enabled = true;
				}
			}
		}
		
		// Every refresh ends with Undo hidden. SetButtons writes Prev directly, so the slot-swap
		// rule in SetUndoButton is bypassed here.
		undo.SetActive ( false );
	}

	void ClearLevel( object[ ] param )
	{
		Debug.Log (  "Root.Data.GetTotalLevelClearCount() : " + Data.Root.Data.GetTotalLevelClearCount ( ) +  " Root.Data.gameData.record.lockedDailyPuzzle : " + Data.Root.Data.gameData.record.lockedDailyPuzzle );

		// Stops the countdown on timed levels before any popup appears.
		if( Data.Root.Data.currentLevel.isTimer )
			board.progress.Stop ( );

		int starCount = board.StarCount;
		// A cleared stage reports itself as ended by the user with the earned star count, unless
		// an earlier path already reported the stage.
		if( !isDWATTend )
		{
			DWATTHelper.endStageEvent( endUser: true, stars: starCount );
			isDWATTend = true;
		}

		// The total-star achievement is reported only when the total rises above the last saved
		// total, which is then persisted.
		if( Data.Root.Data.GetTotalStarCount ( ) > Data.Root.Data.gameData.record.savedStarCount )
		{
			AchievementHandler.ReportTotalStarAchievement ( );
			Data.Root.Data.gameData.record.savedStarCount = Data.Root.Data.GetTotalStarCount ( );
			Data.Root.Data.gameData.SaveContext ( );
		}
	
		if( Data.Root.Data.currentLevel.num == 0 )
			AchievementHandler.ReportTutorialAchievement ( );
		AchievementHandler.ReportLevelClearAchievement ( );
		AchievementHandler.ReportPackageAchievement ( );
			

		SetLastPlayedInfo ( )	;
		Data.Level level = board.GetCurrentLevel ( );

		// Rolled on every clear but only granted inside the every-30-levels branch below.
		int randomHint = GetRandomHint( );
		
		
		object[] bandArg =  { BAND_POPUP_TYPE.SUCCESS, 0f, starCount };
		Scene.QueuePopup( "BandPopup", bandArg );


		// The bonus goes to every 30th level that isn't the package's last level and hasn't paid
		// out before. For example, level 30 of a 60-level package qualifies once; gotHint is saved
		// so replays don't repeat it.
		if( Data.Root.Data.currentLevelNumber != Data.Root.Data.currentPackage.levels.Length 
		    && Data.Root.Data.currentLevelNumber % 30 == 0 && level.record.gotHint == false )
		{
			GainHint( randomHint );
			level.record.gotHint = true;
			level.SaveContext ( );

			object[] arg =  { randomHint, GETHINT_STAT.CLEAR };
			Scene.QueuePopup( "GetHintPopup", arg );
		}
		
		bool isPackageClear = false;
		
		// A rotated level is animated back by -90 degrees after the clear, then relaid out
		// unrotated when the tween completes.
		if ( Data.Root.Data.currentLevel.isRotate )
		{
			BMSoundHelper.Play( "rotation" );
			float rotationAngle = -90;
			AnimateBoardBackAgain( rotationAngle, 0.5f, () =>
		   {
				SetBoardPositionAndScale( );
		   } );
		}
		
		// An interstitial is skipped when the rate prompt will follow this clear, or when this
		// clear finishes the package for the first time.
		if( IsShowRate( ) )
		{
			PriveLio.Context.AdManager.SkipInterstitial( 20 );
		}
		//If package was clear, Skip Interstial ( this means unlock package)
		else if( Data.Root.Data.currentLevelNumber == Data.Root.Data.currentPackage.levels.Length && !Data.Root.Data.currentPackage.record.didClear )
		{
			PriveLio.Context.AdManager.SkipInterstitial( 20 );
		}

		// Popups are queued, so this one shows after the band popup and any hint popup. ShowRate
		// runs first in the callback, whatever button closed the clear popup.
		Scene.QueuePopup( "ClearPopup", param, ( result ) =>
		{
			CLEAR_POPUP_CLOSE_TYPE popupType = (CLEAR_POPUP_CLOSE_TYPE)result;

			ShowRate( );

			if( popupType == CLEAR_POPUP_CLOSE_TYPE.NEXT )
			{
				// The first clear of the package's last level marks the package as cleared, grants
				// three hints and queues the clear popup again. The same param array is reused
				// with its fifth element set to true, so param must have at least five entries.
				if( Data.Root.Data.currentLevelNumber == Data.Root.Data.currentPackage.levels.Length && !Data.Root.Data.currentPackage.record.didClear )
				{
					isPackageClear = true;
					Data.Root.Data.currentPackage.record.didClear = isPackageClear;
					Data.Root.Data.currentPackage.SaveContext( );

					GainHint( 3 );
					AchievementHandler.ReportPackageAchievement( );

					level.record.gotHint = true;
					level.SaveContext ( );
					param[ 4 ] = true;

					Scene.QueuePopup( "ClearPopup", param, ( result2 ) =>
					{
						CLEAR_POPUP_CLOSE_TYPE type = ( CLEAR_POPUP_CLOSE_TYPE )result2;

						if( type == CLEAR_POPUP_CLOSE_TYPE.OK )
						{
							Scene.ChangeTo( "PackageScene" );
						}
						else if( type == CLEAR_POPUP_CLOSE_TYPE.RETRY )
						{
							board.ResetBoard( false );
							board.Make( Data.Root.Data.currentLevelNumber - 1 );
							RefreshLevelInfo( 0f );
						}
						else if( type == CLEAR_POPUP_CLOSE_TYPE.UNLOCK_PACKAGE )
						{
							Scene.ChangeTo( "PackageScene" );
						}
					} );
				}
				else if( Data.Root.Data.currentLevelNumber == Data.Root.Data.currentPackage.levels.Length )
				{
					Scene.ChangeTo( "PackageScene" );
				}
				else
				{	
					// Otherwise advances one level, the same way as OnClickNext.
					board.NextLevel( BOARD_ITEM_COUNT );
					++Data.Root.Data.currentLevelNumber;
					
					RefreshLevelInfo( 0 );
					board.StartDWATTStage ( ); 
				}
			}
			else if( popupType == CLEAR_POPUP_CLOSE_TYPE.RETRY )
			{
				board.ResetBoard( false );
				board.Make( Data.Root.Data.currentLevelNumber - 1 );
				RefreshLevelInfo ( 0f );
			}
			else if( popupType == CLEAR_POPUP_CLOSE_TYPE.CLOSE )
			{
				Scene.ChangeTo( "LevelScene" );
			}
			else if( popupType == CLEAR_POPUP_CLOSE_TYPE.OK )
			{
				Scene.ChangeTo( "PackageScene" );
			}
			else if( popupType == CLEAR_POPUP_CLOSE_TYPE.UNLOCK_PACKAGE )
			{
				Scene.ChangeTo( "PackageScene" );
			}
		} );
	}

	void FailLevel( )
	{
		// The board stays locked until the fail popup closes. CONTINUE adds 10 to the timer bar.
		// RETRY and CLOSE first report the stage as ended by the system.
		board.isLock = true;

		object[] bandArg =  { BAND_POPUP_TYPE.FAIL, 0f };
		Scene.QueuePopup( "BandPopup", bandArg );

		Scene.QueuePopup( "FailPopup", null, ( result ) =>
		{
			board.isLock = false;
			FAIL_POPUP_CLOSE_TYPE type = ( FAIL_POPUP_CLOSE_TYPE )result;
			if( type == FAIL_POPUP_CLOSE_TYPE.CONTINUE )
			{
				board.progress.Add( 10f );
			}
			else if( type == FAIL_POPUP_CLOSE_TYPE.RETRY )
			{
				if( !isDWATTend )
				{
					DWATTHelper.endStageEvent( endUser: false, stars: -1 );
					isDWATTend = true;
				}
				
				board.ResetBoard( false );
				board.Make( Data.Root.Data.currentLevelNumber - 1 );
				RefreshLevelInfo( 0f );
			}
			else if( type == FAIL_POPUP_CLOSE_TYPE.CLOSE )
			{
				if( !isDWATTend )
				{
					DWATTHelper.endStageEvent( endUser: false, stars: -1 );
					isDWATTend = true;
				}
				
				Scene.ChangeTo( "LevelScene" );
			}
		} );
	}
	
	/// <summary>
	/// Wraps board.ResetBoard with false, the same argument the retry paths use.
	/// </summary>
	void ResetBoard( )
	{
		board.ResetBoard( false );
	}

	bool IsShowRate( )
	{
		// The last level in levels never shows the rate prompt. Otherwise the prompt appears on
		// every 30th level that isn't the package's last, and only while neither the session flag
		// nor the saved record says the player rated.
		if( Data.Root.Data.currentLevelNumber == levels.Length )
			return false;

		/// Status check
		if( Data.Root.Data.currentLevelNumber != Data.Root.Data.currentPackage.levels.Length && Data.Root.Data.currentLevelNumber % 30 == 0 && !Director.rated && !Data.Root.Data.gameData.record.rated )
		{
			return true;
		}

		return false;
	}

	void ShowRate( )
	{
		if( !IsShowRate( ) )
			return;

		// Sets the session flag first, so IsShowRate returns false for the rest of the session.
		// The board is unlocked only on CANCEL; other results are left to the popup's own flow.
		Director.rated = true;

		board.isLock = true;
		Scene.QueuePopup( "RateSelectionPopup", null, ( result ) =>
		{
			RATE_SELECTION_POPUP_CLOSE_TYPE popupType = (RATE_SELECTION_POPUP_CLOSE_TYPE)result;
			if( popupType == RATE_SELECTION_POPUP_CLOSE_TYPE.CANCEL )
			{
				board.isLock = false;
			}
		} );
	}

	void SetPlayInfoText( )
	{
		int bestMoveCount = board.GetCurrentLevelPathCount( );
		// A move count above the level's path count is drawn in red with tk2d inline colour codes.
		// Commit pushes the text change to the mesh.
		if( board.MoveCount > bestMoveCount )
			moveText.text = string.Format( "MOVE:^Cff3737ff{0}^Cffffffff/{1}", board.MoveCount, bestMoveCount );
		else
			moveText.text = string.Format( "MOVE:{0}/{1}", board.MoveCount, bestMoveCount );
		
		moveText.Commit( );

		Data.Level level = board.GetCurrentLevel( );
		if( level.isTimer )
		{
			bestMoveText.text = string.Format( "BEST:{0}", level.record.bestMoveCount );
		}
		else
		{
			bestMoveText.text = string.Format( "BEST:{0}", level.record.bestMoveCount );
		}

		bestMoveText.Commit();
		 
		int totalHexagonCount = board.TotalHexagonCount;
		int filledHexagon = board.GetFilledHexagon( );

		// Only the target is set for a partly filled board; UpdateFillrate then counts the label
		// up. For example, 12 of 40 cells filled gives 30. An empty board snaps the wrapper and
		// the label to 0 at once, so a reset doesn't count down.
		if( filledHexagon > 0 )
		{
			float fillrate = ( ( float )filledHexagon / totalHexagonCount ) * 100;
			currentFillrate = (int)fillrate;
		}
		else
		{
			txCurrentFillrate.Value = 0;
			currentFillrate = 0;
			fillText.text = string.Format( "FILL:0%" );
		}
		
		
		SetStar ( level.record.bestStarCount );
	}
	
	void SetStar( int starCount )
	{
		starRoot.SetActive( true );

		// Exactly three star sprites are handled. For example, starCount 2 shows stars 0 and 1 and
		// hides star 2; values above 3 show all three.
		for( int i = 0; i < 3; i++ )
		{
			if( i < starCount )
				stars[ i ].gameObject.SetActive( true );
			else
				stars[ i ].gameObject.SetActive( false );
		}
	}
	
	void GainHint( int hintCount )
	{
		BMSoundHelper.Play( "gain_item" );

		// Adds to the wallet and redraws both the hint label and the button state, so the UI
		// matches the new count.
		Wallet.Gain( "Hint", hintCount );
		
		SetHintText( );
		SetHintButton( );
	}
	
	void UseHint( )
	{
		BMSoundHelper.Play( "hint" );
		
		Wallet.Use( "Hint", -1 );
		
		SetHintText( );
		SetHintButton( );
	}
	
	void SetHintText( )
	{
		// Font scale shrinks 0.1 per digit beyond two, down to a floor of 0.3. For example, 4
		// digits gives 0.6 - 0.2 = 0.4, and 6 digits would give 0.2, clamped to 0.3.
		int digits = CommonFunc.GetHintDigit( );
		if( digits <= 2 )
			hintText.scale = new Vector3( 0.6f, 0.6f, 0.6f );
		else
		{
			float targetFontScale = 0.6f - ( digits - 2 ) * 0.1f;
			if( targetFontScale < 0.3f ) targetFontScale = 0.3f;
			hintText.scale = Vector3.one * targetFontScale;
		}
		
		int hintCount = Wallet.GetItemCount( "Hint" );
		// An empty wallet shows "+" instead of 0, pointing to the store.
		if( hintCount > 0 )
			hintText.text = string.Format( "{0}", hintCount );
		else
			hintText.text = "+";
	}

	void HintTongTong( )
	{
		// Skipped during tutorials. Otherwise, once HINT_ANIMATION_TIME has passed since the
		// stamp, the stamp moves to the current elapsed time and the hint button bounces with a
		// sound.
		if( board.IsTutorial )
			return;
		
		if( board.StateElpSec - hintAnimationTimeStamp < ConstData.HINT_ANIMATION_TIME ) return; hintAnimationTimeStamp = board.StateElpSec;

		// Kills the previous bounce and restores the start position first, so repeated bounces
		// don't drift the button off its slot.
		if( hintAnimationTweener != null )
		{
			HOTween.Kill( hintAnimationTweener );
			hint.transform.localPosition = hintStartPosition;
		}
		
		hintAnimationTweener = hint.Bounce( );
		BMSoundHelper.Play( "notify_input" );
	}
	
	/// <summary>
	/// Silent bounce with no timer check, called by name through Invoke from RefreshLevelInfo on a
	/// first play.
	/// </summary>
	void HintTongTongManually( )
	{
		if( hintAnimationTweener != null )
		{
			HOTween.Kill( hintAnimationTweener );
			hint.transform.localPosition = hintStartPosition;
		}

		hintAnimationTweener = hint.Bounce( );
	}

	void ProcessSpreadSpot( )
	{
		if( board.IsTutorial )
			return;
		
		// Same timing pattern as HintTongTong, using DOT_ANIMATION_TIME; SpreadSpot(true) fires
		// one pulse on the board.
		if( board.StateElpSec - spotAnimationTimeStamp < ConstData.DOT_ANIMATION_TIME ) return; spotAnimationTimeStamp = board.StateElpSec;

		board.SpreadSpot( true );
	}

	void ResetHintAnimationTimeStamp( )
	{
		hintAnimationTimeStamp = 0;
	}

	/// <summary>
	/// Also turns the board's spot effect off, so resetting the stamp leaves no pulse running.
	/// </summary>
	void ResetSpotAnimationTimeStamp( )
	{
		spotAnimationTimeStamp = 0;
		board.SpreadSpot( false );
	}

	void OnEscape( )
	{
		// Back does nothing while a popup is open. Otherwise it locks the board and asks for
		// confirmation. A false result leaves for LevelScene with the stage time and idle timers
		// cleared.
		if( !Scene.IsPopupOpen( ) )
		{
			BMSoundHelper.Play( "button_back" );

			board.isLock = true;
			Scene.QueuePopup( "EscapeAlertPopup", string.Empty, ( result ) =>
			{
				board.isLock = false;
				if( !( bool )result )
				{
					board.StateElpSec = 0;
					ResetSpotAnimationTimeStamp( );
					ResetHintAnimationTimeStamp( );
					Scene.ChangeTo( "LevelScene" );
				}
			} );
		}
	}

	void AnimationUndo( bool isShow )
	{
		// Show slides Prev 2 units left, then brings Undo in from 5 units below its start. Hide
		// tweens both back to their recorded start positions. Each step runs 0.3 seconds in
		// sequence.
		Sequence seq = new Sequence( new SequenceParms( ).Id ( "AnimationUndo" ) );
		
		if( isShow )
		{
			Vector3 pos = prevStartPosition;
			pos.x -= 2f;
			
			seq.Append ( HOTween.To( prev.transform, 0.3f, new TweenParms( ).Prop ( "localPosition", pos ) ) );

			pos = undoStartPosition;
			pos.y -= 5f;
			
			seq.Append ( HOTween.From( undo.transform, 0.3f, new TweenParms( ).Prop ( "localPosition", pos ) ) );
			
			seq.Play ( );
		}
		else 
		{
			Vector3 pos = prevStartPosition;
			seq.Append ( HOTween.To( prev.transform, 0.3f, new TweenParms( ).Prop ( "localPosition", pos ) ) );
			
			pos = undoStartPosition;
			seq.Append ( HOTween.To( undo.transform, 0.3f, new TweenParms( ).Prop ( "localPosition", pos ) ) );
			
			seq.Play ( );
		}
	}

	void OnClickBGChanger( )
	{
		string firstBackground = "bg1";
		string secondBackground = "bg2";

		// Switches between the two background sprites: sprite id 0 gets bg2, and any other id gets
		// bg1.
		if( background.spriteId == 0 )
			CommonFunc.SetItemSprite( background, secondBackground );
		else
			CommonFunc.SetItemSprite( background, firstBackground );
	}
	#endregion
	
	void RefreshLevelInfo( float delay, bool isRotate = true )
	{
		// Clamps the shared one-based level number into [1, package length] before indexing, e.g.
		// 0 becomes 1. currentLevel is taken from the package's levels, not from the levels field.
		if( Data.Root.Data.currentLevelNumber <= 0 )
		{
			Data.Root.Data.currentLevelNumber = 1;
		}

		if( Data.Root.Data.currentLevelNumber > Data.Root.Data.currentPackage.levels.Length )
		{
			Data.Root.Data.currentLevelNumber = Data.Root.Data.currentPackage.levels.Length;
		}

		Data.Root.Data.currentLevel = Data.Root.Data.currentPackage.levels[ Data.Root.Data.currentLevelNumber - 1 ];

		bool isShowTutorial = tutorial.IsShowTutorial( Data.Root.Data.currentPackage.name, Data.Root.Data.currentLevel.num );
		
		// Timed levels show the progress bar, sized from the level's active cell count. The bar
		// only starts later, when the intro popups or the tutorial finish.
		if ( Data.Root.Data.currentLevel.isTimer )
		{
			board.progress.gameObject.SetActive( true );
			int timerCount = CommonFunc.GetActiveCellCount( Data.Root.Data.currentLevel );
			board.progress.Init ( timerCount );
		}
		else
		{
			board.progress.gameObject.SetActive( false );
		}
		
		if( BMSoundHelper.EnableBGM )
		{
			if( !BMSoundHelper.IsPlaying( "play_bg" ) )
				BMSoundHelper.PlayBGM( "play_bg", loop : true );
		}

		// Cancels a running tick-tock coroutine from the previous level before any new one starts.
		StopCoroutine ( "CoPlayTimer" );
		BMSoundHelper.StopBGM( 1, true, 0.5f );

		// With a popup open, no intro is shown. Timed levels outside the rushhour group first show
		// a time-attack band, then start the tick-tock sound and run the rotation intro with
		// isOpened true.
		if( Scene.IsPopupOpen( ) )
		{
		}
		else if ( Data.Root.Data.currentPackage.packageGroupName != "rushhour" && Data.Root.Data.currentLevel.isTimer )
		{
			SetBoardPositionAndScale( );
			object[] bandArg =  { BAND_POPUP_TYPE.TIMEATTACK, delay };
			Scene.QueuePopup( "BandPopup", bandArg, ( result ) =>
			{
				board.isLock = true;
				StartCoroutine ( "CoPlayTimer" );
				ShowBandPopup( isOpened: true, isRotate: isRotate, delay: delay, isShowTutorial: isShowTutorial );

			} );
		}
		else
		{
			ShowBandPopup( isOpened: false, isRotate: isRotate, delay: delay, isShowTutorial: isShowTutorial );
		}

		SetButtons( );
		SetHintButton( );
		SetLevelText( );
		SetPlayInfoText( );
		
		if( mode == MODE.EDITOR )
		{
			isEditorBoardRotate = Data.Root.Data.currentLevel.isRotate;
		}

		// The first play of level 1 bounces the hint button after one second, and saves the flag
		// so it happens only once.
		if( Data.Root.Data.currentLevelNumber == 1 && Data.Root.Data.gameData.record.isFirstPlay )
		{
			Invoke ( "HintTongTongManually", 1f );
			Data.Root.Data.gameData.record.isFirstPlay = false;
			Data.Root.Data.gameData.SaveContext ( );
		}
		
		tutorial.gameObject.SetActive ( isShowTutorial );
		if( isShowTutorial )
		{
			// The tutorial gets a depth from boardRoot's z scale times -16. ShowTutorial then
			// advances it to its first step.
			tutorial.Init ( Data.Root.Data.currentPackage.name, Data.Root.Data.currentLevel.num, boardRoot.transform.localScale.z * -16 );
			ShowTutorial ( );
		}

		// The remove-ads overlay is offered only on untimed levels with no tutorial.
		if( !isShowTutorial && !Data.Root.Data.currentLevel.isTimer )
			ShowRemoveAds ( );

	}

	void ShowBandPopup( bool isOpened, bool isRotate, float delay, bool isShowTutorial )
	{
		// Rotated levels get a rotation intro only when isRotate is true. In the editor it snaps
		// with no animation. After a band popup (isOpened) it animates at once; otherwise a
		// ROTATION band is queued first. The board unlocks and the timer runs after the turn.
		if ( Data.Root.Data.currentLevel.isRotate )
		{
			if( isRotate )
			{
				float rotationAngle = -90;
				SetBoardPositionAndScale( );

				if( mode == MODE.EDITOR )
				{
					RotationBoardwithoutAnimation( rotationAngle );
				}
				else if( isOpened )
				{
					board.isLock = true;
					BMSoundHelper.Play( "rotation" );
					AnimateBoardRotation( rotationAngle, delay, ( ) =>
					{
						board.isLock = false;
						RotationBoard( rotationAngle );

						if( !isShowTutorial && Data.Root.Data.currentLevel.isTimer )
						{
							board.progress.Run( );
						}
					} );
				}
				else
				{
					object[] bandArg =  { BAND_POPUP_TYPE.ROTATION, delay };
					Scene.QueuePopup( "BandPopup", bandArg, ( result ) =>
					{
						board.isLock = true;
						BMSoundHelper.Play( "rotation" );
						AnimateBoardRotation( rotationAngle, delay, ( ) =>
						{
							board.isLock = false;
							RotationBoard( rotationAngle );
							
							if( !isShowTutorial && Data.Root.Data.currentLevel.isTimer )
							{
								board.progress.Run( );
							}
						} );
					} );
				}
			}
			else
			{
				board.isLock = false;

				if( !isShowTutorial && Data.Root.Data.currentLevel.isTimer )
				{
					board.progress.Run( );
				}
			}

		}
		else
		{
			// Unrotated levels show a NEWSIZE band when the size changed and no band was already
			// shown. In every branch, timed levels without a tutorial start their progress bar
			// once input is unlocked.
			SetBoardPositionAndScale( );

			if( !isOpened && IsNewSize( ) )
			{
				object[] bandArg =  { BAND_POPUP_TYPE.NEWSIZE, delay };
				Scene.QueuePopup( "BandPopup", bandArg, ( result ) =>
				{	
					board.isLock = false;

					if( !isShowTutorial && Data.Root.Data.currentLevel.isTimer )
					{
						board.progress.Run( );
					}
				} );
			}
			else
			{
				board.isLock = false;

				if( !isShowTutorial && Data.Root.Data.currentLevel.isTimer )
				{
					board.progress.Run( );
				}
			}
		}
	}

	IEnumerator CoPlayTimer( )
	{
		// Loops the tick-tock sound for about 1.5 seconds of frame time, then fades it out over
		// half a second.
		float timer = 1.5f;
		while( timer > 0 )
		{
			if( !BMSoundHelper.IsPlaying( "tiktok" ) )
				BMSoundHelper.PlayBGM( "tiktok", 1, true );

			yield return null;

			timer -= Time.deltaTime;
		}

		BMSoundHelper.StopBGM( 1, true, 0.5f );
	}
	
	public void ShowTutorial( )
	{
		// Each call moves the tutorial one step and copies that step to the board. A step shows
		// either a finger guide along a path or a blocker. Past the last step, tutorial objects
		// are released and a timed level's bar starts.
		++tutorial.tutorialStep;
		board.tutorialStep = tutorial.tutorialStep;
		
		if ( !tutorial.IsEnd ( ) )
		{
			tutorial.SetTutorialText( );
			if( tutorial.IsShowGuide ( ) )
			{
				List< Vector3 > fingerPosition = board.ShowGuide( tutorial.GetPathIndex( ) );
				tutorial.SetFinger( fingerPosition );
			}
			else if( tutorial.IsShowBlocker ( ) )
				board.ShowBlocker( tutorial.GetPathIndex( ), tutorial.IsWarning( ) );
		}
		else
		{
			CommonFunc.AbandonUsingGameObject ( "TutorialHexagon" );
			tutorial.gameObject.SetActive ( false );
			
			if( Data.Root.Data.currentLevel.isTimer )
			{
				board.progress.Run( );
			}
		}
	}
	
	void ShowRemoveAds( )
	{
		if( !Director.isShowRemoveAdsOverlay )
			return;
		
		Scene.ShowOverlay ( "RemoveAdsOverlay" );
	}

	public void EndTutorial( )
	{
		CommonFunc.AbandonUsingGameObject ( "TutorialHexagon" );
	}

	void SetBackgroundScale( float boardWidth, float boardHeight, float ratio, bool isRotate )
	{
		float cellWidth = 1;
		float cellHeight = ConstData.HEXAGON_HEIGHT;
		// The backdrop is the board size in world units minus half a cell across the hex stagger
		// and one cell in height. Rotated boards swap which axis loses the half cell. The result
		// is shrunk by 1.5% so it sits inside the cells.
		float width = ( boardWidth * ratio ) - ( cellWidth * ratio * 0.5f );
		float height = ( boardHeight * ratio ) - ( cellHeight * ratio );

		if( isRotate )
		{
			cellWidth = ConstData.HEXAGON_HEIGHT;
			cellHeight = 1f;

			width = ( boardWidth * ratio ) - ( cellWidth * ratio );
			height = ( boardHeight * ratio ) - ( cellHeight * ratio * 0.5f );
		}

		Vector3 scale = new Vector3( width - ( width * .015f ), height - ( height * .015f ), 1 );
		boardBackGround.transform.localScale = scale;
	}

	void InitBoardRootAndBackground( bool isRotate )
	{
		boardRoot.transform.parent = formRoot;
		boardBackGround.transform.parent = formRoot;

		// The board returns under formRoot with the backdrop unrotated. Only the unrotated case
		// resets boardRoot's own rotation; the rotated case resets centerT instead.
		boardBackGround.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );

		if( !isRotate )
		{ 
			boardRoot.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
		else
		{
			centerT.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		}
	}

	void SetBoardRootPosition( Vector3 boardPos, float ratio, bool isRotate )
	{
		// Shape levels are recentred on the area returned by board.Reposition and have no
		// rectangular backdrop; other levels show it.
		if( Data.Root.Data.currentLevel.IsShapeLevel( ) )
		{
			Rect area = board.Reposition( );

			Vector3 reposition = CommonFunc.GetBoardRootPosition( area, ratio, isRotate );
			boardRoot.localPosition = boardPos + reposition;

			boardBackGround.SetActive ( false );
		}
		else
		{
			boardRoot.localPosition = boardPos;
			boardBackGround.SetActive ( true );
		}
	}
	
	void SetBoardPositionAndScale( )
	{
		InitBoardRootAndBackground( isRotate: false );

		// Columns overlap by a quarter, so width is 1 + (W-1)*0.75; e.g. W 5 gives 4. Height is H
		// cells, plus half a cell when W is even, for the staggered column: W 4 adds
		// 0.5*HEXAGON_HEIGHT, W 5 adds none.
		float boardWidth = ( 1 + ( board.Width - 1 ) * 0.75f );
		float boardHeight = ( ( board.Height * ConstData.HEXAGON_HEIGHT ) + ( board.Width + 1 ) % 2 * ConstData.HEXAGON_HEIGHT * 0.5f );

		float bannerHeight = CommonFunc.GetBannerHeightInWorld ( gameObject );
	
		float ratio = CommonFunc.GetBoardRatio ( boardWidth, boardHeight, bannerHeight );
		boardRoot.localScale = Vector3.one * ratio;

		// Offsets the root by half the scaled board, less half a cell, so the board is centred on
		// formRoot.
		Vector3 boardPos = new Vector3( -( boardWidth * ratio * 0.5f ) + 1 * ratio * 0.5f, -( boardHeight * ratio * 0.5f ) + ConstData.HEXAGON_HEIGHT * ratio * 0.5f, 0 );

		SetBoardRootPosition ( boardPos, ratio, isRotate: false );

		SetBackgroundScale ( boardWidth, boardHeight, ratio, isRotate: false );
		
		// Rotated levels laid out unrotated, for example before their intro, still get dots and
		// letters turned 90 degrees.
		if ( Data.Root.Data.currentLevel.isRotate )
			board.RotateDotAndLetter ( 90 );
	}

	void RotationBoard( float angle = -90 )
	{
		InitBoardRootAndBackground( isRotate: true );

		// Same formulas as the unrotated layout with width and height swapped, because the board
		// is turned a quarter.
		float boardWidth = ( ( board.Height * ConstData.HEXAGON_HEIGHT ) + ( board.Width + 1 ) % 2 * ConstData.HEXAGON_HEIGHT * 0.5f );
		float boardHeight = ( 1 + ( board.Width - 1 ) * 0.75f );
		
		float bannerHeight = CommonFunc.GetBannerHeightInWorld ( gameObject );

		float ratio = CommonFunc.GetBoardRatio ( boardWidth, boardHeight, bannerHeight );
		boardRoot.localScale = Vector3.one * ratio;

		Vector3 boardPos = Vector3.zero;

		// The corner offset is mirrored for -90 versus any other angle, so the turned board stays
		// centred.
		if( angle == -90 )
			boardPos = new Vector3( -( boardWidth * ratio * 0.5f ) + ConstData.HEXAGON_HEIGHT * ratio * 0.5f, boardHeight * ratio * 0.5f - 1 * ratio * 0.5f, 0 );
		else
			boardPos = new Vector3( boardWidth * ratio * 0.5f - ConstData.HEXAGON_HEIGHT * ratio * 0.5f, -( boardHeight * ratio * 0.5f ) + 1 * ratio * 0.5f, 0 );
		 
		SetBoardRootPosition ( boardPos, ratio, isRotate: true );

		SetBackgroundScale ( boardWidth, boardHeight, ratio, isRotate: true );
	}

	void InitDWATTFlag( )
	{
		isDWATTend = false;
	}
	
	void ReArrangeUI( )
	{
		formRoot.localPosition = Vector3.zero;
		bannerAnchor.localPosition = Vector3.zero;
		buttonsRoot.localPosition = new Vector3( 0, 0, -7f );
		
		float bannerHeight = 0;
		bannerHeight = CommonFunc.GetBannerHeightInWorld( gameObject );

		if( bannerHeight > 0 )
		{ 
			if ( mode != MODE.EDITOR )
			{
				// Outside the editor, the form drops by half the banner height, and the banner and
				// buttons rise by the same amount (buttons by 0.15 more). The editor only raises
				// the banner and buttons by the full height.
				formRoot.SetLocalPositionY( -( bannerHeight * 0.5f ) );
				bannerAnchor.SetLocalPositionY( bannerHeight * 0.5f );
				buttonsRoot.SetLocalPositionY( ( bannerHeight * 0.5f ) + 0.15f );
			}
			else
			{
				bannerAnchor.SetLocalPositionY( bannerHeight );
				buttonsRoot.SetLocalPositionY( ( bannerHeight ) + 0.15f );
			}
		}
	}

	void UpdateFillrate( )
	{
		if( txCurrentFillrate.Value != currentFillrate )
		{
			// Steps a tenth of the remaining gap per frame, at least 1. For example, shown 20 with
			// target 50 moves +3 to 23; shown 47 gives 0.3, raised to +1. The cast truncates, so
			// the sign step is what guarantees the label finally reaches the target.
			float diff = ( currentFillrate - txCurrentFillrate.Value ) * 0.1f;
			if( Mathf.Abs( diff ) < 1 )
				diff = Mathf.Sign( diff );

			txCurrentFillrate.Value += ( int )diff;
		}
	}
	
	void SetLastPlayedInfo ( )
	{
		if( Data.Root.Data.currentPackage == null )
			return;

		if( Data.Root.Data.currentLevelNumber == 0 )
			return;
		
		// Saved as "<package name>_<level number>"; nothing is saved without a package or with
		// level number 0.
		string lastPlayedInfo = string.Format( "{0}_{1}", Data.Root.Data.currentPackage.name, Data.Root.Data.currentLevelNumber );
		PlayerPrefs.SetString( "LAST_PLAYED_INFO", lastPlayedInfo );
	}
	
	
	public void AnimateBoardRotation( float angle, float delay, System.Action callback = null )
	{
		HOTween.Kill( centerT.GetInstanceID( ) );

		InitBoardTransform( );
		// Dots and letters are counter-rotated by -angle, so they stay upright while centerT turns
		// the board by angle.
		board.RotateDotAndLetter( -angle );
		centerT.localScale = Vector3.one;

		// The board and backdrop are reparented under centerT so one tween set scales and turns
		// them together.
		boardRoot.parent = centerT;
		boardBackGround.transform.parent = centerT;

		float beforeSize = GetRatio( false );
		float afterSize = GetRatio( true );

		// Ratio between the fitted scale after and before the turn. For example, 1.2 before and
		// 0.9 after gives 0.75, so the turned board ends at the size it will be laid out at.
		float scaleFactor = afterSize / beforeSize;
		
		Sequence seq = new Sequence( new SequenceParms( ).IntId ( centerT.GetInstanceID ( ) ).OnComplete ( delegate
		{
			if( callback != null )
				callback( );
		} ) );

		TweenParms parms = null;

		// From the delay, scale drops to 0.7 over 0.7 seconds while rotation runs over 1.4
		// seconds. At delay + 0.7 scale goes from 0.7 to scaleFactor, so everything ends together
		// at delay + 1.4. The id is centerT's, so HOTween.Kill or Complete on that id can stop or
		// finish it.
		parms = new TweenParms( ).Prop ( "localScale", Vector3.one * 0.7f ).Ease( EaseType.EaseOutExpo );
		seq.Insert( delay, HOTween.To( centerT, 0.7f, parms ) );
		
		parms = new TweenParms( ).Prop ( "localRotation", Quaternion.Euler ( new Vector3( 0, 0, angle ) ) ).Ease( EaseType.Linear );
		seq.Insert( delay, HOTween.To( centerT, 1.4f, parms ) );
		
		parms = new TweenParms( ).Prop ( "localScale", Vector3.one * scaleFactor ).Ease ( EaseType.EaseInExpo );
		seq.Insert( delay + 0.7f, HOTween.To( centerT, 0.7f, parms ) );
		
		seq.Play( );
	}
	
	public void AnimateBoardBackAgain( float angle, float delay, System.Action callback = null )
	{
		HOTween.Kill( centerT.GetInstanceID( ) );
	
		InitBoardTransform( );

		// The reverse of AnimateBoardRotation: dots turn by angle, and the ratios are taken
		// rotated-first, so scaleFactor maps the rotated fit back to the unrotated fit.
		board.RotateDotAndLetter( angle );
		centerT.localScale = Vector3.one;

		boardRoot.parent = centerT;
		boardBackGround.transform.parent = centerT;
		
		float beforeSize = GetRatio( true );
		float afterSize = GetRatio( false );
		float scaleFactor = afterSize / beforeSize;

		Sequence seq = new Sequence( new SequenceParms( ).IntId ( centerT.GetInstanceID ( ) ).OnComplete( delegate
		{
			if( callback != null )
				callback( );
		} ) );

		TweenParms parms = null;

		parms = new TweenParms( ).Prop ( "localScale", Vector3.one * 0.7f ).Ease( EaseType.EaseOutExpo );
		seq.Insert ( delay, HOTween.To( centerT, 0.7f, parms ) );
		
		parms = new TweenParms( ).Prop ( "localRotation", Quaternion.Euler ( new Vector3( 0, 0, angle ) ) ).Ease( EaseType.Linear );
		seq.Insert ( delay, HOTween.To( centerT, 1.4f, parms ) );
		
		parms = new TweenParms( ).Prop ( "localScale", Vector3.one * scaleFactor ).Ease ( EaseType.EaseInExpo );
		seq.Insert ( delay + 0.7f, HOTween.To( centerT, 0.7f, parms ) );
		
		seq.Play( );
	}

	float GetRatio( bool isRotate )
	{
		float bannerTopHexaMargin = 1.5f;
		float buttonBottomHexaMargin = 1.5f;
		float goalBarHexaMargin = 2.5f;

		float bannerHeight = 0;

		Vector2 cellSize = new Vector2( 1, ConstData.HEXAGON_HEIGHT );

		float boardWidth = ( cellSize.x + ( board.Width - 1 ) * 0.75f );
		float boardHeight = ( ( board.Height * cellSize.y ) + ( board.Width + 1 ) % 2 * cellSize.y * 0.5f );

		if( isRotate )
		{
			float tempSwap = boardWidth;
			boardWidth = boardHeight;
			boardHeight = tempSwap;
		}

		bannerHeight = CommonFunc.GetBannerHeightInWorld ( gameObject );

		Camera cam = Scene.SceneCamera;

		tk2dCamera camera = cam.gameObject.GetComponent< tk2dCamera >( );
		Rect extents = camera.ScreenExtents;
		float visibleScreenHeight = extents.height;
		float visibleScreenWidth = extents.width * 0.95f;

		// Usable height is the camera extents minus the banner and fixed margins in hex units: 1.5
		// above, 1.5 below and 2.5 for the goal bar. Width keeps 95% of the screen.
		float boardHeightLimitation = visibleScreenHeight - bannerHeight - bannerTopHexaMargin - buttonBottomHexaMargin - goalBarHexaMargin;

		float ratioOfWidth = visibleScreenWidth / boardWidth;
		float ratioOfHeight = boardHeightLimitation / boardHeight;

		float ratio = 1;

		// Takes the smaller fit, so the board fits both axes. For example, width ratio 2 and
		// height ratio 1.5 gives 1.5.
		if( ratioOfWidth > ratioOfHeight )
		{
			ratio = ratioOfHeight;
		}
		else
		{
			ratio = ratioOfWidth;
		}
		
		return ratio; 
	}
		
	int GetRandomHint( )
	{
		int getHint = 0;
		
		// Random.Range with ints excludes the upper bound, giving 1 to 100. 1 to 5 gives 3 hints
		// (5%), 6 to 15 gives 2 (10%), and 16 to 100 gives 1 (85%).
		int weight = UnityEngine.Random.Range ( 1, 101 );

		if( weight <= 5 )
		{
			getHint = 3;
		}
		else if ( weight <= 15 )
		{
			getHint = 2;
		}
		else
		{
			getHint = 1;
		}

		return getHint;
	}

	void InitBoardTransform( )
	{
		// Puts the board back under formRoot and clears centerT's rotation and scale. The rotation
		// helpers call this first so each starts from a neutral pivot.
		boardRoot.transform.parent = formRoot;
		boardBackGround.transform.parent = formRoot;

		centerT.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
		centerT.localScale = Vector3.one;

		boardBackGround.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
	}
	

	void SkipRotation( )
	{
		// Jumps a running rotation sequence to its end, which also fires its completion callback.
		HOTween.Complete( centerT.GetInstanceID( ) );
	}
	
	void RotationBoardwithoutAnimation( float angle = -90 )
	{
		InitBoardTransform( );
		board.RotateDotAndLetter( -angle );

		centerT.localScale = Vector3.one;

		boardRoot.parent = centerT;
		boardBackGround.transform.parent = centerT;

		// Applies the final rotation at once instead of tweening, then lays the board out in its
		// rotated position and scale.
		centerT.localRotation = Quaternion.Euler( new Vector3( 0, 0, angle ) );

		RotationBoard( angle );
	}

	bool IsNewSize( )
	{
		bool isNewSize = false;

		// Only for packages with isShowBoardSize. Level 1 always counts as new. Otherwise only
		// levels 31, 61 and so on count, and only when their width differs from the level before;
		// for level 31, prevLevelNumber is 29, the zero-based index of level 30.
		if( !IsShowBoardSize( ) )
			return false;

		int prevLevelNumber = ( Data.Root.Data.currentLevelNumber <= 1 ) ? 0 : Data.Root.Data.currentLevelNumber - 2;
		int beforeWidth = Data.Root.Data.currentPackage.levels[ prevLevelNumber ].width;
		int currentWidth = Data.Root.Data.currentLevel.width;

		if( Data.Root.Data.currentLevelNumber == 1 || ( Data.Root.Data.currentLevelNumber % 30 == 1 && beforeWidth != currentWidth ) )
		{
			isNewSize = true;
		}

		return isNewSize;
	}
	
	bool IsShowBoardSize( )
	{
		return Data.Root.Data.currentPackage.isShowBoardSize;
	}

	void UnLockBoard( )
	{
		board.isLock = false;
	}
	
	/// <summary>
	/// A timer running out is handled as a failed level.
	/// </summary>
	public void TimeOut( )
	{
		FailLevel( );
	}
}
