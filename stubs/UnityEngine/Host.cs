// Part of the stand-in for the Unity engine (not the engine): the host-only calls (levels, frames, input), apart from Unity's API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		//! every Debug line
		public static readonly List<string> Log = new List<string>();

		//! raised when a level load takes effect (after the old scene's OnDisable / OnDestroy, before the new one is built), and by Reset
		public static event Action LevelLoading;

		//! true while a level builder runs: AddComponent calls no Awake then
		public static bool Building => Engine.building;

		//! registration order is the build index
		public static void RegisterLevel(string name, Action build) => Engine.levels.Add((name, build));

		//! destroys every object (as the app quits), forgets every level, pref, log line, input and pending work; time back to 0
		public static void Reset()
		{
			Engine.Reset();
			Log.Clear();
			RaiseLevelLoading();
		}

		public static void Frame() => Engine.Frame();

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		//! runs the action at the start of the next frame
		public static void NextFrame(Action action) => Engine.nextFrame.Add(action);

		// input for the next frame only, except axes and tilt, held until changed

		//! touchCount 1 with a Began touch, and GetMouseButtonUp(0)
		public static void Tap() => Input.pendingTap = true;

		//! GetKey during the next frame, GetKeyUp the frame after
		public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void SetTilt(float x, float y) => Input.acceleration = new Vector3(x, y, -1f);

		//! GUI.Button with that text returns true during the next frame
		public static void PressGui(string text) => GUI.pending.Add(text);

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static string PersistentDataPath { set => Application.dataPath = value; }

		internal static void RaiseLevelLoading()
		{
			try { LevelLoading?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
