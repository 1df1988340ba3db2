using System;
using UnityEngine;

/// <summary>
/// The scene table: what the scene files and prefabs would hold that code cannot infer. A name
/// not listed here, "X", is the class "XHandler" alone (the table's rule).
/// </summary>
public static class Table {
	public static void Register() {
		SceneTable.Add("Empty", null, typeof(EmptyScene));
		SceneTable.Add("Loading", null, typeof(LoadingHandler));
		SceneTable.Add("Play", null, typeof(Director));
		SceneTable.Add("AttendPopup", go => go.GetComponent<AttendPopupHandler>().daily = new DayItem[7], typeof(AttendPopupHandler));
		SceneTable.Add("PlayScene", PlayScene, typeof(PlaySceneHandler));
		SceneTable.Add("DailyPuzzlePlayScene", DailyPuzzlePlayScene, typeof(DailyPuzzlePlaySceneHandler));
		SceneTable.Add("PackageScene", PackageScene, typeof(PackageSceneHandler));
		SceneTable.Add("LevelScene", LevelScene, typeof(LevelSceneHandler));
		SceneTable.Add("StorePopup", StorePopup, typeof(StorePopupHandler));
		SceneTable.Add("DailyPuzzleAwardPopup", go => {
			DailyPuzzleAwardPopupHandler h = go.GetComponent<DailyPuzzleAwardPopupHandler>();
			h.flags = new tk2dSprite[3];
			h.names = new TextMesh[3];
			h.records = new tk2dTextMesh[3];
			h.defaultProfileIcon = new GameObject[3];
			h.defaultFlagIcon = new GameObject[3];
			h.imageToTextures = new ImageToTexture[3];
		}, typeof(DailyPuzzleAwardPopupHandler));
		SceneTable.Add("GoogleGameServicePopup", go => SignInButtons(go.GetComponent<GoogleGameServicePopupHandler>(), go), typeof(GoogleGameServicePopupHandler));
		SceneTable.Add("GetHintPopup", go => SceneTable.AddChildren(go.GetComponent<GetHintPopupHandler>(), typeof(tk2dSprite), "gift", "giftOpened"), typeof(GetHintPopupHandler));
		SceneTable.Add("ClearPopup", go => {
			ClearPopupHandler h = go.GetComponent<ClearPopupHandler>();
			h.stars = new tk2dSprite[3];
			h.starParticles = new GameObject[3];
			SceneTable.AddChildren(h, typeof(tk2dSprite), "crown");
		}, typeof(ClearPopupHandler), typeof(PopupAnimation));

		// Pool items.
		SceneTable.Add("Hexagon", Cell, typeof(Hexagon));
		SceneTable.Add("Transfer", null, typeof(Transfer));
		SceneTable.Add("TutorialHexagon", go => go.AddComponent<CircleCollider2D>().radius = 1.5f, typeof(TutorialHexagon));
		SceneTable.Add("Default", null);
		SceneTable.Add("Package", go => {
			PackageHandler h = go.GetComponent<PackageHandler>();
			SceneTable.AddChildren(h, typeof(Transform), "allclear");
			SceneTable.AddChild(SceneTable.AddChild(h.allclear, "Star"), "StarParticle", typeof(ParticleSystem));
		}, typeof(PackageHandler));
		SceneTable.Add("ScrollAreaYAxis", null, typeof(ScrollAreaYHandler));
		SceneTable.Add("UserRankingCard", null, typeof(UserRankingCard));

		// Set at run time, not in the scene.
		SceneTable.LeaveNull(typeof(Hexagon), "neighbours", "pair", "transfer");
		SceneTable.Require(typeof(ImageToTexture), typeof(MeshFilter), typeof(Renderer));
	}

	/// <summary>The board turns in centerT; its cells go under boardRoot.</summary>
	static void PlayScene(GameObject go) {
		PlaySceneHandler h = go.GetComponent<PlaySceneHandler>();
		h.stars = new tk2dSprite[3];
		h.centerT = SceneTable.AddChild(go, "centerT").transform;
		h.boardRoot = SceneTable.AddChild(h.centerT.gameObject, "boardRoot").transform;
		h.board = SceneTable.AddChild(go, "board", typeof(Board)).GetComponent<Board>();
		h.board.boardRoot = h.boardRoot.gameObject;
		h.board.progress = SceneTable.AddChild(h.board.gameObject, "progress", typeof(Progress)).GetComponent<Progress>();
		h.board.progress.stars = new tk2dSprite[3];
		Buttons(h, "next", "undo");
		Sends(h.next, go, "OnClickNext");
	}

