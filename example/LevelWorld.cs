using System.Collections.Generic;
using UnityEngine;

// The world side of a game level: the player with its plane and ball, the camera, the GameLogic, the marker and a
// track along +z (x = 0, y = 1) that a player flying straight (20 units/s) meets in this order (z):
// 12 15 18 tokens, 22 boost, 26 magnet, 30 kami gem; 34 38 42 tutorial coins (magnet, gold, boost) in the left lane (x = -3);
// 44 Swipe sector (no swiping), 46 SwipeLeft (no roll), 49 Swipe sector (swiping), 51 SwipeRight, 56 swipeup,
// 61 swipedown, 66..72 height checkpoint, 75 widthRange (6); 78 rightturn .. leftturn at 92 .. back on x = 0 near
// z 84 (see the detour below);
// 100 marker (then 300, 500...); 106 wardash (to 125); car 1 (lane x = 5) at 118 starts when the player is 60 away;
// 130 sonicboom; 140 obstacle (crumples), 150 parked car 2 (lane x = -5), 160 obstacle (ball), 190 obstacle (slows
// the ball, which dies before the marker at 300). Steering to x = +-3 after z 100 passes the obstacles and the cars.
// Endless: this track is the first chase block (0..300); two blocks of 100 (tokens, a car) go ahead of it in turn,
// and the ground ("TrackDefaultElements") follows the camera.
public static class LevelWorld
{
	/// <summary>
	/// Each of the three plane parts gets one child per name, and the glow mesh is taken from
	/// "Simple".
	/// </summary>
	static readonly string[] PlaneNames = { "Beast", "Fire", "Kami", "Leaf", "Lightning", "Simple", "Water" };

	/// <summary>
	/// Needs LevelUi.Build to have run first: the joins at the end find "UI Root" and the HUD path
	/// and fail without them.
	/// </summary>
	public static void Build(bool endless)
	{
		GameObject cam = Scene.Obj("Main Camera");
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 4f, -8f);

		// the player: "Player" holds both controllers; everything is at the world origin so local = world
		GameObject playerGo = Scene.Obj("Player");
		Player player = playerGo.AddComponent<Player>();
		playerGo.AddComponent<SwipeController>();
		// One TiltControls is shared by the plane and the ball.
		TiltControls tilt = playerGo.AddComponent<TiltControls>();

		GameObject pc = Controller("PlaneController", playerGo);
		PlaneController plane = pc.AddComponent<PlaneController>();
		pc.AddComponent<PlaneHeightModifier>().modified = 4f;
		pc.AddComponent<WidthRangeChange>();
		plane._tiltControls = tilt;
		plane._baseVelocity = 10f;
		plane._sfxPlaneSwing = Scene.Clip("sfx_plane_swing");
		GameObject glow = null;
		// After the loop, glow is the last part, so the glow mesh is "Paper_Plane_01_Glow/Simple".
		// Reordering the array changes which mesh is used.
		foreach (string part in new[] { "plane", "CPlane", "Paper_Plane_01_Glow" })
		{
			glow = Scene.Obj(part, pc);
			foreach (string name in PlaneNames) Scene.Obj(name, glow);
		}
		plane._magneticGlowMesh = glow.transform.Find("Simple").gameObject;
		plane._SonicBoom = Scene.Obj("SonicBoom", playerGo); // put on the plane when shown
		plane._SonicBoom.AddComponent<AdjustPosition>().Target = pc;
		// The path starts at the WarDash pickup (z 106), rises to y 4 at z 115 and comes down at z
		// 125. iTween looks it up by the name "wardashpath".
		iTweenPath dash = pc.AddComponent<iTweenPath>();
		dash.pathName = "wardashpath";
		dash.nodes = new List<Vector3> { new Vector3(0f, 1f, 106f), new Vector3(0f, 4f, 115f), new Vector3(0f, 1f, 125f) };

		GameObject bc = Controller("BallController", playerGo);
		BallController ball = bc.AddComponent<BallController>();
		ball._tiltControls = tilt;
		ball._baseVelocity = 10f;
		ball._sfxBallRoll = Scene.Clip("sfx_ball_roll");

