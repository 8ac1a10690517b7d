// Stand-in for the Unity engine (UnityEngine): the player loop, levels, time, input and the
// application, with the host side that the example and the tests drive in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's side: registers and builds levels, runs frames of 0.02 s, and clears the world.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static int frame;
		static int pendingLevel = -1;
		static readonly Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>What Debug.Log, OpenURL and errors printed.</summary>
		public static readonly List<string> log = new List<string>();
		public static bool quit;

		public static void RegisterLevel(int index, string name, Action build) { levels[index] = new KeyValuePair<string, Action>(name, build); }

		/// <summary>Marks a built object and its children as a prefab: out of the world, never awoken.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			objects.Remove(go);
			foreach (Transform child in go.transform)
				Prefab(child.gameObject);
			return go;
		}

		/// <summary>Loads a level at once, as the first scene is loaded.</summary>
		public static void LoadLevel(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept)
					Destroy(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].Key;
			building = true;
			try
			{
				levels[index].Value();
			}
			finally
			{
				building = false;
			}
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && !b.awoken && go.activeInHierarchy)
						Enable(b);
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0 && !quit; i--)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			// Every frame advances time by exactly fixedDeltaTime times timeScale, unlike Unity,
			// where deltaTime follows real frame time.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.now += Time.deltaTime;
			Each("Start");
			// FixedUpdate runs once per frame whenever timeScale is above zero, whatever its
			// value, unlike Unity, which runs it as often as scaled time fills fixedDeltaTime
			// steps.
			if (Time.timeScale > 0)
			{
				Each("FixedUpdate");
				Physics.Step();
			}
			Each("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.frame < frame && c.Ready())
					c.Step();
			coroutines.RemoveAll(c => c.done);
			Input.keys.Clear();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
				SendToAll("OnLevelWasLoaded", level);
			}
		}

		/// <summary>Sends a message to every active object, as `*` in the example and OnApplicationPause.</summary>
		public static void SendToAll(string methodName, object value)
		{
			foreach (GameObject go in objects.ToArray())
				go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Destroys everything and puts the engine's settings back, so each test starts alike.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null)
					Destroy(go);
			objects.Clear();
			coroutines.Clear();
			log.Clear();
			Time.now = 0;
			Time.timeScale = 1;
			frame = 0;
			pendingLevel = -1;
			quit = false;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Input.acceleration = Vector3.zero;
			Input.axes.Clear();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.currentResolution = new Resolution { width = 1024, height = 768 };
			AudioListener.volume = 1;
			Random.seed = 0;
		}

		internal static void Print(string line)
		{
			log.Add(line);
			Console.WriteLine(line);
		}

		internal static void LoadLevelAtEndOfFrame(int index) { pendingLevel = index; }

		internal static int LevelIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> level in levels)
				if (level.Value.Key == name)
					return level.Key;
			throw new ArgumentException("No level named " + name);
		}

		static void Each(string message)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					// Start once before the first update, the updates only after it.
					if (c is Behaviour b && b.awoken && b.enabled && go.activeInHierarchy && b.started != (message == "Start"))
					{
						b.started = true;
						Call(b, message, null);
					}
		}

		/// <summary>Calls the behaviour's method of that name, if it has one; an IEnumerator starts as a coroutine.</summary>
		internal static bool Call(Behaviour b, string name, object value)
		{
			MethodInfo m;
			if (!methods.TryGetValue((b.GetType(), name), out m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(b.GetType(), name)] = m;
			}
			if (m == null)
				return false;
			try
			{
				ParameterInfo[] p = m.GetParameters();
				object result = m.Invoke(b, p.Length == 0 ? null : new[] { Convert(value, p[0].ParameterType) });
				if (result is IEnumerator routine)
					((MonoBehaviour)b).StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		static object Convert(object value, Type type)
		{
			if (value is string text && type != typeof(string))
				return type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
		}

		/// <summary>Awake the first time, then OnEnable; runs when an object becomes active.</summary>
		internal static void Enable(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			if (b.enabled && b.gameObject.activeInHierarchy)
				Call(b, "OnEnable", null);
		}

		internal static void Activate(GameObject go, bool on)
		{
			if (building)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b)
				{
					if (on)
						Enable(b);
					else
					{
						if (b.awoken && b.enabled)
							Call(b, "OnDisable", null);
						coroutines.ForEach(r => r.done |= r.owner == b);
					}
				}
			foreach (Transform child in go.transform)
				if (child.gameObject.active)
					Activate(child.gameObject, on);
		}

		/// <summary>Copies the whole hierarchy with its components' public fields; references inside it point at the copy.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, copies);
			copy.transform.localPosition = original.transform.position;
			copy.transform.localRotation = original.transform.rotation;
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, copies);
			if (copy.activeInHierarchy)
				Activate(copy, true);
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
		{
			GameObject go = new GameObject(original.name) { tag = original.tag, active = original.active };
			copies[original] = go;
			copies[original.transform] = go.transform;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			foreach (Component c in original.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType());
					n.gameObject = go;
					go.components.Add(n);
					copies[c] = n;
				}
			foreach (Transform child in original.transform)
				Copy(child.gameObject, copies).transform.SetParent(go.transform);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
		{
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
			// Only public fields are copied, unlike Unity's Instantiate, which also copies
			// [SerializeField] private fields.
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object value = f.GetValue(from);
				// Reference types other than strings, Objects and arrays, such as lists, are not
				// copied, unlike in Unity. Arrays that are not Object arrays end up shared between
				// the original and the copy.
				if (!(value == null || value is string || value is Object || value is Object[] || f.FieldType.IsValueType || f.FieldType.IsArray))
					continue;
				if (value is Object o && copies.ContainsKey(o))
					value = copies[o];
				else if (value is Object[] array)
				{
					Array mapped = (Array)array.Clone();
					for (int i = 0; i < array.Length; i++)
						if (array[i] != null && copies.ContainsKey(array[i]))
							mapped.SetValue(copies[array[i]], i);
					value = mapped;
				}
				f.SetValue(to, value);
			}
		}

		internal static void Destroy(GameObject go)
		{
			if (go == null)
				return;
			if (go.activeInHierarchy)
				Activate(go, false);
			go.transform.SetParent(null);
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform)
				Kill(child.gameObject);
		}
	}

	public static class Time
	{
		internal static double now;
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// This is fixed at 0.02 with no setter, unlike Unity, where it can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Set by the host.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string persistentDataPath { get; set; } = ".";
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(int index) { Host.LoadLevelAtEndOfFrame(index); }
		/// <summary>
		/// It returns nothing and loads at the end of the frame, like LoadLevel here, while Unity's
		/// returns an AsyncOperation.
		/// </summary>
		public static void LoadLevelAsync(string levelName) { Host.LoadLevelAtEndOfFrame(Host.LevelIndex(levelName)); }
		public static void Quit() { Host.quit = true; }
		/// <summary>
		/// This only logs the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("OpenURL " + url); }
	}

	public enum KeyCode { None, Space }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>Set by the host, as the device's tilt.</summary>
		public static Vector3 acceleration { get; set; }

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		/// <summary>Host side: the key is down for the next frame.</summary>
		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.Print("Error: " + message); }
		public static void LogException(Exception exception) { Host.Print("Error: " + exception); }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		/// <summary>Set by the host.</summary>
		public static Resolution currentResolution { get; set; } = new Resolution { width = 1024, height = 768 };
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}
}
