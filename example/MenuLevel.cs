/*
 * Builds the menu level's object tree in code, under the chain "UI Root/Camera/Anchor", and hands
 * the objects UIController needs straight to its fields: labels, the sprite list, Plane1 to
 * Plane6, the popups and the loading panel. Buttons are made through Scene.Button, so a click
 * sends a named message to a target, usually the anchor's UIController. Build makes, in order, the
 * main screen, the plane selection with six cards, the popups, the mine panel, the store, both
 * leaderboards and the loading panel. Stats, Popup and Buttons stamp out the parts that repeat.
 */
using System.Collections.Generic;
using UnityEngine;

// The menu level "0_NewUI": the NGUI screens UIController and the panels beside it look up.
// Panels UIController hides in its Awake are built active; popups and the loading panel inactive.
public static class MenuLevel
{
	// Plane cards in screen order: name (BuyPressed), its UIController.PlaneSelectedN, lock key, price.
	static readonly string[] Cards = { "1Sprite_originalPlane", "2Sprite_Leaf", "3Sprite_Beast", "4Sprite_water", "5Sprite_firePlane", "6Sprite_Lightning" };
	/// <summary>
	/// Maps card i to its handler number and Plane slot. For example, card 0 (the original plane)
	/// sends PlaneSelected5 and fills ui.Plane5 through select[4]. The values must be 1 to 6, each
	/// used once, or a Plane field stays null or one slot is overwritten.
	/// </summary>
	static readonly int[] Selects = { 5, 3, 2, 6, 1, 4 };
	/// <summary>
	/// Each key becomes "KEY_FOR__PLANE_LOCKED_&lt;key&gt;_PLANE", the same PlayerPrefs names
	/// DB.SetDB seeds for the five keys other than DEFAULT.
	/// </summary>
	static readonly string[] Keys = { "DEFAULT", "LEAF", "BEAST", "WATER", "FIRE", "LIGHTNING" };
	static readonly int[] Prices = { 0, 150, 200, 500, 700, 1000 };

