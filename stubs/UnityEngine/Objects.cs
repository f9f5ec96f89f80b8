// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// not Unity's code, written from the game scripts' calls. The frame loop that drives it is Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return id; }

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) Engine.destroyQueue.Add(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		bool active = true;
		Transform ownTransform;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			Engine.objects.Add(this);
			ownTransform = (Transform)AddComponent(typeof(Transform));
			this.name = name;
		}

		public override string name
		{
			get { return base.name; }
			set { Engine.Rename(this, base.name, value); base.name = value; }
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

		/// <summary>
		/// Only the flag changes here. Unity also sends OnEnable and OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.Register(component, true);
			return component;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		// Calls the named method on every script of this object that has it (animation events).
		public void SendMessage(string methodName)
		{
			// If no script has the method, nothing happens here, whereas Unity's default
			// SendMessage logs an error for a missing receiver.
			Engine.SendTo(this, methodName);
		}

		/// <summary>
		/// A name containing slashes is matched as one whole name here. Unity's GameObject.Find
		/// reads it as a path through children.
		/// </summary>
		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (coroutine.Step()) Engine.coroutines.Add(coroutine);
			return coroutine;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeTime;

		// Runs to the next yield; false once the routine has ended.
		internal bool Step()
		{
			if (!routine.MoveNext()) return false;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeTime = wait == null ? 0 : Time.time + wait.seconds;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 local;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			// Only parent positions are added here. Unity's world position also applies each
			// parent's rotation and scale.
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name)
		{
			// Only direct children are matched by exact name here. Unity's Transform.Find also
			// accepts a path such as "A/B".
			foreach (Transform child in children) if (child.name == name) return child;
			return null;
		}
		public void Rotate(Vector3 eulers) { rotation.eulerAngles = rotation.eulerAngles + eulers; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Random
	{
		internal static System.Random generator = new System.Random();
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Walls", "VisionBlockers" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}

namespace UnityEngine.SceneManagement
{
	// MenuStartBtn imports this namespace; no member of it is called.
	public static class SceneManager { }
}
