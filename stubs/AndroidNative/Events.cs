// Stand-in for the Android plug-in's event dispatcher (UnionAssets.FLE) and its singleton base class.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;
	}

	public class EventDispatcher : MonoBehaviour
	{
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string name, Action handler) { Add(name, handler); }
		public void addEventListener(string name, Action<CEvent> handler) { Add(name, handler); }
		public void removeEventListener(string name, Action handler) { Remove(name, handler); }
		public void removeEventListener(string name, Action<CEvent> handler) { Remove(name, handler); }

		void Add(string name, Delegate handler)
		{
			if (!listeners.ContainsKey(name)) listeners[name] = new List<Delegate>();
			listeners[name].Add(handler);
		}

		void Remove(string name, Delegate handler)
		{
			if (listeners.ContainsKey(name)) listeners[name].Remove(handler);
		}

		public void dispatch(string name, object data = null)
		{
			List<Delegate> list;
			if (!listeners.TryGetValue(name, out list)) return;
			CEvent e = new CEvent { name = name, data = data };
			foreach (Delegate d in list.ToArray())
			{
				if (d is Action) ((Action)d)();
				else ((Action<CEvent>)d)(e);
			}
		}
	}
}

/// <summary>One persistent object per T, made on first use.</summary>
public class SA_Singleton<T> : UnionAssets.FLE.EventDispatcher where T : MonoBehaviour
{
	static T made;

	public static T instance
	{
		get
		{
			if (made == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				made = go.AddComponent<T>();
			}
			return made;
		}
	}

	/// <summary>Makes component the instance, as a subclass placed in the scene would be found.</summary>
	public static void Use(T component) { made = component; }
}
