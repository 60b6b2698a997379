using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the host's own levels, as a player would.
public static class Play
{
	// A fresh save, the menu loaded.
	public static void Menu()
	{
		Levels.Start();
	}

	// A level opened from a fresh start, its intro shown.
	public static void Level(string name)
	{
		Levels.Start();
		Application.LoadLevel(name);
		// Waits two frames after loading before the intro is checked.
		Frames(2);
	}

	// A level opened and started with a tap.
	public static void Started(string name)
	{
		Level(name);
		Tap();
		Frames(1);
	}

	public static void Frames(int count)
	{
		Host.Run(count);
	}

	public static void Seconds(float seconds)
	{
		// Converts seconds at 60 frames per second: 0.75 s runs 45 frames, and 0.005 s rounds to
		// none.
		Host.Run(Mathf.RoundToInt(seconds * 60f));
	}

	public static void Tap()
	{
		Host.Tap();
		// The extra frame lets the game handle the tap before the caller checks state.
		Host.Frame();
	}

	public static void Click(string path)
	{
		// Fails the test when no button took the click.
		Assert.True(Scene.Click(path), "no clickable button at " + path);
		Host.Frame();
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static bool Logged(string text)
	{
		return Host.Log.Any(line => line.Contains(text));
	}

	public static void NoExceptions()
	{
		Assert.DoesNotContain(Host.Log, line => line.Contains("Exception"));
	}
}
