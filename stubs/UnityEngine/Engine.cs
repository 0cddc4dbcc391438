// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
// Engine is the stand-in's own host-facing class: the host registers scenes, steps the player loop and
// resets the world; the rest of this file is the engine's Time, Application, Screen, Debug, TextAsset
// and PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// The player loop, driven by the host.
	/// </summary>
	public static class Engine
	{
		/// Simulated length of one frame, in seconds.
		public static float frameTime = 1f / 60f;
		/// Errors logged and exceptions thrown by the game's code since the last Reset.
		public static List<string> errors = new List<string>();

		static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<MonoBehaviour.Timer> timers = new List<MonoBehaviour.Timer>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static int deferDepth;
		static List<Component> deferred = new List<Component>();
		static Dictionary<MonoBehaviour, int> guiDepths = new Dictionary<MonoBehaviour, int>();

		internal class Scene
		{
			internal string name;
			internal Action build;
		}
		internal static List<Scene> scenes = new List<Scene>();
		internal static int pendingLevel = -1;

		// ---- host ----

		/// Registers a scene: its name, and the code that builds its objects.
		public static void AddScene(string name, Action build)
		{
			Scene s = new Scene();
			s.name = name;
			s.build = build;
			scenes.Add(s);
		}

		/// Destroys every object and forgets scenes, time and input, for a fresh start.
		public static void Reset()
		{
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && go.transform.parent == null)
					DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			timers.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			deferDepth = 0;
			guiDepths.Clear();
			scenes.Clear();
			pendingLevel = -1;
			errors.Clear();
			Time.Reset();
			Input.Reset();
			AudioListener.ResetAll();
			GUI.Reset();
			Physics.Reset();
			Random.Reset();
			Screen.Reset();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}

		/// Builds objects in code as a scene load does: Awake runs once all of them are made.
		public static void Build(Action build)
		{
			using(Deferred())
				build();
		}

		/// Loads a registered scene at once (the game's LoadLevel waits for the end of the frame).
		public static void LoadLevelNow(int index)
		{
			pendingLevel = -1;
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
					DestroyNow(go);
			// the first scene of a run gets no OnLevelWasLoaded
			bool first = Application.loadedLevel < 0;
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].name;
			Time.levelLoadTime = Time.time;
			Build(scenes[index].build);
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && !first)
					go.Deliver("OnLevelWasLoaded", index);
		}

		public static void Step()
		{
			Step(1);
		}

		public static void Step(int frames)
		{
			for(int i = 0; i < frames; i++)
				Frame();
		}

		/// Steps as many frames as the given (unscaled) time takes.
		public static void StepSeconds(float seconds)
		{
			Step(Math.Max(1, (int) Math.Ceiling(seconds / frameTime - 0.001f)));
		}

		// ---- the player loop ----

		static void Frame()
		{
			Time.BeginFrame(frameTime);
			RunStarts();
			while(Time.fixedTime + Time.fixedDeltaTime <= Time.frameTimeNow + 0.00001f && Time.timeScale > 0)
			{
				Time.BeginFixed();
				foreach(MonoBehaviour mb in Live())
					if(mb.started)
						Call(mb, "FixedUpdate", null, false);
				Physics.Simulate(Time.fixedDeltaTime);
				RunCoroutines(Coroutine.Phase.Fixed);
				Time.EndFixed();
			}
			RunStarts();
			foreach(MonoBehaviour mb in Live())
				if(mb.started)
					Call(mb, "Update", null, false);
			RunTimers();
			RunCoroutines(Coroutine.Phase.Update);
			foreach(GameObject go in objects.ToArray())
				foreach(Component c in go.components.ToArray())
					if(!(c is MonoBehaviour) && c.awoken && c.isLive)
						c.EngineUpdate();
			foreach(MonoBehaviour mb in Live())
				if(mb.started)
					Call(mb, "LateUpdate", null, false);
			RenderCameras();
			GUI.RunFrame();
			RunCoroutines(Coroutine.Phase.EndOfFrame);
			RunDestroyQueue();
			if(pendingLevel >= 0)
				LoadLevelNow(pendingLevel);
			Input.EndFrame();
		}

		// Each live camera, by depth, "renders": its scripts get OnPreRender and OnPostRender.
		static void RenderCameras()
		{
			List<Camera> cameras = new List<Camera>();
			foreach(GameObject go in objects.ToArray())
				foreach(Component c in go.components)
					if(c is Camera && c.awoken && c.isLive)
						cameras.Add((Camera) c);
			cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach(Camera camera in cameras)
				foreach(string message in new string[] { "OnPreRender", "OnPostRender" })
					foreach(Component c in camera.gameObject.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if(mb != null && mb.started && mb.isLive)
							Call(mb, message, null, false);
					}
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach(GameObject go in objects.ToArray())
				foreach(Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if(mb != null && mb.awoken && mb.isLive)
						live.Add(mb);
				}
			return live;
		}

		static void RunStarts()
		{
			foreach(MonoBehaviour mb in Live())
				if(!mb.started && mb.isLive)
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
		}

		static void RunTimers()
		{
			foreach(MonoBehaviour.Timer t in timers.ToArray())
			{
				if(t.cancelled || t.owner.destroyed)
				{
					timers.Remove(t);
					continue;
				}
				if(Time.time < t.at)
					continue;
				if(t.rate > 0)
					t.at += t.rate;
				else
					timers.Remove(t);
				Call(t.owner, t.methodName, null, false);
			}
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			foreach(Coroutine c in coroutines.ToArray())
			{
				if(!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				if(!c.done && c.Ready(phase))
					c.Run();
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// Calls OnGUI on every live script that has one, deepest GUI.depth first.
		public static void CallOnGUI()
		{
			CallOnGUI(null);
		}

		public static void CallOnGUI(Action beforeEach)
		{
			CallOnGUI(beforeEach, false);
		}

		/// Events go to the front-most scripts first (frontFirst), drawing to the deepest first.
		public static void CallOnGUI(Action beforeEach, bool frontFirst)
		{
			List<MonoBehaviour> list = Live().FindAll(mb => mb.started && FindMethod(mb.GetType(), "OnGUI") != null);
			List<MonoBehaviour> ordered = new List<MonoBehaviour>();
			foreach(MonoBehaviour mb in list)
			{
				int d = Depth(mb);
				int at = ordered.FindIndex(o => Depth(o) < d);
				ordered.Insert(at < 0 ? ordered.Count : at, mb);
			}
			if(frontFirst)
				ordered.Reverse();
			foreach(MonoBehaviour mb in ordered)
			{
				if(mb.destroyed)
					continue;
				if(beforeEach != null)
					beforeEach();
				GUI.depth = Depth(mb);
				Call(mb, "OnGUI", null, false);
				guiDepths[mb] = GUI.depth;
			}
		}

		static int Depth(MonoBehaviour mb)
		{
			int d;
			return guiDepths.TryGetValue(mb, out d) ? d : 0;
		}

		// ---- objects ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static List<GameObject> Objects()
		{
			return objects;
		}

		/// Awake is held back until the outermost Deferred() ends, as a scene load or Instantiate does.
		internal static IDisposable Deferred()
		{
			deferDepth++;
			return new DeferScope();
		}

		class DeferScope : IDisposable
		{
			bool disposed;

			public void Dispose()
			{
				if(disposed)
					return;
				disposed = true;
				if(--deferDepth > 0)
					return;
				while(deferred.Count > 0)
				{
					List<Component> batch = new List<Component>(deferred);
					deferred.Clear();
					foreach(Component c in batch)
						if(!c.destroyed && c.owner != null && c.owner.activeInHierarchy)
							Wake(c);
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if(!c.owner.activeInHierarchy)
				return;
			if(deferDepth > 0)
				deferred.Add(c);
			else
				Wake(c);
		}

		static void Wake(Component c)
		{
			if(c.awoken)
			{
				UpdateEnabled(c);
				return;
			}
			c.awoken = true;
			if(c is MonoBehaviour)
				Call((MonoBehaviour) c, "Awake", null, false);
			else
				c.EngineAwake();
			UpdateEnabled(c);
		}

		static void UpdateEnabled(Component c)
		{
			bool should = c.awoken && c.isLive;
			if(should == c.enabledNotified)
				return;
			c.enabledNotified = should;
			if(c is MonoBehaviour)
				Call((MonoBehaviour) c, should ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if(b.awoken)
				UpdateEnabled(b);
		}

		internal static void ActivationChanged(GameObject go)
		{
			bool live = go.activeInHierarchy;
			foreach(Component c in go.components.ToArray())
			{
				if(c.destroyed)
					continue;
				if(live && !c.awoken)
				{
					if(deferDepth > 0)
						deferred.Add(c);
					else
						Wake(c);
				}
				else
					UpdateEnabled(c);
			}
			if(!live)
				foreach(Coroutine co in coroutines)
					if(co.owner.gameObject == go)
						co.done = true;
			foreach(Transform child in go.transform.children.ToArray())
				ActivationChanged(child.gameObject);
		}

		internal static void ScheduleDestroy(Object o, float at)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(o, at));
		}

		static void RunDestroyQueue()
		{
			foreach(KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if(entry.Value > Time.time)
					continue;
				destroyQueue.Remove(entry);
				if(!entry.Key.destroyed)
					DestroyNow(entry.Key);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if(o.destroyed)
				return;
			GameObject go = o as GameObject;
			if(go != null)
			{
				foreach(Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach(Component c in go.components.ToArray())
					if(!(c is Transform))
						DestroyComponent(c);
				go.transform.SetParentLocal(null);
				go.destroyed = true;
				go.transform.destroyed = true;
				objects.Remove(go);
				go.OnDestroyed();
				return;
			}
			Component comp = o as Component;
			if(comp != null)
			{
				if(comp is Transform)
					Debug.LogError("Can't destroy Transform component of " + comp.name);
				else
					DestroyComponent(comp);
				return;
			}
			o.destroyed = true;
			o.OnDestroyed();
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null && c.enabledNotified)
			{
				c.enabledNotified = false;
				Call(mb, "OnDisable", null, false);
			}
			if(mb != null && c.awoken)
				Call(mb, "OnDestroy", null, false);
			c.destroyed = true;
			if(c.owner != null)
				c.owner.components.Remove(c);
			if(mb != null)
				guiDepths.Remove(mb);
			c.OnDestroyed();
		}

		internal static Type FindType(string name)
		{
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if(t != null && typeof(Component).IsAssignableFrom(t))
					return t;
			}
			return null;
		}

		// ---- messages ----

		static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		/// The methods of that name declared by the most derived class that declares one.
		static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if(!methodCache.TryGetValue(type, out byName))
				methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if(byName.TryGetValue(name, out found))
				return found;
			found = null;
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				List<MethodInfo> list = new List<MethodInfo>();
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if(m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
						list.Add(m);
				if(list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo[] ms = FindMethods(type, name);
			return ms == null ? null : ms[0];
		}

		/// Sends a message by name: with the value where the method takes one, else without.
		/// A method that returns IEnumerator runs as a coroutine. Returns whether it was received.
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			bool found;
			object result = Invoke(mb, name, value, hasValue, out found);
			if(result is IEnumerator && !mb.destroyed)
				mb.StartCoroutine((IEnumerator) result);
			return found;
		}

		internal static object CallForResult(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			bool found;
			return Invoke(mb, name, value, hasValue, out found);
		}

		static object Invoke(MonoBehaviour mb, string name, object value, bool hasValue, out bool found)
		{
			found = false;
			MethodInfo[] ms = FindMethods(mb.GetType(), name);
			if(ms == null)
				return null;
			MethodInfo chosen = null;
			object[] args = null;
			foreach(MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if(ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					args = new object[] { value };
					break;
				}
			}
			if(chosen == null)
				foreach(MethodInfo m in ms)
					if(m.GetParameters().Length == 0)
					{
						chosen = m;
						args = new object[0];
					}
			if(chosen == null)
				return null;
			found = true;
			try
			{
				return chosen.Invoke(mb, args);
			}
			catch(TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			errors.Add(e.ToString());
			if(!Debug.quiet)
				Console.Error.WriteLine("[Exception] " + e);
		}
	}

	public static class Time
	{
		static float frameClock;
		static float fixedClock;
		static bool inFixed;
		static float frameDelta;
		internal static float levelLoadTime;

		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float time { get { return inFixed ? fixedClock : frameClock; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedTime { get { return fixedClock; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float frameTimeNow { get { return frameClock; } }

		internal static void Reset()
		{
			frameClock = fixedClock = frameDelta = levelLoadTime = 0;
			realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			inFixed = false;
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			// realtimeSinceStartup grows by the simulated frame length on each step, not by
			// wall-clock time as in Unity. For example, at a frameTime of 1/60, sixty steps add
			// exactly one second however long the host took to run them.
			realtimeSinceStartup += dt;
			frameDelta = dt * timeScale;
			frameClock += frameDelta;
		}

		internal static void BeginFixed()
		{
			fixedClock += fixedDeltaTime;
			inFixed = true;
		}

		internal static void EndFixed()
		{
			inFixed = false;
		}
	}

	public static class Application
	{
		/// The game's data folder; the host sets it.
		public static string dataPath = "";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		static Application()
		{
			loadedLevel = -1;
			loadedLevelName = "";
		}

		static int IndexOf(string name)
		{
			return Engine.scenes.FindIndex(s => s.name == name);
		}

		/// The level loads at the end of this frame.
		public static void LoadLevel(int index)
		{
			if(index < 0 || index >= Engine.scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = IndexOf(name);
			if(index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static bool CanStreamedLevelBeLoaded(int index)
		{
			return index >= 0 && index < Engine.scenes.Count;
		}

		public static bool CanStreamedLevelBeLoaded(string name)
		{
			return IndexOf(name) >= 0;
		}

		public static float GetStreamProgressForLevel(int index)
		{
			return CanStreamedLevelBeLoaded(index) ? 1 : 0;
		}

		public static float GetStreamProgressForLevel(string name)
		{
			return CanStreamedLevelBeLoaded(name) ? 1 : 0;
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			// ExternalCall only logs the call here. Unity calls the named function in the web page
			// hosting a web player.
			Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}

	}

	public static class Screen
	{
		/// <summary>
		/// These are plain fields with fixed starting values (1500 by 1000) that any code can
		/// assign. Unity's Screen.width and Screen.height are read-only and give the size of the
		/// current window.
		/// </summary>
		public static int width = 1500;
		public static int height = 1000;
		static int full = -1;

		/// Kept between runs in the PlayerPrefs file, as the engine keeps the screen mode; read
		/// from it at the first use after Engine.Reset.
		public static bool fullScreen
		{
			get
			{
				if(full < 0)
					full = PlayerPrefs.GetInt("Screen.fullScreen");
				return full == 1;
			}
			set
			{
				full = value ? 1 : 0;
				PlayerPrefs.SetInt("Screen.fullScreen", full);
			}
		}

		internal static void Reset()
		{
			full = -1;
		}
	}

	public static class Debug
	{
		/// Set by the host to keep the console free of the game's logging.
		public static bool quiet;
		/// <summary>
		/// This is always false here. Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			if(!quiet)
				Console.Error.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			// The context object is dropped. In Unity it only ties the console entry to that
			// object in the editor.
			Log(message);
		}

		public static void LogWarning(object message)
		{
			if(!quiet)
				Console.Error.WriteLine("[Warning] " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Engine.errors.Add("" + message);
			if(!quiet)
				Console.Error.WriteLine("[Error] " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}

	public class TextAsset : Object
	{
		string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text { get { return content; } }
	}

	/// <summary>
	/// Saved settings, kept in the file that the PLAYERPREFS_FILE environment variable (or the host) names.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string filePath;

		public static string path
		{
			get { return filePath ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); }
			set { filePath = value; values = null; }
		}

		static Dictionary<string, object> Values()
		{
			if(values != null)
				return values;
			values = new Dictionary<string, object>();
			if(string.IsNullOrEmpty(path) || !File.Exists(path))
				return values;
			foreach(string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if(parts.Length != 3)
					continue;
				string key = Unescape(parts[1]);
				string v = Unescape(parts[2]);
				if(parts[0] == "i")
					values[key] = int.Parse(v);
				else if(parts[0] == "f")
					values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
				else
					values[key] = v;
			}
			return values;
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			if(string.IsNullOrEmpty(path))
				return;
			StringBuilder sb = new StringBuilder();
			foreach(KeyValuePair<string, object> kv in Values())
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float) kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}

		static void Set(string key, object value)
		{
			Values()[key] = value;
			// Each SetInt or SetFloat rewrites the whole file at once. Unity keeps changes in
			// memory until PlayerPrefs.Save is called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is int ? (int) v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values().TryGetValue(key, out v) && v is float ? (float) v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values().ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}
	}
}
