/*
 * Drives the level-selection screen for the package held in the shared data root: it splits that
 * package's levels into pages of thirty, fills each page and level slot when the scroll page asks,
 * and opens the play scene for a chosen level. OnEnterScene must run before any page or level
 * callback, because it caches currentPackage, which those callbacks read. The current page index
 * is saved to the package record in OnLeaveScene and restored from it in OnEnterScene and OnSync.
 * The title and star total come from the data root's current package, not from the cached field.
 */
using UnityEngine;
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using Data;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IScrollLevel, IHandlerBase, IScrollPage
{
    [SerializeField] Camera cam;
    [SerializeField] GameObject curtain;

    public tk2dUIScrollPage scrollPage;
    public tk2dUIScrollableArea scrollArea;
    public tk2dTextMesh titleText;
    public tk2dTextMesh titleShadowText;
    public tk2dTextMesh totalStarText;
    public GameObject clock;

    public Transform buttonsRoot;
    /// <summary>
    /// Number of level slots per page; page and level indices are converted with it, so page 2
    /// starts at level index 60.
    /// </summary>
    private const int LevelPerPage = 30;

    void Awake ()
    {
        Debugger.Assert(cam != null, "LevelSceneHandler.cam");
        Debugger.Assert(curtain != null, "LevelSceneHandler.curtain");
        Debugger.Assert(scrollPage != null, "LevelSceneHandler.scrollPage");
        Debugger.Assert(scrollArea != null, "LevelSceneHandler.scrollArea");
        Debugger.Assert(titleText != null, "LevelSceneHandler.titleText");
        Debugger.Assert(titleShadowText != null, "LevelSceneHandler.titleShadowText");
        Debugger.Assert(clock != null, "LevelSceneHandler.clock");
        Debugger.Assert(buttonsRoot != null, "LevelSceneHandler.buttonsRoot");
    }

    private int pageCount;
    private Data.Package currentPackage;

    public void OnChangedPage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        Debugger.Assert(scrollPage != null, "LevelSceneHandler.OnChangedPage.scrollPage");
        Debugger.Assert(page != null, "LevelSceneHandler.OnChangedPage.page");
        Debugger.Assert(pageIndex >= 0, "LevelSceneHandler.OnChangedPage.pageIndex < 0");

        SetTopUI(pageIndex);
    }

    public void OnUpdatePage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        Debugger.Assert(scrollPage != null, "LevelSceneHandler.OnUpdatePage.scrollPage");
        Debugger.Assert(page != null, "LevelSceneHandler.OnUpdatePage.page");
        Debugger.Assert(pageIndex >= 0, "LevelSceneHandler.OnUpdatePage.pageIndex < 0");
        
        // The board size shown for a page is taken from the first level on that page, so this
        // index must lie inside levels.
        int levelIndex = pageIndex * LevelPerPage;
        // Both branches pass the same width and height and differ only in the last argument, which
        // is true exactly when isShowBoardSize is set.
        if (!(currentPackage.isShowBoardSize))  {
            page.GetComponent<LevelBoardSizeLabelHandler>().SetBoardSizeText(
                currentPackage.levels[levelIndex].width, 
                currentPackage.levels[levelIndex].height,
                false);
        }
        else {
            page.GetComponent<LevelBoardSizeLabelHandler>().SetBoardSizeText(
                currentPackage.levels[levelIndex].width, 
                currentPackage.levels[levelIndex].height,
                true);
        }
    }

    public void OnUpdateLevel (tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
    {
        Debugger.Assert(scrollPage != null, "LevelSceneHandler.OnUpdateLevel.scrollPage");
        Debugger.Assert(level != null, "LevelSceneHandler.OnUpdateLevel.level");
        Debugger.Assert(pageIndex >= 0, "LevelSceneHandler.OnUpdateLevel.pageIndex < 0");
        Debugger.Assert(levelIndex >= 0, "LevelSceneHandler.OnUpdateLevel.levelIndex < 0");
        
        int levelCount = currentPackage.levels.Length;
        // Pages are always thirty slots wide, so the last page can have slots past the end of
        // levels; those are disabled rather than filled.
        if (levelIndex >= levelCount)
        {
            enable = false;
        }
        else
        {
            enable = true;
            var levelHandler = level.GetComponent<LevelHandler>();
            // The level number passed on is one-based, so index 0 is shown as level 1; ClickLevel
            // takes the same one-based number.
            levelHandler.SetData(currentPackage.packageGroupName, currentPackage.levels[levelIndex], levelIndex + 1);
        }

        // Each level is worth up to three stars, so a package of 20 levels shows a total such as
        // "14/60". The total is rewritten on every slot update.
        int maxScore = DataContainer<Data.Root>.Data.currentPackage.levels.Length * 3;
        totalStarText.text = string.Format("{0}/{1}", DataContainer<Data.Root>.Data.currentPackage.GetPackageStarCount(), maxScore);
    }
    
    public void DoDataExchange () {}

    public void OnEnterScene (object param)
    {
        this.currentPackage = DataContainer<Data.Root>.Data.currentPackage;
        
        int levelCount = currentPackage.levels.Length;

        // Integer division rounded up: 65 levels give 65 / 30 = 2 and a remainder of 5, so
        // pageCount becomes 3.
        pageCount = levelCount / LevelPerPage;
        if (levelCount % LevelPerPage > 0) pageCount++;

        scrollPage.PageCount = pageCount;
        // The page count must be set before this call so the saved page index falls within the new
        // range.
        scrollPage.ChangePage(this.currentPackage.record.currentPage, false, 0.5f);
        SetTopUI(this.currentPackage.record.currentPage);

        if (PriveLio.Store.UncleBill.IsRich) {
            CommonFunc.ReArrangeBottomUI(this.gameObject, buttonsRoot);
        } 

        // The clock is shown only for the package group named "rushhour" and hidden for every
        // other group.
        if (currentPackage.packageGroupName == "rushhour") {
            clock.SetActive(true);
        } else {
            clock.SetActive(false);
        }
    }

    public void OnLeaveScene ()
    {
        // Stores the page the player is on so the next OnEnterScene reopens at that page.
        currentPackage.record.currentPage = scrollPage.PageIndex;
        currentPackage.SaveContext();
    }

    private void ClickLevel (int levelNum)
    {
        BMSoundHelper.Play("button_click");
        var param = new object[] {MODE.PLAY, currentPackage.levels, levelNum};
        // levelNum is one-based, hence the minus one when it is used as an index into levels.
        DataContainer<Data.Root>.Data.currentLevel = currentPackage.levels[levelNum - 1];
        DataContainer<Data.Root>.Data.currentLevelNumber = levelNum;
        Scene.ChangeTo("PlayScene", param);
    }

    private void SetTopUI (int pageIndex)
    {
        titleText.text = DataContainer<Data.Root>.Data.currentPackage.display;
        titleShadowText.text = DataContainer<Data.Root>.Data.currentPackage.display;
    }

    private void OnClickStore ()
    {
        BMSoundHelper.Play("button_click");
        Scene.QueuePopup("StorePopup");
    }

    private void OnClickBack ()
    {
        BMSoundHelper.Play("button_back");
        Scene.ChangeTo("PackageScene");
    }

    private void OnEscape()
    {
        BMSoundHelper.Play("button_back");
        Scene.ChangeTo("PackageScene");
    }

    /// <summary>
    /// Repeats the page and title restore from OnEnterScene; when IsRich is set it also turns off
    /// an active banner and stops ads before rearranging the bottom buttons.
    /// </summary>
    void OnSync() {
        scrollPage.ChangePage(this.currentPackage.record.currentPage, false, 0.5f);
        SetTopUI(this.currentPackage.record.currentPage);
        if (PriveLio.Store.UncleBill.IsRich) {
            if (BannerAnchor.BannerActive) {
                BannerAnchor.BannerActive = false;
                PriveLio.Context.AdManager.Stop();
            }
            CommonFunc.ReArrangeBottomUI(this.gameObject, buttonsRoot);
        } 
    }

    public void OnClickCheat() {
        if( Profile.IsEnableCheat == false )
            return;
        
        Data.Package currentPackage = DataContainer<Data.Root>.Data.currentPackage;
            
        // Stops one short of the end: every level except the last is marked cleared with three
        // stars, its best move count set to its path count, and then saved.
        for (int i = 0; i < currentPackage.levels.Length - 1; i++) {
            currentPackage.levels[i].record.locked = false;
            currentPackage.levels[i].record.bestMoveCount = currentPackage.levels[i].paths.Length;
            currentPackage.levels[i].record.bestStarCount = 3;
            currentPackage.levels[i].record.didClear = true;
            
            currentPackage.levels[i].SaveContext();
        }
        
        // The last level is only unlocked, not cleared.
        currentPackage.levels[currentPackage.levels.Length - 1].record.locked = false;
        scrollPage.ChangePage(this.currentPackage.record.currentPage, false, 0.5f);
    }
}
