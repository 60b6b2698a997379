using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MenuTests
{
	readonly ITestOutputHelper o;
	public MenuTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		Play.Menu();
		Play.Click("UI Root/Camera/Anchor/MainScreenPanel/PlayButton");
		for (int i = 0; i < 10 && Application.loadedLevelName != "3.1 EndlessMode"; i++) Play.Frames(1);
		o.WriteLine("level " + Application.loadedLevelName);
		Play.Frames(2);
		Play.Tap();
		for (int s = 0; s < 320; s++)
		{
			GameObject tut = GameObject.Find("UI Root/Camera/Anchor/TutorialPanel");
			if (tut != null && tut.activeInHierarchy) { o.WriteLine(s + " tutorial"); Scene.Click("UI Root/Camera/Anchor/TutorialPanel/SkipButton"); }
			Player p = GameObject.Find("Player")?.GetComponent<Player>();
			for (int f = 0; f < 60 && p != null; f++) { float z = p.position.z; Host.SetTilt(z > 110 && z < 200 ? 0.33f : 0f, 0f); Play.Frames(1); }
			if (p == null) { o.WriteLine(s + " no player, level " + Application.loadedLevelName); break; }
			o.WriteLine(s + " z=" + p.position + " tokens=" + p.numTokens + " saved=" + PlayerPrefs.GetInt("KEY_FOR_NO_OF_TOKEN_COINS") + " state=" + GameObject.Find("GameLogic").GetComponent<GameLogic>().gameState);
		}
		foreach (var l in Host.Log) if (l.Contains("Exception")) o.WriteLine(l);
	}
}
