/*
 * Shows a short banner popup for a play event (clear, fail, blanks left unfilled, rotation, time
 * attack or new board size), then closes itself. OnEnterPopup unpacks the parameter array, picks
 * the text and background, and starts a HOTween sequence that opens the board, slides the words in
 * and out, and collapses the board again. Update counts time against the same schedule and closes
 * "BandPopup" once the last tween should have finished. A tap or escape closes it early; a tap
 * also sends "SkipRotation" to PlaySceneHandler first.
 */
using UnityEngine;
using System;
using PriveLio.Diagnostics;
using Holoville.HOTween;

using DR;

public class BandPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    //-------------------------------------------------------------------------
    // Public / Protected Fields
    //-------------------------------------------------------------------------

    [SerializeField] private Camera cam;
    [SerializeField] private GameObject	curtain;

    public GameObject contentsBoard;
    public GameObject words;
    public GameObject background;

    public tk2dTextMesh wordsText;
    public tk2dTextMesh wordsTextShadow;

    public tk2dSprite board;

    /// <summary>
    /// Seconds since the popup opened, summed from frame times in Update. Only OnLeavePopup sets it
    /// back to zero.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// Start delay of the animation, taken from the popup parameter. Both AnimatePopup and the
    /// auto-close check in Update use it.
    /// </summary>
    float delay = 0;
    int clearIndex = 0;

    //-------------------------------------------------------------------------
    // MonoBehaviour methods
    //-------------------------------------------------------------------------

    void Update()
    {
        timer += Time.deltaTime;

        // The sum matches the end of AnimatePopup's last tween: it starts at delay + 1.3 and runs
        // 0.1 s. With delay 0.5 the popup closes once timer reaches 1.9 s.
        if (timer >= (delay + 0.1f + 0.2f + 0.5f + 0.5f + 0.1f))
        {
            Scene.ClosePopup("BandPopup");
        }
    }

    //-------------------------------------------------------------------------
    // IHandlerBase implementation
    //-------------------------------------------------------------------------

    public void DoDataExchange() { }

    //-------------------------------------------------------------------------
    // MonoBehaviour methods
    //-------------------------------------------------------------------------

    public void Awake()
    {
        // Measures the screen's width-to-height ratio against 0.6 and stretches the board only
        // horizontally on wider screens.
        tk2dCamera tk2dCamera = Scene.SceneCamera.GetComponent<tk2dCamera>();
        float screenRatio = tk2dCamera.ScreenExtents.width / tk2dCamera.ScreenExtents.height;
        float baseRatio = 0.6f;

        // For example a 3:4 screen gives 0.75 / 0.6 = 1.25 as the x scale. A 9:16 screen gives
        // 0.5625, so the board keeps scale one.
        if (screenRatio > baseRatio)
        {
            float scale = screenRatio / baseRatio;
            board.scale = new Vector3(scale, 1, 1);
        }
        else
        {
            board.scale = Vector3.one;
        }
    }

    public void OnEnterPopup(object param)
    {
        // The parameter must be an object array: [0] the BAND_POPUP_TYPE, [1] the delay, and for
        // CLEAR an optional [2] star count.
        object[] data = (object[])param;
        BAND_POPUP_TYPE type = (BAND_POPUP_TYPE)data[0];
        // Unboxing needs the exact type, so [1] must be a boxed float; a double or int would throw
        // here.
        delay = (float)data[1];

        // Default text scale is 1.5, and the shadow copies it. The NOTFILL branch lowers both to
        // 1.3.
        wordsText.scale = Vector3.one * 1.5f;
        wordsTextShadow.scale = wordsText.scale;

        //--
        string boardSprite = "bg_popup2";
        

        //아이콘, 문구 셋팅
        if (type == BAND_POPUP_TYPE.CLEAR) 
        {
            // If a star count is given, the text follows the star tier. Without it, a daily-puzzle
            // sentence is picked instead.
            if (data.Length > 2)
                wordsText.text = GetClearSentence((int)data[2]);
            else
                wordsText.text = GetDailyPuzzleClearSentence();
            background.SetActive(true);
        }
        else if (type == BAND_POPUP_TYPE.FAIL)
        {
            wordsText.text = GetFailSentence();
            background.SetActive(true);
        }
        else if (type == BAND_POPUP_TYPE.NOTFILL) 
        {
			wordsText.text = "Fill up all the blanks";
			wordsText.scale = Vector3.one * 1.3f;
			wordsTextShadow.scale = wordsText.scale;
            background.SetActive(false);
        }
        else if (type == BAND_POPUP_TYPE.ROTATION) 
        {
            wordsText.text = "ROTATION!";
            background.SetActive(true);
        }
        else if (type == BAND_POPUP_TYPE.TIMEATTACK) 
        {
	        wordsText.text = "Time Attack Mode!";
            background.SetActive(true);
        }
		else if (type == BAND_POPUP_TYPE.NEWSIZE)
		{
			wordsText.text = string.Format("{0}  Size{1}", GetRandomStartSentence(), Data.Root.Data.currentLevel.width);
            background.SetActive(true);
		}
        else 
        {
            Debug.LogError("BandPopup Type is Error!!!"); //에러 발생(정의된 타입이 아니다.)
        }

        //--
        CommonFunc.SetItemSprite(board, boardSprite);

        // Copied after the branch so the shadow shows whatever text was chosen, including the
        // empty string from an invalid star count.
        wordsTextShadow.text = wordsText.text;

        // On completion the words are hidden and put back at (0, 0, -2). The next slide-in is a
        // From tween, which ends at this position.
        AnimatePopup(delay, () =>
            {
                words.SetActive(false);
                words.transform.localPosition = new Vector3(0, 0, -2);
            });
        
        if (type == BAND_POPUP_TYPE.CLEAR) 	//clear는 소리 출력
        {
            BMSoundHelper.Play("complete");
        }
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popup_out");
        timer = 0;
    }

    public void OnDidEnterPopup()
    {
    }

	private void OnClickPopup()
	{
		// Closing by tap also tells PlaySceneHandler to skip its rotation effects, so play starts
		// at once.
		BMSoundHelper.Play( "button_click" );
        //밴드 팝업 없앨 때 모든 연출 다 없애고 바로 시작
        Scene.SendMessage<PlaySceneHandler>("SkipRotation");
		Scene.ClosePopup("BandPopup");
	}

	private string GetRandomStartSentence()
	{
		// UnityEngine.Random.Range with int arguments excludes the maximum, so the index lies
		// between 0 and Length − 1.
		int randomIndex = UnityEngine.Random.Range(0, ConstData.startSentence.Length);
		if (randomIndex >= ConstData.startSentence.Length) randomIndex = ConstData.startSentence.Length - 1;
		return ConstData.startSentence[randomIndex];

	}

    private string GetClearSentence(int starCount)
    {
        // Range(0, 2) returns 0 or 1, which picks one of the two words for each star tier.
        int index = UnityEngine.Random.Range(0, 2);

        switch (starCount)
        {
            case 3: return index == 0 ? "Super!" : "Perfect!";
            case 2: return index == 0 ? "Great!" : "Excellent!";
            case 1: return index == 0 ? "Good Job!" : "Level Clear!";
            // Star counts other than 1–3 are logged and give an empty string.
            default: Debug.LogError("starCount is Error : " + starCount); return string.Empty;
        }
    }

    private string GetFailSentence()
    {
        int index = UnityEngine.Random.Range(0, 2);
        return index == 0 ? "Too Sad..." : "Let’s Try Again!";
    }

    private string GetDailyPuzzleClearSentence()
    {
        int randomIndex = UnityEngine.Random.Range(0, ConstData.clearSentence.Length);
        if (randomIndex >= ConstData.clearSentence.Length) randomIndex = ConstData.clearSentence.Length - 1;
        return ConstData.clearSentence[randomIndex];
    }

    void OnEscape()
    {
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("BandPopup");
    }

	private void AnimatePopup(float delay, Action callback = null)
	{
		// Kills any running sequence tagged with this board's instance id, so re-entering the
		// popup does not stack animations.
		HOTween.Kill(contentsBoard.GetInstanceID());
        words.SetActive(false);
		// The board starts with zero height and opens vertically.
		contentsBoard.transform.localScale = new Vector3(1f, 0f, 1f);

		// The sequence is tagged with the same id that the Kill above uses. The callback runs only
		// when the whole sequence completes.
		Sequence sequence = new Sequence(new SequenceParms()
			.IntId(contentsBoard.GetInstanceID())
			.OnComplete(() => {if (null != callback) callback();}) );

		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one);
		// The board grows to full scale from delay to delay + 0.1. The words are then turned on at
		// delay + 0.1.
		sequence.Insert(delay, HOTween.To(contentsBoard.transform, 0.1f, parms));
        sequence.InsertCallback(delay + 0.1f, () =>
        {
            words.SetActive(true);
        });

        parms = new TweenParms().Prop("localPosition", new Vector3(15f,0, -2)).Ease(EaseType.EaseOutExpo);
        // Slides the words in from x = 15 to their current position over 0.5 s. The slide ends at
        // delay + 0.6, so they rest for 0.2 s before leaving.
        sequence.Insert(delay + 0.1f, HOTween.From(words.transform, 0.5f, parms));

        parms = new TweenParms().Prop("localPosition", new Vector3(-15, 0, -2)).Ease(EaseType.EaseInExpo);
        // At delay + 0.8 the words slide out to x = −15 over 0.5 s.
        sequence.Insert(delay + 0.1f + 0.2f + 0.5f, HOTween.To(words.transform, 0.5f, parms));

        parms = new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f));
        // At delay + 1.3 the board collapses back to zero height over 0.1 s, which ends the
        // sequence.
        sequence.Insert(delay + 0.1f + 0.2f + 0.5f + 0.5f, HOTween.To(contentsBoard.transform, 0.1f, parms));

		sequence.Play();
	}
}
