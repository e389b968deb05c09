// Stand-in for the Unity engine: colliders as world-space boxes, trigger messages and rays; no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Colliders keep world-space axis-aligned boxes, rebuilt from the transform each time live
	/// colliders are gathered. Step looks for trigger overlaps only around colliders under a
	/// Rigidbody that moved. It keeps touching pairs in a set keyed by the two collider ids and
	/// sends enter, stay and exit messages to both objects. Cast runs slab tests of rays against
	/// the same boxes.
	/// </summary>
	public class Collider : Component
	{
		private static int nextId;
		[NonSerialized] internal readonly int id = ++nextId;
		[NonSerialized] internal Vector3 min, max;
		[NonSerialized] internal bool moving;

		public bool enabled = true;
		public bool isTrigger;

		internal bool Live { get { return !destroyed && enabled && gameObject.inHierarchy; } }

		/// <summary>Works out the world-space box (rotation about z and scale through the parents).</summary>
		internal virtual void UpdateBounds() { }

		internal void Box(Vector3 center, Vector3 half)
		{
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			double a = transform.eulerAngles.z * Math.PI / 180, cos = Math.Abs(Math.Cos(a)), sin = Math.Abs(Math.Sin(a));
			float hx = Math.Abs(half.x * s.x), hy = Math.Abs(half.y * s.y), hz = Math.Abs(half.z * s.z);
			// A box turned about z is widened to the axis-aligned box around it, so its corners
			// reach further than Unity's turned box.
			float wx = (float)(cos * hx + sin * hy), wy = (float)(sin * hx + cos * hy);
			min = new Vector3(c.x - wx, c.y - wy, c.z - hz);
			max = new Vector3(c.x + wx, c.y + wy, c.z + hz);
		}

		internal bool Overlaps(Collider o)
		{
			return min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void UpdateBounds() { Box(center, size * 0.5f); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		/// <summary>
		/// The sphere is handled as its bounding cube, so cube corners can overlap where Unity's
		/// sphere would not.
		/// </summary>
		internal override void UpdateBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			min = new Vector3(c.x - r, c.y - r, c.z - r);
			max = new Vector3(c.x + r, c.y + r, c.z + r);
		}
	}

	/// <summary>A marker: the colliders on its object and below belong to it.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		[NonSerialized] internal Vector3 lastPosition;
		[NonSerialized] internal int seenStep = -1, checkedStep = -1;
		[NonSerialized] internal bool moved;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		private static readonly HashSet<long> touching = new HashSet<long>();
		private static readonly Dictionary<int, Collider> byId = new Dictionary<int, Collider>();
		private static int step;

		internal static void Reset()
		{
			touching.Clear();
			byId.Clear();
			step = 0;
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in EngineHost.colliders)
				if (c.Live) { c.UpdateBounds(); live.Add(c); }
			return live;
		}

		/// <summary>
		/// One physics step. A pair of overlapping colliders (one a trigger) starts touching, with
		/// OnTriggerEnter, only when one side belongs to a Rigidbody that moved since the last step: a resting
		/// body sleeps, so a trigger moved onto it sends nothing. A touching pair gets OnTriggerStay while it
		/// lasts and OnTriggerExit when it parts.
		/// </summary>
		internal static void Step()
		{
			step++;
			List<Collider> live = LiveColliders();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in live) {
				byId[c.id] = c;
				Rigidbody body = null;
				for (Transform t = c.transform; t != null && body == null; t = t.parent) body = t.GetComponent<Rigidbody>();
				c.moving = body != null && Moved(body, bodies);
			}
			live.Sort((a, b) => a.min.x.CompareTo(b.min.x));

			HashSet<long> entered = new HashSet<long>();
			List<KeyValuePair<string, long>> events = new List<KeyValuePair<string, long>>();
			foreach (Collider m in live) {
				if (!m.moving) continue;
				foreach (Collider o in live) {
					if (o.min.x >= m.max.x) break;
					if (o == (object)m || !(m.isTrigger || o.isTrigger) || !m.Overlaps(o)) continue;
					long key = Key(m, o);
					if (!touching.Add(key)) continue;
					entered.Add(key);
					events.Add(new KeyValuePair<string, long>("OnTriggerEnter", key));
				}
			}
			foreach (long key in new List<long>(touching)) {
				Collider a = byId[(int)(key >> 32)], b = byId[(int)key];
				if (!a.Live || !b.Live) touching.Remove(key);
				else if (entered.Contains(key)) continue;
				else if (a.Overlaps(b)) events.Add(new KeyValuePair<string, long>("OnTriggerStay", key));
				else {
					touching.Remove(key);
					events.Add(new KeyValuePair<string, long>("OnTriggerExit", key));
				}
			}
			foreach (KeyValuePair<string, long> e in events) {
				Collider a = byId[(int)(e.Value >> 32)], b = byId[(int)e.Value];
				if (a.Live && b.Live) EngineHost.SendAll(a.gameObject, e.Key, b);
				if (a.Live && b.Live) EngineHost.SendAll(b.gameObject, e.Key, a);
			}
			foreach (Rigidbody body in bodies) {
				body.lastPosition = body.transform.position;
				body.seenStep = step;
			}
		}

		private static bool Moved(Rigidbody body, List<Rigidbody> bodies)
		{
			if (body.checkedStep != step) {
				body.checkedStep = step;
				Vector3 p = body.transform.position;
				body.moved = body.seenStep != step - 1 || p.x != body.lastPosition.x || p.y != body.lastPosition.y || p.z != body.lastPosition.z;
				bodies.Add(body);
			}
			return body.moved;
		}

		private static long Key(Collider a, Collider b)
		{
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		/// <summary>Rays against the colliders' boxes, nearest first; a collider that holds the origin is not hit.</summary>
		internal static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, List<Collider> live = null)
		{
			float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			Vector3 d = direction * (1 / length);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in live ?? LiveColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int axis = 0; axis < 3; axis++) {
					float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
					float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
					float lo = axis == 0 ? c.min.x : axis == 1 ? c.min.y : c.min.z;
					float hi = axis == 0 ? c.max.x : axis == 1 ? c.max.y : c.max.z;
					inside &= o > lo && o < hi;
					if (Math.Abs(v) < 1e-9f) {
						if (o <= lo || o >= hi) far = -1;
						continue;
					}
					float t0 = (lo - o) / v, t1 = (hi - o) / v;
					near = Math.Max(near, Math.Min(t0, t1));
					far = Math.Min(far, Math.Max(t0, t1));
				}
				if (inside || near > far) continue;
				hits.Add(new RaycastHit { point = origin + d * near, distance = near, collider = c });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(ray.origin, ray.direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// Hits come sorted nearest first here, whereas Unity's RaycastAll gives them in no set
			// order.
			return Cast(origin, direction, maxDistance, layerMask);
		}
	}
}
