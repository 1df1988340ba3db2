using UnityEngine;
using SeltaVex;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using PriveLio.Store;
using PriveLio.Diagnostics;
using Gamelogic;
using Gamelogic.Extensions;
using JsonFx.Json;
using System.Collections;
using System.Linq;
using PriveLio;

/// <summary>
/// DailyPuzzlePlayScene handler.
/// </summary>
public class DailyPuzzlePlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    /// <summary>
    /// 보드 배열 리스트
    /// </summary>
    [HideInInspector]
    public List<Board> boardList = new List<Board>();

    /// <summary>
    /// The cam.
    /// </summary>
    [SerializeField]
    private Camera cam;

    /// <summary>
    /// The curtain.
    /// </summary>
    [SerializeField]
    private GameObject curtain;

    /// <summary>
    /// The level text.
    /// </summary>
    public tk2dTextMesh levelText;

    /// <summary>
    /// The size text.
    /// </summary>
    public tk2dTextMesh sizeText;

    /// <summary>
    /// The fill text.
    /// </summary>
    public tk2dTextMesh fillText;

    /// <summary>
    /// The time text.
    /// </summary>
    public tk2dTextMesh timeText;
    public tk2dTextMesh timeTextShadow;

    /// <summary>
    /// 되돌리기 버튼
    /// </summary>
    public GameObject undo;

    /// <summary>
    /// 보드 배경 (회색)
    /// </summary>
    public GameObject boardBackGround;

    /// <summary>
    /// The center t.
    /// </summary>
    public Transform centerT;

    /// <summary>
    /// The board root.
    /// </summary>
    public Transform boardRoot;

    /// <summary>
    /// The form root.
    /// </summary>
    public Transform formRoot;

    /// <summary>
    /// 버튼 루트.
    /// </summary>
    public Transform buttonsRoot;

    /// <summary>
    /// 광고 배너 루트.
    /// </summary>
    public Transform bannerAnchor;

    /// <summary>
    /// 배경.
    /// </summary>
    public tk2dSprite background;

    public DailyRankingLoading loading;

    // 캡쳐한 스크린 사진을 팝업에서 넘겨줄 때.
    public RenderTextureCamera renderTextureCamera;

    public Board board;

    private tk2dTextWrap<int> txCurrentFillrate;
    private int currentFillrate;
    private int stageNum;
    private int levelCount;
    private int clearCount;
    private int fillTarget;
    private int fillCurrent;
    
    private float clearTime;
    private float lapTime;
    private float totalTime;
    private string lapTimes;
    
    private bool isLeave;
    private bool isPause;
    private bool gameOver;
    private bool showingFillAlert;
    private bool didSuccessLoadTimeData;
    private bool isPausedPopup;

    private Data.Level[] levels;
    private MODE mode;
    private Sequence seq;
    private System.DateTime sysTime;

    private List<DailyPuzzleScore> todayDailyRanking = new List<DailyPuzzleScore>();

    private const int LOAD_TIME_RETRY_COUNT = 100;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // inspector내의 참조 변수들 확인.
        CheckInspector();

        // The wrapper starts at 0. UpdateFillrate then eases it toward currentFillrate every
        // frame.
        txCurrentFillrate = new tk2dTextWrap<int>(fillText, currentFillrate, string.Empty);

        // 콘버터 재정의
        txCurrentFillrate.SetCustomConverter((val) =>
        {
            // This converter sets how the eased value is shown, for example "Fill: 35%".
            return string.Format("Fill: {0}%", val);
        });
    }

    // ------------------- MonoBehavior

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // 기존 채우기 완성율을 갱신한다
        UpdateFillrate();

        // 게임오버 상태이면 갱신 스탑
        if (this.gameOver) return;

        // 필 알럿 보여지고 있으면 갱신을 하지 않는다.
        if (this.showingFillAlert) return;
        if (this.isPause) return;

        // 스테이지 진행시간
        this.totalTime += Time.deltaTime;
        // 랩타임 (레벨 하나에)
        this.lapTime += Time.deltaTime;

        // 전체 게임 시간을 갱신한다
        totalTime = Mathf.Min(3599, this.totalTime);
        lapTime = Mathf.Min(3599, this.lapTime);
        int sec = (int)totalTime;
        timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            sec / 60 % 60,
            sec % 60,
            ((int)(totalTime * 100) % 100)
            );

        timeTextShadow.text = timeText.text;


        // 무조껀 첫번째 레벨로 고정시키지 않아도 되는 부분
        if (this.clearCount >= levelCount)
        {
            GameOver();
        }
    }
    // ------------------- IGameScene API

    public void DoDataExchange()
    {
    }
    

    // 씬이 열림
    public void OnEnterScene(object param)
    {
        Debugger.Assert(param != null, "DailyPuzzlePlaySceneHandler.OnEnterScene.param");
        // The parameter is unboxed as a DateTime, and it picks the day's stage in LoadLevels and
        // the stored date in ShowPuzzleClearPopup.
        this.sysTime = (DateTime)param;
        // 게임을 스타트 합니다.
        this.GameStart();

        // 모드 구분.
        this.mode = MODE.DAILYPUZZLE;
        
        // LoadLevels must run before board.Init, because it fills levels and levelCount from
        // sysTime.
        LoadLevels();

        // 불필요한 gameObject 정리.
        CommonFunc.AbandonUsingGameObject("Hexagon");

        // 현재 위치한 레벨넘버를 1로 고정 하기(데일리 퍼즐은 레벨넘버 고정)
        DataContainer<Data.Root>.Data.currentLevelNumber = 1;
        
        // 보드를 초기화 합니다
        board.Init(levels, mode);

        // 레벨 하나에 대한 보드를 만든다
        board.Make(DataContainer<Data.Root>.Data.currentLevelNumber - 1);

        // UI 재조정.
        if ( UncleBill.IsRich )
        {
            ReArrangeUI();
        }

        // 레벨 정보를 갱신한다. (버튼, 보드 판 정보)
        this.RefreshLevelInfo(0.5f);

        // 데일리 퍼즐 첫 시작이라면 팝업을 띄워준다. 팝업에서 닫힐때 타이머 시작.
        if (DataContainer<Data.Root>.Data.gameData.record.isFirstDailyPuzzlePlay)
        {
            // The timer only starts when this popup closes, so time spent reading the info is
            // never counted.
            Scene.QueuePopup("InfoPopup", INFO_POPUP_TYPE.DAILY_PUZZLE, (result) =>
            {
                DataContainer<Data.Root>.Data.gameData.record.isFirstDailyPuzzlePlay = false;
                DataContainer<Data.Root>.Data.gameData.SaveContext();
                isPause = false;
            });
        }
        else
        {
            isPause = false;
        }

        DWATTHelper.logEvent("DailyPuzzleStart", (stageNum + 1).ToString(), string.Empty);
    }

    /// <summary>
    /// 씬을 나감
    /// </summary>
    public void OnLeaveScene()
    {
        this.board.SpreadSpot(false);
        this.board.ResetBoard(true);

        // The kill uses centerT's instance id as the tween id, which stops its tweens before the
        // transforms are reset.
        HOTween.Kill(centerT.GetInstanceID());

        // The rotation and parenting are restored so the next entry starts from an upright board.
        InitBoardTransform();
        this.isLeave = true;
        this.gameOver = true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // This ignores pauses while a paused popup is already up. Resuming from the app does
        // nothing by itself.
        if (this.isPausedPopup) return;

        if (pauseStatus)
        {
            this.ShowPausedPopup();
        }
    }

    /// <summary>
    /// 일시정지 팝업.
    /// </summary>
    private void ShowPausedPopup()
    {
        if (this.isPausedPopup) return;
        // No paused popup is stacked over another open popup.
        if (Scene.IsPopupOpen()) return;

        this.isPausedPopup = true;
        this.isPause = true;
        this.board.isLock = true;

        Scene.ShowPopup("PausedPopup", null,
            (result) =>
            {
                this.board.isLock = false;

                // A false result quits through Close. In that case isPausedPopup stays true, so no
                // further paused popup opens while leaving.
                if ((bool)result == false)
                {
                    this.Close();
                }
                else
                {
                    this.isPause = false;
                    this.isPausedPopup = false;
                }
            }
        );
    }

    // ------------------- Callback methods

    /// <summary>
    /// 리셋 버튼을 눌렀을때.
    /// </summary>
    void OnClickReset()
    {
        BMSoundHelper.Play("button_click");

        // 보드를 리셋한다.
        this.board.ResetBoard(false);

        // 레벨 정보를 새롭게 한다
        this.RefreshLevelInfo(0.0f, false);
    }

    /// <summary>
    /// 되돌리기 버튼을 클릭하였을때
    /// </summary>
    void OnClickUndo()
    {
        BMSoundHelper.Play("button_click");

        // 되돌리기를 한다
        this.board.Undo();
    }

    void OnClickBack()
    {
        if (Scene.IsPopupOpen() == false)
        {
            BMSoundHelper.Play("button_back");
            isPause = true;
            board.isLock = true;
            Scene.ShowPopup("QuitThisPuzzlePopup", null, (close) =>
            {
                // A true result means quit. The pause flags are cleared either way.
                if ((bool)close) Close();
                isPause = false;
                board.isLock = false;
            });
        }
    }
    // ------------------- public methods

    /// <summary>
    /// Stops the game.
    /// </summary>
    public void StopGame()
    {
        this.gameOver = true;
    }

    // ------------------- private methods. 게임

    /// <summary>
    /// Starts the game.
    /// 게임을 시작 합니다.
    /// </summary>
    private void GameStart()
    {
        // isPause starts true. OnEnterScene clears it once any intro popup has closed.
        isPausedPopup = false;
        isPause = true;
        gameOver = false;

        totalTime = 0;
        lapTimes = string.Empty;
        clearCount = 0;
        lapTime = 0;

        fillText.text = "0%";
        timeText.text = "00:00:00";
        timeTextShadow.text = timeText.text;
    }

    /// <summary>
    /// Games the over.
    /// 게임을 종료 합니다.
    /// </summary>
    private void GameOver()
    {
        // gameOver stops the clock in Update and stops game-over being triggered again.
        gameOver = true;

        // Locking the board stops input while the result popups run.
        board.isLock = true;

        object[] param = { BAND_POPUP_TYPE.SUCCESS, 0.0f };
        Scene.QueuePopup("BandPopup", param);
        
        // The record is kept in hundredths of a second, so 83.456 s is stored as 8345. Lower
        // values are better.
        int iTotalTime = (int)(totalTime * 100);
        string myRecord = iTotalTime.ToString();
        bool isNewHighRecord = false;

        DataContainer<Data.Root>.Data.lastRecordFromDailyPuzzle = myRecord;

        // The stored string may hold a comma-separated list. Empty pieces are skipped, so a
        // missing key gives no numbers and the run counts as a new best.
        string storedRecord = PlayerPrefs.GetString("DAILY_PUZZLE_RECORD", "");
        string[] tempRecord = storedRecord.Split(',');
        List<int> numbers = new List<int>();
        for (int i = 0; i < tempRecord.Length; i++)
        {
            if (string.IsNullOrEmpty(tempRecord[i]) == false)
                numbers.Add(System.Convert.ToInt32(tempRecord[i]));
        }

        string topRecord = "";
        if (numbers.Count > 0)
        {
            int[] arr = numbers.ToArray();
            // After sorting, arr[0] is the smallest and therefore the best earlier time. Only the
            // best time is written back.
            Array.Sort(arr);

            if (iTotalTime < arr[0])
            {
                isNewHighRecord = true;
                topRecord = iTotalTime.ToString();
            }
            else
            {
                topRecord = arr[0].ToString();
            }
        }
        else
        {
            isNewHighRecord = true;
            topRecord = iTotalTime.ToString();
        }

        // Both keys get the best time. The offline key is cleared only when a server save reports
        // success.
        PlayerPrefs.SetString("DAILY_PUZZLE_RECORD", topRecord);
        PlayerPrefs.SetString("DAILY_PUZZLE_OFFLINE_RECORD", topRecord);
        PlayerPrefs.Save();

        // check connection
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // 인터넷 연결 에러, 순위보기의 글로벌네트웍을 할 수 없기때문의 locked 처리
            ShowPuzzleClearPopup(isNewHighRecord.ToString(), iTotalTime, topRecord);
        }
        else
        {
            // Once connecting, global record is checked, leaderboard is also updated
            loading.gameObject.SetActive(true);
            loading.AnimateConnecting("Renewing the record ...");

            // The ranking is fetched only after the save step calls back, so the fetched board can
            // include this run.
            StartCoroutine(CoSaveScoreToDailyRanking(() =>
            {
                StartCoroutine(CoGetDailyRankingData(isNewHighRecord.ToString(), iTotalTime, topRecord));
            }));
        }
    }

    private void ShowPuzzleClearPopup(string isNewHighRecord, int iTotalTime, string topRecord)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["isNewHighRecord"] = isNewHighRecord;
        parameters["currentRecord"] = iTotalTime.ToString();
        parameters["bestRecord"] = topRecord;
        parameters["rank"] = GetMyRank().ToString();
        // Only a value of 2 (two entries for this player) sets isInTop100 to true. A single entry
        // gives false.
        if ( IsMyRankinginTop100() == 2 ) // 아이디 두개로 랭킹된 GUID일 경우.
        {
            parameters["isInTop100"] = "true";
        }
        else
        {
            parameters["isInTop100"] = "false";
        }
        string str = sysTime.ToString("yyyyMMdd");

        string storedDate = PlayerPrefs.GetString("DAILY_PUZZLE_DATE", "");

        // 날자가 바뀌면 문제도 바뀌게되고 바뀌는 날자를 기록한다.
        if (str != storedDate)
        {
            PlayerPrefs.SetString("DAILY_PUZZLE_DATE", sysTime.ToString("yyyyMMdd"));
        }

        // 아직 보상을 받지 않았으면 보상 받는다.
        if (PlayerPrefs.GetInt("DAILY_PUZZLE_REWARD", 0) == 0 && totalTime <= 120)
        {
            Scene.QueuePopup("GetHintPopup", new object[] { 1, GETHINT_STAT.CLEAR },
                (close) =>
            {
                PriveLio.Wallet.Gain("Hint", 1, null);
                PlayerPrefs.SetInt("DAILY_PUZZLE_REWARD", 1);
                PlayerPrefs.Save();

                // The clear popup is queued inside the hint popup's callback, so the hint always
                // shows first.
                Scene.QueuePopup("DailyPuzzleClearPopup", parameters, (close2) =>
                    {
                        Scene.ChangeTo("PackageScene");
                    });
            }
            );
        }
        else
        {
            Scene.QueuePopup("DailyPuzzleClearPopup", parameters, (close2) =>
            {
                Scene.ChangeTo("PackageScene");
            });
        }

        // The final field "1" marks a cleared run. Close logs "0" for a run that is left early.
        DWATTHelper.logEvent("DailyPuzzle", (stageNum + 1).ToString(), ((int)totalTime).ToString(), "1");
    }

    // ------------------- private methods. 게임 스테이지

    /// <summary>
    /// Sets the level text.
    /// 전체 레벨 텍스트 셋팅
    /// </summary>
    private void SetLevelText()
    {
        // 현재 레벨에 실제 번호를 갱신한다.
        int currentLevelNumber = board.GetCurrentLevelIndex() + 1;
        // The level number shown is one-based. For example, index 2 of 5 levels shows as
        // "LEVEL-3/5".
        levelText.text = string.Format("LEVEL-{0}/{1}", currentLevelNumber, DataContainer<Data.Root>.Data.dailyPuzzleStages[stageNum].levels.Length);

        // 사이즈 값은 높이를 기준으로 한다
        if (board.Width != 5 && board.Width == board.Height)
        {
            sizeText.text = string.Format("{0}x{1}", board.Width, board.Height);
        }
        else
        {
            sizeText.text = string.Format("Size {0}", board.Width);
        }
    }

    /// <summary>
    /// Sets the undo button.
    /// 되돌리기 버튼 셋팅.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    private void SetUndoButton(bool isActive)
    {
        if (isActive)
        {
            undo.transform.Find("Icon").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            undo.GetComponent<Collider>().enabled = true;
            undo.Bounce(1, 1, 1.0f, null);
        }
        else
        {
            undo.transform.Find("Icon").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.2f);
            undo.GetComponent<Collider>().enabled = false;
        }
    }
    
    /// <summary>
    /// Clears the level.
    /// 레벨을 클리어 했을경우.
    /// </summary>
    private void ClearLevel()
    {
        // 클리어 정보 기록
        SetLastPlayedInfo();
        // The clear count drives the game-over check in Update. The level number drives board
        // advance below.
        clearCount++;

        // 레벨번호를 1 올린다
        DataContainer<Data.Root>.Data.currentLevelNumber++;

        // 레벨 클리어 시간 누적
        int sec = (int)lapTime;
        // The lap is appended before lapTime is reset, using the same minutes:seconds:hundredths
        // form as the clock.
        lapTimes += string.Format("{0:D2}:{1:D2}:{2:D2}\n",
            sec / 60 % 60,
            sec % 60,
            ((int)(lapTime * 100) % 100)
            );

        // On the last level the board does not advance. Update then sees clearCount reach
        // levelCount and ends the game.
        if (DataContainer<Data.Root>.Data.currentLevelNumber <= levelCount)
        {
            // 다음 레벨로 넘어감
            this.board.NextLevel(1);

            // 레벨 정보를 갱신
            this.RefreshLevelInfo(0.0f);

            lapTime = 0;
        }
    }

    // ------------------- 하위 레벨

    /// <summary>
    /// 단축키 확인.
    /// </summary>
    private void CheckShortcut()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            this.board.UseHint();
        }
    }

    /// <summary>
    /// Resets the board.
    /// 보드판을 리셋.
    /// </summary>
    private void ResetBoard()
    {
        board.ResetBoard(false);
    }

    /// <summary>
    /// Sets the play info text.
    /// 현재 완성도 인포 텍스트 셋팅.
    /// </summary>
    private void SetPlayInfoText()
    {
        int totalhex = board.TotalHexagonCount;
        int filledhex = board.GetFilledHexagon();

        // The percentage is computed only when something is filled, which also avoids dividing by
        // zero when the hexagon count is zero. For example, 7 of 20 filled gives 35.
        if (filledhex > 0)
        {
            float filledPer = (float)filledhex / totalhex * 100.0f;
            currentFillrate = (int)filledPer;
        }
        else
        {
            // Setting the shown value directly skips the eased count-down in UpdateFillrate when
            // the board is cleared.
            txCurrentFillrate.Value = 0;
            currentFillrate = 0;
            fillText.text = string.Format("Fill: 0%");
        }
    }

    /// <summary>
    /// Raises the escape event.
    /// ㅡin Android
    /// </summary>
    private void OnEscape()
    {
        if (Scene.IsPopupOpen() == false)
        {
            BMSoundHelper.Play("button_back");
            isPause = true;
            board.isLock = true;

            Scene.ShowPopup("QuitThisPuzzlePopup", null, (close) =>
                {
                    if ((bool)close) Close();

                    isPause = false;

                    board.isLock = false;
                });
        }
    }

    /// <summary>
    /// 현재까지 기록 후에 뒤로 가기.
    /// </summary>
    private void Close()
    {
        // An abandon is logged only if the run has not already ended, so a finished run is not
        // logged twice.
        if (!gameOver)
        {
            DWATTHelper.logEvent("DailyPuzzle", (stageNum + 1).ToString(), ((int)totalTime).ToString(), "0");
        }

        this.StopGame();
        Scene.ChangeTo("PackageScene");
    }

    /// <summary>
    /// 레벨 데이터를 불러옵니다.
    /// </summary>
    private void LoadLevels()
    {
        var packages = DataContainer<Data.Root>.Data.dailyPuzzleStages;
        int num = packages.Length;
        // The day of the year wraps through the stage list. For example, day 45 with 30 stages
        // gives stage 15. If the stage list is empty, the modulo by zero throws.
        stageNum = this.sysTime.DayOfYear % num;

        levels = DataContainer<Data.Root>.Data.dailyPuzzleStages[stageNum].levels;
        levelCount = levels.Length;
    }

    /// <summary>
    /// 레벨 정보를 갱신합니다.
    /// </summary>
    private void RefreshLevelInfo(float delay, bool isRotate = true)
    {
        // The level number is clamped to the range 1..levelCount before it is used as an index.
        if (DataContainer<Data.Root>.Data.currentLevelNumber <= 0)
        {
            DataContainer<Data.Root>.Data.currentLevelNumber = 1;
        }

        if (DataContainer<Data.Root>.Data.currentLevelNumber > DataContainer<Data.Root>.Data.dailyPuzzleStages[stageNum].levels.Length)
        {
            DataContainer<Data.Root>.Data.currentLevelNumber = levelCount;
        }
        

        // The index is one-based minus one, which matches the clamp above.
        DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.dailyPuzzleStages[stageNum].levels[DataContainer<Data.Root>.Data.currentLevelNumber - 1];
        if ( DataContainer<Data.Root>.Data.currentLevel.isRotate )
        {
            // Rotating levels change the board transform only when isRotate is true. A reset
            // passes false and keeps the current transform.
            if (isRotate)
            {
                float angle = -90.0f;
                SetBoardPositionAndScale();
                RotationBoardwithoutAnimation(angle);
            }
        }
        else
        {
            SetBoardPositionAndScale();
        }

        SetLevelText();
        SetPlayInfoText();
        SetUndoButton(false);
    }

    /// <summary>
    /// Sets the background scale.
    /// </summary>
    /// <param name="boardWidth">Board width.</param>
    /// <param name="boardHeight">Board height.</param>
    /// <param name="ratio">Ratio.</param>
    /// <param name="isRotate">If set to <c>true</c> is rotate.</param>
    private void SetBackgroundScale(float boardWidth, float boardHeight, float ratio, bool isRotate)
    {
        float tileSizeWidth = 1.0f;     // 타일 원사이즈.(가로)
        float tileSizeHeight = ConstData.HEXAGON_HEIGHT;  // 타일 원사이즈.(세로)
        // The background is the board size minus half a tile across and one tile down, so it sits
        // under the tile centres.
        float widthCorrecting = boardWidth * ratio - (tileSizeWidth * ratio * 0.50f);
        float heightCorrecting = boardHeight * ratio - tileSizeHeight * ratio;

        if (isRotate)
        {
            tileSizeWidth = ConstData.HEXAGON_HEIGHT;
            tileSizeHeight = 1.0f;
            widthCorrecting = boardWidth * ratio - tileSizeWidth * ratio;
            heightCorrecting = boardHeight * ratio - (tileSizeHeight * ratio * 0.50f);
        }

        // The background is shrunk by 1.5% on each axis so its edges stay inside the tiles.
        Vector3 newScale = new Vector3(widthCorrecting - (widthCorrecting * 0.015f), heightCorrecting - (heightCorrecting * 0.015f), 1.0f);
        boardBackGround.transform.localScale = newScale;
    }

    /// <summary>
    /// Inits the board root and background.
    /// </summary>
    /// <param name="isRotate">If set to <c>true</c> is rotate.</param>
    private void InitBoardRootAndBackground(bool isRotate)
    {
        // Both the root and the background go back under formRoot, so a previous rotation parent
        // no longer applies.
        boardRoot.transform.parent = formRoot;
        boardBackGround.transform.parent = formRoot;
        boardBackGround.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

        if (!isRotate)
        {
            boardRoot.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        }
        else
        {
            centerT.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        }
    }

    /// <summary>
    /// Sets the board root position.
    /// 보드판 부모 객체 포지션 잡기.
    /// </summary>
    /// <param name="boardPos">Board position.</param>
    /// <param name="ratio">Ratio.</param>
    /// <param name="isRotate">If set to <c>true</c> is rotate.</param>
    private void SetBoardRootPosition(Vector3 boardPos, float ratio, bool isRotate)
    {
        // Shaped levels re-align the root from the board's occupied rect and hide the rectangular
        // background.
        if (DataContainer<Data.Root>.Data.currentLevel.IsShapeLevel() == true)
        {
            Rect align = board.Reposition();
            Vector3 correct = CommonFunc.GetBoardRootPosition(align, ratio, isRotate);
            boardRoot.localPosition = boardPos + correct;

            // hide boardBackGround
            boardBackGround.SetActive(false);
        }
        else
        {
            boardRoot.localPosition = boardPos;

            // show boardBackGround
            boardBackGround.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the board position and scale.
    /// 회전 없이 보드판 형성.
    /// </summary>
    private void SetBoardPositionAndScale()
    {
        // 위치 선정에 필요한 정보 수집.
        InitBoardRootAndBackground(false);

        // Hex columns overlap by a quarter, so each column after the first adds 0.75. A width of 5
        // gives 4.0.
        float boardWidth = 1.0f + (board.Width - 1) * 0.75f;                     // Hexagon's width = 1.0f, 타일과 타일사이의 차이 (가로축으로, 홀수한 번 짝수한 번 * 0.868f * 0.5f 이나 홀수끼리는 0.
        // Even widths add half a row (0.434) for the offset column. For example, 5x5 gives 4.34
        // and 6x5 gives 4.774.
        float boardHeight = board.Height * ConstData.HEXAGON_HEIGHT + ((board.Width + 1) % 2) * ConstData.HEXAGON_HEIGHT * 0.5f;    // Hexagon's height = 0.868f

        // 계산2
        float bannerHeight = CommonFunc.GetBannerHeightInWorld(this.gameObject, 0.0f);
        float boardScaleRatio = CommonFunc.GetBoardRatio(boardWidth, boardHeight, bannerHeight);
        boardRoot.localScale = Vector3.one * boardScaleRatio;

        // 위치 보정
        Vector3 boardPos = new Vector3(-(boardWidth * boardScaleRatio) * 0.5f + (1.0f * boardScaleRatio) * 0.5f,
                                       -(boardHeight * boardScaleRatio) * 0.5f + (ConstData.HEXAGON_HEIGHT * boardScaleRatio) * 0.5f,
                                       0.0f);
        SetBoardRootPosition(boardPos, boardScaleRatio, false);
        SetBackgroundScale(boardWidth, boardHeight, boardScaleRatio, false);

        // 레벨이 회전일경우 데이터를 변경(화면은 회전 X)
        if (DataContainer<Data.Root>.Data.currentLevel.isRotate)
        {
            // Only the dots and letters rotate here. The board itself stays upright.
            board.RotateDotAndLetter(-90.0f);
        }
    }

    
    /// <summary>
    /// Rotations the board.
    /// 회전 없이 보드판 회전.(90도)
    /// </summary>
    private void RotationBoard(float angle = -90.0f)
    {
        // 위치 선정에 필요한 정보 수집.
        InitBoardRootAndBackground(true);

        // 세로, 가로 길이르 변경
        float boardHeight = board.Height * ConstData.HEXAGON_HEIGHT + ((board.Width + 1) % 2) * ConstData.HEXAGON_HEIGHT * 0.5f;
        float boardWidth = 1.0f + (board.Width - 1) * 0.75f;

        // 계산2
        float bannerHeight = CommonFunc.GetBannerHeightInWorld(this.gameObject, 0.0f);
        // Height and width are passed swapped, because the board is turned a quarter turn on
        // screen.
        float boardScaleRatio = CommonFunc.GetBoardRatio(boardHeight, boardWidth, bannerHeight);
        boardRoot.localScale = Vector3.one * boardScaleRatio;

        // 위치 보정
        Vector3 boardPos = Vector3.zero;
        // The offset sign follows the turn direction, so the board stays centred after rotating.
        if (angle == -90.0f)
        {
            boardPos = new Vector3(-(boardHeight * boardScaleRatio) * 0.5f + (ConstData.HEXAGON_HEIGHT * boardScaleRatio) * 0.5f,
                                                            (boardWidth * boardScaleRatio) * 0.5f - (1.0f * boardScaleRatio) * 0.5f,
                                                             0.0f);
        }
        else
        {
            boardPos = new Vector3((boardHeight * boardScaleRatio) * 0.5f - (ConstData.HEXAGON_HEIGHT * boardScaleRatio) * 0.5f,
                                                            -(boardWidth * boardScaleRatio) * 0.5f + (1.0f * boardScaleRatio) * 0.5f,
                                                             0.0f);
        }
        SetBoardRootPosition(boardPos, boardScaleRatio, true);
        SetBackgroundScale(boardHeight, boardWidth, boardScaleRatio, true);
    }


    /// <summary>
    /// UI 조정
    /// </summary>
    private void ReArrangeUI()
    {
        formRoot.localPosition = Vector3.zero;
        bannerAnchor.localPosition = Vector3.zero;
        buttonsRoot.localPosition = new Vector3(0, 0, -7.0f);

        float bannerHeight = 0;

        bannerHeight = CommonFunc.GetBannerHeightInWorld(this.gameObject, 0.0f);

        // With no banner, the layout stays at the zero positions set above.
        if (bannerHeight > 0.0f)
        {
            // The form drops by half the banner height while the banner and buttons rise by the
            // same amount. The buttons get an extra 0.15.
            formRoot.SetLocalPositionY(-(bannerHeight / 2));
            bannerAnchor.SetLocalPositionY(bannerHeight / 2);
            buttonsRoot.SetLocalPositionY(bannerHeight / 2 + 0.15f);
        }
    }

    /// <summary>
    /// Updates the fillrate.
    /// </summary>
    private void UpdateFillrate()
    {
        if (txCurrentFillrate.Value != currentFillrate)
        {
            // The shown value moves 10% of the gap per frame, but always by at least 1. Going from
            // 0 to 50 steps by 5 first, then by 1 once the gap is below 10. The int cast truncates
            // 9.x to 9.
            float diff = (currentFillrate - txCurrentFillrate.Value) * 0.1f;
            if (Mathf.Abs(diff) < 1.0f) diff = Mathf.Sign(diff);

            txCurrentFillrate.Value += (int)diff;
        }
    }

    /// <summary>
    /// Sets the last played info.
    /// 최종 플레이 정보
    /// </summary>
    private void SetLastPlayedInfo()
    {
        if (DataContainer<Data.Root>.Data.currentPackage == null) return;
        if (DataContainer<Data.Root>.Data.currentLevelNumber == 0) return;

        string value = string.Format("{0}_{1}", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevelNumber);
        PlayerPrefs.SetString("LAST_PLAYED_INFO", value);
    }

    /// <summary>
    /// Gets the ratio.
    /// </summary>
    /// <returns>The ratio.</returns>
    /// <param name="isRotate">If set to <c>true</c> is rotate.</param>
    private float GetRatio(bool isRotate)
    {
        // 상하좌우 카메라 뷰포트에서의 단위 마진(inch)
        float statusBarHeight = 1.5f;
        float topButtonAreaHeight = 1.5f;
        float bottomMarginHeight = 2.5f;
        float bannerHeight = 0.0f;
        Vector2 dotSize = new Vector2(1.0f, ConstData.HEXAGON_HEIGHT);
        float boardWidth = dotSize.x + (board.Width - 1) * 0.75f;                     // Hexagon's width = 1.0f, 타일과 타일사이의 차이 (가로축으로, 홀수한 번 짝수한 번 * 0.868f * 0.5f 이나 홀수끼리는 0.
        float boardHeight = board.Height * dotSize.y + ((board.Width + 1) % 2) * dotSize.y * 0.5f;    // Hexagon's height = 0.868f

        // 보드 크기 X,Y 교차
        if (isRotate == true)
        {
            // For rotated boards the width and height are swapped before fitting.
            var recovery = boardWidth;
            boardWidth = boardHeight;
            boardHeight = recovery;
        }

        // 배너광고 높이
        bannerHeight = CommonFunc.GetBannerHeightInWorld(this.gameObject, 0.0f);

        // 카메라 정보 수집
        Camera camera = Scene.SceneCamera;
        tk2dCamera orthoCam = camera.gameObject.GetComponent<tk2dCamera>();
        Rect extents = orthoCam.ScreenExtents;

        float screenHeight = extents.height;
        // The usable width is 95% of the screen, so tiles are not cut off at the bezel.
        float screenWidth = extents.width * (0.95f);      // 베젤로 안짤리게.
        // The usable height is the screen height minus the banner and the fixed top and bottom
        // margins.
        float viewportValidHeight = screenHeight - bannerHeight - statusBarHeight - topButtonAreaHeight - bottomMarginHeight;

        float ratioableWidth = screenWidth / boardWidth;
        float ratioableHeight = viewportValidHeight / boardHeight;
        float scaleRatio = 1.0f;

        // The smaller ratio is used, so the board fits on both axes.
        if (ratioableWidth > ratioableHeight)
        {
            scaleRatio = ratioableHeight;
        }
        else
        {
            scaleRatio = ratioableWidth;
        }

        return scaleRatio;
    }

    private void InitBoardTransform()
    {
        boardRoot.transform.parent = formRoot;
        boardBackGround.transform.parent = formRoot;
        centerT.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        centerT.localScale = Vector3.one;
        boardBackGround.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// Rotations the boardwithout animation.
    /// </summary>
    /// <returns>The boardwithout animation.</returns>
    private void RotationBoardwithoutAnimation(float angle = -90.0f)
    {
        InitBoardTransform();

        board.RotateDotAndLetter(-angle);

        centerT.localScale = Vector3.one;
        // The root and background are parented to centerT before it rotates, so both turn together
        // about one pivot.
        boardRoot.parent = centerT;
        boardBackGround.transform.parent = centerT;
        centerT.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));
        RotationBoard(angle);
    }

    /// <summary>
    /// Backs the againboardwithout animation.
    /// </summary>
    /// <returns>The againboardwithout animation.</returns>
    private void BackAgainBoardwithoutAnimation()
    {
        InitBoardTransform();
        centerT.localScale = Vector3.one;
        boardRoot.parent = centerT;
        boardBackGround.transform.parent = centerT;
        centerT.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        SetBoardPositionAndScale();
    }

    /// <summary>
    /// 타이머 이어서.
    /// </summary>
    private void ContinueTimer()
    {
        isPause = false;
    }

    /// <summary>
    /// 타이머 정지.
    /// </summary>
    private void StopTimer()
    {
        isPause = true;
    }

    /// <summary>
    /// Clears the time.
    /// </summary>
    /// <returns>The time.</returns>
    private IEnumerator CoClearTime()
    {
        while (!isLeave)
        {
            clearTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// 데일리랭킹 최고 시간 필드에 서버시간과 함께 기록
    /// </summary>
    /// <returns>The save score to daily ranking.</returns>
    /// <param name="callback">Callback.</param>
    private IEnumerator CoSaveScoreToDailyRanking(System.Action callback)
    {
        didSuccessLoadTimeData = false;

        // 기록 구하기
        int score = 0;
        // The score is capped at int.MaxValue before the cast, which keeps the int from
        // overflowing.
        if (totalTime * 100 > int.MaxValue)
        {
            score = int.MaxValue;
        }
        else
        {
            score = (int)(totalTime * 100);
        }

        int retry = 0;
        // This makes up to 100 server-time fetches. After a successful fetch, the save is tried up
        // to 10 times, one second apart.
        while (retry < LOAD_TIME_RETRY_COUNT)
        {
            if (didSuccessLoadTimeData == true) break;

            // 서버시간을 불러옴.
            WWW www = DailyRanking.GetServerTime();
            yield return www;

            // 접속 에러 체크
            if (www.error == null)
            {
                didSuccessLoadTimeData = true;

                // 서버시간 저장
                string formatString = "yyyyMMddHHmmss";
                string dateString = www.text.ToString();
                // The server time must be exactly yyyyMMddHHmmss. Any other text makes ParseExact
                // throw.
                System.DateTime serverDate = System.DateTime.ParseExact(dateString, formatString, null);

                bool didSuccessSave = false;
                int retrySave = 0;
                while (retrySave < 10)
                {
                    if (didSuccessSave == true) break;

                    DailyRanking.SaveBestScore(score, serverDate, (success) =>
                    {
                        // The offline record is cleared once the save reports success; a failed
                        // save keeps it for the next try.
                        didSuccessSave = success;
                        if (!success) return;
                        PlayerPrefs.SetString("DAILY_PUZZLE_OFFLINE_RECORD", "");
                        PlayerPrefs.Save();
                    });

                    yield return new WaitForSeconds(1.0f);

                    retrySave++;
                }
            }
            else
            {
                didSuccessLoadTimeData = false;
            }

            retry++;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 서버에서 데일리랭킹을 불러옴.
    /// </summary>
    /// <returns>The get daily ranking data.</returns>
    private IEnumerator CoGetDailyRankingData(string isNewHighRecord, int iTotalTime, string topRecord)
    {
        // www를 통해 보고 있는 데일리 랭킹판을 긁어온다(API)
        WWW www = DailyRanking.GetWWW();

        float downloadingStartTime = Time.realtimeSinceStartup;
        Debug.Log("CoUpdateDailyRankingData Begin");
        yield return www;
        float downloadingdiffTime = Time.realtimeSinceStartup - downloadingStartTime;


        WWW www2 = DailyRanking.GetServerTime();
        yield return www2;

        // The loading indicator hides only after both requests finish.
        loading.gameObject.SetActive(false);

        if (www.error != null)
        {
            Debug.LogError("CoUpdateDailyRankingData : " + www.error);
            ShowPuzzleClearPopup(isNewHighRecord, iTotalTime, topRecord);
        }
        else
        {
            Debug.Log("CoUpdateDailyRankingData End");

            DailyRankingInfo data = JsonReader.Deserialize<DailyRankingInfo>(www.text);


            // If the ranking data or the time is missing, the method stops without showing the
            // clear popup.
            if (data == null || www2.text == null)
            {
                yield break;
            }

            todayDailyRanking = data.lineconnecthex_daily_today;

            ShowPuzzleClearPopup(isNewHighRecord, iTotalTime, topRecord);
        }
    }

    /// <summary>
    /// 플레이어는 내 순위 보고 싶다.
    /// </summary>
    /// <returns>The my rank.</returns>
    private int GetMyRank()
    {
        int rank = 0;
        bool isEmpty = !todayDailyRanking.Any();

        if (!isEmpty)
        {
            for (int i = 0; i < todayDailyRanking.Count; i++)
            {
                // A null entry ends the scan, so entries after it are never checked.
                if (todayDailyRanking[i] == null)
                    break;

                // If the player appears more than once, the last matching entry's rank is used. No
                // match gives 0.
                if (todayDailyRanking[i].playerid == PriveLio.Profile.ADID)
                {
                    rank = (int)todayDailyRanking[i].rank;
                }
            }
        }

        return rank;
    }

    /// <summary>
    /// 3레벨이 됐는데, 내 순위가 TOP 100 내에 GUID가 두개 랭크되어있을 수 있다.
    /// </summary>
    /// <returns> 2, 1, 0 순으로 중복기록, 1번기록, 미기록.</returns>
    private int IsMyRankinginTop100()
    {
        int count = 0;
        bool isEmpty = !todayDailyRanking.Any();

        if (!isEmpty)
        {
            for (int i = 0; i < todayDailyRanking.Count; i++)
            {
                if (todayDailyRanking[i] == null)
                    break;

                if (todayDailyRanking[i].playerid == PriveLio.Profile.ADID)
                {
                    count++;
                }
            }
        }

        // Any count above 1 is reported as 2.
        if (count > 1)
        {
            return 2;
        }
        else if (count == 1)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 화면 캡쳐
    /// </summary>
    private void CaptureScene()
    {
        renderTextureCamera.gameObject.SetActive(true);
        renderTextureCamera.height = 1024;
        // The capture is 1024 pixels tall with width scaled by aspect. A 16:9 camera gives a width
        // of 1820.
        renderTextureCamera.width = (int)(1024 * cam.aspect);
        Texture2D tex = renderTextureCamera.BuildTexture2D();
        if (null == tex)
        {
            Debug.Log("Fail to Build Texture2D");
            return;
        }

        // The capture camera is switched off again only after a texture is built. On failure it
        // stays active.
        renderTextureCamera.gameObject.SetActive(false);

        SeltaVex.BMTool.ConvertToNonTransparent(tex);
        
        // The texture is handed to the open clear popup through a scene message.
        Scene.SendMessage<DailyPuzzleClearPopupHandler>("CapturePopup", tex);
    }

    /// <summary>
    /// Check inspector
    /// </summary>
    private void CheckInspector()
    {
        Debugger.Assert(cam != null, "DailyPuzzlePlaySceneHandler.cam");
        Debugger.Assert(curtain != null, "DailyPuzzlePlaySceneHandler.curtain");
        Debugger.Assert(levelText != null, "DailyPuzzlePlaySceneHandler.levelText");
        Debugger.Assert(sizeText != null, "DailyPuzzlePlaySceneHandler.sizeText");
        Debugger.Assert(fillText != null, "DailyPuzzlePlaySceneHandler.fillText");
        Debugger.Assert(timeText != null, "DailyPuzzlePlaySceneHandler.timeText");
        Debugger.Assert(timeTextShadow != null, "DailyPuzzlePlaySceneHandler.timeTextShadow");
        Debugger.Assert(undo != null, "DailyPuzzlePlaySceneHandler.undo");
        Debugger.Assert(boardBackGround != null, "DailyPuzzlePlaySceneHandler.boardBackGround");
        Debugger.Assert(centerT != null, "DailyPuzzlePlaySceneHandler.centerT");
        Debugger.Assert(boardRoot != null, "DailyPuzzlePlaySceneHandler.boardRoot");
        Debugger.Assert(formRoot != null, "DailyPuzzlePlaySceneHandler.formRoot");
        Debugger.Assert(buttonsRoot != null, "DailyPuzzlePlaySceneHandler.buttonsRoot");
        Debugger.Assert(bannerAnchor != null, "DailyPuzzlePlaySceneHandler.bannerAnchor");
        Debugger.Assert(background != null, "DailyPuzzlePlaySceneHandler.background");
        Debugger.Assert(board != null, "DailyPuzzlePlaySceneHandler.board");
    }
}
