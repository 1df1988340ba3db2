using UnityEngine;

/// <summary>
/// The scene table: what the scene files and prefabs would hold that code cannot infer. A name
/// not listed here, "X", is the class "XHandler" alone (the table's rule).
/// </summary>
static class Table {
	public static void Register() {
		SceneTable.Add("Empty", null, typeof(EmptyScene));
		SceneTable.Add("Loading", null, typeof(LoadingHandler));
		SceneTable.Add("Play", null, typeof(Director));
		SceneTable.Add("AttendPopup", go => go.GetComponent<AttendPopupHandler>().daily = new DayItem[7], typeof(AttendPopupHandler));
		SceneTable.Add("PlayScene", PlayScene, typeof(PlaySceneHandler));
		SceneTable.Add("StorePopup", StorePopup, typeof(StorePopupHandler));
		SceneTable.Add("ClearPopup", go => {
			ClearPopupHandler h = go.GetComponent<ClearPopupHandler>();
			h.stars = new tk2dSprite[3];
			h.starParticles = new GameObject[3];
		}, typeof(ClearPopupHandler), typeof(PopupAnimation));

		// Pool items.
		SceneTable.Add("Hexagon", Cell, typeof(Hexagon));
		SceneTable.Add("Transfer", null, typeof(Transfer));
		SceneTable.Add("TutorialHexagon", go => go.AddComponent<CircleCollider2D>().radius = 1.5f, typeof(TutorialHexagon));
		SceneTable.Add("Default", null);
		SceneTable.Add("Package", null, typeof(PackageHandler));
		SceneTable.Add("ScrollAreaYAxis", null, typeof(ScrollAreaYHandler));
		SceneTable.Add("UserRankingCard", null, typeof(UserRankingCard));

		// Set at run time, not in the scene.
		SceneTable.LeaveNull(typeof(Hexagon), "neighbours", "pair", "transfer");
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
