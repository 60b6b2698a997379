// Part of the stand-in for the Unity engine (not the engine): Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }

		public Rigidbody rigidbody => go.rigidbody;
		public Collider collider => go.collider;
		public Renderer renderer => go.renderer;

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public Component GetComponent(string type) => go.GetComponent(type);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		//! switching a MonoBehaviour on an active object calls its OnEnable / OnDisable
		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour b) Engine.Refresh(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started; // live: OnEnable called and OnDisable not yet
		internal Engine.Handler[] frameCalls;

		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time });
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == this && i.method == methodName && !i.done);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	//! positions compose by translation only: position = parent's position + localPosition (parent rotation and scale ignored)
	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity; // the world rotation, not inherited from the parent

		internal Transform() { }

		public Vector3 position
		{
			get => (object)p == null ? localPosition : p.position + localPosition;
			set => localPosition = (object)p == null ? value : value - p.position;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		//! keeps the world position; the object may become active or inactive in the hierarchy
		public Transform parent
		{
			get => p;
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
				Engine.RefreshTree(gameObject);
			}
		}

		internal void SetParentRaw(Transform parent)
		{
			p?.children.Remove(this);
			p = parent;
			p?.children.Add(this);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		//! a path of child names below this one, inactive children included
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if ((object)t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		/// <summary>
		/// Iterates a copy of the child list, so reparenting children inside a foreach does not
		/// disturb the loop in this stub. Unity's enumerator reads children by index instead, and
		/// can skip one that moves away during the loop.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
