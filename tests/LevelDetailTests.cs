/*
 * Plays the host's first normal level one frame at a time through the Play helpers and the Host
 * input calls, and checks the results through positions, game states, labels and which UI is
 * shown. Most tests begin with Start, which starts the level and then sets the steering axis, so
 * the axis value lasts for the whole run. Every wait goes through Until, which steps one frame at
 * a time and then asserts, so a condition that is never met fails the test instead of looping
 * forever.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Cars, the first-launch tutorial and the small behaviours, played in the host's first normal level.
public class LevelDetailTests
{
	/// <summary>
	/// Ui and Tut are prefixes for Find paths; for example, Tut + "NextButton" gives "UI
	/// Root/Camera/Anchor/TutorialPanel/NextButton".
	/// </summary>
	const string Level = "1.1_Normal_NewYork", Ui = "UI Root/Camera/Anchor/", Tut = Ui + "TutorialPanel/";

	/// <summary>
	/// The axis is set after Play.Started because the start clears it. The Host holds an axis until
	/// it is changed, so -1 keeps the plane in the left lane for the rest of the test, and 0 keeps
	/// it straight.
	/// </summary>
	static Player Start(float axis = 0f)
	{
		Play.Started(Level); // a fresh start clears the axes and the screen size
		Host.SetAxis("Horizontal", axis);
		return Play.Find<Player>("Player");
	}

	static GameLogic Logic { get { return Play.Find<GameLogic>("GameLogic"); } }
	/// <summary>
	/// Returns false both when the object is missing and when it is inactive, so a hidden panel
	/// counts as not shown.
	/// </summary>
	static bool Shown(string path) { GameObject go = GameObject.Find(path); return go != null && go.activeInHierarchy; }
	/// <summary>
	/// A button counts as clickable while its collider is enabled. The path must find an active
	/// object, because Find gives null otherwise and the collider access then throws.
	/// </summary>
	static bool Clickable(string path) { return GameObject.Find(Ui + "PanelHUD/" + path).collider.enabled; }

	/// <summary>
	/// Steps at most frames frames (4000 by default) and stops early once done holds. The assert
	/// afterwards turns a timeout into a failed test.
	/// </summary>
	static void Until(Func<bool> done, int frames = 4000)
	{
		for (int i = 0; i < frames && !done(); i++) Play.Frames(1);
		Assert.True(done());
	}

	/// <summary>
	/// Waits, within Until's default limit, for the player's z to reach z.
	/// </summary>
	static void FlyTo(Player p, float z) { Until(() => p.position.z >= z); }

	[Fact]
	public void CarStartsNearThePlayer_DrivesAndStops_ThenASonicBoomRemovesTheCarsAhead()
	{
		Player p = Start();
		Transform car = GameObject.Find("Car1").transform;
		GameObject parked = GameObject.Find("Car2");
		// Waits for the car to first move away from its placed z of 118.
		Until(() => car.position.z != 118f);
		Assert.InRange(p.position.z, 57.5f, 59f); // 60 away
		// Records how far the car moves on each of 150 frames, which gives its speed curve.
		float[] steps = new float[150];
		for (int i = 0; i < steps.Length; i++)
		{
			float z = car.position.z;
			Play.Frames(1);
			steps[i] = car.position.z - z;
		}
		// The top step is measured per frame. 12 units a second at 60 frames a second is 0.2 a
		// frame, hence the 0.19 to 0.21 range.
		float top = steps.Max();
		Assert.InRange(top, 0.19f, 0.21f); // maxSpeed 12 a second
		Assert.True(steps[0] > 0f && steps[0] < top / 4, "accelerates from rest");
		// last is the final frame on which the car still moved. It must come at least 20 frames
		// before the end (last < 130) and be a small step, so the car braked instead of stopping
		// dead.
		int last = Array.FindLastIndex(steps, s => s > 0f);
		Assert.True(last < steps.Length - 20 && steps[last] < top / 4, "slows down and stops");
		Assert.InRange(car.position.z, 130f, 136f);
		// Car2 never moves, so only the first car drives.
		Assert.Equal(150f, parked.transform.position.z);

		FlyTo(p, 131f); // the sonic boom at 130, shown where the plane is (AdjustPosition)
		Assert.InRange(p._planeController._SonicBoom.transform.position.z, 129f, 132f);
		// After the boom, both cars ahead are inactive: the one that drove and the parked one.
		Assert.False(car.gameObject.activeSelf);
		Assert.False(parked.activeSelf);
		Play.NoExceptions();
	}

	[Fact]
	public void TutorialCoinPausesAndShowsItsPart_NextWalksTheParts_ThenEndsTheTutorial()
	{
		Player p = Start(-1f); // the tutorial coins' lane
		// In this lane the magnet part is the first to appear, and it must appear within 300
		// frames.
		Until(() => Shown(Tut + "BottomRightMag"), 300);
		Assert.Equal(GameState.PAUSED, Logic.gameState);
		Assert.False(Shown(Tut + "BottomLeft") || Shown(Tut + "BottomRightBoost") || Shown(Tut + "UpLeft"));
		Assert.False(Clickable("BottomRight/Boost/BoostButton") || Clickable("TopRight/PauseButton"));
		// While paused, the player's z must not change over a whole second.
		float z = p.position.z;
		Play.Seconds(1);
		Assert.Equal(z, p.position.z);
		// Each Next click shows the next part in this order, and a fifth click closes the panel.
		foreach (string part in new[] { "BottomLeft", "BottomRightMag", "BottomRightBoost", "BottomRightGem" })
		{
			Play.Click(Tut + "NextButton");
			Assert.True(Shown(Tut + part), part);
		}
		Play.Click(Tut + "NextButton");
		Assert.False(Shown(Ui + "TutorialPanel"));
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.True(Clickable("TopRight/PauseButton"));
		// The later tutorial coins no longer pause the game once the tutorial has ended.
		FlyTo(p, 45f); // past the other tutorial coins
		Assert.Equal(GameState.RUNNING, Logic.gameState);
	}

	[Fact]
	public void PressResumesUntilTheNextCoin_SkipEndsTheTutorial()
	{
		Start(-1f);
		// The coins come in this order. Press resumes until the next coin, and Skip on the third
		// coin ends the tutorial.
		foreach (string part in new[] { "BottomRightMag", "BottomLeft", "BottomRightBoost" }) // magnet, gold, boost coins
		{
			Until(() => Logic.gameState != GameState.RUNNING, 300);
			Assert.Equal(GameState.PAUSED, Logic.gameState);
			Assert.True(Shown(Tut + part), part);
			Play.Click(Tut + (part == "BottomRightBoost" ? "SkipButton" : "PressButton"));
			Assert.False(Shown(Ui + "TutorialPanel"));
			Assert.Equal(GameState.RUNNING, Logic.gameState);
			Assert.True(Clickable("BottomRight/Boost/BoostButton"));
		}
		// Once the tutorial has ended, GameLogic no longer has a Tutorial component.
		Assert.Null(Logic.GetComponent<Tutorial>());
	}

	[Fact]
	public void MarkerClockWaitsOnFirstLaunch_ALaterLaunchHasNoTutorial()
	{
		string clock = Ui + "PanelHUD/Center/LblMarkerTime";
		Start(-1f);
		Until(() => Shown(Ui + "TutorialPanel"), 300); // 1.7 s in
		Assert.Equal("22", Play.Text(clock));
		// The first-launch key already reads 0 while the tutorial is shown, so the reload below
		// counts as a later launch.
		Assert.Equal(0, DB.getIntForKey("KEY_FOR_LAUNCH_FIRST_TIME"));
		Play.Click(Tut + "PressButton");

		// The level is loaded directly rather than through Start, so the stored key carries over.
		Application.LoadLevel(Level);
		Play.Frames(2);
		Play.Tap();
		FlyTo(Play.Find<Player>("Player"), 45f);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.Null(Logic.GetComponent<Tutorial>());
		Assert.Equal("20", Play.Text(clock));
		Play.NoExceptions();
	}

	[Fact]
	public void LightFlickersOnAndOff()
	{
		Play.Level(Level);
		Light light = Play.Find<Light>("FlickerLight");
		int since = 0, toggles = 0;
		bool was = light.enabled;
		// since counts the frames since the last toggle. The first toggle is exempt because the
		// light's timing began before counting did.
		for (int f = 0; f < 300; f++, since++)
		{
			Play.Frames(1);
			if (light.enabled == was) continue;
			Assert.True(toggles == 0 || since >= 5 && since <= 42, "toggled after " + since + " frames"); // 0.1 .. 0.7 s
			was = light.enabled;
			toggles++;
			since = 0;
		}
		// With gaps of at most 42 frames, 300 frames must contain at least 7 toggles.
		Assert.True(toggles >= 7, toggles + " toggles");
	}

	[Fact]
	public void BatFliesItsPathOnceTheGameRuns()
	{
		Play.Level(Level);
		Transform bat = GameObject.Find("Bat").transform;
		Play.Seconds(1);
		// Before the tap the game is not running, so the bat stays where it was placed.
		Assert.Equal(new Vector3(-8f, 6f, 60f), bat.position);
		Play.Tap();
		// After 7.5 s of play the bat is partway along its path, and after 15.5 s it has reached
		// the end and stays there.
		Play.Seconds(7.5f);
		Assert.InRange(bat.position.z, 80f, 100f);
		Play.Seconds(8f);
		Assert.Equal(new Vector3(8f, 6f, 120f), bat.position);
	}

	[Fact]
	public void DemoGoButtonLogs()
	{
		Play.Menu();
		Play.Click(Ui + "DemoUI/GoButton");
		Assert.True(Play.Logged("Go Pressed"));
	}

	[Fact]
	public void ShadowFollowsThePlane()
	{
		Player p = Start();
		FlyTo(p, 85f); // in the detour at x 8
		Vector3 plane = p._planeController.transform.position;
		Assert.Equal(8f, plane.x);
		// The shadow sits exactly 1 unit below the plane.
		Assert.Equal(plane + new Vector3(0f, -1f, 0f), GameObject.Find("PlaneShadow").transform.position);
	}

	[Fact]
	public void UiScalesToTheScreen()
	{
		// Runs the level twice. Each Start resets the screen size, so the first two asserts always
		// see the default size.
		foreach (int width in new[] { 1280, 2048 })
		{
			Start();
			Assert.Equal(Vector3.one * 1.18f, GameObject.Find("UI Root/Camera/Anchor").transform.localScale);
			Assert.Equal(Vector3.one * 1.13f, GameObject.Find("LoadingAnim").transform.localScale);
			Host.SetScreen(width, width * 3 / 4);
			Play.Click(Ui + "PanelHUD/TopRight/PauseButton");
			Play.Frames(2); // the pause background adjusts each frame
			// At 2048 wide the background matches the 2048x1536 screen, while at 1280 wide it is
			// 1024x768 rather than 1280x960.
			Vector3 expected = width == 2048 ? new Vector3(2048f, 1536f, 1f) : new Vector3(1024f, 768f, 1f);
			Assert.Equal(expected, GameObject.Find(Ui + "PanelPause/Background").transform.localScale);
			Play.NoExceptions();
		}
	}

	[Fact]
	public void DyingShowsTheRedScreen_ThenTheScaledGameOverPanel()
	{
		Start();
		Until(() => Logic.gameState == GameState.LIFEISABOUTTOEND);
		Play.Frames(1);
		UISprite red = Play.Find<UISprite>(Ui + "PanelHUD/DeathEffect");
		// The death sprite's colour is white, and only its alpha fades.
		Assert.Equal((1f, 1f, 1f), (red.color.r, red.color.g, red.color.b));
		Assert.InRange(red.alpha, 0f, 0.01f); // fades in from clear, 0.1 a second
		Play.Seconds(1);
		// After one second at 0.1 a second, the alpha is about 0.1.
		Assert.InRange(red.alpha, 0.09f, 0.11f);
		// Either game-over panel may appear, as a clone.
		Func<GameObject> over = () => GameObject.Find("PanelGameOverAwesome(Clone)") ?? GameObject.Find("PanelGameOverSorry(Clone)");
		Until(() => over() != null);
		// The panel's scale is 2.2 times the anchor's 1.18, which gives 2.596.
		Assert.Equal(Vector3.one * 2.2f * 1.18f, over().transform.localScale);
	}

	[Fact]
	public void LevelCompleteRatesThreeStars()
	{
		Player p = Start();
		FlyTo(p, 97f);
		Host.SetAxis("Horizontal", 1f); // clear of the obstacles and cars
		Until(() => Logic.gameState == GameState.COMPLETE);
		Play.Frames(2);
		// Stars 1 to 3 are shown and stars 4 and 5 are hidden.
		for (int i = 1; i <= 5; i++) Assert.Equal(i <= 3, Shown(Ui + "PanelLevelComplete/Star" + i));
	}

	[Fact]
	public void MagnetTokenFlagsThePlayersTouch()
	{
		OnHItMagnet.Hit = false; // static: other tests touch it
		Player p = Start();
		FlyTo(p, 23f);
		// At z 23 the magnet at 26 has not been reached yet.
		Assert.False(OnHItMagnet.Hit);
		FlyTo(p, 28f); // the magnet token at 26
		Assert.True(OnHItMagnet.Hit);
	}

	[Fact]
	public void DebugKeys_BBoosts_SpaceSwitchesMode_RSendsThePlaneBack()
	{
		Player p = Start();
		FlyTo(p, 24f); // the boost token at 22
		string boosts = Ui + "PanelHUD/BottomRight/Boost/BoostCountLabel";
		// One boost has been collected at z 22.
		Assert.Equal("1", Play.Text(boosts));
		float z = p.position.z;
		Play.Frames(10);
		// before is the distance covered in 10 unboosted frames. The boosted 10 frames must cover
		// more than 1.5 times that.
		float before = p.position.z - z;
		Host.PressKey(KeyCode.B);
		Play.Frames(2);
		Assert.Equal("0", Play.Text(boosts));
		z = p.position.z;
		Play.Frames(10);
		Assert.True(p.position.z - z > before * 1.5f, before + " -> " + (p.position.z - z));
		// Each Space press switches the mode: from plane to ball, then back to plane.
		foreach (Player.PlayerMode mode in new[] { Player.PlayerMode.PLAYER_MODE_BALL, Player.PlayerMode.PLAYER_MODE_PLANE })
		{
			Host.PressKey(KeyCode.Space);
			Play.Frames(2);
			Assert.Equal(mode, p.playerMode);
		}
		Host.PressKey(KeyCode.R);
		Play.Frames(1);
		// R puts the player back near the start, with z between 5 and 6.
		Assert.InRange(p.position.z, 5f, 6f);
		Play.NoExceptions();
	}
}
