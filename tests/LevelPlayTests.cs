/*
 * Plays the normal New York level and the endless run frame by frame and checks the rules of play.
 * It covers the tap that starts a run, steering by stick and tilt, pickups and their scoring,
 * boost and magnet, hits that turn the plane into a ball, a ball's death, revives and kami gems,
 * markers and the HUD. FlyTo runs frames until a given z is passed or the run stops, and Advance
 * reports how far the player moves in a given time. The assertions read values at fixed z
 * positions, so they depend on where the level's pickups, obstacles and markers lie.
 */
using UnityEngine;
using Xunit;

// A game level from the host's builders, played with taps, stick, tilt, keys and HUD buttons.
public class LevelPlayTests
{
	/// <summary>
	/// N is the normal level that most tests play, and H is the HUD panel whose labels they read.
	/// </summary>
	const string N = "1.1_Normal_NewYork", H = "UI Root/Camera/Anchor/PanelHUD/";
	static Player P => Play.Find<Player>("Player");
	static GameLogic Logic => Play.Find<GameLogic>("GameLogic");
	static bool On(string path) => GameObject.Find(path) != null;
	/// <summary>
	/// For example, Count("Boost") reads BottomRight/Boost/BoostCountLabel.
	/// </summary>
	static string Count(string name) => Play.Text(H + "BottomRight/" + name + "/" + name + "CountLabel");

	// flies on while the game runs until the player is past z; steer: joystick to the right once past 96 (clear of the obstacles)
	static void FlyTo(float z, bool steer = false)
	{
		Player p = P;
		GameLogic logic = Logic;
		// Stops at the z target, after 5000 frames, or once the state leaves RUNNING and
		// LIFEISABOUTTOEND, so a tutorial pause or a game over ends the flight early.
		for (int i = 0; i < 5000 && p.position.z < z && (logic.gameState == GameState.RUNNING || logic.gameState == GameState.LIFEISABOUTTOEND); i++)
		{
			// Steering is released again past z 200.
			if (steer) Host.SetAxis("Horizontal", p.position.z > 96 && p.position.z < 200 ? 1 : 0);
			Play.Frames(1);
		}
	}

	/// <summary>
	/// Returns the z gained over that time: 0 when the player is stopped, and about 10 per 0.5 s at
	/// unboosted plane speed.
	/// </summary>
	static float Advance(float seconds)
	{
		float z = P.position.z;
		Play.Seconds(seconds);
		return P.position.z - z;
	}

	[Fact]
	public void TapOnTheIntroStartsTheGame()
	{
		Play.Level(N);
		Assert.True(On("PanelIntro/LblTapToStart"));
		Assert.False(On("PanelHUD"));
		// Nothing moves on the intro before the tap.
		Assert.Equal(0f, Advance(0.5f));
		Assert.Equal(GameState.PREPARED, Logic.gameState);
		Play.Tap();
		Assert.False(On("PanelIntro"));
		Assert.True(On("PanelHUD"));
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.InRange(Advance(1f), 19f, 21f);
	}

