// Stand-in for the Unity player's frame loop, which the game scripts never call: Start, Update, coroutines,
// animation events, destroys, then 2D contacts and mouse events, one frame a call; and the keys, buttons and
// pointer a host presses and moves. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1 / 60f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Collider2D> colliders = new List<Collider2D>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Animator> animators = new List<Animator>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<string> pressed = new HashSet<string>(), released = new HashSet<string>();
		static Collider2D hovered, pressedOn;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Where Debug.Log and script errors go, and who is told of each text set on a TextMesh.
		public static Action<string> Output = Console.WriteLine;
		public static Action<TextMesh> TextSet = delegate { };

		// An empty scene at time 0.
		public static void Reset(int seed)
		{
			objects.Clear(); byName.Clear(); colliders.Clear(); behaviours.Clear(); animators.Clear(); destroyQueue.Clear(); coroutines.Clear(); contacts.Clear();
			pressed.Clear(); released.Clear(); Input.held.Clear(); Input.down.Clear(); Input.up.Clear();
			hovered = pressedOn = null;
			Time.time = 0;
			Random.generator = new System.Random(seed);
		}

		// Takes an object and its children out of the scene: an asset to instantiate, not updated or found.
		public static void MakePrefab(GameObject go) { go.prefab = true; }

		public static void Press(string key) { Input.held.Add(key); pressed.Add(key); }
		public static void Release(string key) { Input.held.Remove(key); released.Add(key); }
		public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		internal static void Rename(GameObject go, string oldName, string newName)
		{
			if (oldName != null && byName.TryGetValue(oldName, out List<GameObject> list)) list.Remove(go);
			if (!byName.TryGetValue(newName, out List<GameObject> named)) byName[newName] = named = new List<GameObject>();
			named.Add(go);
		}

		internal static GameObject Find(string name)
		{
			if (byName.TryGetValue(name, out List<GameObject> named))
				foreach (GameObject go in named) if (go.inScene && go.activeInHierarchy) return go;
			return null;
		}

		internal static void Register(Component c, bool add)
		{
			if (c is Collider2D) { if (add) colliders.Add((Collider2D)c); else colliders.Remove((Collider2D)c); }
			if (c is MonoBehaviour) { if (add) behaviours.Add((MonoBehaviour)c); else behaviours.Remove((MonoBehaviour)c); }
			if (c is Animator) { if (add) animators.Add((Animator)c); else animators.Remove((Animator)c); }
		}

		internal static IEnumerable<Collider2D> Colliders()
		{
			foreach (Collider2D c in colliders)
				if (c.live) yield return c;
		}

		// Calls a script's method by name, as Unity sends its messages; an error is reported and the frame goes on.
		internal static void Call(Component target, string name, params object[] args)
		{
			Type type = target.GetType();
			// The method must take exactly as many parameters as are passed, so a parameterless
			// OnCollisionEnter2D, which Unity accepts, is never called here.
			if (!methods.TryGetValue((type, name), out MethodInfo method))
				methods[(type, name)] = method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
			if (method == null) return;
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Output("Error in " + type.Name + "." + name + ": " + e.InnerException); }
		}

		public static void Frame()
		{
			// Each frame adds a fixed 1/60 s, so 30 frames bring Time.time to about 0.50. In Unity
			// the step follows the real frame rate.
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Input.down = pressed; Input.up = released;
			pressed = new HashSet<string>(); released = new HashSet<string>();

			MonoBehaviour[] scripts = behaviours.Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy).ToArray();
			foreach (MonoBehaviour b in scripts)
				if (!b.started && b.enabled) { b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in scripts)
				if (b.started && b.enabled && !b.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy) Call(b, "Update");

			foreach (Coroutine c in coroutines.ToArray())
			{
				// Only destruction stops a coroutine here. Unity also stops a script's coroutines
				// when its object is deactivated.
				if (c.owner.destroyed) coroutines.Remove(c);
				else if (Time.time >= c.resumeTime && !c.Step()) coroutines.Remove(c);
			}
			foreach (Animator a in animators.ToArray())
				if (a.enabled && !a.destroyed && a.gameObject.inScene && a.gameObject.activeInHierarchy) a.Advance(FrameTime);

			// Destroys take effect at the frame's end, before the physics of the next step, as in Unity
			foreach (Object o in destroyQueue.ToArray()) Remove(o);
			destroyQueue.Clear();
			// Contacts and mouse events come after Update here. In Unity, physics with its
			// collision messages and the mouse messages run before the frame's Update, and physics
			// runs on its own fixed step.
			Contacts();
			MouseEvents();
		}

		static bool Touching(Collider2D a, Collider2D b)
		{
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null) return (ca.center - cb.center).magnitude < ca.radius + cb.radius;
			if (ca == null && cb == null)
				return Math.Abs(a.center.x - b.center.x) < a.halfSize.x + b.halfSize.x && Math.Abs(a.center.y - b.center.y) < a.halfSize.y + b.halfSize.y;
			CircleCollider2D circle = ca ?? cb;
			Collider2D box = ca == null ? a : b;
			Vector2 d = circle.center - box.center;
			float x = Math.Max(-box.halfSize.x, Math.Min(d.x, box.halfSize.x)), y = Math.Max(-box.halfSize.y, Math.Min(d.y, box.halfSize.y));
			return (d - new Vector2(x, y)).magnitude < circle.radius;
		}

		// Pairs of colliders, one at least on a body, that start or stop touching get OnCollisionEnter2D / OnCollisionExit2D.
		static void Contacts()
		{
			Collider2D[] all = Colliders().ToArray();
			Rigidbody2D[] bodies = all.Select(c => c.body).ToArray();
			Vector2[] centers = all.Select(c => c.center).ToArray();
			float[] reach = all.Select(c => c is CircleCollider2D ? ((CircleCollider2D)c).radius : c.halfSize.magnitude).ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < all.Length; j++)
				{
					if (bodies[j] == bodies[i] || (bodies[j] != null && j < i)) continue;
					if (Math.Abs(centers[i].x - centers[j].x) > reach[i] + reach[j] || Math.Abs(centers[i].y - centers[j].y) > reach[i] + reach[j]) continue;
					if (Touching(all[i], all[j])) now.Add(all[i].id < all[j].id ? (all[i], all[j]) : (all[j], all[i]));
				}
			}
			foreach (var pair in now.Where(p => !contacts.Contains(p)).ToArray()) Send(pair, "OnCollisionEnter2D");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToArray()) Send(pair, "OnCollisionExit2D");
			contacts = now;
		}

		static void Send((Collider2D, Collider2D) pair, string message)
		{
			if (!pair.Item1.gameObject.destroyed) SendTo(pair.Item1.gameObject, message, new Collision2D { collider = pair.Item2 });
			if (!pair.Item2.gameObject.destroyed) SendTo(pair.Item2.gameObject, message, new Collision2D { collider = pair.Item1 });
		}

		// Calls the named method on every script of the object that has it.
		internal static void SendTo(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, message, args);
		}

		// OnMouseEnter / OnMouseExit / OnMouseUpAsButton for the collider under the pointer (Ignore Raycast left out).
		static void MouseEvents()
		{
			// Only the three messages above are sent. Unity also sends OnMouseDown, OnMouseUp,
			// OnMouseOver and OnMouseDrag.
			Camera camera = Camera.main;
			Collider2D under = null;
			if (camera != null)
			{
				Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
				foreach (Collider2D c in Colliders()) if (c.gameObject.layer != 2 && c.Contains(point)) under = c;
			}
			if (hovered != under)
			{
				if (hovered != null) SendTo(hovered.gameObject, "OnMouseExit");
				if (under != null) SendTo(under.gameObject, "OnMouseEnter");
				hovered = under;
			}
			if (Input.GetMouseButtonDown(0)) pressedOn = under;
			if (Input.GetMouseButtonUp(0))
			{
				if (under != null && under == pressedOn) SendTo(under.gameObject, "OnMouseUpAsButton");
				pressedOn = null;
			}
		}

		static void Remove(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				o.destroyed = true;
				if (o is Component)
				{
					((Component)o).gameObject.components.Remove((Component)o);
					Register((Component)o, false);
				}
				return;
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			byName[go.name].Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				Register(c, false);
			}
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// A copy of the whole hierarchy, its scripts' public fields and the engine components' state, with
		// references into the original pointed at their copies; the copy is in the scene, named "<name>(Clone)".
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			return copy;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				// Script fields are chosen by visibility alone. Unity also copies private fields
				// marked SerializeField and skips public ones marked NonSerialized.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engineType || f.IsPublic) && !(t == typeof(MonoBehaviour)) && !f.IsInitOnly)
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is UnityScript.Lang.Array)
			{
				UnityScript.Lang.Array array = new UnityScript.Lang.Array();
				foreach (object item in (UnityScript.Lang.Array)value) array.Add(CopyValue(item, map));
				return array;
			}
			if (value is System.Array)
			{
				System.Array array = (System.Array)((System.Array)value).Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
				return array;
			}
			if (!(value is Object) && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(value.GetType());
				foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
