using UnityEngine;

// The UI side of a game level: "UI Root/Camera/Anchor/..." with its panels, the game over prefabs and the
// objects the UI scripts find by name. Panels that call Init in Awake are built active (Init hides them).
// Left for the world to join (its objects do not exist yet): the ReviveButton's target (the Player), the tutorial
// buttons' target (the GameLogic object), PanelLevelComplete._player and GameLogic._panelLogicGameOver.
public static class LevelUi
{
	/// <summary>
	/// Must run before LevelWorld.Build, which finds "UI Root" and paths below it. Endless levels
	/// stop after the shared panels, so their UiManager gets no level complete panel and no
	/// "PanelGameOver" exists.
	/// </summary>
	public static void Build(bool endless)
	{
		GameObject root = Scene.Obj("UI Root");
		root.transform.position = new Vector3(-10000f, -10000f, -10000f); // far from the track: button colliders never meet it
		// NGUI lays the UI out for a screen 768 units high.
		root.AddComponent<UIRoot>().manualHeight = 768;
		UiManager ui = root.AddComponent<UiManager>();
		// "UI Root", "Camera" and "Anchor" make up the path the UI scripts search, so these names
		// must stay as written.
		GameObject anchor = Scene.Obj("Anchor", Scene.Obj("Camera", root));
		anchor.AddComponent<SizeAdjustment>();
		ui.Anchor = anchor;

		GameObject intro = Scene.Obj("PanelIntro", anchor);
		ui._panelLogicIntro = intro.AddComponent<PanelLogicIntro>();
		Sprite("ImgVignette", intro);
		Scene.Label("LblTapToStart", intro, "tap to start");

		// HUD: the paths PanelLogicHUD.Awake finds; Tutorial finds the four buttons by name and switches their colliders
		GameObject hud = Scene.Obj("PanelHUD", anchor);
		PanelLogicHUD hudLogic = hud.AddComponent<PanelLogicHUD>();
		ui._panelLogicHUD = hudLogic;
		hudLogic._sfxkamiGem = Scene.Clip("sfx_kamigem");
		Sprite("ImgVignette", hud);
		GameObject death = Sprite("DeathEffect", hud).gameObject;
		death.AddComponent<redScreenEffect>();
		// Set by field name, so the string must match the field in PanelLogicHUD.
		Scene.SetField(hudLogic, "_deathEffect", death);
		// The lower-case "l" in "Bottomleft" is part of the path LevelWorld uses to find the
		// ReviveButton.
		GameObject bottomLeft = Scene.Obj("Bottomleft", hud), bottomRight = Scene.Obj("BottomRight", hud);
		GameObject topLeft = Scene.Obj("TopLeft", hud), topRight = Scene.Obj("TopRight", hud), center = Scene.Obj("Center", hud);
		Scene.Label("LblScore", bottomLeft, "0");
		Scene.Label("LblReviveCost", Scene.Button("ReviveButton", bottomLeft, null, "RevivePressed"), "75");
		Scene.Label("LblTimer", bottomRight, "0:00");
		// The power-up buttons send to PanelHUD, the object that holds PanelLogicHUD.
		Counter(bottomRight, "Life", "LifeCountLabel", "KamiButton", hud, "KamiGemPressed");
		Counter(bottomRight, "Boost", "BoostCountLabel", "BoostButton", hud, "BoostPressed");
		Counter(bottomRight, "Magnet", "MagnetCountLabel", "MagnetButton", hud, "MagnetPressed");
		Sprite("ImgTokenBarFill", topLeft);
		// Two objects are named "MarkerSpacer"; only their parents, TopLeft and TopRight, tell
		// them apart in a path.
		GameObject spacer = Scene.Obj("MarkerSpacer", topLeft);
		Scene.Label("LblMarkerDistance", spacer, "0");
		Scene.Label("LblMarkerCurrReached", spacer, "0");
		Scene.Label("LblMarkerHighReached", Scene.Obj("MarkerSpacer", topRight), "0");
		Scene.Button("PauseButton", topRight, hud, "PausePressed");
		Scene.Label("LblMessage", center);
		Scene.Label("LblMarkerTime", center);

		// pause: PanelLogicPause finds its sibling "LoadingPanel" with "LoadingPer" and "Progress Bar"
		GameObject pause = Scene.Obj("PanelPause", anchor);
		ui._panelLogicPause = pause.AddComponent<PanelLogicPause>();
		UISprite background = Sprite("Background", pause);
		background.gameObject.AddComponent<ResolutionCheck>();
		pause.AddComponent<backgroundAdjustment>().PauseBackground = background;
		Scene.Label("LblPaused", pause, "paused");
		Scene.Button("ResumeButton", pause, pause, "OnResumePressed");
		Scene.Button("RestartButton", pause, pause, "OnRestartPressed");
		Scene.Button("ExitButton", pause, pause, "OnExitPressed");

		// the loading panel stays active off screen; the panels move it to (0, 30, 0) to show it
		GameObject loading = Scene.Obj("LoadingPanel", anchor, new Vector3(0f, 3000f, 0f));
		ui._loadingPanel = loading.AddComponent<UIPanel>();
		loading.AddComponent<LoadingPanel>();
		ui.per = Scene.Label("LoadingPer", loading, "loading 0%");
		// The name keeps its space because the pause panel looks for "Progress Bar".
		Scene.Add<UIProgressBar>("Progress Bar", loading).value = 0f;
		Scene.Add<SizeAdjustment>("LoadingAnim", loading);

		GameObject store = Scene.Obj("StorePanel", anchor, false);
		ui._storePanel = store.AddComponent<StorePanelController>();
		ui._storePanel._waitingPopUp = Scene.Obj("WaitingPopUp", store, false);
		Scene.Label("Label", Scene.Obj("Button", ui._storePanel._waitingPopUp), "please wait...");
		store.AddComponent<GoogleIABEventListener>();
		MenuLevel.BuyButtons(store);
		Scene.Button("BackButton", store, store, "back");

		GameObject deathMessage = Scene.Obj("DeathMessage", anchor);
		deathMessage.AddComponent<DeathMessage>();
		// The label starts at alpha 0, so it is invisible when built.
		Scene.Label("LblDeathMessage", deathMessage).alpha = 0f;

		// Built hidden. Its buttons get no target here; LevelWorld fills them in, which is why it
		// searches inactive children.
		GameObject tutorial = Scene.Obj("TutorialPanel", anchor, false);
		ui.TutorialPanel = tutorial;
		foreach (string part in new[] { "markerTutorial", "UpLeft", "BottomLeft", "BottomRightBoost", "BottomRightGem", "BottomRightMag" })
		{
			Scene.Label("Label", Scene.Obj(part, tutorial), part);
		}
		Scene.Button("NextButton", tutorial, null, "next");
		Scene.Button("SkipButton", tutorial, null, "skip");
		Scene.Button("PressButton", tutorial, null, "press");

		// Not under Anchor: both prefabs sit at the scene root, inactive.
		ui._gameOverpanelAwesome = GameOverPrefab("PanelGameOverAwesome");
		ui._gameOverpanelSorry = GameOverPrefab("PanelGameOverSorry");

		Scene.Add<GameOverHandler>("GameOverhandler");
		Scene.Add<StatSubmit>("StatsSubmit");
		if (endless) return;

		// normal levels: level complete (shown by UiManager, no Init: built hidden), the timed game over panel, level switches
		GameObject complete = Scene.Obj("PanelLevelComplete", anchor, false);
		PanelLevelComplete levelComplete = complete.AddComponent<PanelLevelComplete>();
		ui._panelLevelComplete = levelComplete;
		levelComplete._COINSVAL = Scene.Label("LblCoins", complete).gameObject;
		levelComplete._TIMEVAL = Scene.Label("LblTime", complete).gameObject;
		// Stars[i] holds "Star" + (i + 1), so index 0 is Star1 and index 4 is Star5.
		levelComplete.Stars = new GameObject[5];
		for (int i = 0; i < 5; i++) levelComplete.Stars[i] = Sprite("Star" + (i + 1), complete).gameObject;
		levelComplete._RATE = complete.AddComponent<StarRating>();
		levelComplete.Level = Levels.NormalLevels;
		levelComplete._loadingPanel = loading;
		// The level complete panel shares the one loading panel and percentage label with
		// UiManager.
		levelComplete._loadingPercentage = ui.per;
		Scene.Button("NextButton", complete, complete, "OnNextPressed");
		Scene.Button("RetryButton", complete, complete, "OnRetryPressed");
		Scene.Button("PreviousButton", complete, complete, "OnPrevPressed");

		// LevelWorld finds this by the exact name "PanelGameOver", which the two game over prefabs
		// do not match.
		GameObject over = Scene.Obj("PanelGameOver", anchor);
		PanelLogicGameOver overLogic = over.AddComponent<PanelLogicGameOver>();
		overLogic._sfxTimeOut = Scene.Clip("sfx_timeout");
		overLogic._sfxLevelComplete = Scene.Clip("sfx_levelcomplete");
		Scene.Label("LblMessage", over);
		Sprite("ImgVignette", over);
		Scene.Button("PlayAgainButton", over, over, "PlayAgainPressed");
		Scene.Button("MainMenuButton", over, over, "MainMenuPressed");

		Scene.Add<_SpecialUI>("_SpecialUI");
	}

