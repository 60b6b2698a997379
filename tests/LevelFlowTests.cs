/*
 * Plays whole runs through the Play helpers and checks how a game ends and what follows: pausing
 * and resuming, restarting and exiting through the loading panel, which game over panel appears
 * and what it saves, chase-mode speed-ups, the recycled track and goals, and how a normal level
 * completes and moves between levels. Fly and ClickAndLoad are the shared steps. Fly runs frames,
 * steering if asked, until a time limit or the end of the run. ClickAndLoad checks the loading
 * panel one frame after a click and the loaded level two frames later. Each test starts from a
 * fresh save through Play.Started or Play.Level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Pause, the game over panels, chase mode and the normal levels' end.
public class LevelFlowTests
{
	/// <summary>
	/// Every UI path used here sits under this anchor, and the helpers and tests append panel names
	/// to it.
	/// </summary>
	const string A = "UI Root/Camera/Anchor/";
	static GameLogic Logic => Play.Find<GameLogic>("GameLogic");
	static Player P => Play.Find<Player>("Player");
	static float Z => P.position.z;
	/// <summary>
	/// GameObject.Find returns only active objects, so a panel that has been deactivated counts as
	/// not shown.
	/// </summary>
	static bool Shown(string path) => GameObject.Find(A + path) != null;

	// Flies (dodging to x = 3 past the first marker when asked) for that long or until the game ends.
	static void Fly(float seconds, bool dodge = false)
	{
		// Counts 60 frames per second of game time, so Fly(30) allows up to 1800 frames. The Over
		// check stops it early, which lets a test ask for more time than the run lasts.
		for (int f = 0; f < seconds * 60f && !Over; f++)
		{
			// Before z passes 96 the stick is centred on every frame.
			Host.SetAxis("Horizontal", dodge && Z > 96f ? 1f : 0f);
			Play.Frames(1);
		}
	}

	/// <summary>
	/// Relies on the enum order: any state after PAUSED means the run has ended. The exception is
	/// LIFEISABOUTTOEND, in which a dying ball still flies, so Fly keeps going through it.
	/// </summary>
	static bool Over => Logic.gameState > GameState.PAUSED && Logic.gameState != GameState.LIFEISABOUTTOEND;

	// Clicks a button that loads a level: its loading label climbs, then the level is loaded.
	static void ClickAndLoad(string button, string level, bool shown = true, bool bar = true, string loading = "loading 30%")
	{
		Play.Click(A + button);
		// One frame after the click the loading label and bar already stand at 30%, and two frames
		// later the new level is loaded.
		Play.Frames(1);
		Assert.Equal(loading, Play.Text(A + "LoadingPanel/LoadingPer"));
		// Level-complete loads pass bar: false, and loads whose panel stays where it is pass
		// shown: false.
		if (bar) Assert.Equal(0.3f, Play.Find<UIProgressBar>(A + "LoadingPanel/Progress Bar").value, 3);
		if (shown) Assert.Equal(new Vector3(0f, 30f, 0f), GameObject.Find(A + "LoadingPanel").transform.localPosition);
		Play.Frames(2);
		Assert.Equal(level, Application.loadedLevelName);
	}

	[Fact]
	public void PauseResumeRestartAndExit()
	{
		Play.Started(Levels.Endless);
		Play.Seconds(1);
		Play.Click(A + "PanelHUD/TopRight/PauseButton");
		Assert.Equal(GameState.PAUSED, Logic.gameState);
		Assert.True(Shown("PanelPause") && !Shown("PanelHUD"));
		float z = Z;
		Play.Seconds(1);
		// While paused, a full second of frames leaves the player's z unchanged.
		Assert.Equal(z, Z);

		Play.Click(A + "PanelPause/ResumeButton");
		Play.Seconds(1);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.True(!Shown("PanelPause") && Shown("PanelHUD"));
		// Once resumed, the plane covers about 20 units a second.
		Assert.InRange(Z - z, 15f, 25f);

		Play.Click(A + "PanelHUD/TopRight/PauseButton");
		ClickAndLoad("PanelPause/RestartButton", Levels.Endless);
		Play.Frames(2);
		// Restart reloads the level onto its intro in PREPARED, with the player back at z 0.
		Assert.Equal(GameState.PREPARED, Logic.gameState);
		Assert.True(Shown("PanelIntro"));
		Assert.InRange(Z, -0.1f, 0.1f);

		// The tap starts the restarted run, which brings the HUD and its pause button back.
		Play.Tap();
		Play.Click(A + "PanelHUD/TopRight/PauseButton");
		ClickAndLoad("PanelPause/ExitButton", Levels.Menu, shown: false); // stays off screen: see the report
		Play.NoExceptions();
	}

	[Fact]
	public void GameOverAwesomeAfterNewBestMarkerElseSorry()
	{
		Play.Started(Levels.Endless);
		Fly(30); // straight on: marker 1, then the ball runs out of power
		Assert.Equal(GameState.LIFEEND, Logic.gameState);
		const string awesome = "PanelGameOverAwesome(Clone)/", sorry = "PanelGameOverSorry(Clone)/";
		// Only one of the two game over panels is spawned, and a run that sets a new best gets the
		// awesome one.
		Assert.False(Shown(sorry));
		Assert.Equal("score  130", Play.Text(A + awesome + "Label_Score")); // marker 1 x 100 + 3 tokens x 10
		Assert.Equal("3", Play.Text(A + awesome + "Label_Coins"));
		Assert.Equal("1", Play.Text(A + awesome + "Label_Gems"));
		Assert.Equal("marker 1", Play.Text(A + awesome + "Label_Marker"));
		Assert.Equal(130, DB.getIntForKey("KEY_FOR_HIGHEST_SCORE_TILL_NOW"));
		// Assert.Single also checks that exactly one score reached the leaderboard.
		Assert.Equal(130, Assert.Single(Leaderboard.LoadScores()).value);

		ClickAndLoad(awesome + "PlayAgainButton", Levels.Endless);
		Play.Frames(2);
		// Set after the reload and before the tap, so the new run uses the obstacles goal.
		Logic.chaseModeGoals = ChaseModeGoals.Obstacles; // ends the game at the first obstacle, past marker 1
		Play.Tap();
		// The loop is capped at 900 frames, which is 15 seconds.
		for (int f = 0; f < 900 && !Over; f++)
		{
			Host.SetAxis("Horizontal", Z < 40f ? 1f : 0f); // misses a token: score 120
			Play.Frames(1);
		}
		Assert.Equal(GameState.HITSOMETHING, Logic.gameState);
		Assert.False(Shown(awesome));
		Assert.Equal("score  120", Play.Text(A + sorry + "Label_Score"));
		// 120 is below the best of 130, so neither the saved best nor the leaderboard changes, and
		// the sorry panel appears instead.
		Assert.Equal(130, DB.getIntForKey("KEY_FOR_HIGHEST_SCORE_TILL_NOW"));
		Assert.Equal(130, Assert.Single(Leaderboard.LoadScores()).value);

		Play.Click(A + sorry + "StoreButton");
		Assert.True(Shown("StorePanel"));
		Assert.False(Shown(sorry));
		Play.Click(A + "StorePanel/box.coins");
		// After 0.6 s the failed purchase shows on the waiting popup.
		Play.Seconds(0.6f);
		Assert.Equal("purchase failed", Play.Text(A + "StorePanel/WaitingPopUp/Button/Label"));
		Play.Click(A + "StorePanel/BackButton");
		Assert.False(Shown("StorePanel"));
		ClickAndLoad(sorry + "MainMenuButton", Levels.Menu);
		Play.NoExceptions();
	}

	[Fact]
	public void ChaseSpeedsUpEvery10sAndTheTrackRunsAhead()
	{
		Play.Started(Levels.Endless);
		Transform ground = GameObject.Find("TrackDefaultElements").transform;
		float[] covered = new float[3];
		// Each 1-second window starts at one of these elapsed times: before the 10 s speed-up,
		// just after it, and just after the 20 s one.
		int[] at = { 8, 11, 21 };
		for (int i = 0; i < 3; i++)
		{
			// Flies until timeElapsed reaches the start of the window, dodging so the run survives
			// the obstacles.
			Fly(at[i] - Logic.timeElapsed, dodge: true);
			float z = Z;
			Fly(1f, dodge: true);
			covered[i] = Z - z;
		}
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.InRange(covered[0], 19.9f, 20.1f); // the plane flies at twice its velocity: 10, then x 1.25 twice
		Assert.InRange(covered[1], 24.9f, 25.1f);
		Assert.InRange(covered[2], 31.2f, 31.3f);
		// 10 × 1.25 × 1.25 = 15.625 after the second speed-up, and doubled this gives the 31.25
		// units measured.
		Assert.Equal(15.625f, P.activeController.currentVelocity, 3);

		// the blocks passed went ahead, past the first block (0..300); the ground keeps ahead of the camera
		float[] blocks = { GameObject.Find("Block2").transform.position.z, GameObject.Find("Block3").transform.position.z };
		// Recycled blocks sit on 100-unit steps at 300 or beyond.
		Assert.All(blocks, b => Assert.True(b >= 300f && b % 100f == 0f, "block at " + b));
		Assert.All(new[] { "Block2", "Block3" }, b => Assert.True(GameObject.Find("ChaseTracks/" + b + "/Car") != null, b + "'s car, boomed at 130, is back"));
		// A block spans 100 units from its z, so the furthest block must end more than 50 units
		// ahead of the player.
		Assert.True(blocks.Max() + 100f > Z + 50f, "no block ahead of " + Z);
		Assert.InRange(ground.position.z, Camera.main.transform.position.z, Camera.main.transform.position.z + 200f);
		Play.NoExceptions();
	}

	[Fact]
	public void TokensGoalDrainsTheEarnedTokensThenEndsTheGame()
	{
		Play.Started(Levels.Endless);
		while (Z < 102f) Play.Frames(1); // the marker saves the 3 tokens picked
		Play.Click(A + "PanelHUD/TopRight/PauseButton");
		ClickAndLoad("PanelPause/RestartButton", Levels.Endless);
		Play.Frames(2);
		Logic.chaseModeGoals = ChaseModeGoals.Tokens;
		// The restart keeps the 3 tokens that the marker saved.
		Assert.Equal(3, P.numTokens);
		Play.Tap();
		// In 13 frames after the tap, two of the three tokens drain while the game still runs. The
		// last one goes within 12 more frames and ends the game.
		Play.Frames(13);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		Assert.Equal(1, P.numTokens);
		Play.Frames(12);
		Assert.Equal(GameState.OUTOFTOKENS, Logic.gameState);
		Assert.True(Shown("PanelGameOverSorry(Clone)"));
		Play.NoExceptions();
	}

	[Fact]
	public void NormalLevelCompletesWhenTheTimeRunsOut()
	{
		Play.Started(Levels.NormalLevels[1]);
		Fly(59.5f, dodge: true);
		Assert.Equal(GameState.RUNNING, Logic.gameState);
		// The level lasts about 60 seconds, so after 59.5 s of flying less than a second is left.
		Assert.InRange(Logic.timeLeft, 0.1f, 1f);
		Fly(1f, dodge: true);
		Assert.Equal(GameState.COMPLETE, Logic.gameState);
		Assert.Equal(0f, Logic.timeLeft);
		Assert.False(Shown("PanelHUD") || Shown("PanelGameOverSorry(Clone)") || Shown("PanelGameOverAwesome(Clone)"));
		Assert.Equal("Level Complete!", Play.Text(A + "PanelGameOver/LblMessage"));
		Assert.Equal(P.numTokens.ToString(), Play.Text(A + "PanelLevelComplete/LblCoins"));
		// Three of the five stars are shown for this run.
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => Shown("PanelLevelComplete/Star" + i)));
		// From level index 1, Next loads index 2, and here the loading label reads only "30%".
		ClickAndLoad("PanelLevelComplete/NextButton", Levels.NormalLevels[2], shown: false, bar: false, loading: "30%");
		Play.NoExceptions();
	}

	[Fact]
	public void NextOnTheLastLevelAndPreviousOnTheFirstStayOnIt()
	{
		// Level 3 is the last and level 0 the first. Flying 61 s completes each one, and the
		// button then reloads the same level.
		foreach (var (at, button) in new[] { (3, "NextButton"), (0, "PreviousButton") })
		{
			Play.Started(Levels.NormalLevels[at]);
			Fly(61f, dodge: true);
			ClickAndLoad("PanelLevelComplete/" + button, Levels.NormalLevels[at], shown: false, bar: false, loading: "30%");
		}
		Play.NoExceptions();
	}

	[Fact]
	public void GameOverPanelShowsWhyAndRestartsOnTapOrGoesToTheMenu()
	{
		Play.Started(Levels.NormalLevels[0]);
		// Without dodging, the first normal level ends in LIFEEND within 30 s.
		Fly(30);
		Assert.Equal(GameState.LIFEEND, Logic.gameState);
		Assert.Equal("Game Over ", Play.Text(A + "PanelGameOver/LblMessage"));
		// A tap on the game over panel restarts the level at its intro.
		Play.Tap();
		Play.Frames(2);
		Assert.Equal(GameState.PREPARED, Logic.gameState);
		Assert.True(Shown("PanelIntro") && !Shown("PanelGameOver"));

		Play.Tap();
		Fly(30);
		Assert.Equal(GameState.LIFEEND, Logic.gameState);
		Play.Click(A + "PanelGameOver/MainMenuButton");
		// The menu is already loaded once the click's frame has run, with no loading steps in
		// between.
		Assert.Equal(Levels.Menu, Application.loadedLevelName);
		Play.NoExceptions();
	}

	[Fact]
	public void SpecialUiSwitchesToTheNextAndLastLevel()
	{
		Play.Level(Levels.NormalLevels[0]);
		// each press and the level it leaves us in: the first level has no "Last Level", the last no "Next Level"
		foreach (var (press, level) in new[] { ("Last Level", 0), ("Next Level", 1), ("Next Level", 2), ("Next Level", 3),
			("Next Level", 3), ("Last Level", 2), ("Last Level", 1), ("Last Level", 0) })
		{
			Host.PressGui(press);
			// Two frames per press give the level time to load.
			Play.Frames(2);
			Assert.Equal(Levels.NormalLevels[level], Application.loadedLevelName);
		}
		Play.NoExceptions();
	}
}