	/// <summary>
	/// The pages scroll sideways: the daily puzzle page, then one page a package group. The pager
	/// is the scroll area's own.
	/// </summary>
	static void PackageScene(GameObject go) {
		PackageSceneHandler h = go.GetComponent<PackageSceneHandler>();
		GameObject area = SceneTable.AddChild(go, "scrollAreaXAxis", typeof(tk2dUIScrollableArea), typeof(tk2dUIItem), typeof(tk2dUIScrollPage));
		h.scrollAreaXAxis = area.GetComponent<tk2dUIScrollableArea>();
		h.pager = area.GetComponent<tk2dUIScrollPage>();
		var names = (PackagePageMode.PACKAGE_PAGE_NAME[])Enum.GetValues(typeof(PackagePageMode.PACKAGE_PAGE_NAME));
		h.pager.customPages = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			GameObject page = SceneTable.AddChild(area, names[i].ToString().ToLower(), typeof(PackagePageMode));
			PackagePageMode mode = page.GetComponent<PackagePageMode>();
			mode.name = names[i];
			if (i == 0) {
				mode.mode = PackagePageMode.PACKAGE_PAGE_MODE.DAILY_PUZZLE;
				mode.dailyPuzzlePage = SceneTable.AddChild(page, "dailyPuzzlePage", typeof(DailyPuzzlePage)).GetComponent<DailyPuzzlePage>();
				DailyPuzzlePage daily = mode.dailyPuzzlePage;
				daily.rankingScrollArea = new[] { SceneTable.AddChild(daily.gameObject, "rankingScrollArea", typeof(tk2dUIScrollableArea)).GetComponent<tk2dUIScrollableArea>() };
				SceneTable.AddChild(daily.rankingScrollArea[0].gameObject, "Contents");
				daily.timeLeftLabels = new tk2dTextMesh[3];
				daily.myScoreCards = new UserRankingCard[1];
				daily.emptyRankingNotice = new GameObject[1];
				daily.myScoreUI = new GameObject[1];
				SceneTable.AddChildren(daily, typeof(tk2dTextMesh), "loadingMessage");
				daily.buttonShowHide = new[] { SceneTable.AddChild(daily.gameObject, "buttonShowHide") };
				Sends(daily.buttonShowHide[0], daily.gameObject, "OnClickShowHideMyProfile");
				SceneTable.AddChild(daily.buttonShowHide[0], "On");
				SceneTable.AddChild(daily.buttonShowHide[0], "Off");
			}
			h.pager.customPages[i] = page;
		}
	}

	/// <summary>One page of 30 level slots, with the board size label.</summary>
	static void LevelScene(GameObject go) {
		LevelSceneHandler h = go.GetComponent<LevelSceneHandler>();
		h.scrollPage = SceneTable.AddChild(go, "scrollPage", typeof(tk2dUIScrollPage)).GetComponent<tk2dUIScrollPage>();
		h.scrollPage.page = SceneTable.AddChild(h.scrollPage.gameObject, "page", typeof(LevelBoardSizeLabelHandler));
		h.scrollPage.levels = new GameObject[30];
		for (int i = 0; i < 30; i++) {
			h.scrollPage.levels[i] = SceneTable.AddChild(h.scrollPage.page, "slot" + (i + 1), typeof(LevelHandler));
			Sends(h.scrollPage.levels[i], h.scrollPage.levels[i], "OnClickLevel");
		}
	}

	/// <summary>Four prices (three hint packs and the ad-free row); a store item for each hint pack, named by its id.</summary>
	static void StorePopup(GameObject go) {
		StorePopupHandler h = go.GetComponent<StorePopupHandler>();
		h.priceTexts = new tk2dTextMesh[4];
		h.priceShadowTexts = new tk2dTextMesh[4];
		h.storeItems = new StoreItem[3];
		for (int i = 0; i < 3; i++) {
			h.storeItems[i] = SceneTable.AddChild(go, "tier" + (i + 1), typeof(StoreItem), typeof(tk2dUIItem)).GetComponent<StoreItem>();
			h.storeItems[i].iap = "tier" + (i + 1);
		}
	}

	/// <summary>A button's tk2dUIItem: its click sends the method to the target.</summary>
	static void Sends(GameObject button, GameObject target, string method) {
		tk2dUIItem item = button.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
	}

	/// <summary>The daily board turns in centerT too; its cells go under boardRoot.</summary>
	static void DailyPuzzlePlayScene(GameObject go) {
		DailyPuzzlePlaySceneHandler h = go.GetComponent<DailyPuzzlePlaySceneHandler>();
		h.centerT = SceneTable.AddChild(go, "centerT").transform;
		h.boardRoot = SceneTable.AddChild(h.centerT.gameObject, "boardRoot").transform;
		h.board = SceneTable.AddChild(go, "board", typeof(Board)).GetComponent<Board>();
		h.board.boardRoot = h.boardRoot.gameObject;
		Buttons(h, "undo");
	}

	/// <summary>Sign in or out, with its "Text"; the leaderboard and achievements, each with a "Bg", take taps only while signed in.</summary>
	static void SignInButtons(GoogleGameServicePopupHandler h, GameObject go) {
		SceneTable.AddChildren(h, typeof(Collider), "signin", "leaderboard", "achievement");
		SceneTable.AddChild(h.signin, "Text", typeof(tk2dTextMesh));
		Sends(h.signin, go, "OnClickSignInOut");
		foreach (GameObject b in new[] { h.leaderboard, h.achievement }) SceneTable.AddChild(b, "Bg", typeof(tk2dSprite));
		Sends(h.leaderboard, go, "OnClickLeaderboard");
		Sends(h.achievement, go, "OnClickAchievement");
	}

	/// <summary>Buttons: a collider to touch and an "Icon" sprite.</summary>
	static void Buttons(Component owner, params string[] fields) {
		SceneTable.AddChildren(owner, typeof(Collider), fields);
		foreach (string f in fields) SceneTable.AddChild(((GameObject)owner.GetType().GetField(f).GetValue(owner)), "Icon", typeof(tk2dSprite));
	}

	/// <summary>A cell is drawn and touched as itself: a renderer and a circle collider on it.</summary>
	static void Cell(GameObject go) {
		go.AddComponent<Renderer>();
		go.AddComponent<CircleCollider2D>().radius = 1.5f;
		go.GetComponent<Hexagon>().circleCollider = go.GetComponent<CircleCollider2D>();
		Hexagon h = go.GetComponent<Hexagon>();
		SceneTable.AddChildren(h, typeof(tk2dSprite), "dot", "filled", "start", "crossStart", "crossLine", "round60", "round120", "notFilled");
		h.notFilled.gameObject.SetActive(false);
	}
}
