// Stand-in for the Unity engine (GameObject, SendMessageOptions): an object of the in-memory world with its components, tag, layer and active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		bool active = true;
		string tagName = "Untagged";
		internal bool dontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			if (withTransform)
				AddTransform(typeof(Transform));
			World.objects.Add(this);
		}
		internal void AddTransform(Type type)
		{
			tr = (Transform)Activator.CreateInstance(type, true);
			tr.go = this;
			components.Add(tr);
		}

		/// <summary>
		/// Any string is kept as a tag in this stub, and null or empty becomes "Untagged"; Unity
		/// throws for a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
		/// <summary>
		/// Any int is kept as the layer here; Unity only accepts 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				World.ActiveChanged(this, !was);
		}

		internal void SetActiveSilently(bool value) { active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				// RectTransform replaces the plain Transform, as Unity does for UI objects
				if (tr.GetType() == type)
					return tr;
				Transform old = tr;
				components.Remove(old);
				AddTransform(type);
				components.Remove(tr);
				components.Insert(0, tr);
				tr.CopyFrom(old);
				return tr;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			World.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		// depth first, active objects only
		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy)
				return new T[0];
			return GetComponents<T>().Concat(tr.children.ToList().SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>
		/// Names are matched whole here; Unity's Find reads a name with '/' as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return World.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return World.Live().FirstOrDefault(g => g.activeInHierarchy && g.tagName == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return World.Live().Where(g => g.activeInHierarchy && g.tagName == tag).ToArray(); }

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in GetComponentsInChildren<Transform>())
				received |= World.Send(t.gameObject, methodName, null, false);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