		player._planeController = plane;
		player._ballController = ball;
		player._sfxEnterBallMode = Scene.Clip("sfx_enter_ball");
		player._sfxEnterPlaneMode = Scene.Clip("sfx_enter_plane");
		player._sfxPickupBoost = Scene.Clip("sfx_pickup_boost");
		player._sfxPickupToken = Scene.Clip("sfx_pickup_token");
		player._sfxPlaneCollide = Scene.Clip("sfx_plane_collide");
		player._sfxBallCollide = Scene.Clip("sfx_ball_collide");
		player._sfxPickupMagnet = Scene.Clip("sfx_pickup_magnet");
		player._sfxPickupWrapDash = Scene.Clip("sfx_pickup_wardash");
		GameObject fx = Scene.Obj("PlayerEffects");
		player._particleEnterBallMode = Scene.Particles("EnterBallMode", fx);
		player._particleEnterPlaneMode = Scene.Particles("EnterPlaneMode", fx);
		player._particlePickupToken = new[] { Scene.Particles("PickupToken", fx) };
		player._particlePickupBoost = Scene.Particles("PickupBoost", fx);
		player._particlePlaneCollide = Scene.Particles("PlaneCollide", fx);
		player._particleBallCollide = Scene.Particles("BallCollide", fx);
		// These three are set by field name, and each holds a single particle system.
		Scene.SetField(player, "_particleMagnet", new[] { Scene.Particles("PickupMagnet", fx) });
		Scene.SetField(player, "_particleKamiGem", new[] { Scene.Particles("PickupKamiGem", fx) });
		Scene.SetField(player, "_particleBoost", new[] { Scene.Particles("BoostToken", fx) });
		// With the plane controller at y 1, the -1 offset puts the shadow at y 0.
		SetPosition shadow = Scene.Add<SetPosition>("PlaneShadow");
		shadow.Target = pc;
		shadow.YOffset = -1f;

		// the game's logic, with the tutorial beside it
		GameObject logicGo = Scene.Obj("GameLogic");
		GameLogic logic = logicGo.AddComponent<GameLogic>();
		logic.gameMode = endless ? GameMode.ChaseMode : GameMode.NormalMode;
		logic.chaseModeGoals = ChaseModeGoals.None;
		// The tutorial buttons send their messages to this object (see the joins below), so
		// Tutorial must stay on it.
		Tutorial tutorial = logicGo.AddComponent<Tutorial>();

		// the marker: Marker places itself 100 ahead of the plane; its parent is what its raycast asks about
		Marker marker = Scene.Add<Marker>("Marker", Scene.Obj("Markers"));
		// Marker's object must already carry a BoxCollider, or this is null.
		BoxCollider markerBox = marker.GetComponent<BoxCollider>();
		markerBox.isTrigger = true;
		// 20 wide and 20 high, so the player meets it at any steering or height; it is 2 deep
		// along z.
		markerBox.size = new Vector3(20f, 20f, 2f);
		GameObject[] digits = new GameObject[4];
		for (int i = 0; i < 4; i++) digits[i] = Scene.Add<MeshFilter>("Digit" + i, marker.gameObject).gameObject;
		Mesh[] meshes = new Mesh[10];
		for (int i = 0; i < 10; i++) meshes[i] = new Mesh { name = "Number" + i };
		Scene.SetField(marker, "displayObjects", digits);
		Scene.SetField(marker, "countMeshes", meshes);
		Scene.SetField(marker, "notificationSound", Scene.Clip("sfx_marker"));

		// the track: a plain parent in normal levels, the first chase block in the endless one
		GameObject track = endless ? null : Scene.Obj("Track");
		if (endless)
		{
			GameObject chase = Scene.Obj("ChaseTracks");
			chase.AddComponent<ChaseTrackManager>().playerCamera = camera;
			track = Block("Block1", chase, 0f, 300f, true);
			for (int b = 2; b <= 3; b++)
			{
				// Both start at z -100, behind the player. Their contents are offset by that:
				// tokens at z -70, -50 and -30, and the car at z -40.
				GameObject block = Block("Block" + b, chase, -100f, 100f, false);
				for (int i = 0; i < 3; i++) Pickup("Token", "fold_token", block, 0f, 30f + 20f * i);
				Car("Car", block, new Vector3(5f, 0.5f, 60f), false);
			}
			GameObject ground = Scene.Obj("TrackDefaultElements");
			ground.transform.position = new Vector3(0f, 0f, 100f);
			// With its centre at z 100, a length of 400 covers z -100 to 300, from the waiting
			// blocks to the end of Block1.
			Scene.Obj("GroundPlaneCollision", ground).transform.localScale = new Vector3(40f, 1f, 400f);
		}

