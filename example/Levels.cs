using UnityEngine;

// The build's levels, in build order, each made by its builder.
public static class Levels
{
	public static readonly string[] NormalLevels = { "1.1_Normal_NewYork", "1.2_Normal_Subway", "1.3_Normal_Sewer", "1.4_Normal_Harbor" };
	public const string Menu = "0_NewUI";
	public const string Endless = "3.1 EndlessMode";

	// A fresh start: the engine reset, the levels registered and the menu loaded.
	public static void Start()
	{
		Host.Reset();
		Leaderboard.Clear();
		Host.RegisterLevel(Menu, MenuLevel.Build);
		foreach (string level in NormalLevels)
		{
			Host.RegisterLevel(level, () => BuildGameLevel(false));
		}
		Host.RegisterLevel(Endless, () => BuildGameLevel(true));
		Application.LoadLevel(Menu);
		Host.Frame();
	}

	// A game level: its UI first, then the world, which joins itself to the UI.
	static void BuildGameLevel(bool endless)
	{
		LevelUi.Build(endless);
		LevelWorld.Build(endless);
	}
}
