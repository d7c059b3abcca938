// Stand-in for the Unity engine (not the engine): the host that keeps the scenes, runs frames in the
// engine's order, calls the scripts' messages, takes a player's input and reports what a player
// would see or hear; with Application, Input, Time, Screen, PlayerPrefs and the other statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Drawn> drawn = new List<Drawn>();
		static readonly Dictionary<string, (string name, Action build)> scenes = new Dictionary<string, (string, Action)>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
		internal static string pendingLoad;
		internal static float now, delta, frameTime, fixedTime;
		internal static Vector3 mouse, lastMouse;
		internal static bool mouseDown, mouseUp;
		internal static KeyCode key;
		static Vector3? click;
		static GameObject pressed;
		static bool pressStarted;

		public const float FrameTime = 1 / 60f;
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		/// <summary>Where PlayerPrefs.Save writes; none in tests.</summary>
		public static string PrefsFile { get; private set; }
		public static bool HasQuit { get; internal set; }
		/// <summary>Each line a player would see or hear, since the last Reset.</summary>
		public static readonly List<string> Reports = new List<string>();
		public static event Action<string> Reported;
		/// <summary>What OnGUI drew in the last frame.</summary>
		public static IReadOnlyList<Drawn> Gui => drawn;

		internal static IEnumerable<GameObject> InScene => objects.Where(g => g.InScene).ToList();

		internal static List<T> Components<T>() => InScene.SelectMany(g => g.components.OfType<T>()).ToList();

		/// <summary>Registers a scene of the Build Settings.</summary>
		public static void Scene(string name, Action build) => scenes[name] = (name, build);

		/// <summary>Keeps the object and its children out of the scene, to be instantiated.</summary>
		public static GameObject Prefab(GameObject g)
		{
			g.prefab = true;
			return g;
		}

		/// <summary>Empties the world, the time, the reports and the prefs (read again from the file when one is named).</summary>
		public static void Reset(string prefsFile = null, int seed = 0)
		{
			Clear();
			Reports.Clear();
			drawn.Clear();
			now = delta = frameTime = fixedTime = 0;
			pendingLoad = null;
			HasQuit = false;
			AudioListener.volume = 1;
			Random.generator = new System.Random(seed);
			PrefsFile = prefsFile;
			PlayerPrefs.Load(prefsFile);
		}

		/// <summary>Loads the scene now, as the first scene.</summary>
		public static void Start(string scene) => Load(scene);

		internal static void Report(string line)
		{
			Reports.Add(line);
			Reported?.Invoke(line);
		}

		public static void Click(float x, float y)
		{
			mouse = new Vector3(x, y);
			click = mouse;
			mouseDown = mouseUp = true;
			Frame();
		}

		/// <summary>Presses on the named object: it gets OnMouseDown, then OnMouseDrag each frame until Release.</summary>
		public static void Press(string name, float x, float y)
		{
			pressed = GameObject.Find(name);
			if (pressed == null)
				Report("no object " + name);
			mouse = new Vector3(x, y);
			mouseDown = pressStarted = true;
			Frame();
		}

		public static void Move(float x, float y)
		{
			mouse = new Vector3(x, y);
			Frame();
		}

		public static void Release()
		{
			pressed = null;
			mouseUp = true;
			Frame();
		}

		public static void Key(KeyCode k)
		{
			key = k;
			Frame();
		}

		public static void Wait(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--)
				Frame();
		}

		/// <summary>One frame of 1/60 s: Start, fixed steps with the physics, mouse messages, Update,
		/// coroutines, what was destroyed leaves, OnGUI, what OnGUI destroyed leaves and a pending
		/// LoadLevel is carried out.</summary>
		public static void Frame()
		{
			RunStarts();
			frameTime += FrameTime;
			delta = Physics.Step;
			while (fixedTime + Physics.Step <= frameTime + 1e-4f)
			{
				now = fixedTime += Physics.Step;
				Send("FixedUpdate");
				Physics.Simulate();
			}
			now = frameTime;
			delta = FrameTime;
			if (pressed != null && !pressed.destroyed)
				SendTo(pressed, pressStarted ? "OnMouseDown" : "OnMouseDrag", null);
			Send("Update");
			foreach (var c in coroutines.Where(c => c.resume <= now).ToList())
			{
				coroutines.Remove(c);
				if (c.owner != null)
					StartCoroutine(c.owner, c.routine);
			}
			RemoveDestroyed();
			drawn.Clear();
			Send("OnGUI");
			mouseDown = mouseUp = pressStarted = false;
			click = null;
			key = KeyCode.None;
			lastMouse = mouse;
			RemoveDestroyed();
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				Load(name);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				coroutines.Add((owner, routine, routine.Current is WaitForSeconds w ? now + w.seconds : 0));
		}

		internal static bool Button(Rect r, string text)
		{
			drawn.Add(new Drawn("Button", r, text));
			return click.HasValue && r.Contains(click.Value);
		}

		static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out var scene))
			{
				Report("unknown scene " + name);
				return;
			}
			Clear();
			Application.loadedLevelName = scene.name;
			Report("loaded " + scene.name);
			scene.build();
		}

		static void Clear()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			Physics.ignored.Clear();
			Physics.contacts.Clear();
			pressed = null;
		}

		static void RemoveDestroyed()
		{
			foreach (Object o in destroyQueue.ToList())
				Remove(o);
			destroyQueue.Clear();
		}

		static void Remove(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList())
					Remove(child.gameObject);
				g.transform.parent?.children.Remove(g.transform);
				g.components.ForEach(c => c.destroyed = true);
				objects.Remove(g);
			}
			else if (o is Component c && !(c is Transform))
				c.gameObject.components.Remove(c);
			o.destroyed = true;
		}

		static IEnumerable<MonoBehaviour> Live => Components<MonoBehaviour>().Where(b => b.enabled);

		static void RunStarts()
		{
			List<MonoBehaviour> fresh;
			while ((fresh = Live.Where(b => !b.started).ToList()).Count > 0)
				foreach (MonoBehaviour b in fresh)
				{
					b.started = true;
					Call(b, "Start", null);
				}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour b in Live.Where(b => b.started).ToList())
				Call(b, message, null);
		}

		internal static void SendTo(GameObject g, string message, object argument)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.started).ToList())
				Call(b, message, argument);
		}

		/// <summary>Public or not, declared in the class or a base class, with or without its parameter.</summary>
		static void Call(MonoBehaviour b, string message, object argument)
		{
			if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == message);
				methods[(b.GetType(), message)] = m;
			}
			try
			{
				m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Report($"error {b.GetType().Name}.{message}: {e.InnerException?.Message}");
			}
		}
	}

	public enum KeyCode { None, Escape }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Carried out at the end of the frame.</summary>
		public static void LoadLevel(string name) => Host.pendingLoad = name;

		public static void OpenURL(string url) => Host.Report("url " + url);

		public static void Quit()
		{
			Host.HasQuit = true;
			Host.Report("quit");
		}
	}

	public static class Input
	{
		/// <summary>y up from the bottom of the screen.</summary>
		public static Vector3 mousePosition => new Vector3(Host.mouse.x, Host.ScreenHeight - Host.mouse.y, 0);

		public static bool GetMouseButtonDown(int button) => button == 0 && Host.mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Host.mouseUp;
		public static bool GetKeyDown(KeyCode key) => Host.key == key;

		/// <summary>The frame's mouse movement in pixels times 0.1, y up.</summary>
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? (Host.mouse.x - Host.lastMouse.x) * 0.1f : axisName == "Mouse Y" ? (Host.lastMouse.y - Host.mouse.y) * 0.1f : 0;
	}

	public static class Time
	{
		public static float time => Host.now;
		public static float deltaTime => Host.delta;
		/// <summary>The time the host has played since Reset.</summary>
		public static float realtimeSinceStartup => Math.Max(Host.frameTime, Host.now);
	}

	public static class Screen
	{
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
	}

	/// <summary>In memory; Save writes key=value lines to the host's prefs file.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value.ToString();
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;

		public static void Save()
		{
			if (Host.PrefsFile != null)
				File.WriteAllLines(Host.PrefsFile, values.Select(p => p.Key + "=" + p.Value));
		}

		internal static void Load(string file)
		{
			values.Clear();
			if (file != null && File.Exists(file))
				foreach (string line in File.ReadAllLines(file).Where(l => l.Contains('=')))
					values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Report("log " + message);
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
