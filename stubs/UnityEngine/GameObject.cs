// Part of the stand-in for the Unity engine (not the engine): GameObject, its components, activation, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true;

		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => self;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.p)
					if (!t.gameObject.self) return false;
				return true;
			}
		}

		//! Unity 4's old property
		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Engine.RefreshTree(this);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in r.types)
					if (GetComponent(t) == null) AddComponent(t);
			Component c = Attach((Component)Activator.CreateInstance(componentType, true));
			if (c is MonoBehaviour b) Engine.Refresh(b);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}

		public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T));

		Component InChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component found = GetComponent(type);
			for (int i = 0; found == null && i < transform.children.Count; i++)
				found = transform.children[i].gameObject.InChildren(type);
			return found;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, value, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, options, false);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, parameter, options, true);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, options, true);

		//! an active object by name, or by a path that its name and its nearest ancestors' names end
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy && Ends(go.transform, parts)) return go;
			return null;
		}

		static bool Ends(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.p)
			{
				if (i == 0 && parts[0] == "") return (object)t == null; // "/a/b": a is a root
				if ((object)t == null || t.name != parts[i]) return false;
			}
			return true;
		}
	}
}