	// The prefab UiManager clones on GAME_OVER: inactive, so the clone starts inactive until UiManager joins it.
	static PanelGameOver GameOverPrefab(string name)
	{
		GameObject go = Scene.Obj(name, null, false);
		go.AddComponent<SizeAdjustment>();
		PanelGameOver panel = go.AddComponent<PanelGameOver>();
		panel._scoreCountLabel = Scene.Label("Label_Score", go).gameObject;
		panel.coinsLabel = Scene.Label("Label_Coins", go).gameObject;
		panel.kamiGemlabel = Scene.Label("Label_Gems", go).gameObject;
		// Only the Awesome panel gets a marker label; on the Sorry panel MarkerLabel stays unset.
		if (name == "PanelGameOverAwesome") panel.MarkerLabel = Scene.Label("Label_Marker", go).gameObject;
		// Each button targets its own panel root. Instantiate remaps that reference, so a clone's
		// buttons reach the clone.
		Scene.Button("PlayAgainButton", go, go, "PlayAgainPressed");
		Scene.Button("MainMenuButton", go, go, "MainMenuPressed");
		Scene.Button("StoreButton", go, go, "StorePressed");
		return panel;
	}

	// A HUD count ("BottomRight/<group>/<label>") with its power-up button beside it.
	static void Counter(GameObject parent, string group, string label, string button, GameObject target, string functionName)
	{
		GameObject go = Scene.Obj(group, parent);
		Scene.Label(label, go, "0");
		Scene.Button(button, go, target, functionName);
	}

	static UISprite Sprite(string name, GameObject parent)
	{
		return Scene.Add<UISprite>(name, parent);
	}
}