		for (int i = 0; i < 3; i++) Pickup("Token" + (i + 1), "fold_token", track, 0f, 12f + 3f * i);
		Pickup("BoostToken", "boost_token", track, 0f, 22f);
		Pickup("MagnetToken", "boost_magnet", track, 0f, 26f).gameObject.AddComponent<OnHItMagnet>();
		Pickup("KamiGem", "kami_gem", track, 0f, 30f);
		// the tutorial coins, magnet first: its part of the tutorial is the one that starts the "next" sequence
		Pickup("BoostMagnet_tutorial", "boost_magnet", track, -3f, 34f);
		Pickup("GoldToken_tutorial", "fold_token", track, -3f, 38f);
		Pickup("BoostToken_token", "boost_token", track, -3f, 42f);

		string[] swipes = { "SwipeLeft", "SwipeRight", "swipeup", "swipedown" };
		for (int i = 0; i < 4; i++) Zone(swipes[i], track, 0f, 46f + 5f * i, 10f, 1f);
		// Both sector zones are tagged "Swipe". Only SectorParameters tells them apart, and the
		// one at 44 turns swiping off.
		Zone("Swipe", track, 0f, 44f, 10f, 1f).AddComponent<SectorParameters>().canSwipe = false;
		Zone("Swipe", track, 0f, 49f, 10f, 1f).AddComponent<SectorParameters>();
		// Centre 69 and depth 6 cover z 66 to 72.
		Zone("HeightCheckpoint", track, 0f, 69f, 10f, 6f);
		Zone("widthRange", track, 0f, 75f, 10f, 1f).AddComponent<WidthAmount>()._Amount = 6f;
		// a detour: right at z 78 (the plane runs along +x at its path's z), straight on at x 8, left at z 92 (the plane
		// goes back to its path's z, about 84), straight on at x 0; the zones are wide enough for any steering
		Zone("rightturn", track, 0f, 78f, 10f, 2f);
		// Each movestraight zone is 10 deep: the first covers z 73 to 83 at x 8, the second z 80
		// to 90 at x 0.
		Zone("movestraight", track, 8f, 78f, 2f, 10f);
		// At 8 wide it spans x 4 to 12, so the plane meets it however it is steered on the x 8
		// leg.
		Zone("leftturn", track, 8f, 92f, 8f, 2f);
		Zone("movestraight", track, 0f, 85f, 2f, 10f);

		Pickup("WarDash", "wardash", track, 0f, 106f);
		// With activationDistance 60, car 1 starts when the player reaches about z 58.
		Car("Car1", track, new Vector3(5f, 0.5f, 118f), false);
		Zone("sonicboom", track, 0f, 130f, 10f, 1f);
		Car("Car2", track, new Vector3(-5f, 0.5f, 150f), true);
		// Obstacles are 4 wide at x 0 (x -2 to 2), so a player at x +-3 passes them.
		Obstacle("Obstacle1", track, 140f);
		Obstacle("Obstacle2", track, 160f);
		Obstacle("Obstacle3", track, 190f);

		Light light = Scene.Add<Light>("FlickerLight", track);
		light.transform.position = new Vector3(8f, 6f, 40f);
		light.gameObject.AddComponent<LightOnOff>();
		GameObject bat = Scene.Obj("Bat", track);
		bat.transform.position = new Vector3(-8f, 6f, 60f);
		bat.AddComponent<batItween>();
		iTweenPath batPath = Scene.Add<iTweenPath>("batpath1", track);
		batPath.pathName = "batpath1";
		batPath.nodes = new List<Vector3> { new Vector3(-8f, 6f, 60f), new Vector3(0f, 8f, 90f), new Vector3(8f, 6f, 120f) };
		batPath.gameObject.AddComponent<gizmoz>();