	[Fact]
	public void ThePlaneFollowsStickTiltAndTheTrack()
	{
		Play.Started(N);
		Transform plane = P._planeController.transform;
		Host.SetAxis("Horizontal", 1);
		Play.Seconds(2f);
		Assert.InRange(plane.position.x, 3.5f, 4.5f); // half the width, 9
		Host.SetAxis("Horizontal", 0);
		// Full upward tilt is applied for the height checks and released past z 75.
		Host.SetTilt(0, 1);
		float rollLeft = 0, rollRight = 0, high = 0, highInCheckpoint = 0, dash = 0;
		bool right = false, side = false, left = false;
		while (P.position.z < 118)
		{
			Play.Frames(1);
			Vector3 p = plane.position;
			// Maps eulerAngles.z from 0..360 to -180..180 so a roll to the right is negative: 350
			// gives (530 % 360) - 180 = -10.
			float roll = (plane.eulerAngles.z + 180) % 360 - 180;
			// Keeps the strongest roll each way over two short stretches of track.
			if (p.z > 46 && p.z < 51) rollLeft = System.Math.Max(rollLeft, roll);
			if (p.z > 51 && p.z < 56) rollRight = System.Math.Min(rollRight, roll);
			// Heights inside the 66..72 stretch are kept apart from those before 65, because that
			// stretch allows the plane to fly higher.
			if (p.z > 66 && p.z < 72) highInCheckpoint = System.Math.Max(highInCheckpoint, p.y);
			else if (p.z < 65) high = System.Math.Max(high, p.y);
			if (p.z > 75) Host.SetTilt(0, 0);
			// The three flags trace a detour: moving right near z 78 past x 5, then forward at x
			// close to 8 beyond z 82, then left near z 84.5 below x 4.
			right |= Player.direction == Player.MOVE_DIRECTION.RIGHT && p.x > 5 && Mathf.Abs(p.z - 78) < 1;
			side |= Player.direction == Player.MOVE_DIRECTION.FORWARD && Mathf.Abs(p.x - 8) < 0.3f && p.z > 82;
			left |= Player.direction == Player.MOVE_DIRECTION.LEFT && p.x < 4 && Mathf.Abs(p.z - 84.5f) < 1;
			// Keeps the highest point past z 108, which is later checked against 3.5.
			if (p.z > 108) dash = System.Math.Max(dash, p.y);
		}
		Assert.InRange(rollLeft, 0f, 5f); // in the sector with no swiping: no swipe roll of 60
		Assert.InRange(rollRight, -61f, -40f);
		Assert.InRange(high, 1f, 2.01f); // tilted up: at most half the height, 2, above the path
		Assert.InRange(highInCheckpoint, 2.05f, 3.01f);
		Assert.True(right && side && left, "detour: " + right + side + left);
		Assert.InRange(plane.position.x, -0.1f, 0.1f);
		// By now the track has narrowed the movement width to about 6.
		Assert.InRange(P._planeController._movementWidth, 6f, 6.2f);
		Assert.InRange(P._ballController._movementWidth, 6f, 6.2f); // the ball it may become takes the new width too
		Assert.True(dash > 3.5f, "wardash height " + dash);
	}

	[Fact]
	public void ALightTiltRaisesThePlaneTheSameBeforeAndAfterTheHeightCheckpoint()
	{
		Play.Started(N);
		TiltControls tilt = Play.Find<TiltControls>("Player");
		// A fifth of full tilt is enough to lift the plane above 0.5 by z 60.
		Host.SetTilt(0, 0.2f);
		FlyTo(60);
		Assert.True(P.position.y > 0.5f, "tilted up to " + P.position.y);
		float before = tilt.getAmountY();
		FlyTo(95);
		// The tilt amount read at z 60 and again at z 95, across the 66..72 stretch, must be
		// equal.
		Assert.Equal(before, tilt.getAmountY());
	}

	[Fact]
	public void PickupsCountAndTokensScoreX8WithinThreeSeconds()
	{
		Play.Level(N);
		Play.Seconds(3.5f); // on the intro: no token streak yet
		Play.Tap();
		Transform dash = GameObject.Find("WarDash").transform;
		FlyTo(12.5f);
		Assert.Equal(1, P.numTokens);
		Assert.Equal(100, P.score);
		FlyTo(19);
		// The HUD shows three tokens at z 19, and 100 + 800 + 800 = 1700: the later two tokens
		// score eight times the first one's 100.
		Assert.Equal(1700, P.score);
		Assert.False(On("Token1"));
		FlyTo(31);
		Assert.Equal(2200, P.score);
		Assert.Equal("1", Count("Boost"));
		Assert.Equal("1", Count("Magnet"));
		Assert.Equal("1", Play.Text(H + "BottomRight/Life/LifeCountLabel"));
		// The gem picked up by z 31 is saved at once.
		Assert.Equal(1, DB.getIntForKey("KEY_NO_OF_KAMIGEM"));
		FlyTo(37); // 70 before the wardash token: it scales in
		// When first reached, the war dash token is barely scaled in, and 1.1 s later it stands at
		// 0.7.
		Assert.InRange(dash.localScale.x, 0f, 0.1f);
		Play.Seconds(1.1f);
		Assert.Equal(0.7f, dash.localScale.x, 3);

		// In the endless run a picked token's mesh is hidden, and it is back 3 s later.
		Play.Started(Levels.Endless);
		FlyTo(13);
		Assert.Equal(1, P.numTokens);
		Assert.False(On("Token1/Mesh"));
		Play.Seconds(3f);
		Assert.True(On("Token1/Mesh"));
	}

