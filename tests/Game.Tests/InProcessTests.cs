/*
 * Runs game components inside the test process and checks what they do. Each test gets a fresh
 * engine, its own temporary prefs file and a console redirected into a string. It then opens
 * popups or builds objects by hand and advances the engine to inspect the result. The collection
 * turns off parallel runs because every test changes process-wide state: the engine, the prefs
 * path, Console.Out and an environment variable. The constructor sets that state before each test,
 * and Dispose restores it afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Tests that run the game in this process, one at a time.</summary>
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection { }

/// <summary>
/// The popups nothing in the game opens, opened as their callers would, and the components
/// only scenes place, each on an object with the fields it reads.
/// </summary>
[Collection("InProcess")]
public class InProcessTests : IDisposable {
	/// <summary>
	/// Collects everything the game writes to the console during a test, so assertions can search
	/// it for messages such as "Sign-in: refused".
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Captured when the instance is created, before the constructor replaces Console.Out, so
	/// Dispose can put the real console back.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// A new GUID per instance gives each test its own prefs file in the temp folder, so values
	/// saved by one test cannot be read by the next; Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	/// <summary>
	/// xUnit builds a new instance for every fact, so this runs before each one. The prefs path is
	/// set before any key is written, and the console is redirected only after setup, so the log
	/// starts with the output of loading the level.
	/// </summary>
	public InProcessTests() {
		Engine.Reset();
		PlayerPrefs.FilePath = prefs;
		// Today's date goes under REWARD_TIME in yyyy/MM/dd form, the same key
		// SeventhAttendanceGiftOpensTheRewardPackage fills with yesterday's date to get a gift.
		PlayerPrefs.SetString("REWARD_TIME", DateTime.Today.ToString("yyyy/MM/dd"));
		Table.Register();
		Console.SetOut(log);
		// Engine.Run takes seconds of game time (the shine below turns a quarter round in
		// Run(4.5f)), so the empty level gets two seconds to settle before a test starts.
		Application.LoadLevel("Empty");
		Engine.Run(2);
	}

	/// <summary>
	/// The game server variable is cleared because the environment is shared by the whole process
	/// and GameCenterAndFacebookSignInsAreRefused sets it.
	/// </summary>
	public void Dispose() {
		Console.SetOut(console);
		Environment.SetEnvironmentVariable(Application.GameServerSetting, null);
		File.Delete(prefs);
	}

	/// <summary>
	/// Joins the text of every tk2dTextMesh under the scene, each followed by "\n". For example,
	/// texts "OK" and "FAIL" give "OK\nFAIL\n", so a search for "FAIL\n" matches only a text that
	/// ends with FAIL. A scene with no text meshes gives "".
	/// </summary>
	static string Texts(Scene s) {
		string all = "";
		foreach (tk2dTextMesh t in s.GetComponentsInChildren<tk2dTextMesh>()) all += t.text + "\n";
		return all;
	}

	[Fact]
	public void GameCenterAndFacebookSignInsAreRefused() {
		// No game path opens this popup, so the test opens it directly and sends the click its
		// button would send.
		Scene.ShowPopup("AppleGameCenterPopup");
		Scene.CurrentPopup().SendMessage("OnClickLeaderboard");
		Assert.Contains("Sign-in: refused", log.ToString());
		Assert.Contains("SocialInit Fail", log.ToString());
		// A refused sign-in must not leave the scene locked, or later taps would go nowhere.
		Assert.False(Scene.IsLocked);
		Scene.CurrentPopup().SendMessage("OnClickClose");
		Assert.False(Scene.IsPopupOpen());

		// Points the game server setting at an address on this machine before both sign-in popups
		// run.
		Environment.SetEnvironmentVariable(Application.GameServerSetting, "127.0.0.1:9");
		foreach (string name in new[] { "FacebookConnectPopup", "FacebookConnect2Popup" }) {
			// Starting at "none" rather than null lets Assert.Equal(false, result) prove the
			// callback really ran and passed false.
			object result = "none";
			// Each popup opens with the LOGIN_STEP1 state and a 0, and receives a callback that
			// stores the popup's result.
			Scene.ShowPopup(name, new object[] { FacebookConnectState.LOGIN_STEP1, 0 }, r => result = r);
			Assert.Contains("PROGRESS SYNC", Texts(Scene.CurrentPopup()));
			// OnClickOK takes the clicked tk2dUIItem as its argument, so one is added to the
			// popup's own object and passed in.
			Scene.CurrentPopup().SendMessage("OnClickOK", Scene.CurrentPopup().gameObject.AddComponent<tk2dUIItem>());
			Assert.Equal(false, result);
			Assert.False(Scene.IsLocked);
			// Opens the same popup a second time in the LOGIN_FAIL state, this time with a 1.
			Scene.ShowPopup(name, new object[] { FacebookConnectState.LOGIN_FAIL, 1 });
			Assert.Contains("FAIL\n", Texts(Scene.CurrentPopup()));
			Scene.CurrentPopup().SendMessage("OnClickClose");
		}
		Assert.Contains("Facebook sync: sign-in refused", log.ToString());
	}

	[Fact]
	public void AutoSyncWaitsWhileNobodyIsSignedIn() {
		// Runs for twelve seconds with no one signed in; the remaining time must still equal its
		// start value, which shows the countdown never moved.
		new GameObject("sync").AddComponent<AutoSync>();
		Engine.Run(12);
		Assert.Equal(AutoSync.SYNC_AUTO_TIME, AutoSync.syncRemainTime);
	}

	/// <summary>Raises one of the item's events, as a finger going down or up does.</summary>
	static void Press(tk2dUIItem item, string evt) {
		((Action)typeof(tk2dUIItem).GetField(evt, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(item))();
	}

	/// <summary>
	/// Components here are added to an inactive object and their fields are set before it is
	/// activated. In Unity, a component added to an inactive object does not wake until that object
	/// becomes active, so its start-up code already sees the filled fields.
	/// </summary>
	[Fact]
	public void SceneComponentsDoTheirWork() {
		// A button grows while pressed and goes back when let go.
		GameObject button = new GameObject("button");
		button.SetActive(false);
		ButtonScaleUp scale = button.AddComponent<ButtonScaleUp>();
		scale.uiItem = button.AddComponent<tk2dUIItem>();
		button.SetActive(true);
		// Press calls the item's private OnDown delegate through reflection, as a touch would.
		// After 0.2 s each axis is 1.1; after OnUp and another 0.2 s the scale is back to one.
		Press(scale.uiItem, "OnDown");
		Engine.Run(0.2f);
		Assert.Equal(new Vector3(1.1f, 1.1f, 1.1f), button.transform.localScale);
		Press(scale.uiItem, "OnUp");
		Engine.Run(0.2f);
		Assert.Equal(Vector3.one, button.transform.localScale);
		// The shine turns a quarter round in 4.5 s, the tide moves left and bobs.
		GameObject shine = new GameObject("shine");
		shine.AddComponent<AnimateShine>();
		GameObject tide = new GameObject("tide");
		tide.SetActive(false);
		AnimateTide tides = tide.AddComponent<AnimateTide>();
		tides.tideRoot = new GameObject("root").transform;
		tides.tides = new[] { new GameObject("t0").transform, new GameObject("t1").transform };
		tides.tides[0].gameObject.AddComponent<Renderer>();
		tide.SetActive(true);
		// Taken before time runs, so the later check can see the second tide move left from where
		// it began.
		float x1 = tides.tides[1].localPosition.x;
		Engine.Run(4.5f);
		// 90 degrees is the quarter turn; precision 0 compares the angle rounded to whole degrees.
		Assert.Equal(90f, shine.transform.localEulerAngles.z, 0);
		Assert.True(tides.tides[1].localPosition.x < x1);
		Assert.NotEqual(0.4f, tides.tideRoot.localPosition.y);

		// The centre sits between two objects.
		GameObject center = new GameObject("center");
		center.SetActive(false);
		Center c = center.AddComponent<Center>();
		c.obj1 = new GameObject("a");
		c.obj2 = new GameObject("b");
		// With a at the origin and b at (4,0,0), one frame must place the middle object at
		// (2,0,0).
		c.obj2.transform.position = new Vector3(4, 0, 0);
		c.centerObj = new GameObject("middle");
		center.SetActive(true);
		Engine.Step();
		Assert.Equal(new Vector3(2, 0, 0), c.centerObj.transform.position);

		// A glowing star starts afresh.
		GlowStar glow = SceneTable.AddChild(new GameObject("glow"), "star", typeof(GlowStar)).GetComponent<GlowStar>();
		glow.star = SceneTable.AddChild(glow.gameObject, "s", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		glow.bg = SceneTable.AddChild(glow.gameObject, "bg", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		// The renderer is hidden first, so the assertion shows that Init itself turns it back on,
		// not its default state.
		glow.star.GetComponent<Renderer>().enabled = false;
		glow.Init(Vector3.one * 2);
		Assert.True(glow.star.GetComponent<Renderer>().enabled);
		Assert.Equal(Vector3.one * 2, glow.bg.scale);

		// Objects slide up into place one after another.
		GameObject slides = new GameObject("slides");
		slides.SetActive(false);
		SlideObejctsInOrder slide = slides.AddComponent<SlideObejctsInOrder>();
		slide.animationDistance = 3;
		slide.objects = new[] { new GameObject("o0").transform, new GameObject("o1").transform };
		slides.SetActive(true);
		// In() moves object 1 down by animationDistance at once, so its y is -3 right away and
		// reaches 0 after two seconds; precision 3 allows float drift.
		slide.In();
		Assert.Equal(-3f, slide.objects[1].localPosition.y, 3);
		Engine.Run(2);
		Assert.Equal(0f, slide.objects[1].localPosition.y, 3);
		// One at a time, a button only fades in where it stands.
		slide.objects[0].gameObject.AddComponent<tk2dUIItem>();
		slide.In(0);
		slide.In(1);
		Engine.Run(2);
		Assert.Equal(0f, slide.objects[0].localPosition.y, 3);
		Assert.Equal(0f, slide.objects[1].localPosition.y, 3);

		// A picture is a quad.
		GameObject picture = new GameObject("picture");
		picture.AddComponent<MeshFilter>();
		picture.AddComponent<Renderer>();
		picture.AddComponent<ImageToTexture>();
		Engine.Step();
		// The mesh made from the picture must be a quad: four vertices and a flat bounds of 2.2 by
		// 2.2.
		Assert.Equal(4, picture.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.Equal(new Vector3(2.2f, 2.2f, 0), picture.GetComponent<MeshFilter>().mesh.bounds.size);
	}

	/// <summary>
	/// The blink runs on a task with a ten-second limit; Wait returns false if it runs out, so a
	/// hang fails the test instead of stalling the suite.
	/// </summary>
	[Fact]
	public void AnEmptyCellBlinksOnALevelOfOnePath() {
		Data.Level level = Data.Root.Data.currentLevel;
		// Puts in a level with one empty path; the real level is put back before the asserts, so a
		// failed check does not leave it replaced.
		Data.Root.Data.currentLevel = new Data.Level { paths = new[] { new Data.Path() } };
		Hexagon cell = BMPool.GetItem<Hexagon>("Hexagon", new GameObject("board").transform);
		bool blinked = System.Threading.Tasks.Task.Run(() => { cell.TutorialShowNotFilledAnimation(); Engine.Run(2); }).Wait(10000);
		Data.Root.Data.currentLevel = level;
		Assert.True(blinked);
		// The notFilled marker must be hidden again once the blink is over.
		Assert.False(cell.notFilled.gameObject.activeSelf);
	}

	[Fact]
	public void QueuedPopupsWaitAndResultsReachTheOpener() {
		object result = null;
		// The InfoPopup gets a callback. PausedPopup is queued while the InfoPopup is open, so it
		// waits and the InfoPopup stays current.
		Scene.ShowPopup("InfoPopup", INFO_POPUP_TYPE.NETWORK_ERROR, r => result = r);
		Scene.QueuePopup("PausedPopup");
		Assert.Equal("InfoPopup", Scene.CurrentPopup().name);
		// Closing with true hands true to the opener's callback; only after that does the queued
		// popup show.
		Scene.ClosePopup("InfoPopup", true);
		Assert.Equal(true, result);
		Assert.Equal("PausedPopup", Scene.CurrentPopup().name);
		Scene.ClosePopup("PausedPopup");
		Assert.False(Scene.IsPopupOpen());

		// GetItem marks a pooled "Transfer" as in use. Abandon takes it off the in-use list, and
		// the next GetItem hands back the same object.
		GameObject item = BMPool.GetItem("Transfer");
		Assert.Single(BMPool.GetUsingItems("Transfer"));
		BMPool.Abandon(item);
		Assert.Empty(BMPool.GetUsingItems("Transfer"));
		Assert.Same(item, BMPool.GetItem("Transfer"));
	}
}
