// Stand-in for the Unity player loop: the host's API (scenes, frames, log, prefabs, web and page hooks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float Step = 0.02f;
		public static List<string> Log = new List<string>();
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static Action<string, object[]> ExternalCall;
		public static Action<string> ExternalEval;
		public static bool IsWebPlayer;
		public static bool QuitRequested;
		public static string LoadedLevel;
		public static string PlayerPrefsFolder
		{
			get => prefsFolder;
			set { prefsFolder = value; PlayerPrefs.Load(); }
		}

		static string prefsFolder;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static string pendingLevel;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static GameObject NewPrefab(string name) => new GameObject(name, true);
		public static void RegisterPrefab(string name, GameObject prefab) => prefabs[name] = prefab;
		internal static GameObject FindPrefab(string name) => prefabs.TryGetValue(name, out var p) ? p : null;

		public static void Start(string firstScene)
		{
			foreach (var go in objects)
				if (go.InScene)
				{
					go.destroyed = true;
					foreach (var c in go.components) { c.OnDetached(); c.destroyed = true; }
				}
			objects.Clear();
			destroyQueue.Clear();
			Scheduler.running.Clear();
			Log.Clear();
			pendingLevel = null;
			QuitRequested = false;
			Time.Reset();
			Screen.fullScreen = false; AudioListener.volume = 1f;
			Input.ClearAll();
			// The seed is reset to 1 on every start, so runs repeat exactly; Unity seeds
			// differently on each launch.
			Random.seed = 1;
			GUI.Reset();
			BuildScene(firstScene);
		}

		static void BuildScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' is not registered"); return; }
			LoadedLevel = name;
			Time.timeSinceLevelLoad = 0;
			int first = objects.Count;
			building = true;
			try { build(); }
			catch (Exception e) { LogException("scene " + name, e); }
			finally { building = false; }
			// As in a scene load, Awake/OnEnable come once every object of the scene exists.
			foreach (var go in objects.GetRange(first, objects.Count - first))
				foreach (var c in go.components.ToArray()) if (c is Behaviour b) Refresh(b);
		}
		static bool building;

		public static void RunSeconds(float seconds)
		{
			int n = (int)Math.Round(seconds / Step);
			for (int i = 0; i < n; i++) RunFrame();
		}

		public static void RunFrame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (var b in Scripts())
				if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
			foreach (var b in Scripts()) if (b.live && b.started) Call(b, "Update");
			Scheduler.Step();
			foreach (var b in Scripts()) if (b.live && b.started) Call(b, "LateUpdate");
			// Physics steps here once per frame after LateUpdate, whereas Unity runs its physics
			// step before Update.
			try { Physics.Step(); } catch (Exception e) { LogException("Physics.Step", e); }
			GUI.BeginPass();
			try { foreach (var b in Scripts()) if (b.live && b.started) Call(b, "OnGUI"); }
			finally { GUI.EndPass(); }
			if (pendingLevel != null) LoadPending();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].at <= Time.time + 1e-5f)
				{
					var o = destroyQueue[i].obj;
					destroyQueue.RemoveAt(i--);
					if (o) DestroyNow(o);
				}
		}

		static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.keep && go.InScene) DestroyNow(go);
			BuildScene(name);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < objects.Count; i++) if (objects[i].InScene) yield return objects[i];
		}

		// Live scripts, in creation order, snapshot.
		static List<MonoBehaviour> Scripts()
		{
			var res = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (go.InScene)
					foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) res.Add(mb);
			return res;
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable in line with its object's state.
		internal static void Refresh(Behaviour b)
		{
			var go = b.gameObject;
			if (building) return;
			bool activeNow = !b.destroyed && go.InScene;
			if (activeNow && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (activeNow == b.live) return;
			b.live = activeNow;
			Call(b, activeNow ? "OnEnable" : "OnDisable");
		}
		internal static void RefreshTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c is Behaviour b) Refresh(b);
			foreach (Transform t in go.transform) RefreshTree(t.gameObject);
		}

		internal static void QueueDestroy(Object o, float at) => destroyQueue.Add((o, at));

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.transform) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.live) { b.live = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				if (b is MonoBehaviour mb) Scheduler.Stop(mb);
			}
			c.OnDetached();
			c.destroyed = true;
		}

		// --- reflection calls ---
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		internal static void Call(Behaviour b, string name)
		{
			if (!(b is MonoBehaviour mb)) return;
			foreach (var m in Methods(b.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(mb, args);
				if (r is IEnumerator routine) Scheduler.Start(mb, routine, m.Name);
			}
			catch (TargetInvocationException e) { LogException(mb.GetType().Name + "." + m.Name, e.InnerException ?? e); }
			catch (Exception e) { LogException(mb.GetType().Name + "." + m.Name, e); }
		}

		// SendMessage to one script: true when it has such a method.
		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			var ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			foreach (var m in ms)
			{
				var ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
			}
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name);
				return true;
			}
			Invoke(mb, pick, pick.GetParameters().Length == 1 ? new[] { value } : null);
			return true;
		}

		internal static IEnumerator InvokeForRoutine(MonoBehaviour mb, string name, object value)
		{
			foreach (var m in Methods(mb.GetType(), name))
			{
				int n = m.GetParameters().Length;
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType) || (n == 1) != (value != null)) continue;
				try { return (IEnumerator)m.Invoke(mb, n == 1 ? new[] { value } : null); }
				catch (TargetInvocationException e) { LogException(mb.GetType().Name + "." + name, e.InnerException ?? e); return null; }
			}
			Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return null;
		}

		internal static void Write(string line) => Log.Add(line);
		internal static void LogException(string where, Exception e)
		{
			string stack = e.StackTrace?.Split('\n')[0].Trim() ?? "";
			Write("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + (stack.Length > 0 ? " | " + stack : ""));
		}
	}
}
