// Stand-in for Unity's rendering, animation, audio, camera, input and 2D physics components: not Unity's code,
// written from the game scripts' calls. Nothing is drawn or heard; the state the scripts set and read is kept.
using System.Collections.Generic;

namespace UnityEngine
{
	// Blank placeholder art: only its name.
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class TextMesh : Component
	{
		string shown = "";
		public string text { get { return shown; } set { shown = value; Engine.TextSet(this); } }
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float startTime = float.NegativeInfinity;
		float playLength;
		public bool isPlaying { get { return Time.time < startTime + playLength; } }
		public void Play()
		{
			startTime = Time.time;
			playLength = clip == null ? 0 : clip.length;
		}
	}

	// Plays named states; a state can carry events (a script method's name, sent when the state has played that long).
	public class Animator : Behaviour
	{
		class StateEvent { public string state; public float time; public string function; }
		List<StateEvent> events = new List<StateEvent>();
		string current = "";
		float stateTime;
		List<StateEvent> pending = new List<StateEvent>();

		public string state { get { return current; } }

		public void AddEvent(string state, float time, string function)
		{
			events.Add(new StateEvent { state = state, time = time, function = function });
		}

		public void Play(string stateName)
		{
			if (stateName == current) return;
			current = stateName;
			stateTime = 0;
			pending = events.FindAll(e => e.state == stateName);
		}

		internal void Advance(float deltaTime)
		{
			stateTime += deltaTime;
			foreach (StateEvent e in pending.ToArray())
				if (stateTime >= e.time && pending.Remove(e)) gameObject.SendMessage(e.function);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 2;

		public static Camera main
		{
			get
			{
				// Unlike Unity, which returns only an enabled camera, this returns a disabled
				// Camera component too.
				foreach (GameObject go in Engine.objects)
					if (go.tag == "MainCamera" && go.inScene && go.activeInHierarchy && go.GetComponent(typeof(Camera)) != null) return (Camera)go.GetComponent(typeof(Camera));
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 at = transform.position;
			return new Vector3(at.x + (position.x - Screen.width / 2f) * unitsPerPixel, at.y + (position.y - Screen.height / 2f) * unitsPerPixel, at.z + position.z);
		}
	}

	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
	}

	/// <summary>
	/// No simulation: a body here never moves, falls or pushes. It only decides which colliders get
	/// contact messages, unlike Unity's Rigidbody2D.
	/// </summary>
	public class Rigidbody2D : Component { }

	public class Collider2D : Behaviour
	{
		internal Vector2 center { get { return transform.position; } }
		// Enabled, on an active object in the scene
		internal bool live { get { return enabled && gameObject.inScene && gameObject.activeInHierarchy; } }
		bool bodyFound;
		Rigidbody2D attachedBody;
		// The body on this object or a parent (looked up once: the scene adds no body later)
		internal Rigidbody2D body
		{
			get
			{
				if (!bodyFound)
				{
					for (Transform t = transform; t != null && attachedBody == null; t = t.parent)
						attachedBody = (Rigidbody2D)t.GetComponent(typeof(Rigidbody2D));
					bodyFound = true;
				}
				return attachedBody;
			}
		}
		internal virtual Vector2 halfSize { get { return new Vector2(0, 0); } }
		internal virtual bool Contains(Vector2 point)
		{
			Vector2 d = point - center;
			return System.Math.Abs(d.x) < halfSize.x && System.Math.Abs(d.y) < halfSize.y;
		}
		// Distance along a normalised ray to where it enters, or -1.
		internal virtual float Entry(Vector2 origin, Vector2 direction)
		{
			if (Contains(origin)) return 0;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] o = { origin.x - center.x, origin.y - center.y }, d = { direction.x, direction.y }, h = { halfSize.x, halfSize.y };
			for (int i = 0; i < 2; i++)
			{
				if (d[i] == 0) { if (System.Math.Abs(o[i]) >= h[i]) return -1; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			return near <= far && near >= 0 ? near : -1;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		/// <summary>
		/// The transform's scale is not applied and there is no offset, unlike Unity, where the box
		/// is scaled with its object.
		/// </summary>
		internal override Vector2 halfSize { get { return size / 2; } }
	}

	public class CircleCollider2D : Collider2D
	{
		/// <summary>
		/// Likewise the radius is used as set, without the scaling Unity applies.
		/// </summary>
		public float radius = 0.5f;
		internal override bool Contains(Vector2 point) { return (point - center).magnitude < radius; }
		internal override float Entry(Vector2 origin, Vector2 direction)
		{
			if (Contains(origin)) return 0;
			Vector2 toCenter = center - origin;
			float along = toCenter.x * direction.x + toCenter.y * direction.y;
			float missSquared = toCenter.x * toCenter.x + toCenter.y * toCenter.y - along * along;
			if (along < 0 || missSquared >= radius * radius) return -1;
			return along - (float)System.Math.Sqrt(radius * radius - missSquared);
		}
	}

	public class Collision2D
	{
		public Collider2D collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, ~(1 << 2)); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			if (direction.magnitude == 0) return hit;
			direction = direction / direction.magnitude;
			float nearest = float.PositiveInfinity;
			foreach (Collider2D c in Engine.colliders)
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.live) continue;
				float t = c.Entry(origin, direction);
				if (t >= 0 && t <= distance && t < nearest)
				{
					nearest = t;
					hit.collider = c;
					hit.point = origin + direction * t;
				}
			}
			return hit;
		}
	}
}