	[Fact]
	public void BoostAndMagnetButtons()
	{
		Play.Started(Levels.Endless);
		FlyTo(27);
		Play.Click(H + "BottomRight/Magnet/MagnetButton");
		Assert.Equal("0", Count("Magnet"));
		Assert.True(P._planeController._magneticGlowMesh.activeSelf);
		FlyTo(39); // the gold coin 3 to the left flies in (and pauses for its tutorial)
		Assert.Equal(4, P.numTokens);
		Assert.Equal(GameState.PAUSED, Logic.gameState);
		Play.Seconds(5f);
		// The glow is timed from the click, so it goes off while the tutorial still has the game
		// paused.
		Assert.True(P._planeController._magneticGlowMesh.activeSelf);
		Play.Seconds(1f); // 6 s after the click
		Assert.False(P._planeController._magneticGlowMesh.activeSelf);
		Play.Click("UI Root/Camera/Anchor/TutorialPanel/SkipButton");
		Play.Click(H + "BottomRight/Boost/BoostButton");
		Assert.Equal("0", Count("Boost"));
		Assert.InRange(Advance(0.5f), 20f, 31f); // 10 unboosted
		Play.Seconds(3f);
		Play.Click(H + "BottomRight/Boost/BoostButton");
		// The second click, with no boosts left, changes nothing, and the plane is back to about
		// 10 per 0.5 s.
		Assert.InRange(Advance(0.5f), 9f, 11f);
	}

