/*
 * Drives the package selection screen: a horizontal pager whose page 0 holds the daily puzzle and
 * whose later pages each get a pooled vertical level list (ScrollAreaYHandler) built from the
 * package tables. OnEnterScene maps package group names to page indices, builds or refreshes the
 * page lists, sets the title sprite and arrows, and may queue the daily puzzle unlock popup or
 * jump to a page named in Director.unlockPackageGroupName. The pager then calls back into
 * OnChangedPage, OnUpdatePage and OnUpdateLevel, which look pages up in pageModes and pageList, so
 * those lists must exist before any page change arrives. Update counts seconds in elapsedTime,
 * which together with dailyRankingLoaded decides whether the daily ranking is reloaded or only its
 * timer restarted. A looping bounce on the hey button runs as a coroutine started by name so that
 * it can also be stopped by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class PackageSceneHandler : MonoBehaviour,
	IGameScene, IScrollLevel, IHandlerBase, IScrollPage
{
	/// <summary>
	/// Seconds between daily ranking reloads, compared against elapsedTime, which Update grows by
	/// Time.deltaTime each frame.
	/// </summary>
	private const float DAILY_RANK_RELOAD_TIME = 300f;

	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	
	public tk2dUIScrollableArea scrollAreaXAxis;
	public tk2dUIScrollPage pager;
	public GameObject centerRoot;
	public GameObject arrowRight;
	public GameObject arrowLeft;
	public GameObject block;
	public tk2dTextMesh currentTotalStarCount;
	public tk2dSprite packageGroupName;
	public Transform contents;
	public Transform buttonsRoot;
	public Transform heyButton;

	private bool isDailyRankingReloadAvailable;
	/// <summary>
	/// One ScrollAreaYHandler per non-daily-puzzle page, in pager order, so page i (i ≥ 1) uses
	/// pageList[i - 1]; MakePageList treats a non-empty list as already built.
	/// </summary>
	private System.Collections.Generic.List<ScrollAreaYHandler> pageList = 
		new System.Collections.Generic.List<ScrollAreaYHandler>();
	/// <summary>
	/// The PackagePageMode of every custom page, indexed directly by pager page index; it is filled
	/// only on the first MakePageList call.
	/// </summary>
	private System.Collections.Generic.List<PackagePageMode> pageModes =
		new System.Collections.Generic.List<PackagePageMode>();
	/// <summary>
	/// Package group name, as spelled in the tables, mapped to its pager page index; filled by
	/// SetPackageGroupInfo and read by GetGroupNameByPageIndex.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, int> packageGroupInfo = new System.Collections.Generic.Dictionary<string, int>();
	private tk2dUIItem scrollUiItem;
	private SeltaVex.PromotionPlanner.Plan plan;
	private bool isSetScroll;
	/// <summary>
	/// Whether the daily ranking was fetched during this visit; OnEnterScene clears it.
	/// </summary>
	private bool dailyRankingLoaded;
	/// <summary>
	/// Seconds since the scene was entered or the ranking was last reloaded.
	/// </summary>
	private float elapsedTime;

	[HideInInspector]
	public bool IsDailyRankingReloadAvailable {
		// True once at least 300 seconds have passed, or whenever the ranking hasn't been loaded
		// this visit. Example: loaded with elapsedTime 299.5 gives false; at 300 the ratio is 300
		// / 300 = 1 and the result is true. The getter also stores its result in
		// isDailyRankingReloadAvailable.
		get {
			if(elapsedTime > 0f && (elapsedTime / DAILY_RANK_RELOAD_TIME) >= 1f) {
				isDailyRankingReloadAvailable = true;
			} else if (!dailyRankingLoaded) {
				isDailyRankingReloadAvailable = true;
			} else {
				isDailyRankingReloadAvailable = false;
			}
			return isDailyRankingReloadAvailable;
		}
	}
	

	private void Awake()
	{
		// Each inspector link is checked once at load so a missing one shows up before the page
		// callbacks dereference it.
		PriveLio.Diagnostics.Debugger.Assert(cam != null, "PackageSceneHandler.cam");
		PriveLio.Diagnostics.Debugger.Assert(curtain != null, "PackageSceneHandler.curtain");
		PriveLio.Diagnostics.Debugger.Assert(scrollAreaXAxis != null, "PackageSceneHandler.scrollAreaXAxis");
		PriveLio.Diagnostics.Debugger.Assert(pager != null, "PackageSceneHandler.pager");
		PriveLio.Diagnostics.Debugger.Assert(centerRoot != null, "PackageSceneHandler.centerRoot");
		PriveLio.Diagnostics.Debugger.Assert(arrowRight != null, "PackageSceneHandler.arrowRight");
		PriveLio.Diagnostics.Debugger.Assert(arrowLeft != null, "PackageSceneHandler.arrowLeft");
		PriveLio.Diagnostics.Debugger.Assert(block != null, "PackageSceneHandler.block");
		PriveLio.Diagnostics.Debugger.Assert(packageGroupName != null, "PackageSceneHandler.packageGroupName");
		PriveLio.Diagnostics.Debugger.Assert(currentTotalStarCount != null, "PackageSceneHandler.currentTotalStarCount");
		PriveLio.Diagnostics.Debugger.Assert(contents != null, "PackageSceneHandler.contents");
		PriveLio.Diagnostics.Debugger.Assert(buttonsRoot != null, "PackageSceneHandler.buttonsRoot");
		PriveLio.Diagnostics.Debugger.Assert(heyButton != null, "PackageSceneHandler.heyButton");
	}

	private void Start()
	{
		scrollUiItem = scrollAreaXAxis.GetComponent<tk2dUIItem>();

		// Opens on page 1, which SetPackageGroupInfo assigns to the classic group.
		pager.ChangePage(1, false, 0.5f);
	}

	private void Update()
	{

		elapsedTime += Time.deltaTime;
	}

	/// <summary>
	/// Pager callback after a page switch: updates title and arrows, then applies per-page
	/// behaviour for the hey button, lock icons and the daily puzzle.
	/// </summary>
	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "PackageSceneHandler.OnChangedPage.scrollPage");
		PriveLio.Diagnostics.Debugger.Assert(page != null, "PackageSceneHandler.OnChangedPage.page");
		PriveLio.Diagnostics.Debugger.Assert(pageIndex >= 0, "PackageSceneHandler.OnChangedPage.pageIndex < 0");
		SetPackageTitleAndUnlockPackageTitle(pageIndex);
		SetArrow();
		
		// pageModes is indexed by the pager's page index, so it must hold one entry per custom
		// page in pager order; MakePageList has to run before any page change is handled.
		if(pageModes[pageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.TERMINAL) {
			AnimateLockIcon();
			heyButton.gameObject.SetActive(false);
			StopCoroutine("coAnimateHeyButtonIdle");
		} else if(pageModes[pageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.RUSHHOUR) {
			AnimateLockIcon();
			heyButton.gameObject.SetActive(false);
			StopCoroutine("coAnimateHeyButtonIdle");
		}
		else if(pageModes[pageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.REWARD) {
			AnimateLockIcon();
			heyButton.gameObject.SetActive(false);
			StopCoroutine("coAnimateHeyButtonIdle");
		}
		else if(pageModes[pageIndex].mode == PackagePageMode.PACKAGE_PAGE_MODE.DAILY_PUZZLE) {
			if(!DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle) {

				if(!DataContainer<Data.Root>.Data.gameData.record.showUnlockDailyPuzzleAnimation) {
					pageModes[pageIndex].dailyPuzzlePage.ShowUnlockAnimation();
				} else {

					if(IsDailyRankingReloadAvailable) {
						Debug.Log("IsDailyRankingReloadAvailable!!");
						dailyRankingLoaded = true;
						elapsedTime = 0f;
						pageModes[pageIndex].dailyPuzzlePage.SetData();
					} else {
						pageModes[pageIndex].dailyPuzzlePage.StartTimer();
					}
				}

				heyButton.gameObject.SetActive(false);
				StopCoroutine("coAnimateHeyButtonIdle");
			}
		}
		else {
			
			// Any other page, such as classic: the hey button shows only while the daily puzzle is
			// unlocked and the DAILY_PUZZLE_REWARD pref is not 1.
			if(!DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle && PlayerPrefs.GetInt("DAILY_PUZZLE_REWARD", 0) != 1) {
				heyButton.gameObject.SetActive(true);
				StartCoroutine("coAnimateHeyButtonIdle");
			} else {
				heyButton.gameObject.SetActive(false);
			}

			// Switching to this page clears the stored daily puzzle record and stops the bubble
			// animation on page 0's daily puzzle page.
			DataContainer<Data.Root>.Data.lastRecordFromDailyPuzzle = string.Empty;

			pageModes[0].dailyPuzzlePage.StopBubbleAnimation();
			// If the puzzle is unlocked but its unlock animation flag is still false, input is
			// blocked and the pager returns to page 0 after 0.8 seconds, where the daily puzzle
			// branch above plays the animation.
			if(!DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle && !DataContainer<Data.Root>.Data.gameData.record.showUnlockDailyPuzzleAnimation) {
				block.SetActive(true);
				StartCoroutine("GoToDailyPuzzlePage", 0.8f);
			}

			AnimateLockIcon();
		}
		
	}

	/// <summary>
	/// Clamps the current page's vertical scroll value into 0..1, e.g. -0.2 becomes 0 and 1.3
	/// becomes 1, while values inside the range are left alone. Page 0 uses the daily puzzle page's
	/// own scroll area; other pages use their pageList entry at pageIndex - 1.
	/// </summary>
	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "PackageSceneHandler.OnUpdatePage.scrollPage");
		PriveLio.Diagnostics.Debugger.Assert(page != null, "PackageSceneHandler.OnUpdatePage.page");
		PriveLio.Diagnostics.Debugger.Assert(pageIndex >= 0, "PackageSceneHandler.OnUpdatePage.pageIndex < 0");
		
		tk2dUIScrollableArea scrollArea;
		if(pageModes[pageIndex].mode == PackagePageMode.PACKAGE_PAGE_MODE.DAILY_PUZZLE) {
            scrollArea = pageModes[pageIndex].dailyPuzzlePage.scrollArea;
        } else {
			scrollArea = pageList[pageIndex - 1].scrollArea;
		}
		if(scrollArea.Value <= 0f) {
            scrollArea.Value = 0f;
        } else if(scrollArea.Value >= 1f) {
            scrollArea.Value = 1f;
        }
	}

	public void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
	{
		PriveLio.Diagnostics.Debugger.Assert(scrollPage != null, "PackageSceneHandler.OnUpdateLevel.scrollPage");
		PriveLio.Diagnostics.Debugger.Assert(level != null, "PackageSceneHandler.OnUpdateLevel.level");
		PriveLio.Diagnostics.Debugger.Assert(pageIndex >= 0, "PackageSceneHandler.OnUpdateLevel.pageIndex < 0");
		PriveLio.Diagnostics.Debugger.Assert(levelIndex >= 0, "PackageSceneHandler.OnUpdateLevel.levelIndex < 0");

		// Every level is reported as disabled to the pager.
		enable = false;
	}

	#region IHandlerBase

	public void DoDataExchange()
	{
	}

	#endregion

	/// <summary>
	/// Runs on each entry to the scene. Ranking state is reset so the daily page reloads on its
	/// first show, and SetPackageGroupInfo must precede MakePageList because building the lists
	/// resolves group names through packageGroupInfo.
	/// </summary>
	public void OnEnterScene(object param)
	{
		block.SetActive(false);

		if(PriveLio.Store.UncleBill.IsRich) {
			RefreshUI();
		}
		dailyRankingLoaded = false;
		elapsedTime = 0f;

		LoadPromotion();

		SetArrow();
		SetPackageGroupInfo();
		// This must run before the lookups into pageModes below, since on the first visit the list
		// is empty until this call.
		MakePageList();
		SetPackageTitleAndUnlockPackageTitle(pager.PageIndex);

		// With the daily puzzle still locked but at least 30 levels cleared, a popup is queued.
		// Its callback unlocks and saves the puzzle, logs an unlock event once per device (guarded
		// by the DailyPuzzleUnlockUser pref), and moves the pager to page 0 after 0.8 seconds with
		// input blocked.
		if(DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle && IsOpenDailyPuzzle())
		{
			Scene.QueuePopup("DailyPuzzleAlertPopup", null, (result) => {
				DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle = false;
				DataContainer<Data.Root>.Data.gameData.SaveContext();

				if(!PlayerPrefs.HasKey("DailyPuzzleUnlockUser") && !DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle) {
					DWATTHelper.logEvent("DailyPuzzleUnlockUser", "Unlocked", string.Empty);
					PlayerPrefs.SetInt("DailyPuzzleUnlockUser", 1);
					PlayerPrefs.Save();
				}

				block.SetActive(true);
				StartCoroutine("GoToDailyPuzzlePage", 0.8f);
			});
		} else if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.TERMINAL) {
			AnimateLockIcon();
		} else if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.RUSHHOUR) {
			AnimateLockIcon();
		} else if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.REWARD) {
			AnimateLockIcon();
		} else if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.CLASSIC) {
			// Same hey button rule as for non-daily pages in OnChangedPage.
			if(!DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle && PlayerPrefs.GetInt("DAILY_PUZZLE_REWARD", 0) != 1) {
				heyButton.gameObject.SetActive(true);
				StartCoroutine("coAnimateHeyButtonIdle");
			} else {
				heyButton.gameObject.SetActive(false);
			}
			AnimateLockIcon();
		}

		currentTotalStarCount.text = DataContainer<Data.Root>.Data.GetTotalStarCount().ToString();

		// A group name left in Director.unlockPackageGroupName jumps straight to that group's page
		// (2, 3 or 4, matching SetPackageGroupInfo), and the name is then cleared so the jump
		// happens once.
		if(Director.unlockPackageGroupName == "terminal")
		{
			pager.ChangePage(2, false, 0.5f);
			Director.unlockPackageGroupName = string.Empty;
		} else if(Director.unlockPackageGroupName == "rushhour") {
			pager.ChangePage(3, false, 0.5f);
			Director.unlockPackageGroupName = string.Empty;
		} else if(Director.unlockPackageGroupName == "reward") {
			pager.ChangePage(4, false, 0.5f);
			Director.unlockPackageGroupName = string.Empty;
		}
	}

	/// <summary>
	/// True when already unlocked; otherwise true only at 30 or more total level clears, e.g. 29
	/// gives false and 30 gives true.
	/// </summary>
	private bool IsOpenDailyPuzzle()
	{
		if(!DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle) return true;

		bool open = true;
		if(DataContainer<Data.Root>.Data.GetTotalLevelClearCount() >= 30) {
			open = true;
		} else {
			open = false;
		}
		return open;
	}

	public void OnLeaveScene()
	{
		// Ends the hey button loop and any pending GoToDailyPuzzlePage so neither runs after
		// leaving the scene.
		StopCoroutine("coAnimateHeyButtonIdle");
		StopAllCoroutines();
	}

	/// <summary>
	/// The first call (pageList empty) builds everything: daily puzzle pages load their data, and
	/// every other page gets a pooled ScrollAreaYAxis item parented under it, with local position
	/// and scale reset, filled with the tables for its group. Later calls reuse those objects and
	/// only refresh their data.
	/// </summary>
	private void MakePageList()
	{
		int arrayLength = scrollAreaXAxis.GetComponent<tk2dUIScrollPage>().customPages.Length;
		if(pageList.Count == 0) {
			for(int i = 0; i < arrayLength; i++) {
				PackagePageMode pageMode = scrollAreaXAxis.GetComponent<tk2dUIScrollPage>().customPages[i].GetComponent<PackagePageMode>();
				if(pageMode.mode == PackagePageMode.PACKAGE_PAGE_MODE.DAILY_PUZZLE) {
					pageMode.dailyPuzzlePage.SetData();
				} else {
					GameObject item = BMPool.GetItem("ScrollAreaYAxis", null);
					item.transform.parent = scrollAreaXAxis.GetComponent<tk2dUIScrollPage>().customPages[i].gameObject.transform;
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					ScrollAreaYHandler yHandler = item.GetComponent<ScrollAreaYHandler>();
					yHandler.SetData(DataContainer<Data.Root>.Data.packageTables, GetGroupNameByPageIndex(i));
					pageList.Add(yHandler);
				}
				pageModes.Add(pageMode);
			}
		} else {
			for(int i = 0; i < arrayLength; i++) {
				PackagePageMode pageMode = scrollAreaXAxis.GetComponent<tk2dUIScrollPage>().customPages[i].GetComponent<PackagePageMode>();
				if(pageMode.mode == PackagePageMode.PACKAGE_PAGE_MODE.DAILY_PUZZLE) {
					// On later calls the daily puzzle page reloads only if the ranking hasn't been
					// loaded this visit and the pager currently shows the daily puzzle page.
					if(!dailyRankingLoaded) {
						if(pageModes.Count > 0) {
							if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.DAILYPUZZLE) {
								pageMode.dailyPuzzlePage.SetData();
								dailyRankingLoaded = true;
							}
						}
					}
					
					
				} else {
					// Relies on the daily puzzle page sitting at index 0, so custom page i maps to
					// pageList[i - 1].
					pageList[i - 1].SetData(DataContainer<Data.Root>.Data.packageTables, GetGroupNameByPageIndex(i));
				}
			}
		}
	}

	

	/// <summary>
	/// The back button and escape both play the back sound and return to MainScene.
	/// </summary>
	private void OnClickBack()
	{
		BMSoundHelper.Play("button_back");
		Scene.ChangeTo("MainScene");
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button_back");
		Scene.ChangeTo("MainScene");
	}

	/// <summary>
	/// Maps each distinct group name to a page. The upper-cased table name is compared with the
	/// four known enum names, which get fixed pages 1 to 4; any other name takes the running
	/// counter. Example: tables [Classic, Foo] give Classic → 1 and counter 2, then Foo → 2. Names
	/// already present are skipped and don't advance the counter, so repeated scene entries add
	/// nothing.
	/// </summary>
	private void SetPackageGroupInfo() {
		
		Data.Package[] data = DataContainer<Data.Root>.Data.packageTables;
		int pageIndex = 0;
		for(int i = 0; i < data.Length; i++) {
			if(data[i].packageGroupName.ToUpper() == PackagePageMode.PACKAGE_PAGE_NAME.CLASSIC.ToString()) {
				pageIndex = 1;
			} else if(data[i].packageGroupName.ToUpper() == PackagePageMode.PACKAGE_PAGE_NAME.TERMINAL.ToString()) {
				pageIndex = 2;
			} else if(data[i].packageGroupName.ToUpper() == PackagePageMode.PACKAGE_PAGE_NAME.RUSHHOUR.ToString()) {
				pageIndex = 3;
			} else if(data[i].packageGroupName.ToUpper() == PackagePageMode.PACKAGE_PAGE_NAME.REWARD.ToString()) {
				pageIndex = 4;
			}
			
			if(!packageGroupInfo.ContainsKey(data[i].packageGroupName)) {
				packageGroupInfo.Add(data[i].packageGroupName, pageIndex);
				pageIndex++;
			}
		}
	}

	/// <summary>
	/// Reverse lookup over packageGroupInfo: if several names share the index, the last one
	/// enumerated wins, and an index with no name yields an empty string.
	/// </summary>
	private string GetGroupNameByPageIndex(int index)
	{
		PriveLio.Diagnostics.Debugger.Assert(index >= 0, "PackageSceneHandler.GetGroupNameByPageIndex.index < 0");
		string name = string.Empty;
		foreach(System.Collections.Generic.KeyValuePair<string, int> keyValue in packageGroupInfo)
		{
			
			if(keyValue.Value == index) {
				name = keyValue.Key;
			}
		}
		return name;
	}

	
	
	private void SetPackageTitleAndUnlockPackageTitle(int index) {
        
        PriveLio.Diagnostics.Debugger.Assert(index >= 0, "PackageSceneHandler.SetPackageTitleAndUnlockPackageTitle.index < 0");
        // The title sprite comes from the page's PackagePageMode name, not from the group map.
        packageGroupName.spriteName = GetTitleSpriteName(pageModes[index].name);
	}

    /// <summary>
    /// Names not listed in the switch give an empty sprite name.
    /// </summary>
    private string GetTitleSpriteName(PackagePageMode.PACKAGE_PAGE_NAME groupName)
    {
		string spriteName = string.Empty;
		
		switch(groupName) {
			case PackagePageMode.PACKAGE_PAGE_NAME.DAILYPUZZLE:
				spriteName = "package_name_dailypuzzles";
				break;
			case PackagePageMode.PACKAGE_PAGE_NAME.REWARD:
				spriteName = "package_name_reward";
				break;
			case PackagePageMode.PACKAGE_PAGE_NAME.RUSHHOUR:
				spriteName = "package_name_rushhour";
				break;
			case PackagePageMode.PACKAGE_PAGE_NAME.CLASSIC:
				spriteName = "package_name_classic";
				break;
			case PackagePageMode.PACKAGE_PAGE_NAME.TERMINAL:
				spriteName = "package_name_terminal";
				break;
		}
		return spriteName;
	}

    /// <summary>
    /// Page 0 shows only the right arrow, the last page only the left, and pages in between show
    /// both.
    /// </summary>
    private void SetArrow()
	{
		if(pager.PageIndex == 0) {
			arrowRight.SetActive(true);
			arrowLeft.SetActive(false);
		} else if(pager.PageIndex == (pager.customPages.Length - 1)) {
			arrowRight.SetActive(false);
			arrowLeft.SetActive(true);
		} else {
			arrowRight.SetActive(true);
			arrowLeft.SetActive(true);
		}
	}

	private void OnClickRight()
	{
		BMSoundHelper.Play("button_click");
		pager.GoToNextPage();
	}

	private void OnClickLeft()
	{
		BMSoundHelper.Play("button_click");
		pager.GoToPrevPage();
	}

	private void OnClickStore()
	{
		BMSoundHelper.Play("button_click");
		Scene.QueuePopup("StorePopup");
	}

	/// <summary>
	/// Page 0 has no pageList entry and is skipped; other pages animate their list's lock icons.
	/// </summary>
	private void AnimateLockIcon() {
        if(pager.PageIndex <= 0) return;
		pageList[pager.PageIndex - 1].AnimateLockIcon();
	}

	private void Refresh() {
		// The daily puzzle page is left as it is, without a rebuild or star count update.
		if(pageModes[pager.PageIndex].name == PackagePageMode.PACKAGE_PAGE_NAME.DAILYPUZZLE) return;
		MakePageList();
		AnimateLockIcon();
		currentTotalStarCount.text = DataContainer<Data.Root>.Data.GetTotalStarCount().ToString();
	}

	/// <summary>
	/// Schedules load asynchronously; plan is replaced only on success and otherwise keeps its
	/// earlier value.
	/// </summary>
	private void LoadPromotion()
	{
		SeltaVex.PromotionPlanner.LoadSchedules((success) => {
			if(success) {
				plan = SeltaVex.PromotionPlanner.CurrentPlan;
			}
		});
	}

	private void RefreshUI()
	{
		// Called only from OnEnterScene when UncleBill.IsRich is true.
		CommonFunc.ReArrangeBottomUI(gameObject, buttonsRoot);
	}

	#region Check

	/// <summary>
	/// Debug action gated by PriveLio.Profile.IsEnableCheat. On page 0 it unlocks the daily puzzle
	/// and then runs the same animation or ranking step as a page change; if the puzzle is already
	/// unlocked, it shows GetHintPopup instead. On other pages it marks every displayed package of
	/// the page's group that is not flagged coming soon as cleared, and gives each level an
	/// unlocked state, 3 stars and a best move count equal to its path count, saving each level.
	/// </summary>
	private void OnClickPackageTitle() {
        
        if(!PriveLio.Profile.IsEnableCheat) return;
        
        string groupName = GetGroupNameByPageIndex(pager.PageIndex);
		if(pager.PageIndex == 0) {
			
			if(DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle) {
				DataContainer<Data.Root>.Data.gameData.record.lockedDailyPuzzle = false;
				DataContainer<Data.Root>.Data.gameData.SaveContext();

				if(!DataContainer<Data.Root>.Data.gameData.record.showUnlockDailyPuzzleAnimation) {
					pageModes[pager.PageIndex].dailyPuzzlePage.ShowUnlockAnimation();
				} else {

					if(IsDailyRankingReloadAvailable) {
						Debug.Log("IsDailyRankingReloadAvailable!!");
						dailyRankingLoaded = true;
						elapsedTime = 0f;
						pageModes[pager.PageIndex].dailyPuzzlePage.SetData();
					} else {
						pageModes[pager.PageIndex].dailyPuzzlePage.StartTimer();
					}
				}
			} else {
				object[] args = new object[] {1, GETHINT_STAT.AD_REWARD};
				Scene.ShowPopup("GetHintPopup", args);
			}
		} else {
			for(int i = 0; i < DataContainer<Data.Root>.Data.packageTables.Length; i++)
			{
				string refGroupName = DataContainer<Data.Root>.Data.packageTables[i].packageGroupName;
				if(refGroupName != groupName) continue;
				if(DataContainer<Data.Root>.Data.packageTables[i].isCommingSoon) continue;
				if(DataContainer<Data.Root>.Data.packageTables[i].isDisplay == false) continue;

				int packageLength = DataContainer<Data.Root>.Data.packageTables[i].levels.Length;
				DataContainer<Data.Root>.Data.packageTables[i].record.didClear = true;
				DataContainer<Data.Root>.Data.packageTables[i].SaveContext();
				for(int j = 0; j < packageLength; j++) {
					DataContainer<Data.Root>.Data.packageTables[i].levels[j].record.locked = false;
					if(j < packageLength) {
						DataContainer<Data.Root>.Data.packageTables[i].levels[j].record.bestMoveCount = DataContainer<Data.Root>.Data.packageTables[i].levels[j].paths.Length;
						DataContainer<Data.Root>.Data.packageTables[i].levels[j].record.bestStarCount = 3;
						DataContainer<Data.Root>.Data.packageTables[i].levels[j].record.didClear = true;
					}
					DataContainer<Data.Root>.Data.packageTables[i].levels[j].SaveContext();
				}
			}
		}
		// Redraws the lists and star count; on page 0 Refresh returns without doing either.
		Refresh();
	}

	/// <summary>
	/// Passes the daily puzzle page's server date when it has one (anything other than
	/// DateTime.MinValue), and otherwise the device's local date.
	/// </summary>
	private void OnClickDailyPuzzle() {
		System.DateTime today = DateTime.Today;
		if(pageModes[pager.PageIndex].dailyPuzzlePage.serverDate != System.DateTime.MinValue) {
			today = pageModes[pager.PageIndex].dailyPuzzlePage.serverDate;
		}
		Scene.ChangeTo("DailyPuzzlePlayScene", today);
	}

	/// <summary>
	/// block stays active for the whole delay, so no input reaches the pager before it moves to
	/// page 0.
	/// </summary>
	private IEnumerator GoToDailyPuzzlePage(float initDelay)
	{
		yield return new WaitForSeconds(initDelay);
		pager.ChangePage(0, true, 0.5f);
		block.SetActive(false);
	}

	/// <summary>
	/// Repeats forever: one bounce lasting 0.7 seconds, then a 3-second pause, about 3.7 seconds
	/// per cycle. It ends only through StopCoroutine by name or StopAllCoroutines, which is why
	/// callers start it with a string.
	/// </summary>
	private IEnumerator coAnimateHeyButtonIdle() {
		while(true) {
			yield return StartCoroutine(AnimateHeyButtonIdle().WaitForCompletion());
			yield return new WaitForSeconds(3f);
		}
	}

	/// <summary>
	/// Raises heyButton one unit over 0.2 seconds with an ease-out-quart, then drops it back to its
	/// starting position over 0.5 seconds with a bounce. The sequence id is the button's instance
	/// id, and the playing sequence is returned so the caller can wait for it.
	/// </summary>
	private Holoville.HOTween.Sequence AnimateHeyButtonIdle()
	{
		Vector3 from = heyButton.localPosition;
		Vector3 to = from;
		to.y += 1;
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().IntId(heyButton.GetInstanceID()));
		Holoville.HOTween.TweenParms tp = new Holoville.HOTween.TweenParms().Prop("localPosition", to).Ease(Holoville.HOTween.EaseType.EaseOutQuart);
		seq.Append(Holoville.HOTween.HOTween.To(heyButton, 0.2f, tp));
		tp = new Holoville.HOTween.TweenParms().Prop("localPosition", from).Ease(Holoville.HOTween.EaseType.EaseOutBounce);
		seq.Append(Holoville.HOTween.HOTween.To(heyButton, 0.5f, tp));
		seq.Play();
		return seq;
	}
	#endregion
}
