// Stand-in for the Unity player loop: scenes, waking, messages by name, the frame, plus Application and Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// All mutable engine state; Engine.Reset replaces it.
	class World
	{
		public List<GameObject> objs = new List<GameObject>();
		public List<(string name, Action build)> scenes = new List<(string, Action)>();
		public List<Object> doomed = new List<Object>();
		public List<MonoBehaviour> fresh = new List<MonoBehaviour>();
		public List<(MonoBehaviour m, string name, double t)> invokes = new List<(MonoBehaviour, string, double)>();
		public List<Coroutine> cos = new List<Coroutine>();
		public List<Action> later = new List<Action>();
		public bool building;
		public int serial, pending = -1, level;
		public string levelName = "";
		public double time, frameTime, fixedTime, acc;
		public float dt, scale = 1, fixedDt = 0.02f;
		public List<Touch> touches = new List<Touch>();
		public Vector3 accel;
		public Dictionary<string, float> axes = new Dictionary<string, float>();
		public HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public Dictionary<string, object> prefs;
		public System.Random rnd = new System.Random(1);
	}

	public static class Engine
	{
		internal static World w = new World();
		public static bool quit;
		static Dictionary<(Type, string), (MethodInfo, ParameterInfo[])> methods = new Dictionary<(Type, string), (MethodInfo, ParameterInfo[])>();

		public static void AddScene(string name, Action build) { w.scenes.Add((name, build)); }

		// Turns go's hierarchy into an asset: out of the scene, never woken; Instantiate makes scene copies.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			w.objs.Remove(go);
			foreach (Transform k in go.transform.kids)
				Prefab(k.gameObject);
			return go;
		}

		public static void Start() { Load(0, false); }
		// Whatever the old world held reads as destroyed (fake null) afterwards.
		public static void Reset()
		{
			foreach (GameObject g in w.objs)
			{
				g.dead = true;
				foreach (Component c in g.comps)
					c.dead = c.doomed = true;
			}
			w = new World();
			quit = false;
		}
		internal static void Later(Action a) { w.later.Add(a); }
		public static IEnumerable<GameObject> Roots { get { return w.objs.Where(g => g.transform.p == null).ToArray(); } }

		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds / 0.02); i > 0 && !quit; i--)
				Frame();
		}

		/// <summary>
		/// Each call advances exactly 0.02 seconds times timeScale, so Time.deltaTime never follows
		/// real elapsed time as it does in Unity.
		/// </summary>
		public static void Frame()
		{
			List<Action> now = w.later;
			w.later = new List<Action>();
			Starts();
			w.acc += 0.02 * w.scale;
			while (w.acc >= w.fixedDt - 1e-6)
			{
				w.acc -= w.fixedDt;
				w.time = w.fixedTime += w.fixedDt;
				w.dt = w.fixedDt;
				Broadcast("FixedUpdate");
				Physics.Step();
			}
			w.time = w.frameTime += 0.02 * w.scale;
			w.dt = 0.02f * w.scale;
			Starts();
			Broadcast("Update");
			foreach (Action a in now)
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			foreach (var i in w.invokes.ToArray())
				if (i.t <= w.time + 1e-6)
				{
					w.invokes.Remove(i);
					if (i.m)
						Send(i.m, i.name);
				}
			foreach (Coroutine c in w.cos.ToArray())
			{
				if (!c.done && c.m && c.m.gameObject.activeInHierarchy && c.Ready)
					c.Step();
				if (c.done || !c.m || !c.m.gameObject.activeInHierarchy)
					w.cos.Remove(c);
			}
			Broadcast("LateUpdate");
			while (w.doomed.Count > 0)
			{
				Object[] d = w.doomed.ToArray();
				w.doomed.Clear();
				foreach (Object o in d)
					Kill(o);
			}
			if (w.pending >= 0)
			{
				int p = w.pending;
				w.pending = -1;
				Load(p, true);
			}
			for (int i = w.touches.Count - 1; i >= 0; i--)
				if (w.touches[i].phase >= TouchPhase.Ended)
					w.touches.RemoveAt(i);
				else
					w.touches[i] = new Touch { fingerId = w.touches[i].fingerId, position = w.touches[i].position, phase = TouchPhase.Stationary };
			w.keys.Clear();
			w.axes.Clear();
		}

		static void Starts()
		{
			foreach (MonoBehaviour m in w.fresh.ToArray())
				if (m.dead || m.live)
				{
					w.fresh.Remove(m);
					if (m.live)
					{
						m.started = true;
						Send(m, "Start");
					}
				}
		}

		internal static List<MonoBehaviour> Scripts()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject g in w.objs)
				foreach (Component c in g.comps)
					if (c is MonoBehaviour m)
						l.Add(m);
			return l;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour m in Scripts())
				if (m.started && m.live)
					Send(m, message);
		}

		static void Load(int index, bool notify)
		{
			foreach (GameObject g in w.objs.ToArray())
				if (g.transform.p == null && !g.keep)
					Kill(g);
			w.level = index;
			// An index outside the scene list throws here, after the old roots are already killed,
			// whereas Unity only logs that the level couldn't be loaded.
			w.levelName = w.scenes[index].name;
			int mark = w.serial;
			w.building = true;
			try
			{
				w.scenes[index].build();
			}
			finally
			{
				w.building = false;
			}
			foreach (GameObject g in w.objs.ToArray())
				if (g.id >= mark && g.transform.p == null)
					Refresh(g);
			if (notify)
				foreach (MonoBehaviour m in Scripts())
					if (m.awoken && !m.dead && m.gameObject.activeInHierarchy)
						Send(m, "OnLevelWasLoaded", index);
		}

		// Wakes what became active under g (Awake once, parent first) and sends OnEnable/OnDisable where the state changed.
		internal static void Refresh(GameObject g)
		{
			if (g.dead)
				return;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour m)
					Up(m);
			foreach (Transform k in g.transform.kids.ToArray())
				Refresh(k.gameObject);
		}

		internal static void Up(MonoBehaviour m)
		{
			if (m.dead)
				return;
			if (!m.awoken && !w.building && !m.gameObject.asset && m.gameObject.activeInHierarchy)
			{
				m.awoken = true;
				w.fresh.Add(m);
				Send(m, "Awake");
			}
			Sync(m);
		}

		internal static void Sync(MonoBehaviour m)
		{
			bool on = m.awoken && m.on && !m.dead && m.gameObject.activeInHierarchy;
			if (on != m.live)
			{
				m.live = on;
				Send(m, on ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Kill(Object o)
		{
			if (!o)
				return;
			if (o is GameObject g)
			{
				g.transform.Link(null);
				Drop(g);
			}
			else if (o is Component c)
			{
				// A Transform is dropped like any other component, while Unity refuses to destroy
				// one and logs an error.
				Drop(c);
				c.go.comps.Remove(c);
			}
			else
				o.dead = true;
		}

		static void Drop(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				Drop(c);
			foreach (Transform k in g.transform.kids.ToArray())
				Drop(k.gameObject);
			g.dead = true;
			w.objs.Remove(g);
		}

		static void Drop(Component c)
		{
			c.doomed = true;
			if (c is MonoBehaviour m)
			{
				if (m.live)
				{
					m.live = false;
					Send(m, "OnDisable");
				}
				if (m.awoken)
					Send(m, "OnDestroy");
			}
			c.dead = true;
		}

		// Calls a script's method by name, of any visibility, declared in its class or a base class, with or without its
		// one parameter (a missing argument gets the parameter's default). Exceptions are logged. False if there is none.
		internal static bool Send(MonoBehaviour m, string name, object arg = null)
		{
			Type type = m.GetType();
			if (!methods.TryGetValue((type, name), out var found))
			{
				MethodInfo f = null;
				for (Type t = type; f == null && t != typeof(MonoBehaviour); t = t.BaseType)
					f = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = found = (f, f?.GetParameters());
			}
			(MethodInfo mi, ParameterInfo[] ps) = found;
			if (mi == null)
				return false;
			try
			{
				// A method returning IEnumerator, as Start may, is only called, so its body never
				// runs, whereas Unity runs such a Start as a coroutine.
				if (ps.Length == 0)
					mi.Invoke(m, null);
				else
				{
					Type pt = ps[0].ParameterType;
					mi.Invoke(m, new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : pt.IsValueType ? Activator.CreateInstance(pt) : null) });
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static int loadedLevel { get { return Engine.w.level; } }
		public static string loadedLevelName { get { return Engine.w.levelName; } }

		// Loads at the end of the frame.
		public static void LoadLevel(int index) { Engine.w.pending = index; }
		public static void LoadLevel(string name)
		{
			int i = Engine.w.scenes.FindIndex(s => s.name == name);
			if (i < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded");
			else
				LoadLevel(i);
		}
		/// <summary>
		/// Nothing is returned and the load waits for the frame's end like LoadLevel, unlike
		/// Unity's, which returns an AsyncOperation and loads in the background.
		/// </summary>
		public static void LoadLevelAsync(int index) { LoadLevel(index); }
		public static void LoadLevelAsync(string name) { LoadLevel(name); }

		/// <summary>
		/// The quit flag only stops Engine.Wait, and later Frame calls still run scripts, whereas a
		/// Unity player closes.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour m in Engine.Scripts())
				if (m.awoken && !m.dead)
					Engine.Send(m, "OnApplicationQuit");
			Engine.quit = true;
		}

		/// <summary>
		/// Only logged, whereas Unity hands the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.w.time; } }
		// Scaled; inside FixedUpdate the fixed step.
		public static float deltaTime { get { return Engine.w.dt; } }
		public static float fixedDeltaTime { get { return Engine.w.fixedDt; } set { Engine.w.fixedDt = value; } }
		public static float timeScale { get { return Engine.w.scale; } set { Engine.w.scale = value; } }
	}
}