	[Fact]
	public void HitsCrumpleThePlaneThenMakeABallThatSlowsDown()
	{
		Play.Started(N);
		// By z 141 the first hits have crumpled the plane and cut its power from 3 to 2, and the
		// run goes on.
		FlyTo(141);
		Assert.True(On("PlaneController/CPlane"));
		Assert.False(On("PlaneController/plane"));
		Assert.Equal(2f, P.PlayerPower);
		Assert.False(On("GameOverhandler"));
		// By z 161 further hits have turned the plane into a ball, and the GameOverhandler object
		// appears.
		FlyTo(161);
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_BALL, P.playerMode);
		Assert.True(On("Player/BallController"));
		Assert.False(On("Player/PlaneController"));
		Assert.True(On("GameOverhandler"));
		FlyTo(185);
		// The ball rolls at about 10 units a second and then slows to under 6 a second by z 190.
		Assert.InRange(Advance(0.5f), 4.5f, 5.5f);
		FlyTo(190);
		Assert.InRange(Advance(0.5f), 0.5f, 3f);
	}

	[Fact]
	public void ChaseObstaclesGoalEndsTheGameOnTheFirstHit()
	{
		Play.Level(Levels.Endless);
		// Set before the tap, so the run starts with this goal.
		Logic.chaseModeGoals = ChaseModeGoals.Obstacles;
		Play.Tap();
		FlyTo(141);
		Assert.Equal(GameState.HITSOMETHING, Logic.gameState);
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_PLANE, P.playerMode);
		Assert.Equal(0f, Advance(0.5f));
		Assert.True(On("PanelGameOverAwesome(Clone)"));
	}

	[Fact]
	public void ABallDiesSixSecondsOnThenWhenItsPowerIsDrained()
	{
		Play.Started(N);
		FlyTo(161);
		Play.Seconds(5.8f);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.False(On("PanelHUD/DeathEffect"));
		Play.Seconds(0.4f);
		Assert.Equal(GameState.LIFEISABOUTTOEND, Logic.gameState);
		Assert.True(On("PanelHUD/DeathEffect"));
		// Unlike Play.Click, this call's result is not asserted and no frame follows, so the frame
		// is run here. With only 3 tokens the revive is refused.
		Scene.Click(H + "Bottomleft/ReviveButton"); // 3 tokens: no revive
		Play.Frames(1);
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_BALL, P.playerMode);
		Assert.Equal(3, P.numTokens);
		// About six seconds after the run enters LIFEISABOUTTOEND, the ball's power reaches 0 and
		// the run ends.
		Play.Seconds(5f);
		Assert.Equal(GameState.LIFEISABOUTTOEND, Logic.gameState);
		Play.Seconds(1f);
		Assert.Equal(GameState.LIFEEND, Logic.gameState);
		Assert.InRange(P.PlayerPower, -0.01f, 0f);
		Assert.True(On("PanelGameOverAwesome(Clone)"));
	}

	[Fact]
	public void RevivePaysSeventyFiveTokensEarnedInPlay()
	{
		Play.Started(Levels.Endless);
		// Flies up to 60 legs of 100 units each, steering past the obstacles, until the saved
		// coins reach 75. The saved count grows only at markers.
		for (int i = 0; i < 60 && DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS") < 75; i++) FlyTo(P.position.z + 100, true);
		int saved = DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS");
		Assert.InRange(saved, 75, 100); // saved at the markers
		// Loaded directly rather than through Play.Level, so the saved coins survive.
		Application.LoadLevel(N);
		Play.Frames(2);
		Play.Tap();
		FlyTo(161);
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_BALL, P.playerMode);
		// The saved coins plus the 3 tokens picked up on the way.
		Assert.Equal(saved + 3, P.numTokens);
		Play.Click(H + "Bottomleft/ReviveButton");
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_PLANE, P.playerMode);
		// The 75 tokens are taken from the run's count and from the saved count alike.
		Assert.Equal(saved + 3 - 75, P.numTokens);
		Assert.Equal(saved + 3 - 75, DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS"));
		Assert.False(On(H + "Bottomleft/ReviveButton"));
		Assert.False(On("GameOverhandler"));
		// The revived plane flies at plane speed again.
		Assert.True(Advance(0.5f) > 9f);
	}

	[Fact]
	public void KamiGemRepairsTheBallIntoAPlaneAndAddsTenSeconds()
	{
		Play.Started(N);
		FlyTo(170);
		float z = P.position.z;
		int time = int.Parse(Play.Text(H + "Center/LblMarkerTime"));
		Play.Click(H + "BottomRight/Life/KamiButton");
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_PLANE, P.playerMode);
		Assert.InRange(P.position.z, z, z + 1); // from the ball's place, not the plane's last
		Assert.True(On("PlaneController/plane"));
		// Power 3 means a full plane.
		Assert.Equal(3f, P.PlayerPower);
		Assert.Equal((time + 10).ToString(), Play.Text(H + "Center/LblMarkerTime"));
		Assert.Equal("0", Play.Text(H + "BottomRight/Life/LifeCountLabel"));
		Assert.Equal(0, DB.getIntForKey("KEY_NO_OF_KAMIGEM"));
		Play.Click(H + "BottomRight/Life/KamiButton"); // no gem left
		Assert.Equal((time + 10).ToString(), Play.Text(H + "Center/LblMarkerTime"));
		Assert.True(Advance(0.5f) > 9f);
	}

	[Fact]
	public void ReachingAMarkerCountsItSavesAndMovesItOn()
	{
		Play.Started(N);
		// The label shows 100 minus the truncated z, so at z 0.4 it reads 100.
		Assert.Equal((100 - (int)P.position.z).ToString(), Play.Text(H + "TopLeft/MarkerSpacer/LblMarkerDistance"));
		FlyTo(101, true);
		Assert.Equal("Marker 1 !", Play.Text(H + "Center/LblMessage"));
		Assert.Equal("1", Play.Text(H + "TopLeft/MarkerSpacer/LblMarkerCurrReached"));
		Assert.Equal(1, DB.getIntForKey("KEY_FOR_NO_OF_MARKER"));
		Assert.Equal(3, DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS"));
		// 130 = marker 1's 100 + 3 tokens × 10, the same score the game over panel shows.
		Assert.Equal(130, DB.getIntForKey("KEY_FOR_CURRENT_SCORE"));
		Play.Seconds(2f);
		// Two seconds on, the marker has moved 200 units on to z 300, with 20 seconds given to
		// reach it.
		Assert.Equal(300f, GameObject.Find("Marker").transform.position.z);
		Assert.Equal("20", Play.Text(H + "Center/LblMarkerTime"));
		FlyTo(298, true);
		int left = int.Parse(Play.Text(H + "Center/LblMarkerTime"));
		FlyTo(301, true);
		Assert.Equal("Marker 2 !", Play.Text(H + "Center/LblMessage"));
		Assert.Equal("22", Play.Text(H + "Center/LblMarkerTime"));
		Assert.True(left < 15, "time left before marker 2: " + left);
		Assert.Equal(2, DB.getIntForKey("KEY_FOR_NO_OF_MARKER"));
		Play.Seconds(0.5f);
		// After marker 2 it moves on to z 500.
		Assert.Equal(500f, GameObject.Find("Marker").transform.position.z);
	}

	[Fact]
	public void ABallReachingAMarkerIsRepairedThereAndCountsItOnce()
	{
		Play.Started(N);
		FlyTo(96);
		Host.PressKey(KeyCode.Space); // a ball
		FlyTo(101);
		Play.Seconds(0.5f);
		Assert.Equal(Player.PlayerMode.PLAYER_MODE_PLANE, P.playerMode);
		Assert.Equal("Marker 1 !", Play.Text(H + "Center/LblMessage"));
		Assert.Equal("1", Play.Text(H + "TopLeft/MarkerSpacer/LblMarkerCurrReached"));
		// Still at z 300, so the marker was counted once and not moved twice.
		Assert.Equal(300f, GameObject.Find("Marker").transform.position.z);
	}

	[Fact]
	public void ALandedPlaneRunsOutOfTimeThroughTheGameOverHandler_DeathMessageFadesInThenHides()
	{
		Play.Started(N);
		FlyTo(101);
		// The L key lands the plane: 2.5 s later its collider is off and it rests at y 0.5.
		Host.PressKey(KeyCode.L);
		Play.Seconds(2.5f);
		Assert.False(P._planeController.collider.enabled);
		Assert.Equal(0.5f, P.position.y, 2);
		Play.Seconds(19f);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		// Gives the marker time up to 120 more frames to run out.
		for (int f = 0; f < 120 && Logic.gameState == GameState.RUNNING; f++) Play.Frames(1);
		Assert.Equal(GameState.OUTOFTIME, Logic.gameState);
		Assert.True(On("GameOverhandler"));
		Assert.True(On("PanelGameOverAwesome(Clone)"));
		UILabel death = Play.Find<UILabel>("DeathMessage/LblDeathMessage");
		Assert.Equal("Out of time", death.text);
		// The death message fades in, reaching about half alpha at 0.75 s and full alpha at 1.75
		// s, and it is hidden by 2.25 s.
		Play.Seconds(0.75f);
		Assert.InRange(death.alpha, 0.3f, 0.7f);
		Play.Seconds(1f);
		Assert.Equal(1f, death.alpha);
		Play.Seconds(0.5f);
		Assert.Equal(0f, death.alpha);
	}

	[Fact]
	public void HudShowsTokensPowerAndTime()
	{
		Play.Started(N);
		UISprite bar = Play.Find<UISprite>("PanelHUD/TopLeft/ImgTokenBarFill");
		Assert.Equal("1:00", Play.Text(H + "BottomRight/LblTimer"));
		Assert.Equal("0", Play.Text(H + "Bottomleft/LblScore"));
		FlyTo(19);
		Assert.Equal("3", Play.Text(H + "Bottomleft/LblScore"));
		// Full power fills the bar in green. Power 2 after the first hits fills 2/3 in magenta,
		// and the ball's lower power shows in red.
		Assert.Equal(1f, bar.fillAmount);
		Assert.Equal(Color.green, bar.color);
		FlyTo(141);
		Play.Seconds(0.5f);
		Assert.Equal("0:50", Play.Text(H + "BottomRight/LblTimer"));
		Assert.Equal(2f / 3f, bar.fillAmount, 2);
		Assert.Equal(Color.magenta, bar.color);
		FlyTo(161);
		Play.Seconds(0.5f);
		Assert.InRange(bar.fillAmount, 0.2f, 0.33f);
		Assert.Equal(Color.red, bar.color);

		Play.Started(Levels.Endless);
		Play.Seconds(2f);
		// In the endless run the timer counts up from 0.
		Assert.Equal("0:02", Play.Text(H + "BottomRight/LblTimer"));
	}
}
