// Part of the stand-in for the Unity engine (not the engine): the engine services (time,
// screen, input, application, player prefs, debug log) and Engine, the host's handle that runs
// frames and feeds input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>What the engine's player loop does, driven by the host (a program or a test).</summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> toDestroy = new List<Object>();
		static string pendingLevel;
		static Dictionary<string, int> levelIndex = new Dictionary<string, int>();

		/// <summary>Every Debug line, errors starting "Error: " and warnings "Warning: ".</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Every URL given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>The name of every clip an AudioSource played.</summary>
		public static readonly List<string> Played = new List<string>();

		/// <summary>Called with the level's name during a level load, after the old objects are
		/// gone: the host builds that level's objects here.</summary>
		public static Action<string> LevelLoading;

		/// <summary>Runs one frame: a pending level load, Start on new behaviours, Update, the
		/// coroutines, one OnGUI pass; then the objects given to Destroy go.</summary>
		public static void Frame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			if (pendingLevel != null) LoadLevel();

			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !b.enabled || b.destroyed) continue;
				b.started = true;
				Messages.Send(b, "Start", null);
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && b.enabled && !b.destroyed && b.gameObject.active) Messages.Send(b, "Update", null);
			}
			foreach (GameObject go in scene.ToArray())
			{
				if (!go.active) continue;
				foreach (Component c in go.components) if (c is Animation && ((Animation)c).enabled) ((Animation)c).Advance(Time.deltaTime);
			}
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.owner == null) c.done = true;
				else if (c.lastFrame < Time.frameCount && c.Ready) c.Step();
			}
			routines.RemoveAll(c => c.done);

			GUI.BeginPass();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started || !b.enabled || b.destroyed || !b.gameObject.active) continue;
				GUI.BeginOnGUI();
				Messages.Send(b, "OnGUI", null);
			}

			foreach (Object o in toDestroy.ToArray()) Object.DestroyImmediate(o);
			toDestroy.Clear();
			Input.clickPending = false;
			Input.keys.Clear();
			Input.inputString = "";
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in scene.ToArray())
			{
				if (go.transform.parent == null && !go.keep) Object.DestroyImmediate(go);
			}
			if (!levelIndex.ContainsKey(name)) levelIndex[name] = levelIndex.Count + 1;
			Application.loadedLevelName = name;
			if (LevelLoading != null) LevelLoading(name);
			foreach (MonoBehaviour b in Behaviours()) Messages.Send(b, "OnLevelWasLoaded", levelIndex[name]);
		}

		internal static void QueueLevel(string name) { pendingLevel = name; }

		/// <summary>The behaviours on active scene objects, in creation order.</summary>
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in scene)
			{
				if (!go.active) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		/// <summary>Sends OnApplicationQuit to every behaviour.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours()) Messages.Send(b, "OnApplicationQuit", null);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>Moves the mouse to a point in GUI coordinates (top left origin).</summary>
		public static void MoveMouse(float x, float y) { Input.guiMouse = new Vector2(x, y); }

		/// <summary>A click at a point in GUI coordinates in the next frame: the mouse button is
		/// down during that frame and the first GUI control under the point takes the click.</summary>
		public static void Click(float x, float y)
		{
			MoveMouse(x, y);
			Input.clickPending = true;
		}

		/// <summary>The key goes down in the next frame and up that many frames later. Backspace also
		/// types '\b'.</summary>
		public static void PressKey(KeyCode key, int frames = 1)
		{
			Input.keys.Add(key);
			Input.releases[key] = Time.frameCount + 1 + frames;
			if (key == KeyCode.Backspace) Input.inputString += "\b";
		}

		/// <summary>Text typed in the next frame; the focused TextField takes it.</summary>
		public static void Type(string text) { Input.inputString += text; }

		/// <summary>A prefab: a game object with a Renderer and a blank material that is an asset, not in the scene.
		/// Instantiate puts copies of it in the scene.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name, true);
			((Renderer)go.AddComponent(typeof(Renderer))).material = new Material((Shader)null);
			return go;
		}

		/// <summary>Forgets all objects, records, input and settings.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) Object.DestroyImmediate(go);
			scene.Clear();
			routines.Clear();
			toDestroy.Clear();
			pendingLevel = null;
			levelIndex.Clear();
			LevelLoading = null;
			Log.Clear();
			OpenedUrls.Clear();
			Played.Clear();
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			SetScreen(800, 600);
			Input.guiMouse = Vector2.zero;
			Input.clickPending = false;
			Input.keys.Clear();
			Input.releases.Clear();
			Input.inputString = "";
			Application.loadedLevelName = Application.dataPath = Application.srcValue = "";
			Application.isWebPlayer = false;
			PlayerPrefs.values.Clear();
			AudioListener.volume = 1;
			RenderTexture.active = null;
			Random.source = new System.Random(0);
			GUI.Reset();
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 600;
	}

	public static class Input
	{
		internal static Vector2 guiMouse;
		internal static bool clickPending;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Dictionary<KeyCode, int> releases = new Dictionary<KeyCode, int>();

		/// <summary>Pixels from the bottom left of the screen.</summary>
		public static Vector3 mousePosition { get { return new Vector3(guiMouse.x, Screen.height - guiMouse.y, 0); } }

		public static string inputString { get; internal set; } = "";

		public static bool GetMouseButton(int button) { return button == 0 && clickPending; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { int frame; return releases.TryGetValue(key, out frame) && frame == Time.frameCount; }
	}

	public enum KeyCode
	{
		Backspace,
		RightArrow, LeftArrow,
		Keypad1, Keypad2, Keypad3,
		B, H, N
	}

	public static class Application
	{
		/// <summary>Set by the host: the folder of the game's data.</summary>
		public static string dataPath = "";
		public static bool isEditor { get { return false; } }
		/// <summary>Set by the host: the game was built for the web player, on the page srcValue.</summary>
		public static bool isWebPlayer;
		public static string srcValue = "";

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>The level loads at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Engine.QueueLevel(name); }

		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
	}

	/// <summary>Kept in memory only.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetString(string key, string value) { values[key] = value; }
		public static string GetString(string key) { string v; return values.TryGetValue(key, out v) ? v : ""; }
	}

	/// <summary>Writes to the console and to Engine.Log.</summary>
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write("" + message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		static void Write(string line)
		{
			Console.WriteLine(line);
			Engine.Log.Add(line);
		}
	}
}
