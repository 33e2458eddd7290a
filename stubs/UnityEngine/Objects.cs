// Stand-in for UnityEngine's object model: Object (fake null, Destroy, Instantiate, Find), GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Cube = 3 }

	public class Object
	{
		internal bool dead;
		string n = "";
		public virtual string name { get { return n; } set { n = value; } }

		// A destroyed object compares equal to null and is false, as in Unity.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
		public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object o)
		{
			if (!o)
				return;
			if (o is Component c)
				c.doomed = true;
			Engine.w.doomed.Add(o);
		}
		public static void DestroyImmediate(Object o) { Engine.Kill(o); }
		public static void DontDestroyOnLoad(Object o) { Go(o).transform.root.gameObject.keep = true; }

		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		/// <summary>
		/// Only components are searched, so asking for GameObject or another non-component type
		/// gives an empty array here, whereas Unity's FindObjectsOfType also returns such objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type t)
		{
			var l = new List<Object>();
			foreach (GameObject g in Engine.w.objs)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (!c.doomed && t.IsInstanceOfType(c))
							l.Add(c);
			return l.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			Transform t = Go(original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject root = Dup(Go(original), map);
			root.name += "(Clone)";
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)kv.Value, map);
			Engine.Refresh(root);
			return map[original];
		}

		static GameObject Go(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

		static GameObject Dup(GameObject g, Dictionary<Object, Object> map)
		{
			var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, self = g.self };
			Transform a = g.transform, b = c.transform;
			map[g] = c;
			map[a] = b;
			b.localPosition = a.localPosition;
			b.localRotation = a.localRotation;
			b.localScale = a.localScale;
			foreach (var k in g.comps)
				if (!(k is Transform) && !k.doomed)
					map[k] = c.Attach(k.GetType());
			foreach (Transform t in a)
				Dup(t.gameObject, map).transform.Link(b);
			return c;
		}

		// Copies what Unity serializes: public or [SerializeField] fields of scripts, all fields of engine components.
		// References into the copied hierarchy (also inside arrays and Lists) point at the copies.
		static void CopyFields(Component a, Component b, Dictionary<Object, Object> map)
		{
			if (a is Behaviour x)
				((Behaviour)b).on = x.on;
			Func<object, object> remap = v => v is Object o && map.TryGetValue(o, out Object m) ? m : v;
			for (Type t = a.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !(f.IsPublic || t.Namespace == "UnityEngine" || f.IsDefined(typeof(SerializeField))))
						continue;
					// Fields of any other reference type, such as a [Serializable] class, are
					// skipped, so the clone keeps its own initial value for them, whereas Unity
					// copies such fields into the clone.
					object v = f.GetValue(a);
					if (v is IList l && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
					{
						IList n = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), l.Count) : (IList)Activator.CreateInstance(ft);
						for (int i = 0; i < l.Count; i++)
							if (ft.IsArray)
								n[i] = remap(l[i]);
							else
								n.Add(remap(l[i]));
						v = n;
					}
					else if (v != null && !ft.IsValueType && !(v is string) && !(v is Object))
						continue;
					f.SetValue(b, remap(v));
				}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, asset, keep;
		internal int id;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			id = Engine.w.serial++;
			Engine.w.objs.Add(this);
			transform = (Transform)Attach(typeof(Transform));
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (self == value)
				return;
			self = value;
			Engine.Refresh(this);
		}

		internal Component Attach(Type t)
		{
			var c = (Component)Activator.CreateInstance(t);
			c.go = this;
			comps.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			// As in Unity, a second Rigidbody is refused, even while the first waits for its Destroy.
			if (t == typeof(Rigidbody) && comps.Exists(c => c is Rigidbody))
			{
				Debug.LogError("Can't add Rigidbody to " + name + ": it has one already");
				return null;
			}
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type q in r.types)
					if (q != null && GetComponent(q) == null)
						AddComponent(q);
			Component c = Attach(t);
			if (c is MonoBehaviour m)
				Engine.Up(m);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type t)
		{
			foreach (Component c in comps)
				if (!c.doomed && t.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var l = new List<T>();
			Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> l, bool all) where T : Component
		{
			if (!all && !g.activeInHierarchy)
				return;
			foreach (Component c in g.comps)
				if (c is T t && !c.doomed)
					l.Add(t);
			foreach (Transform k in g.transform.kids)
				Collect(k.gameObject, l, all);
		}
		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = transform; t != null; t = t.p)
				if (t.gameObject.GetComponent<T>() is T c)
					return c;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// Any tag string is accepted here, so a tag that is not defined gives an empty array,
		/// whereas Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.w.objs.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		/// <summary>
		/// The mesh stays empty and a BoxCollider is added here, whereas Unity gives a Cube
		/// primitive a full cube mesh.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>().mesh = new Mesh();
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>();
			return g;
		}

		// To every script on an active object, enabled or not; a null value counts as no argument.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			if (activeInHierarchy)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour m && !m.dead)
						got |= Engine.Send(m, methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool doomed;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				on = value;
				if (this is MonoBehaviour m)
					Engine.Sync(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake sent; live: OnEnable sent without OnDisable since; started: Start sent.
		internal bool awoken, live, started;

		public void Invoke(string methodName, float time) { Engine.w.invokes.Add((this, methodName, Engine.w.time + time)); }
		public void CancelInvoke(string methodName) { Engine.w.invokes.RemoveAll(i => i.m == this && i.name == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { e = routine, m = this };
			c.Step();
			if (!c.done)
				Engine.w.cos.Add(c);
			return c;
		}
	}

	public class WaitForSeconds
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}

	public class Coroutine
	{
		internal IEnumerator e;
		internal MonoBehaviour m;
		internal object wait;
		internal double until;
		internal bool done;

		internal bool Ready { get { return wait is WaitForSeconds ? Engine.w.time >= until - 1e-6 : wait is WWW w ? w.isDone : !(wait is Coroutine c) || c.done; } }

		internal void Step()
		{
			try
			{
				done = !e.MoveNext();
			}
			catch (Exception x)
			{
				Debug.LogError(x);
				done = true;
			}
			wait = done ? null : e.Current;
			if (wait is WaitForSeconds s)
				until = Engine.w.time + s.s;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; }
	}
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	/// <summary>
	/// The limits are dropped here, whereas Unity's RangeAttribute keeps them in its min and max
	/// fields.
	/// </summary>
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
