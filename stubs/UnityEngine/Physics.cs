// Stand-in for the Unity engine: physics (colliders hold their values; a raycast hits the nearest
// box on its layers, other casts nothing; overlapping colliders, one a trigger, raise trigger
// messages once a frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;

		static readonly RaycastHit[] s_NoHits = new RaycastHit[0];

		/// <summary>
		/// Starts at Vector3.zero here, while Unity's default gravity is (0, -9.81, 0).
		/// </summary>
		public static Vector3 gravity { get; set; }

		public static bool Raycast(Ray ray) { RaycastHit hit; return Cast(ray, Mathf.Infinity, DefaultRaycastLayers, out hit); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Cast(ray, maxDistance, DefaultRaycastLayers, out hit); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Cast(ray, maxDistance, layerMask, out hit); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray, Mathf.Infinity, DefaultRaycastLayers, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray, maxDistance, DefaultRaycastLayers, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray, maxDistance, layerMask, out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

		// the nearest active box collider on the mask's layers the ray enters within maxDistance
		static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			// Only box colliders are tested, the hit's normal stays zero, and a ray starting
			// inside a box hits it at distance 0. Unity tests every collider type, fills in the
			// surface normal and doesn't report a collider the ray starts inside.
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Component c in World.EnumerateActiveComponents(typeof(BoxCollider)))
			{
				Collider collider = (Collider)c;
				float distance;
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && Enters(ray, collider.bounds, out distance) && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = collider };
				}
			}
			return hitInfo.collider != null;
		}

		// the distance along the ray to where it enters the box (0 from inside it)
		static bool Enters(Ray ray, Bounds box, out float distance)
		{
			float near = 0f, far = Mathf.Infinity;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = ray.origin[axis], d = ray.direction[axis], lo = box.min[axis], hi = box.max[axis];
				if (Mathf.Abs(d) < 1e-6f)
				{
					if (o < lo || o > hi)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}

		// pairs of colliders whose boxes overlapped at the last step
		static List<KeyValuePair<Collider, Collider>> s_Touching = new List<KeyValuePair<Collider, Collider>>();

		// the frame's physics step: two active colliders of different objects, one a trigger, whose
		// boxes begin to overlap send OnTriggerEnter to each other's object, and OnTriggerExit when
		// they part (one destroyed or switched off leaves without it, as in Unity)
		internal static void RunTriggers()
		{
			// No Rigidbody is needed for trigger messages here, and OnTriggerStay is never sent.
			// Unity sends trigger messages only when one of the two objects has a Rigidbody, and
			// sends OnTriggerStay on each step they keep overlapping.
			List<Collider> colliders = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			foreach (Component c in World.EnumerateActiveComponents(typeof(Collider)))
			{
				if (((Collider)c).enabled)
				{
					colliders.Add((Collider)c);
					boxes.Add(((Collider)c).bounds);
				}
			}
			List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !Overlap(boxes[i], boxes[j]))
						continue;
					KeyValuePair<Collider, Collider> pair = a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
					touching.Add(pair);
					if (!s_Touching.Contains(pair))
						Send("OnTriggerEnter", pair);
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in s_Touching)
			{
				if (!touching.Contains(pair) && colliders.Contains(pair.Key) && colliders.Contains(pair.Value))
					Send("OnTriggerExit", pair);
			}
			s_Touching = touching;
		}

		// boxes that share room; boxes that only touch don't
		static bool Overlap(Bounds a, Bounds b)
		{
			for (int axis = 0; axis < 3; axis++)
			{
				if (a.min[axis] >= b.max[axis] || b.min[axis] >= a.max[axis])
					return false;
			}
			return true;
		}

		static void Send(string message, KeyValuePair<Collider, Collider> pair)
		{
			pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
			pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// These casts and the OverlapSphere queries below always return empty arrays, where Unity
		/// returns the colliders hit.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return s_NoHits; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return s_NoHits; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return s_NoHits; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return s_NoHits; }

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) { return s_NoHits; }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) { return s_NoHits; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		// a box collider's box in the world (its centre and size, scaled); another collider a point
		public Bounds bounds
		{
			get
			{
				BoxCollider box = this as BoxCollider;
				if (box == null)
					return new Bounds(transform.position, Vector3.zero);
				return new Bounds(transform.TransformPoint(box.center), Vector3.Scale(box.size, transform.lossyScale));
			}
		}

		/// <summary>
		/// Always false with an empty hit, where Unity tests the ray against this collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}

	public class BoxCollider : Collider
	{
		public BoxCollider() { size = Vector3.one; }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}
}
