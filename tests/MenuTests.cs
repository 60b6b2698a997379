/*
 * Drives the menu level through its panels. It checks what a fresh or a returning save shows,
 * plane selection and purchase, the store's purchase events, the stats and leaderboard panels, and
 * the loading of the endless run. The private helpers resolve paths under the UI anchor with
 * transform.Find so inactive panels can be read, which lets Showing assert that one panel is
 * active and another hidden. Buying a plane needs coins that only a run saves, so EarnInEndlessRun
 * plays the endless level and exits back to the menu.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

// The menu "0_NewUI", played through the host's level.
public class MenuTests
{
	/// <summary>
	/// PlayerPrefs keys shared with the game: saved coins, the chosen plane's index and the leaf
	/// plane's lock flag.
	/// </summary>
	const string Main = "MainScreenPanel/", P = "PlaneSelection/", Wait = "StorePanel/WaitingPopUp/", Coins = "KEY_FOR_NO_OF_TOKEN_COINS", Chosen = "KEY_FOR_INDEX_OF_SELECTED_PLANE", LeafLock = "KEY_FOR__PLANE_LOCKED_LEAF_PLANE";
	const string Default = P + "Card1/1Sprite_originalPlane/", Leaf = P + "Card2/2Sprite_Leaf/";
	/// <summary>
	/// Score, marker, coins and gems on the main screen, in the order the assertions use.
	/// </summary>
	static readonly string[] Figures = { "label_score/Sprite/Label", "label_progress/Sprite/Label", "Stats/Coins/CoinLabel", "Stats/Gems/GemLabel" };
	static readonly string[] Saved = { "KEY_FOR_HIGHEST_SCORE_TILL_NOW", "KEY_FOR_NO_OF_MARKER" };

	[Fact]
	public void MenuShowsFiguresPlaneLocksPlaceholderAvatarMusicAndFirstFlurrySession()
	{
		Play.Menu();
		Play.Frames(1);
		Assert.All(Figures, f => Assert.Equal("0", Text(Main + f)));
		// On a fresh save the user image is a placeholder 1 pixel wide.
		Assert.Equal(1, Ui(Main + "UserImage").GetComponent<UITexture>().mainTexture.width);
		Assert.Contains(Play.Find<SoundManager>("SoundManager").GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "background music");
		Assert.True(Play.Logged("Flurry: session started"));
		Click(Main + "PlaneButton");
		for (int i = 1; i <= 6; i++)
		{
			// Each card's first child names its plane sprite, so the card's path is built from
			// that name.
			string card = P + "Card" + i + "/" + Ui(P + "Card" + i).transform.GetChild(0).name + "/";
			// Only the first card is owned: it has the purchased sprite and the unlock image, and
			// no price label.
			Assert.Equal(i == 1 ? "btn-purchased" : "btn-buy", Ui(card + "Buy/Background").GetComponent<UISprite>().spriteName);
			Assert.Equal(i == 1, Shown(card + "UnlockImage"));
			Assert.Equal(i != 1, Shown(card + "Buy/Label"));
		}
		Play.NoExceptions();
	}

	[Fact]
	public void AReturningPlayerSeesSavedFiguresAndUserPngAndNoNewFlurrySession()
	{
		Play.Menu();
		Play.Frames(1);
		string dir = Directory.CreateTempSubdirectory("menutest").FullName;
		// The persistent data path is pointed at a temporary folder that holds the user.png
		// written next.
		Host.PersistentDataPath = dir;
		File.WriteAllBytes(dir + "/user.png", new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 48 });
		for (int i = 0; i < Saved.Length; i++) PlayerPrefs.SetInt(Saved[i], 10 + i); // best score and marker: no coins
		// Clearing the log makes the Flurry check below see only the reload.
		Host.Log.Clear();
		Application.LoadLevel(Levels.Menu);
		Play.Frames(2);
		Assert.Equal(new[] { "10", "11", "0", "0" }, Figures.Select(f => Text(Main + f)));
		// The width now comes from the written user.png rather than the 1-pixel placeholder.
		Assert.Equal(64, Ui(Main + "UserImage").GetComponent<UITexture>().mainTexture.width);
		Assert.False(Play.Logged("Flurry: session started"));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void PlaneScreenOpensIgnoresChoosingALockedPlaneAndGoesBack()
	{
		Play.Menu();
		Click(Main + "PlaneButton");
		Showing(P, Main);
		Click(P + "Card3/3Sprite_Beast/Select");
		// Selecting a locked plane leaves the saved choice at 5, the same value that choosing the
		// first card gives later.
		Assert.Equal(5, PlayerPrefs.GetInt(Chosen));
		Showing(Default + "Active", P + "Card3/3Sprite_Beast/Active");
		Click(P + "BackButton");
		Showing(Main, P);
	}

	[Fact]
	public void BuyingAPlaneWithCoinsEarnedInPlayAsksThenTakesThePriceUnlocksAndSelectsIt()
	{
		Play.Menu();
		// The leaf plane costs 150 coins, which must be saved by a run first.
		int coins = EarnInEndlessRun(150);
		Click(Main + "PlaneButton");
		Click(Leaf + "Buy");
		Assert.True(Shown("ConfirmationPopUp"));
		Click("ConfirmationPopUp/NoButton");
		// No closes the popup and leaves the coins untouched.
		Assert.False(Shown("ConfirmationPopUp") || PlayerPrefs.GetInt(Coins) != coins);
		Click(Leaf + "Buy");
		Click("ConfirmationPopUp/YesButton");
		Assert.Equal((coins - 150).ToString(), Text(P + "Stats/Coins/CoinLabel"));
		// Lock flag 0 means unlocked, and choice 3 is the leaf plane, whose button now shows
		// purchased with no price.
		Assert.Equal((0, 3, "btn-purchased", false), (PlayerPrefs.GetInt(LeafLock), PlayerPrefs.GetInt(Chosen), Ui(Leaf + "Buy/Background").GetComponent<UISprite>().spriteName, Shown(Leaf + "Buy/Label")));
		Showing(Leaf + "Active", Default + "Active");
		Click(Default + "Select"); // choosing a second bought plane (which needs earned coins) moves the mark
		Assert.Equal(5, PlayerPrefs.GetInt(Chosen));
		Showing(Default + "Active", Leaf + "Active");
	}

	[Fact]
	public void BuyingWithTooFewCoinsShowsTheWaitingPopupForTwoSeconds()
	{
		Play.Menu();
		Click(Main + "PlaneButton");
		Click(Leaf + "Buy");
		// With too few coins the waiting popup opens instead of the confirmation.
		Showing("WaitingPopUp", "ConfirmationPopUp");
		Play.Seconds(1.9f);
		Assert.True(Shown("WaitingPopUp"));
		Play.Seconds(0.2f);
		Assert.False(Shown("WaitingPopUp"));
		// The plane stays locked.
		Assert.Equal(1, PlayerPrefs.GetInt(LeafLock));
	}

	[Fact]
	public void StatsPanelShowsTheSavedFiguresAndGoesBackWhereItWasOpened()
	{
		Play.Menu();
		// These are set after the menu has loaded, and the stats panel still shows them when
		// opened.
		for (int i = 0; i < Saved.Length; i++) PlayerPrefs.SetInt(Saved[i], 10 + i); // best score and marker: no coins
		Click(Main + "Stats/StatsButton");
		Showing("PanelMine", Main);
		string[] labels = { "Label_scorecount", "Label_markerCount", "GoldLabel_count", "Gem_Label_count", "magnet_Label_count", "Speed_Label_gold" };
		Assert.Equal(new[] { "10", "11", "0", "0", "0", "0" }, labels.Select(l => Text("PanelMine/" + l)));
		Click("PanelMine/BackButton");
		Showing(Main, "PanelMine");
		Click(Main + "PlaneButton");
		Click(P + "Stats/StatsButton");
		Click("PanelMine/BackButton");
		// When opened from the plane screen, Back returns there rather than to the main screen.
		Showing(P, "PanelMine");
	}

	[Fact]
	public void StoreOpensFromMenuAndStatsAndReactsToFailedAndPaidPurchases()
	{
		Play.Menu();
		Click(Main + "StoreButton");
		Showing("StorePanel", Main);
		foreach (string product in new[] { "bag.coins", "pile.gems" })
		{
			Click("StorePanel/" + product);
			// Each purchase first shows "please wait...", then "purchase failed" after 0.6 s, and
			// the popup closes 2 s later.
			Assert.True(Shown(Wait) && Text(Wait + "Button/Label") == "please wait...");
			Play.Seconds(0.6f);
			Assert.Equal("purchase failed", Text(Wait + "Button/Label"));
			Assert.True(Play.Logged("purchaseFailedEvent: purchase failed: " + product + " (billing is not available)"));
			Play.Seconds(2f);
			Assert.False(Shown(Wait));
		}
		// The failed purchases added no coins.
		Assert.Equal(0, DB.getIntForKey(Coins));
		GoogleIAB.answerPaidForTest("chest.coins");
		Play.Frames(2);
		Assert.True(Play.Logged("consumePurchaseSucceededEvent: <GooglePurchase> productId: chest.coins"));
		Click("StorePanel/BackButton");
		Showing(Main, "StorePanel");
		Click(Main + "Stats/StatsButton");
		Click("PanelMine/StoreButton");
		Showing("StorePanel", "PanelMine");
	}

	[Fact]
	public void LeaderboardsShowTheSubmittedScoresOnceAndNoFriendsAndGoBack()
	{
		Play.Menu();
		Leaderboard.ReportScore("Ann", 500);
		Leaderboard.ReportScore("You", 900);
		for (int open = 0; open < 2; open++) // back() clears the rows: a second visit shows them once
		{
			Click(Main + "LeaderboardButton");
			Showing("Leaderboard", Main);
			Assert.Equal(2, Ui("Leaderboard").GetComponentsInChildren<leaderboardUserInfo>(true).Length);
			// Rows are ordered by score, highest first.
			Assert.Equal("You 900 Ann 500", string.Join(" ", new[] { "Row1/Name", "Row1/Score", "Row2/Name", "Row2/Score" }.Select(l => Text("Leaderboard/" + l))));
			Click("Leaderboard/BackButton");
			Showing(Main, "Leaderboard");
		}
		Click(Main + "FriendButton");
		Showing("LeaderboardFB", Main);
		Assert.Empty(Ui("LeaderboardFB").GetComponentsInChildren<leaderboardUserInfo>(true));
		Click("LeaderboardFB/BackButton");
		Showing(Main, "LeaderboardFB");
	}

	[Fact]
	public void PlayShowsTheLoadingProgressThenLoadsTheEndlessRun()
	{
		Play.Menu();
		Click(Main + "PlayButton");
		Play.Frames(1);
		Showing("LoadingPanel", Main);
		// The menu's loading label is capitalised, unlike the in-game one.
		Assert.Equal("Loading 30%", Text("LoadingPanel/Label"));
		Assert.Equal(0.3f, Ui("LoadingPanel/Progress Bar").GetComponent<UIProgressBar>().value, 3);
		// Four more frames are enough to load the endless run.
		Play.Frames(4);
		Assert.Equal(Levels.Endless, Application.loadedLevelName);
		Play.NoExceptions();
	}

	[Fact]
	public void APlaneCardShowsItsPlaneOnlyBetweenItsLimits()
	{
		Play.Menu();
		Click(Main + "PlaneButton");
		foreach (float x in new[] { 450f, 0f, -450f, 350f })
		{
			Ui(P + "Card6").transform.localPosition = new Vector3(x, 0f, 0f);
			Play.Frames(1);
			// Card 6's plane shows only while the card is within 400 of the centre: 450 and -450
			// hide it, while 0 and 350 show it.
			Assert.Equal(Math.Abs(x) < 400f, Shown(P + "Card6/6Sprite_Lightning"));
		}
	}

	// Flies the endless run (past the obstacles at z 140..190) until markers saved `coins`; exits through pause.
	static int EarnInEndlessRun(int coins)
	{
		Click(Main + "PlayButton");
		Play.Frames(5);
		Play.Tap();
		Player player = Play.Find<Player>("Player");
		// Capped at 9000 frames, which is 150 s, and stops once the saved coins reach the target.
		for (int f = 0; f < 9000 && PlayerPrefs.GetInt(Coins) < coins; f++)
		{
			// Sideways tilt is applied only between z 110 and 200, starting before the obstacles
			// and ending after them.
			Host.SetTilt(player.position.z > 110f && player.position.z < 200f ? 0.33f : 0f, 0f);
			Play.Frames(1);
		}
		Click("PanelHUD/TopRight/PauseButton");
		Click("PanelPause/ExitButton");
		Play.Frames(5);
		// Returns the count the menu shows, which can exceed the target because markers save coins
		// in steps.
		int shown = int.Parse(Text(Main + "Stats/Coins/CoinLabel"));
		Assert.True(shown >= coins, "earned " + shown);
		return shown;
	}

	/// <summary>
	/// transform.Find from UI Root reaches inactive objects, which GameObject.Find would miss. The
	/// trailing slash of the prefix constants is trimmed off.
	/// </summary>
	static GameObject Ui(string path) => GameObject.Find("UI Root").transform.Find("Camera/Anchor/" + path.TrimEnd('/')).gameObject;
	static bool Shown(string path) => Ui(path).activeInHierarchy;
	/// <summary>
	/// If the check fails, the message names both panels.
	/// </summary>
	static void Showing(string shown, string hidden) => Assert.True(Shown(shown) && !Shown(hidden), shown + " shown, " + hidden + " hidden");
	static string Text(string path) => Ui(path).GetComponent<UILabel>().text;
	static void Click(string path) => Play.Click("UI Root/Camera/Anchor/" + path);
}
