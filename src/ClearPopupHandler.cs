/*
 * Drives the result popup shown after clearing a level or a whole package. OnEnterPopup reads five
 * values from the parameter array and lays out the stars, message, texts and buttons for one of
 * four layouts. It then runs one of two coroutines: one reveals the earned stars, the other
 * animates the package crown. When that finishes, the Retry and Next buttons appear and the first
 * locked package whose star requirement is now met is unlocked and saved. All decisions read the
 * current level and package from DataContainer<Data.Root>, and each button stores a
 * CLEAR_POPUP_CLOSE_TYPE in closeType before closing "ClearPopup" with it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using SeltaVex;
using Holoville.HOTween;

using DR;

/// <summary>
/// 클리어 팝업 핸들러
/// </summary>
public class ClearPopupHandler : MonoBehaviour, IPopupWnd
                               , IHandlerBase
{
    //-------------------------------------------------------------------------
    // Public / Protected Fields
    //-------------------------------------------------------------------------
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    public tk2dTextMesh clearText;
    public tk2dTextMesh clearCountText;
    public tk2dTextMesh clearCountShowText;
    public tk2dTextMesh bestClearText;

    public GameObject ribbon;
    public tk2dSprite clearMessage;
    public tk2dSprite bestClearImage;
    public tk2dSprite[] stars;

    public GameObject btnRetry;
    public GameObject btnNext;
    public GameObject starsRoot;
    public GameObject hint;
    public GameObject crown;
    public GameObject coloredPaper;
	public GameObject gift;
    public GameObject direction;
	public GameObject closeButton;

    public GameObject[] starParticles;
    public Transform currentClear;
    //--
    public CLEAR_POPUP_CLOSE_TYPE closeType;
    //--
    bool isClearPackage = false;
    Tweener panelTweener = null;

    string unlockPackageGroupName;

    /// <summary>
    /// True when currentLevelNumber equals the package's level count. Elsewhere the code reads
    /// levels[currentLevelNumber − 1] as the level just played, so this means the final level of
    /// the package was cleared.
    /// </summary>
    private bool IsLastLevel { get { return (DataContainer<Data.Root>.Data.currentLevelNumber == DataContainer<Data.Root>.Data.currentPackage.levels.Length); } }

    //-------------------------------------------------------------------------
    // MonoBehaviour methods
    //-------------------------------------------------------------------------

    void Awake()
    {
        Debugger.Assert(cam != null, "ClearPopupHandler.cam");
        Debugger.Assert(curtain != null, "ClearPopupHandler.curtain");
        Debugger.Assert(clearText != null, "ClearPopupHandler.clearText");
        Debugger.Assert(clearCountText != null, "ClearPopupHandler.clearCountText");
        Debugger.Assert(clearCountShowText != null, "ClearPopupHandler.clearCountShowText");
        Debugger.Assert(bestClearText != null, "ClearPopupHandler.bestClearText");
        Debugger.Assert(ribbon != null, "ClearPopupHandler.ribbon");
        Debugger.Assert(clearMessage != null, "ClearPopupHandler.clearMessage");
        Debugger.Assert(bestClearImage != null, "ClearPopupHandler.bestClearImage");
        Debugger.Assert(stars[0] != null, "ClearPopupHandler.stars[0]");
        Debugger.Assert(stars[1] != null, "ClearPopupHandler.stars[1]");
        Debugger.Assert(stars[2] != null, "ClearPopupHandler.stars[2]");
        Debugger.Assert(btnRetry != null, "ClearPopupHandler.btnRetry");
        Debugger.Assert(btnNext != null, "ClearPopupHandler.btnNext");
        Debugger.Assert(starsRoot != null, "ClearPopupHandler.starsRoot");
        Debugger.Assert(hint != null, "ClearPopupHandler.hint");
        Debugger.Assert(crown != null, "ClearPopupHandler.crown");
        Debugger.Assert(coloredPaper != null, "ClearPopupHandler.coloredPaper");
        Debugger.Assert(gift != null, "ClearPopupHandler.gift");
        Debugger.Assert(direction != null, "ClearPopupHandler.direction");
        Debugger.Assert(closeButton != null, "ClearPopupHandler.closeButton");
        Debugger.Assert(starParticles[0] != null, "ClearPopupHandler.starParticles[0]");
        Debugger.Assert(starParticles[1] != null, "ClearPopupHandler.starParticles[1]");
        Debugger.Assert(starParticles[2] != null, "ClearPopupHandler.starParticles[2]");
        Debugger.Assert(currentClear != null, "ClearPopupHandler.currentClear");
    }

    void Update()
    {
    }

    //-------------------------------------------------------------------------
    // IHandlerBase implementation
    //-------------------------------------------------------------------------

    public void DoDataExchange()
    {
    }

    //-------------------------------------------------------------------------
    // IPopupWnd implementation
    //-------------------------------------------------------------------------

    public void OnEnterPopup(object param)
    {
        // The parameter layout is [0] star count (int), [1] clear count, [2] best count, [3]
        // is-best flag (bool) and [4] package-clear flag (bool). [1] and [2] can be any type,
        // because only ToString is used.
        Debugger.Assert(param != null, "ClearPopupHandler.OnEnterPopup.param");

        var args = (object[])param;
        int starCount = (int)args[0];
        string clearCount = args[1].ToString();
        string bestClearCount = args[2].ToString();
        bool isBest = (bool)args[3];
        isClearPackage = (bool)args[4];
     
        SetPopupUI(isClearPackage);


        // Ribbon, message and confetti start hidden. SetClearMessage turns the ribbon back on for
        // a package clear, and the coroutines bring the message in with a fade.
        ribbon.SetActive(false);
        clearMessage.gameObject.SetActive(false);
        coloredPaper.SetActive(false);

        SetClearMessage(starCount, isClearPackage);
        SetButtons(isClearPackage);
        SetClearText(clearCount, bestClearCount, isBest, isClearPackage);

        // A normal level clear reveals stars. A package clear animates the crown and has no close
        // button.
        if (!isClearPackage)
        {
			closeButton.SetActive(true);
            StartCoroutine(coAnimateGainStar(starCount, () =>
            {
                // GetUnlockPackage unlocks and saves a package as a side effect, so this runs only
                // after the animation completes.
                GetNextUnlockPackageProgress();
                GetUnlockPackage();
                
                btnRetry.SetActive(true);
                btnNext.SetActive(true);
            }));
        }
        else
        {
			closeButton.SetActive(false);
            StartCoroutine(coAnimateClearPackage(() =>
            {
                GetNextUnlockPackageProgress();
                GetUnlockPackage();
                
                btnRetry.SetActive(true);
                btnNext.SetActive(true);
            }));
        }

        BMSoundHelper.Play( "popup_in" );
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out");
    }

	private void OnClickNext()
	{
		BMSoundHelper.Play( "button_click" );

        // On any level but the last, Next resets the board and closes with NEXT. On the last level
        // it closes with OK and leaves the board as it is.
        if(IsLastLevel == false)
        {
            this.closeType = CLEAR_POPUP_CLOSE_TYPE.NEXT;
            Scene.SendMessage<PlaySceneHandler>("ResetBoard");
        }
        else
        {
            this.closeType = CLEAR_POPUP_CLOSE_TYPE.OK;
        }

        Scene.ClosePopup("ClearPopup", this.closeType);
	}

	private void OnClickRetry()
	{
		BMSoundHelper.Play( "button_click" );
        this.closeType = CLEAR_POPUP_CLOSE_TYPE.RETRY;
        Scene.SendMessage<PlaySceneHandler>("ResetBoard");

        Scene.ClosePopup("ClearPopup", this.closeType);
	}


	private void OnClickClose()
	{
		BMSoundHelper.Play( "button_click" );
		this.closeType = CLEAR_POPUP_CLOSE_TYPE.CLOSE;
		Scene.ClosePopup("ClearPopup", this.closeType);
	}

	private void OnEscape()
	{
        // Ignored while the final level is cleared but the package record is not yet marked
        // cleared. In that case coAnimateGainStar closes the popup itself with NEXT.
        if( IsLastLevel == true && DataContainer<Data.Root>.Data.currentPackage.record.didClear == false )
            return;

		BMSoundHelper.Play( "button_click" );
		this.closeType = CLEAR_POPUP_CLOSE_TYPE.CLOSE;
		Scene.ClosePopup("ClearPopup", this.closeType);
	}

    //-------------------------------------------------------------------------
    // Private methods
    //-------------------------------------------------------------------------

    private void SetClearMessage(int starCount, bool isClearPackage)
    {
        // A package clear shows the "congratulations" sprite higher up, with the ribbon. A level
        // clear picks the sprite by star count, and counts outside 1–3 leave the sprite as it was.
        if (isClearPackage)
        {
            this.clearMessage.transform.localPosition = new Vector3(0.0f, 0.07f, 0.0f);
            CommonFunc.SetItemSprite(this.clearMessage, "congratulations");

            this.ribbon.SetActive(true);
        }
        else
        {
            this.clearMessage.transform.localPosition = new Vector3(0.0f, -0.22f, 0.0f);
            this.ribbon.SetActive(false);
            switch (starCount)
            {
                case 1: CommonFunc.SetItemSprite(this.clearMessage, "clear_good"); break;
                case 2: CommonFunc.SetItemSprite(this.clearMessage, "clear_great"); break;
                case 3: CommonFunc.SetItemSprite(this.clearMessage, "clear_perfect"); break;
            }
        }
    }

    private void SetButtons(bool isClearPackage)
    {
        // Both buttons are placed first. On the last level of a normal clear they are hidden;
        // later code may show them again.
        this.btnRetry.transform.localPosition = new Vector3(-1.7f, 0.38f, 0.0f);
        this.btnNext.transform.localPosition = new Vector3(1.7f, 0.38f, 0.0f);

		// 마지막 레벨을 깬 경우 Retry와 Next를 숨긴다.
		if (this.IsLastLevel == true && isClearPackage == false) { this.btnRetry.SetActive(false);
			this.btnNext.SetActive(false);

		}
    }

    private void SetPopupUI(bool isClearPackage)
    {
        // Stars are shown only for a level clear. The hint and crown are shown only for a package
        // clear.
        this.starsRoot.SetActive(!isClearPackage);
        this.hint.SetActive(isClearPackage);
        this.crown.SetActive(isClearPackage);
    }
    private void SetClearText(string clearCount, string bestClearCount, bool isBest, bool isClearPackage)
    {
        this.bestClearImage.gameObject.SetActive(false);
        this.clearCountText.gameObject.SetActive(true);
		this.gift.gameObject.SetActive(false);

        // The unit is seconds for timed levels and moves otherwise, and it is used in every text
        // below.
        string scoreUnit = Data.Root.Data.currentLevel.isTimer ? "Sec" : "moves";
        if (!isClearPackage)
        {

			// 사이즈 변경일 경우
			if (this.IsSizeChange() == true) { 
				this.clearText.text = "Next Level";
				this.clearText.scale = Vector3.one * 0.7f;
				this.clearText.transform.localPosition = new Vector3(-3.39f, -0.51f, 0.0f);
				this.clearText.anchor = TextAnchor.MiddleLeft;
				int levelNumber = DataContainer<Data.Root>.Data.currentLevelNumber;
				// Keeps the index within the level array. The width shown is that of
				// levels[currentLevelNumber], the next level.
				if( levelNumber > DataContainer<Data.Root>.Data.currentPackage.levels.Length )
					levelNumber = DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1;
				this.clearCountText.text = string.Format("Size {0}", DataContainer<Data.Root>.Data.currentPackage.levels[levelNumber].width);
				this.clearCountText.transform.localPosition = new Vector3(1.02f, -0.44f, 0.0f);
				this.clearCountText.anchor = TextAnchor.MiddleLeft;
                this.clearCountShowText.text = this.clearCountText.text;
                this.clearCountShowText.anchor = TextAnchor.MiddleLeft;
                this.bestClearText.gameObject.SetActive(true);

                this.bestClearText.text = string.Format("You cleared with {0} {1}", clearCount, scoreUnit);
				this.direction.SetActive( true );
				this.direction.transform.localPosition = new Vector3(0.61f, -0.54f, 0.0f);
				this.currentClear.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				if (isBest == true) {
					StartCoroutine(this.AnimationBestClearImage());
				} else {
					this.bestClearImage.gameObject.SetActive(false);
				}
			} else if(this.IsNextLevelGift() == true) {	
				this.clearText.text = "Next Level";
				this.clearText.scale = Vector3.one * 0.7f;
				this.clearText.transform.localPosition = new Vector3(-2.98f, -0.51f, 0.0f);
				this.clearText.anchor = TextAnchor.MiddleLeft;

				this.clearCountText.gameObject.SetActive(false);

				this.gift.gameObject.SetActive(true);

                this.bestClearText.gameObject.SetActive(true);

				this.bestClearText.text = string.Format("You cleared with {0} {1}", clearCount, scoreUnit);
				this.direction.SetActive( true );
				this.direction.transform.localPosition = new Vector3(1.15f, -0.54f, 0.0f);

				this.currentClear.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

				if (isBest == true) {
					StartCoroutine(this.AnimationBestClearImage());
				} else {
					this.bestClearImage.gameObject.SetActive(false);
				}
			} else {

				// Plain layout. The run of spaces in the sentence leaves room for clearCountText,
				// which is placed over that gap.
				this.clearText.text = string.Format("You cleared with           {0}", scoreUnit);
				this.clearText.scale = Vector3.one * 0.55f;
				this.clearText.transform.localPosition = new Vector3(0.0f, -0.51f, 0.0f);
				this.clearText.anchor = TextAnchor.MiddleCenter;
				this.clearCountText.text = clearCount.ToString();
				
				// 타이머는 좀 더 오른쪽으로 맞춰준다.
                if (DataContainer<Data.Root>.Data.currentLevel.isTimer)
                {
					this.clearCountText.transform.localPosition = new Vector3(1.72f, -0.51f, 0.0f);
                }
                else
                {
					this.clearCountText.transform.localPosition = new Vector3(1.35f, -0.51f, 0.0f);
				}
				this.clearCountText.anchor = TextAnchor.MiddleCenter;
                this.clearCountShowText.text = this.clearCountText.text;
                this.clearCountShowText.anchor = TextAnchor.MiddleCenter;

				// Up to two characters use scale 0.9. Each character past two takes 0.1 from 0.8,
				// down to a floor of 0.3. For example "123" gives 0.7, "12345" gives 0.5, and
				// seven or more characters give 0.3.
				int len = this.clearCountText.text.Length;
				if(len <= 2) {
					this.clearCountText.scale = Vector3.one * 0.9f;
					this.clearCountShowText.scale = Vector3.one * 0.9f;
				}else {
					float calScale = 0.8f - (len - 2) * 0.1f;
					if(calScale < 0.3f) {
						calScale = 0.3f;
					}
					this.clearCountText.scale = Vector3.one * calScale;
					this.clearCountShowText.scale = Vector3.one * calScale;
				}
				
                this.bestClearText.text = string.Format("Best Record: {0} {1}", bestClearCount, scoreUnit);
				this.direction.SetActive( false );

				
				// On a new best, the best-record line is hidden, the current result moves down to
				// −0.45, and the best medal is animated in after a delay.
				if (isBest == true) {
					//STARTCOROUTINE 할때 false로 하고 나중에 애니메이션이 나옴
					this.bestClearText.gameObject.SetActive(false);
					this.currentClear.transform.localPosition = new Vector3(0.0f, -0.45f, 0.0f);
					StartCoroutine(this.AnimationBestClearImage());
				} else {
					this.bestClearText.gameObject.SetActive(true);
					this.bestClearImage.gameObject.SetActive(false);
					this.currentClear.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}

			}


        }
        else
        {
            // Package clear: the count text always shows "3", which fits in the gap left in the
            // "You gained … Hints" line.
            this.clearCountText.text = "3";
			this.clearCountText.transform.localPosition = new Vector3(0.8f, -0.85f, 0.0f);
			this.clearCountShowText.text = this.clearCountText.text;

			int len = this.clearCountText.text.Length;
			if(len <= 2) {
				this.clearCountText.scale = Vector3.one * 0.9f;
				this.clearCountShowText.scale = Vector3.one * 0.9f;
			}else {
				float calScale = 0.8f - (len - 2) * 0.1f;
				if(calScale < 0.3f) {
					calScale = 0.3f;
				}
				this.clearCountText.scale = Vector3.one * calScale;
				this.clearCountShowText.scale = Vector3.one * calScale;
			}

            this.clearText.text = string.Format("{0} completed!\n You gained         Hints", Data.Root.Data.currentPackage.display);
			this.currentClear.transform.localPosition = new Vector3(0.0f, -0.45f, 0.0f);
            this.bestClearText.gameObject.SetActive(false);
            this.bestClearImage.gameObject.SetActive(false);
        }

        // Commit applies the pending text, scale and anchor changes to each tk2d text mesh.
        clearText.Commit();
        clearCountText.Commit();
		clearCountShowText.Commit();
        bestClearText.Commit();
    }

	private IEnumerator AnimationBestClearImage()
	{
        // Waits 1.1 s before showing the medal. It then shrinks from five times its size to its
        // set scale over 0.2 s, and the sound plays 0.1 s in.
        yield return new WaitForSeconds(1.1f);
        this.bestClearImage.gameObject.SetActive(true);

		// Best 이미지에 흔들림 효과를 준다!
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one * 5f).Ease(EaseType.EaseInQuad);
		HOTween.From(this.bestClearImage.transform, 0.2f, parms);
        yield return new WaitForSeconds(0.1f);
		    BMSoundHelper.Play("bestmedal");

	}

    private IEnumerator coAnimateClearPackage(Action callback = null)
    {
        this.crown.SetActive(false);

        // The wait ends 0.4 s before the PopupAnimation component's ShowDuration, so the crown
        // appears while the popup is still opening.
        yield return new WaitForSeconds(this.GetComponent<PopupAnimation>().ShowDuration - 0.4f);

        this.crown.SetActive(true);
        this.coloredPaper.SetActive(true);

        this.AnimateClearMessage();

        BMSoundHelper.Play( "congratulation" );

        var parms = new TweenParms().Prop("localScale", Vector3.one * 0.3f).Ease(EaseType.EaseOutBack);
        // The crown fades up from 30% alpha and grows from 0.3 scale over one second. The
        // coroutine waits for the scale tween before calling back.
        HOTween.From(this.crown.GetComponent<tk2dSprite>(), 1.0f, "color", new Color(1.0f, 1.0f, 1.0f, 0.3f));
        yield return StartCoroutine(HOTween.From(this.crown.transform, 1.0f, parms).WaitForCompletion());

        if (null != callback)
            callback();
    }

    private IEnumerator coAnimateGainStar(int starCount, Action callback = null)
    {
        // The scene stays locked while the stars are revealed and is unlocked before the closing
        // step.
        Scene.Lock();

        this.closeButton.SetActive(false);
        this.btnRetry.SetActive(false);
        this.btnNext.SetActive(false);

        // starParticles is indexed with the same i as stars, so it must have at least as many
        // entries. starCount must not exceed stars.Length.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
            this.starParticles[i].SetActive(false);
        }

        yield return new WaitForSeconds(this.GetComponent<PopupAnimation>().ShowDuration - 0.4f);

        // Each earned star shrinks from six times its size, fades in and moves forward from z −5
        // over 0.3 s. Then its particles start and the sound clear_star1, clear_star2 or
        // clear_star3 plays. The clear message starts fading in with the first star.
        for (int i = 0; i < starCount; i++)
        {
            if (i == 0)
            {
                this.AnimateClearMessage();
            }

            stars[i].gameObject.SetActive(true);

            var seq = new Sequence();
            var parms = new TweenParms().Prop("localScale", Vector3.one * 6.0f).Ease(EaseType.EaseOutQuad);

            seq.Insert(0.0f, HOTween.From(stars[i].transform, 0.3f, parms));
            seq.Insert(0.0f, stars[i].gameObject.PopupFadeIn(0.3f));
            seq.Insert(0.0f, HOTween.From(stars[i].transform, 0.3f, "localPosition", Vector3.back * 5.0f));
            
            seq.Play();
            yield return new WaitForSeconds(0.3f);

            this.starParticles[i].SetActive(true);

            BMSoundHelper.Play( string.Format("clear_star{0}", (i + 1)) );
        }

        Scene.Unlock();

		// 전체 클리어 이벤트가 있을 경우엔 바로 닫아야 해서 우선..
		if ((this.IsLastLevel) && (DataContainer<Data.Root>.Data.currentPackage.record.didClear == false)) {
		    yield return new WaitForSeconds(0.3f);
			this.closeType = CLEAR_POPUP_CLOSE_TYPE.NEXT;
            Scene.ClosePopup("ClearPopup", this.closeType);
		} else {
			this.closeButton.SetActive(true);
			this.btnRetry.SetActive(true);
			this.btnNext.SetActive(true);
			if (null != callback)
				callback();
		}
    }

    private void AnimateClearMessage()
    {
        // Fades the message and its children in over 1.0 s.
        this.clearMessage.gameObject.FadeInRecursively(1.0f, 1.0f);
    }
	
	private bool IsSizeChange()
	{
		bool isSizeChange = false;
		// Only for packages that show board size, and only when the level number is a multiple of
		// 30. It compares the widths of the level just played and the next level. For example,
		// number 30 compares levels[29] with levels[30], clamped to the last entry at the end of
		// the array.
		if (DataContainer<Data.Root>.Data.currentPackage.isShowBoardSize == false) return false; 
		if (DataContainer<Data.Root>.Data.currentLevelNumber % 30 == 0) {
			Data.Level[] levels = DataContainer<Data.Root>.Data.currentPackage.levels;
			int currentLevel = DataContainer<Data.Root>.Data.currentLevelNumber - 1;
			int nextLevel = DataContainer<Data.Root>.Data.currentLevelNumber;
			if(currentLevel < 0) currentLevel = 0;
			if(nextLevel >= levels.Length) nextLevel = levels.Length - 1;
			
			int currentSize = levels[currentLevel].width;
			int nextSize = levels[nextLevel].width;
			
			if(currentSize != nextSize) {
				isSizeChange = true;
			}
		}

		return isSizeChange;
	}

	private bool IsNextLevelGift() {		
		bool isNextLevelGift = false;
		// True for level numbers 29, 59, 89 and so on when the next level,
		// levels[currentLevelNumber], has no hint recorded yet. For example, number 29 checks
		// levels[29].
		if (DataContainer<Data.Root>.Data.currentLevelNumber % 30 == 29) {
			Data.Level[] levels = DataContainer<Data.Root>.Data.currentPackage.levels;
			int nextLevel = DataContainer<Data.Root>.Data.currentLevelNumber;
			if(nextLevel >= levels.Length) nextLevel = levels.Length - 1;
			if(levels[nextLevel].record.gotHint == false) {
				isNextLevelGift = true;
			}
		}
		
		return isNextLevelGift;
	}
	
    private int GetNextUnlockPackageProgress()
    {
        var totalGainStarCount = Data.Root.Data.GetTotalStarCount();
        int gap = 0, prevPackageStarCount = 0, perc = 100;

        // Looks at locked packages that are not marked coming soon and still lack stars. For each,
        // it compares the stars still missing with its gap: its requirement minus the previous
        // table entry's requirement, or zero for the first entry.
        for (int i = 0; i < Data.Root.Data.packageTables.Length; i++)
        {
            var pkg = Data.Root.Data.packageTables[i];
            if (pkg.isCommingSoon)
                continue;

            int needForUnlockStarCount = pkg.needForUnlockStarCount;

            if ((pkg.record.locked) && (totalGainStarCount < needForUnlockStarCount))
            {
                prevPackageStarCount = (i == 0) ? 0 : Data.Root.Data.packageTables[i - 1].needForUnlockStarCount;

                gap = needForUnlockStarCount - prevPackageStarCount;

                // Returns 50 if the stars still missing equal half the gap or one or two less, and
                // 20 for a fifth of the gap. For example, with a previous requirement of 30 and
                // this one 70, the gap is 40: 20, 19 or 18 missing gives 50, and 8, 7 or 6 gives
                // 20. Packages that match neither are passed over, and 100 is returned if none
                // match.
                if (needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.5f) // 50%
                   || needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.5f - 1)
                   || needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.5f - 2))
                {
                    perc = 50;
                    break;
                }
                else if (needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.2f) // 20%
                        || needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.2f - 1)
                        || needForUnlockStarCount - totalGainStarCount == (int)(gap * 0.2f - 2))
                {
                    perc = 20;
                    break;
                }
            }
        }

        return perc;
    }

    private Data.Package GetUnlockPackage()
    {
        var totalGainStarCount = Data.Root.Data.GetTotalStarCount();

        for (int i = 0; i < Data.Root.Data.packageTables.Length; i++)
        {
            var pkg = Data.Root.Data.packageTables[i];
			// The classic group, coming-soon packages and packages with a non-empty reward are
			// never unlocked here.
			if (pkg.packageGroupName == "classic") { //2682 - 클리어시 hint5개 주지 않도록 처리
				continue;
			}
            if (pkg.isCommingSoon)
                continue;

            if (pkg.reward != null && pkg.reward != string.Empty)
                continue;

            int needForUnlockStarCount = pkg.needForUnlockStarCount;

            // Only the first locked package whose requirement is met gets unlocked on each call.
            // Its record is saved at once and the package is returned; null means none qualified.
            if (pkg.record.locked && totalGainStarCount >= needForUnlockStarCount)
            {
                pkg.record.locked = false;
                pkg.record.SaveContext();

                return pkg;
            }
        }

        return null;
    }
}
