// Stand-in for the Unity engine: GameObject, a named holder of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isAsset;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			AddComponentInternal(typeof(Transform));
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool noTransform)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return tagName; }
			// Any string is stored here, unlike Unity, which throws when the tag is not defined in
			// the project's tag list.
			set { tagName = value; }
		}

		public bool CompareTag(string tag)
		{
			return tagName == tag;
		}

		public bool active
		{
			get { return activeSelf; }
			set { SetActiveSelf(value); }
		}

		public bool activeInHierarchy
		{
			// Parents are never consulted here, unlike Unity, where an object with an inactive
			// ancestor reports false; a child of an inactive object reads true here as long as its
			// own flag is set.
			get { return activeSelf; }
		}

		public void SetActive(bool value)
		{
			SetActiveSelf(value);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveSelf(state);
			foreach (Transform child in transform.Children())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		void SetActiveSelf(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			activeSelf = value;
			if (isAsset || destroyed)
			{
				return;
			}
			if (value)
			{
				Engine.Activate(this);
			}
			else
			{
				Engine.Deactivate(this);
			}
		}

		internal void MarkDontDestroy()
		{
			dontDestroyOnLoad = true;
			foreach (Transform child in transform.Children())
			{
				child.gameObject.MarkDontDestroy();
			}
		}

		internal bool IsLive
		{
			get { return activeSelf && !isAsset && !destroyed; }
		}

		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			c.name = name;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)a;
				foreach (Type needed in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			Component c = AddComponentInternal(componentType);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(Engine.FindType(className));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			Type t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponents(Type type)
		{
			return Engine.ToArray<Component>(Engine.Collect(this, type, false, true), type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return (T[])GetComponents(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> all = Engine.Collect(this, type, true, false);
			return all.Count > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Engine.ToArray<Component>(Engine.Collect(this, type, true, includeInactive), type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, methodName, value);
			Messages.CheckReceiver(received, methodName, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			SendMessageUpwards(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				received |= Messages.Send(t.gameObject, methodName, value);
			}
			Messages.CheckReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, value);
			Messages.CheckReceiver(received, methodName, options);
		}

		bool Broadcast(string methodName, object value)
		{
			bool received = Messages.Send(this, methodName, value);
			foreach (Transform child in transform.Children())
			{
				received |= child.gameObject.Broadcast(methodName, value);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject root in Engine.LiveObjects())
				{
					if (root.transform.parent == null && root.name == parts[0])
					{
						Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
						if (parts.Length == 1)
						{
							return root;
						}
						if (t != null && t.gameObject.IsLive)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject g in Engine.LiveObjects())
			{
				if (g.name == name)
				{
					return g;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			// A tag that no live object carries gives an empty array here; Unity instead throws
			// when the tag is not defined at all.
			foreach (GameObject g in Engine.LiveObjects())
			{
				if (g.tagName == tag)
				{
					found.Add(g);
				}
			}
			return found.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
