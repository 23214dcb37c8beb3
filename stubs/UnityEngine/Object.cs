// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members the game calls, with Unity's lifecycle where the game
// depends on it. There is no renderer; the frame loop lives in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Mimics Unity's object model on top of Engine: each GameObject keeps a component list that
	/// starts with its Transform, and creating objects and adding components report to Engine.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null && go.transform.parent == null) go.persistent = true;
		}

		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Animation animation { get { return go.animation; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }

		internal Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool awoken;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time, -1); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.AddInvoke(this, method, time, rate); }
		public void CancelInvoke() { Engine.CancelInvokes(this); }
		public void CancelInvoke(string method) { Engine.CancelInvokes(this, method); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wakeAt;
		internal int wakeFrame;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		internal bool persistent;
		public readonly Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Engine.Created(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.AwakeTree(this);
		}

		public static GameObject Find(string name) { return Engine.Find(name); }

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				T t = c as T;
				if (t != null && !c.destroyed) return t;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.go = this;
			Engine.EmptyLists(c);
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>
		/// Adds an Animation when none is found, unlike Unity, whose property never adds a
		/// component.
		/// </summary>
		public Animation animation
		{
			get { return GetComponent<Animation>() ?? AddComponent<Animation>(); }
		}

		public void SendMessage(string method) { Send(method, null, false, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string method, object value) { Send(method, value, true, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string method, object value, SendMessageOptions options) { Send(method, value, true, options); }

		void Send(string method, object value, bool hasValue, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed && Engine.Call(c, method, value, hasValue)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + method + " has no receiver!");
			}
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			// Keeps localPosition, so the world position shifts with the new parent, unlike
			// Unity's setter, which keeps the world position.
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null) return localScale;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		/// <summary>
		/// Ignores the rotation in localEulerAngles, unlike Unity, which also rotates the offset by
		/// the parents' rotations.
		/// </summary>
		public Vector3 position
		{
			get
			{
				if (parentTransform == null) return localPosition;
				Vector3 s = parentTransform.lossyScale;
				return parentTransform.position + new Vector3(s.x * localPosition.x, s.y * localPosition.y, s.z * localPosition.z);
			}
		}

		/// <summary>
		/// Matches only direct child names, unlike Unity, which also follows paths split by
		/// slashes.
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach (Transform t in children)
			{
				if (t.name == name && !t.destroyed) return t;
			}
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
