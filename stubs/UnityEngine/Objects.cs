// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Objects join the current scene in creation order; the player loop (Player.cs)
// runs their lifecycle. No rotation maths: world position = parent position + parent lossyScale *
// local position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && !Alive(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = source.CopyTree(null, new Dictionary<object, object>());
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Player.AwakeTree(copy);
			if (original is Component)
				return copy.components[source.components.IndexOf((Component)original)];
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}
		public static void Destroy(Object obj) { if ((object)obj != null) Player.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : (GameObject)obj;
			if (go != null) go.transform.root.gameObject.keep = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, isPrefab;
		bool selfActive = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Player.objects.Add(this);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.selfActive || t.gameObject.isPrefab) return false;
				return true;
			}
		}
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}
		public void SetActive(bool value)
		{
			// Showing or hiding calls no OnEnable or OnDisable in this stub, unlike Unity; turning
			// an object on only awakens behaviours not yet awoken.
			selfActive = value;
			if (value) Player.AwakeTree(this);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform t in transform.All()) t.gameObject.selfActive = value;
			if (value) Player.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return transform.All().Where(t => t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SendMessage(string methodName) { Player.Send(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Player.Send(this, methodName, value, true); }

		/// <summary>First active object of that name in creation order.</summary>
		public static GameObject Find(string name)
		{
			// Only exact names match in this stub, unlike Unity, where a name containing '/' is
			// taken as a path through the hierarchy.
			return Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			Mesh mesh = Mesh.Primitive(type);
			go.AddComponent<MeshFilter>().mesh = mesh;
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
			return go;
		}

		/// <summary>Copies the object, its children and each component; references inside the copied tree point at the copies.</summary>
		internal GameObject CopyTree(Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			map[this] = copy;
			copy.tag = tag; copy.layer = layer; copy.selfActive = selfActive;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.rotation = transform.rotation;
			if (parent != null) copy.transform.SetParentLocal(parent);
			foreach (Component c in components.Skip(1))
			{
				// The copy is shallow: an array or list field stays shared with the original, and
				// references inside it are not remapped. Unity's Instantiate gives serialized
				// arrays their own copies and remaps references in them.
				Component cc = (Component)c.ShallowCopy();
				cc.Cloned();
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.CopyTree(copy.transform, map);
			if (parent == null)
				foreach (Component cc in copy.transform.All().SelectMany(t => t.gameObject.components).Where(c => c is MonoBehaviour))
					foreach (FieldInfo f in Player.Fields(cc.GetType()))
					{
						object v = f.GetValue(cc), to;
						if (v != null && map.TryGetValue(v, out to)) f.SetValue(cc, to);
					}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		internal virtual void Cloned() { }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
	}

	public class Transform : Component
	{
		Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set { localPosition = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale); }
		}
		public Vector3 lossyScale
		{
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}
		static Vector3 Divide(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
		}

		/// <summary>Keeps world position and scale; a parent that would make a cycle is refused.</summary>
		public Transform parent
		{
			get { return parentT; }
			set
			{
				for (Transform t = value; t != null; t = t.parentT)
					if (ReferenceEquals(t, this))
					{
						Debug.LogError("Cannot make " + name + " a parent of itself: the parent would make a cycle.");
						return;
					}
				Vector3 pos = position, scale = lossyScale;
				SetParentLocal(value);
				position = pos;
				localScale = parentT == null ? scale : Divide(scale, parentT.lossyScale);
			}
		}
		internal void SetParentLocal(Transform value)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = value;
			if (value != null) value.children.Add(this);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }

		/// <summary>This transform and every transform under it.</summary>
		internal IEnumerable<Transform> All()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
				foreach (Transform t in c.All()) yield return t;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal override void Cloned() { awoken = started = false; }

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int startFrame;
		internal float wakeTime;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
