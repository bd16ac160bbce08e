// Stand-in for Unity's player loop, used only by the host and the tests: scene builders, level
// loads, Awake/Start/FixedUpdate/Update, coroutines, SendMessage, destroys and quitting. A frame is
// a fixed step of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float Step = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string pendingLevel;
		static AsyncOperation pendingOperation;
		static int frame;
		public static bool quitting { get; internal set; }
		public static bool ended { get; private set; }

		/// <summary>Registers how the scene of that name is built.</summary>
		public static void Register(string scene, Action builder) { builders[scene] = builder; }

		/// <summary>An object outside the scene that Instantiate copies: never updated, found or hit.</summary>
		public static GameObject Prefab(GameObject go) { go.isPrefab = true; return go; }

		/// <summary>Active scene objects of that name in creation order.</summary>
		public static GameObject[] Named(string name) { return objects.Where(o => o.name == name && o.activeInHierarchy).ToArray(); }

		/// <summary>Forgets every object, coroutine and pending load: a new run of the player.</summary>
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); builders.Clear();
			pendingLevel = null; pendingOperation = null; quitting = ended = false; frame = 0;
			Time.Reset(); Input.Reset(); Screen.Reset(); PlayerPrefs.Reset();
			Application.loadedLevelName = "";
		}

		/// <summary>Builds the first scene at once.</summary>
		public static void Start(string scene) { RequestLoad(scene); Load(); }

		internal static AsyncOperation RequestLoad(string scene)
		{
			if (!builders.ContainsKey(scene))
			{
				Debug.LogError("Level '" + scene + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation();
			}
			pendingLevel = scene;
			return pendingOperation = new AsyncOperation();
		}

		static void Load()
		{
			string scene = pendingLevel;
			AsyncOperation op = pendingOperation;
			pendingLevel = null; pendingOperation = null;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
				Kill(go);
			Flush();
			builders[scene]();
			Application.loadedLevelName = scene;
			Time.levelLoadTime = Time.time;
			Debug.Log("Loaded level " + scene);
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) AwakeTree(go);
			op.isDone = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Transform t in go.transform.All().ToList())
			{
				// Killed objects are only flagged and dropped; no OnDisable or OnDestroy is called
				// in this stub, unlike Unity.
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components) c.destroyed = true;
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void Flush() { objects.RemoveAll(o => o.destroyed); }

		internal static void AwakeTree(GameObject root)
		{
			foreach (Transform t in root.transform.All().ToList())
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (!b.awoken && !b.destroyed)
					{
						b.awoken = true;
						Call(b, "Awake");
					}
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToList().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed);
		}

		/// <summary>Runs one frame: new Awakes and Starts, FixedUpdate, Update, coroutines, then destroys and the pending load.</summary>
		public static void Frame()
		{
			if (ended) return;
			frame++;
			Time.Advance();
			Input.NewFrame();
			foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) AwakeTree(go);
			foreach (MonoBehaviour b in Live())
				if (b.enabled && !b.started && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			// Exactly one FixedUpdate runs per frame here, since a frame is one fixed step; Unity
			// runs zero or several per frame, depending on elapsed time.
			foreach (MonoBehaviour b in Live()) if (b.enabled && b.started && !b.destroyed) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in Live()) if (b.enabled && b.started && !b.destroyed) Call(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.startFrame < frame && Ready(c)) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject) Kill((GameObject)o);
				else if (o is Component)
				{
					o.destroyed = true;
					((Component)o).gameObject.components.Remove((Component)o);
				}
			}
			destroyQueue.Clear();
			Flush();
			if (pendingLevel != null) Load();
			else if (quitting) { PlayerPrefs.Save(); ended = true; }
		}

		/// <summary>Runs frames for that many seconds (at least one frame).</summary>
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds / Step));
			for (int i = 0; i < n && !ended; i++) Frame();
		}

		internal static void Quit()
		{
			if (quitting) return;
			quitting = true;
			foreach (MonoBehaviour b in objects.Where(o => o.activeInHierarchy).ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()))
				Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			Debug.Log("Application.Quit: the application quits");
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, startFrame = frame };
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.routine.Current;
			if (w is WaitForSeconds) return Time.time >= c.wakeTime - 1e-4f;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			return true;
		}

		static void Resume(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				c.done = true;
				Report(e);
				return;
			}
			if (c.routine.Current is WaitForSeconds)
				c.wakeTime = Time.time + ((WaitForSeconds)c.routine.Current).seconds;
		}

		// ---- messages ----
		static Dictionary<Tuple<Type, string>, MethodInfo[]> methodCache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

		/// <summary>Methods of that name, most derived declaration first.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			var key = Tuple.Create(type, name);
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !list.Any(o => o.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
							list.Add(m);
				methodCache[key] = found = list.ToArray();
			}
			return found;
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		/// <summary>Calls a lifecycle method without arguments if the behaviour has one.</summary>
		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m != null) Invoke(b, m, new object[0]);
		}

		static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(b, args);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		static void Report(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo[] ms = Methods(b.GetType(), name);
				MethodInfo m = hasValue ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && Fits(x.GetParameters()[0].ParameterType, value)) : null;
				if (m != null) { received = true; Invoke(b, m, new[] { value }); continue; }
				m = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m != null) { received = true; Invoke(b, m, new object[0]); }
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Fits(Type type, object value)
		{
			return value == null ? !type.IsValueType : type.IsInstanceOfType(value);
		}
	}
}