	public static void Build()
	{
		// UIHandler finds the anchor by the path "UI Root/Camera/Anchor", so these three names and
		// their nesting must stay as they are.
		GameObject root = Scene.Obj("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = Scene.Obj("Camera", root);
		camera.AddComponent<Camera>();
		GameObject anchor = Scene.Obj("Anchor", camera);
		anchor.AddComponent<SizeAdjustment>();
		UIController ui = anchor.AddComponent<UIController>();

		GameObject main = Scene.Obj("MainScreenPanel", anchor);
		foreach (string s in new[] { "label_score", "label_progress" }) Scene.Label("Label", Scene.Obj("Sprite", Scene.Obj(s, main)));
		Scene.Add<UITexture>("UserImage", main).gameObject.AddComponent<userImage>();
		// The label Stats returns is the main screen's GemLabel.
		ui._kamiLabel = Stats(main, anchor);
		Buttons(main, anchor, "PlayButton:ChaseModePressed", "PlaneButton:PlanePressed", "StoreButton:StorePressed",
			"LeaderboardButton:LeaderboardPressed", "FriendButton:FriendPressed");
		GameObject demo = Scene.Obj("DemoUI", anchor);
		demo.AddComponent<DemoUI>();
		Buttons(demo, demo, "GoButton:OnGoPressed");

		GameObject planes = Scene.Obj("PlaneSelection", anchor);
		Stats(planes, anchor);
		Buttons(planes, anchor, "BackButton:PlaneSelectionBack");
		ui._spriteList = new List<UISprite>();
		GameObject[] select = new GameObject[6];
		// Cards sit at x = -250 + 100 * i, that is -250, -150, -50, 50, 150 and 250.
		for (int i = 0; i < 6; i++)
		{
			PlanePurchase slot = Scene.Add<PlanePurchase>("Card" + (i + 1), planes);
			slot.transform.localPosition = new Vector3(-250 + 100 * i, 0, 0);
			slot.leftLimit = -400;
			slot.rightLimit = 400;
			GameObject card = Scene.Obj(Cards[i], slot.gameObject);
			PlaneLockManager lockManager = card.AddComponent<PlaneLockManager>();
			lockManager.Key = "KEY_FOR__PLANE_LOCKED_" + Keys[i] + "_PLANE";
			Scene.Add<UISprite>("UnlockImage", card, false);
			UISprite active = Scene.Add<UISprite>("Active", card, false);
			lockManager.ActiveSprite = active.gameObject;
			ui._spriteList.Add(active);
			// Sends BuyPressed with the button to the anchor. The store's buy buttons send the
			// same message name, but to the store panel.
			GameObject buy = Scene.Button("Buy", card, anchor, "BuyPressed");
			lockManager.PurchaseButton = buy.GetComponent<UIButton>();
			Scene.Add<UISprite>("Background", buy).spriteName = "btn-buy";
			Scene.Label("Label", buy, Prices[i].ToString());
			select[Selects[i] - 1] = Scene.Button("Select", card, anchor, "PlaneSelected" + Selects[i]);
		}
		ui.Plane1 = select[0]; ui.Plane2 = select[1]; ui.Plane3 = select[2];
		ui.Plane4 = select[3]; ui.Plane5 = select[4]; ui.Plane6 = select[5];

		// Built inactive, like both WaitingPopUps. Those two share a name but sit at different
		// paths, one under the anchor and one under StorePanel.
		ui._confirmationPopUp = Scene.Obj("ConfirmationPopUp", anchor, false);
		Scene.Label("Label", ui._confirmationPopUp, "Buy this plane?");
		Buttons(ui._confirmationPopUp, anchor, "YesButton:yes", "NoButton:no");
		ui._waitingPopUp = Popup("WaitingPopUp", anchor, "not enough coins");

		GameObject mine = Scene.Obj("PanelMine", anchor);
		mine.AddComponent<mineStats>();
		foreach (string s in new[] { "GoldLabel_count", "Gem_Label_count", "magnet_Label_count", "Speed_Label_gold", "Label_scorecount", "Label_markerCount" }) Scene.Label(s, mine);
		Buttons(mine, mine, "BackButton:back");
		Buttons(mine, anchor, "StoreButton:MineToStore");

		GameObject store = Scene.Obj("StorePanel", anchor);
		StorePanelController storeController = store.AddComponent<StorePanelController>();
		store.AddComponent<GoogleIABEventListener>();
		storeController._waitingPopUp = Popup("WaitingPopUp", store, "please wait...");
		Stats(store, anchor);
		BuyButtons(store);
		Buttons(store, anchor, "BackButton:LeaderboardBack");

		// The back buttons of both leaderboard panels send LeaderboardBack to the anchor.
		foreach (string s in new[] { "Leaderboard", "LeaderboardFB" }) Buttons(Scene.Obj(s, anchor), anchor, "BackButton:LeaderboardBack");

		ui.LoadingPanel = Scene.Obj("LoadingPanel", anchor, false);
		ui.LoadingPanel.AddComponent<LoadingPanel>();
		ui._loadingPercentage = Scene.Label("Label", ui.LoadingPanel, "Loading 0%");
		Scene.Add<UIProgressBar>("Progress Bar", ui.LoadingPanel).value = 0;

		// UIHandler's Awake looks up the anchor and MainScreenPanel, so it is added only after
		// both are built.
		Scene.Obj("FB").AddComponent<UIHandler>();
		Scene.Add<SoundManager>("SoundManager")._backgroundMusic = Scene.Clip("background music");
	}

	// Coins and gems (StatsUpdate); its button opens the stats panel in place of parent.
	static UILabel Stats(GameObject parent, GameObject ui)
	{
		// Returns the GemLabel. The StatsButton sends StatsSelected to ui, not to parent.
		GameObject stats = Scene.Obj("Stats", parent);
		stats.AddComponent<StatsUpdate>();
		Scene.Button("StatsButton", stats, ui, "StatsSelected");
		Scene.Label("CoinLabel", Scene.Obj("Coins", stats));
		return Scene.Label("GemLabel", Scene.Obj("Gems", stats));
	}

	// The store's buy buttons, one named after each product GoogleIABEventListener knows.
	public static void BuyButtons(GameObject store)
	{
		// StorePanelController.BuyPressed passes the button's name to GoogleIAB.purchaseProduct,
		// so renaming a button changes the product it buys.
		foreach (string product in new[] { "bag.coins", "box.coins", "chest.coins", "vault.coins", "bucket.gems.com", "pile.gems" })
			Scene.Button(product, store, store, "BuyPressed");
	}

	// A popup with its "Button/Label" message, inactive.
	static GameObject Popup(string name, GameObject parent, string text)
	{
		GameObject popup = Scene.Obj(name, parent, false);
		// The message label sits under a child named "Button".
		Scene.Label("Label", Scene.Obj("Button", popup), text);
		return popup;
	}

	// Buttons given as "Name:Handler", each sending its handler to target.
	static void Buttons(GameObject parent, GameObject target, params string[] buttons)
	{
		foreach (string b in buttons)
		{
			// A string without ':' throws IndexOutOfRangeException at part[1].
			string[] part = b.Split(':');
			Scene.Button(part[0], parent, target, part[1]);
		}
	}
}
