// Part of the stand-in for the Unity engine (not the engine): Time, Application, Input, Debug, PlayerPrefs, Screen, GUI, plain holders.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum KeyCode { Escape = 27, Space = 32, B = 98, L = 108, R = 114 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	//! a fixed step of 1/60 s a frame
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime => 1f / 60f;
	}

	public static class Application
	{
		internal static string dataPath;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isEditor => false;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		//! the folder the host set, else a fresh temporary one
		public static string persistentDataPath
		{
			get
			{
				// Unless the host sets dataPath, each run gets a new randomly named folder, so
				// saved files are not found again on the next run, unlike Unity's fixed folder for
				// each application.
				dataPath ??= Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		//! the load takes effect at the end of the frame
		public static void LoadLevel(string name) => Engine.RequestLoad(Engine.LevelIndex(name), name);
		public static void LoadLevel(int index) => Engine.RequestLoad(index, index.ToString());
		public static AsyncOperation LoadLevelAsync(string levelName) => Engine.RequestLoadAsync(levelName);
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	//! values come from the host (Host.Tap, PressKey, SetAxis, SetTilt)
	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static bool pendingTap, tap;

		public static Vector3 acceleration { get; internal set; } = new Vector3(0, 0, -1);
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
		/// <summary>
		/// A host tap counts as a release of button 0 on the same frame that it also counts as a
		/// touch, while Unity reports press and release on separate frames.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => tap && button == 0;
		public static int touchCount => tap ? 1 : 0;

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			// Every touch is reported in phase Began with no position, unlike Unity, which follows
			// each touch through Moved, Stationary and Ended.
			return new Touch { phase = TouchPhase.Began };
		}

		// pressed keys are held for one frame and released the next
		internal static void BeginFrame()
		{
			keysUp = keys;
			keys = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
			tap = pendingTap;
			pendingTap = false;
			GUI.BeginFrame();
		}

		internal static void Reset()
		{
			axes.Clear();
			pendingKeys.Clear();
			keys.Clear();
			keysUp.Clear();
			pendingTap = tap = false;
			acceleration = new Vector3(0, 0, -1);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);

		static void Write(string line)
		{
			Console.Out.WriteLine(line);
			Host.Log.Add(line);
		}
	}

	//! in memory, kept across level loads
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static bool HasKey(string key) => ints.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
		/// <summary>
		/// Writes nothing, unlike Unity, which flushes the preferences to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	//! draws nothing; a button is pressed when the host pressed its text for this frame
	public static class GUI
	{
		static HashSet<string> pressed = new HashSet<string>();
		internal static HashSet<string> pending = new HashSet<string>();

		public static Color color = Color.white;
		public static bool Button(Rect position, string text) => pressed.Contains(text);
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }

		internal static void BeginFrame()
		{
			pressed = pending;
			pending = new HashSet<string>();
		}

		internal static void Reset()
		{
			pressed.Clear();
			pending.Clear();
			color = Color.white;
		}
	}

	//! editor drawing: nothing
	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// ---- plain holders where the engine would draw or play ----

	public class Renderer : Component { public bool enabled = true; }
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh; }
	public class Mesh : Object { }
	public class LODGroup : Component { }
	public class Light : Behaviour { }
	public class AudioClip : Object { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public class Camera : Behaviour
	{
		//! the enabled camera of an active object tagged "MainCamera"
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		//! reads a PNG's size from its IHDR chunk; false for bytes that are no PNG
		public bool LoadImage(byte[] data)
		{
			// Only the width and height are read from the header; no pixels are decoded, and JPG
			// bytes give false, unlike Unity, which decodes both PNG and JPG data.
			if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(PngSignature)
				|| data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}
}
