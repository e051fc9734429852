// Stand-in for Unity's GameObject: a named object in the scene with a Transform and components, active state, tag and layer, and Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		string _tag = "Untagged";
		internal bool activeSelfValue = true;
		internal bool inScene;       // false for prefab templates (loaded by Resources): never in the scene
		internal bool constructing;  // being built by Instantiate or the text loader: no messages yet
		internal bool keep;          // DontDestroyOnLoad

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true, false)
		{
		}

		internal GameObject(string name, bool scene, bool constructing)
		{
			this.name = name;
			inScene = scene;
			this.constructing = constructing;
			if (scene) Host.objects.Add(this);
			_transform = new Transform();
			Attach(_transform);
		}

		internal void Attach(Component c)
		{
			c.ownerObject = this;
			components.Add(c);
			if (inScene) Host.Register(c);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return _tag; }
			set { _tag = value ?? "Untagged"; }
		}

		public bool CompareTag(string tag) { return _tag == tag; }

		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}

		/// <summary>The old property: set = SetActive.</summary>
		public bool active
		{
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Host.SyncTree(this);
		}

		/// <summary>Sets this object and all its descendants active or inactive.</summary>
		public void SetActiveRecursively(bool state)
		{
			setAll(_transform, state);
			Host.SyncTree(this);
		}

		static void setAll(Transform t, bool state)
		{
			t.gameObject.activeSelfValue = state;
			foreach (Transform child in t.children)
				setAll(child, state);
		}

		/// <summary>The legacy Animation component, or null.</summary>
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			Component c = (Component)Cloner.Create(type);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Host.Refresh(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>Components of type T on this object and its descendants (active objects only unless includeInactive).</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			collect(_transform, includeInactive, list);
			return list.ToArray();
		}

		static void collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			GameObject go = t.gameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T x) list.Add(x);
			foreach (Transform child in t.children)
				collect(child, includeInactive, list);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>
		/// The first active scene object with that name; "a/b" matches an object b whose parent is a
		/// ("/a/b": a must be a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Host.objects)
			{
				if (go.destroyed || go.constructing || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.transform.parent;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					if (t == null || t.name != parts[i]) ok = false;
					else t = t.parent;
				}
				if (ok && (!rooted || t == null)) return go;
			}
			return null;
		}
	}
}
