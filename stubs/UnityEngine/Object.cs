// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour and MonoBehaviour.
// Destroyed objects compare equal to null, as in Unity; messages and coroutines are run by Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return o != null; }

		public static T Instantiate<T>(T original) where T : Object { return Runtime.Instantiate(original); }

		public static void Destroy(Object obj) { Runtime.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of a child's hierarchy here, while Unity applies this only to root
			// objects and warns when given a child.
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in Runtime.SceneObjects(true))
			{
				if (go is T g) found.Add(g);
				foreach (Component c in go.components)
					if (c is T t && !c.destroyed) found.Add(t);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Gives only the name here, while Unity's adds the type in brackets, as in Cube
		/// (UnityEngine.GameObject).
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool active = true;
		internal bool prefab;
		internal bool persistent;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool root)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			if (root) Runtime.roots.Add(this);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene { get { return !destroyed && !transformComponent.root.gameObject.prefab; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Runtime.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				if (!(transformComponent is RectTransform)) transformComponent.ReplaceWith(new RectTransform());
				return transformComponent;
			}
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.requiredComponent) == null) AddComponent(required.requiredComponent);
			Component c = Runtime.NewComponent(type, this);
			Runtime.Added(c);
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>On this object and its children that are active.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T t) found.Add(t);
			foreach (Transform child in go.transformComponent.children)
				Collect(child.gameObject, found);
		}

		public static GameObject Find(string name)
		{
			// Matches only an object whose name equals the string, while Unity also reads slashes
			// as a path through the hierarchy.
			foreach (GameObject go in Runtime.SceneObjects(true))
				if (go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) Runtime.EnabledChanged(mb);
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool onEnableSent;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopAllCoroutines() { Runtime.StopCoroutines(this); }
	}
}
