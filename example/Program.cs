/*
 * Runs the game without a screen, driven by standard input. It starts the levels, then reads one
 * command per line and splits it into a command word, the rest of the line, and the rest's
 * space-separated words. Execute uses these to drive Host (frames, taps, keys, axes, tilt), click
 * buttons through Scene, move objects, load levels or print labels and object state. Lines that
 * are blank or start with # are skipped. A malformed line prints "? line (message)" and reading
 * goes on.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host: loads the menu and reads typed commands until its input ends.
public static class Program
{
	public static void Main()
	{
		Levels.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			// rest keeps its inner spaces, for paths and text (click, gui, show, load). args
			// serves commands that take words or numbers.
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				Execute(command, rest, args);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("? " + line + " (" + e.Message + ")");
			}
		}
	}

	static float Number(string text)
	{
		// Invariant culture, so "0.5" parses the same whatever the machine's locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static void Execute(string command, string rest, string[] args)
	{
		switch (command)
		{
			case "run": Host.Run(args.Length > 0 ? int.Parse(args[0]) : 1); break;
			case "tap": Host.Tap(); Host.Frame(); break;
			// The KeyCode name is matched case-insensitively.
			case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true)); Host.Run(2); break;
			case "axis": Host.SetAxis(args[0], Number(args[1])); break;
			case "tilt": Host.SetTilt(Number(args[0]), Number(args[1])); break;
			case "click":
				if (!Scene.Click(rest)) Console.WriteLine("no active button at " + rest);
				Host.Frame();
				break;
			case "gui": Host.PressGui(rest); Host.Frame(); break;
			case "drag": // moves an object and its children along x, as a finger drags a scroll view's contents
				// The path is everything before the last space, so it may contain spaces. "drag A
				// B 20" gives the path "A B" and DX 20. With no space, Substring(0, -1) throws
				// ArgumentOutOfRangeException, which Main catches as an ArgumentException.
				string dragPath = rest.Substring(0, rest.LastIndexOf(' '));
				GameObject dragged = GameObject.Find(dragPath);
				if (dragged == null) Console.WriteLine(dragPath + ": not active or not there");
				else dragged.transform.localPosition += new Vector3(Number(args[args.Length - 1]), 0f, 0f);
				Host.Frame();
				break;
			case "load": Application.LoadLevel(rest); Host.Frame(); break;
			case "show":
				if (rest.Length == 0) ShowLabels(); else Show(rest);
				break;
			default: Console.WriteLine("commands: run N, tap, key NAME, axis NAME VALUE, tilt X Y, click PATH, gui TEXT, drag PATH DX, load LEVEL, show [PATH]"); break;
		}
	}

	static string PathOf(Transform t)
	{
		// Joins the names from the root down, for example "UI Root/Camera/Anchor/Stats".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static void ShowLabels()
	{
		Console.WriteLine("level " + Application.loadedLevelName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			Console.WriteLine("  " + PathOf(label.transform) + " = " + label.text);
		}
	}

	static void Show(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null)
		{
			Console.WriteLine(path + ": not active or not there");
			return;
		}
		string text = path + ": active, at " + go.transform.position + ", rotation " + go.transform.eulerAngles;
		UIWidget widget = go.GetComponent<UIWidget>();
		if (widget != null) text += ", alpha " + widget.alpha + ", colour " + widget.color;
		UILabel label = widget as UILabel;
		if (label != null) text += ", text \"" + label.text + "\"";
		UISprite sprite = widget as UISprite;
		if (sprite != null) text += ", sprite " + sprite.spriteName + ", fill " + sprite.fillAmount;
		Console.WriteLine(text);
	}
}