		// joins to the UI built before
		UiManager ui = GameObject.Find("UI Root").GetComponent<UiManager>();
		player._panelLogicHud = ui._panelLogicHUD;
		// This path must keep the "Bottomleft" spelling used by LevelUi.
		player._revivebutton = GameObject.Find("PanelHUD/Bottomleft/ReviveButton");
		player._revivebutton.GetComponent<ButtonMessage>().target = playerGo;
		tutorial.TutorialPanel = ui.TutorialPanel;
		// The tutorial panel is built inactive, so the true argument is what makes these buttons
		// found.
		foreach (ButtonMessage button in ui.TutorialPanel.GetComponentsInChildren<ButtonMessage>(true)) button.target = logicGo;
		// Null in endless levels, which build no level complete panel; the same holds for
		// PanelGameOver below.
		if (ui._panelLevelComplete != null) ui._panelLevelComplete._player = player;
		GameObject over = GameObject.Find("PanelGameOver");
		if (over != null) logic._panelLogicGameOver = over.GetComponent<PanelLogicGameOver>();
	}

	// A controller under the player: rigidbody, a 1-unit box and the "Player" tag the triggers look for.
	static GameObject Controller(string name, GameObject player)
	{
		// Both controllers sit 1 above the player's origin with the same tag, so either one meets
		// the triggers.
		GameObject go = Scene.Obj(name, player, new Vector3(0f, 1f, 0f));
		go.tag = "Player";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A trigger zone across the track, tagged with its name.
	static GameObject Zone(string tag, GameObject parent, float x, float z, float width, float depth)
	{
		// Unlike Pickup and Car, this adds no parent offset, and neither does Obstacle. Every
		// parent passed to them sits at z 0.
		return Scene.Trigger(tag, tag, parent, new Vector3(x, 1f, z), new Vector3(width, 10f, depth));
	}

	// A pickup at its scaled-in size (PickupItem scales it 0 -> 0.7 when the player is 70 away): "Mesh" and "GlowPlane".
	static PickupItem Pickup(string name, string type, GameObject parent, float x, float z)
	{
		GameObject go = Scene.Trigger(name, "PickupItem", parent, new Vector3(x, 1f, z) + parent.transform.position, Vector3.one * 0.7f);
		// The box scales with the object: 3 x 8 x 2 at scale 0.7 is 2.1 x 5.6 x 1.4 in the world.
		go.GetComponent<BoxCollider>().size = new Vector3(3f, 8f, 2f);
		Scene.Add<MeshRenderer>("Mesh", go);
		Scene.Add<MeshRenderer>("GlowPlane", go);
		PickupItem item = go.AddComponent<PickupItem>();
		item._type = type;
		return item;
	}

	static void Obstacle(string name, GameObject parent, float z)
	{
		Scene.Trigger(name, "Untagged", parent, new Vector3(0f, 1f, z), new Vector3(4f, 8f, 1f)).AddComponent<CollidableObject>();
	}

	// A car along z (turned so that its right, where it drives, is +z) under its "Vehicle" parent, with its body.
	static void Car(string name, GameObject parent, Vector3 position, bool parked)
	{
		GameObject car = Scene.Obj(name, parent);
		car.tag = "Vehicle";
		car.transform.position = position + parent.transform.position;
		// A yaw of -90 turns local +x to world +z.
		car.transform.eulerAngles = new Vector3(0f, -90f, 0f);
		Scene.Trigger("Body", "Untagged", car, car.transform.position, new Vector3(2f, 2f, 4f)).AddComponent<CollidableObject>();
		CarController c = car.AddComponent<CarController>();
		c.acceleration = 12f;
		c.maxSpeed = 12f;
		c.deceleration = 24f;
		c.distanceTillStop = 12f;
		c.activationDistance = 60f;
		c.standsStill = parked;
	}

	/// <summary>
	/// length becomes the ModularBox zScale; only Block1 is marked as the first block.
	/// </summary>
	static GameObject Block(string name, GameObject parent, float z, float length, bool first)
	{
		GameObject block = Scene.Obj(name, parent);
		block.transform.position = new Vector3(0f, 0f, z);
		block.AddComponent<ModularBox>().zScale = length;
		block.AddComponent<ChaseTtack>().firstBlock = first;
		return block;
	}
}
