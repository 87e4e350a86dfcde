// Stand-in for the engine's physics: colliders are boxes (a BoxCollider's center and size through
// its transform, turned with it; any other collider a unit box); Raycast finds the nearest one, and
// each fixed step sends OnTriggerEnter/OnTriggerExit for trigger overlaps (of the boxes' world
// bounds) where a Rigidbody takes part and the two layers meet (IgnoreLayerCollision, the project's
// layer collision settings). Rigidbodies hold their values only (no forces or gravity are simulated).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The box in the transform's own space.
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }

		// The world bounds of the box's eight corners.
		internal void Box(out Vector3 min, out Vector3 max)
		{
			min = max = transform.TransformPoint(Center);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(Center + Vector3.Scale(Size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, (i >> 2) - 0.5f)));
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		internal bool Live
		{
			get { return !destroyed && enabled && gameObject.activeFlag && gameObject.inScene; }
		}

		// The object whose Rigidbody carries this collider: its own or a parent's.
		internal GameObject Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody>() != null) return t.gameObject;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Vector3 extents { get { return size * 0.5f; } }

		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 normal;
		public float distance;
	}

	public static class Physics
	{
		static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly HashSet<int> ignored = new HashSet<int>();

		// Layer collision settings: the two layers' triggers no longer meet (or meet again).
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int pair = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignored.Add(pair);
			else ignored.Remove(pair);
		}

		static bool Meet(Collider a, Collider b)
		{
			int l1 = a.gameObject.layer, l2 = b.gameObject.layer;
			return !ignored.Contains(Math.Min(l1, l2) * 32 + Math.Max(l1, l2));
		}

		static IEnumerable<Collider> Colliders()
		{
			return Engine.objects.Where(o => o.activeFlag).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool got = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// In the box's own space, where it is axis-aligned; distances along the ray stay the same.
				Vector3 min = c.Center - Collider.Abs(c.Size) * 0.5f, max = c.Center + Collider.Abs(c.Size) * 0.5f, normal = Vector3.zero;
				Vector3 origin = c.transform.InverseTransformPoint(ray.origin);
				Vector3 direction = c.transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
				// Slab test: the entry distance is the largest of the three axes' entries.
				float enter = 0f, exit = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
					float d = i == 0 ? direction.x : i == 1 ? direction.y : direction.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (Mathf.Abs(d) < 1e-8f)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					float near = t1 < t2 ? t1 : t2, far = t1 < t2 ? t2 : t1;
					if (near > enter)
					{
						enter = near;
						normal = Vector3.zero;
						if (i == 0) normal.x = d > 0 ? -1 : 1;
						else if (i == 1) normal.y = d > 0 ? -1 : 1;
						else normal.z = d > 0 ? -1 : 1;
					}
					if (far < exit) exit = far;
					miss = enter > exit;
				}
				// A ray starting inside a box does not hit it.
				if (miss || normal == Vector3.zero || (got && enter >= hitInfo.distance)) continue;
				got = true;
				hitInfo.collider = c;
				hitInfo.distance = enter;
				// The face's normal turned back into the world.
				Vector3 scale = c.transform.lossyScale;
				hitInfo.normal = (c.transform.rotation * new Vector3(normal.x / scale.x, normal.y / scale.y, normal.z / scale.z)).normalized;
			}
			return got;
		}

		// Trigger messages of one fixed step.
		internal static void Step()
		{
			var boxes = new List<KeyValuePair<Collider, Vector3[]>>();
			foreach (Collider c in Colliders())
			{
				Vector3 min, max;
				c.Box(out min, out max);
				boxes.Add(new KeyValuePair<Collider, Vector3[]>(c, new[] { min, max }));
			}
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			var enter = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					Collider a = boxes[i].Key, b = boxes[j].Key;
					if (!a.isTrigger && !b.isTrigger || !Meet(a, b)) continue;
					Vector3[] p = boxes[i].Value, q = boxes[j].Value;
					if (p[0].x > q[1].x || q[0].x > p[1].x || p[0].y > q[1].y || q[0].y > p[1].y || p[0].z > q[1].z || q[0].z > p[1].z) continue;
					if (a.Body == null && b.Body == null) continue;
					var pair = new KeyValuePair<Collider, Collider>(a, b);
					if (!touching.Contains(pair) && !touching.Contains(new KeyValuePair<Collider, Collider>(b, a))) enter.Add(pair);
					else if (!touching.Contains(pair)) pair = new KeyValuePair<Collider, Collider>(b, a);
					now.Add(pair);
				}
			// A pair whose collider was disabled, deactivated or destroyed is forgotten without a message.
			var exit = touching.Where(p => !now.Contains(p) && p.Key.Live && p.Value.Live).ToList();
			touching.Clear();
			touching.UnionWith(now);
			foreach (var p in enter) Tell("OnTriggerEnter", p.Key, p.Value);
			foreach (var p in exit) Tell("OnTriggerExit", p.Key, p.Value);
		}

		static void Tell(string message, Collider a, Collider b)
		{
			Send(message, a, b);
			Send(message, b, a);
		}

		// To the collider's object and, when the Rigidbody sits on a parent, to that object too.
		static void Send(string message, Collider to, Collider other)
		{
			if (!to.Live) return;
			GameObject body = to.Body;
			Engine.Send(to.gameObject, message, other);
			if (body != null && body != to.gameObject) Engine.Send(body, message, other);
		}

		internal static void Reset()
		{
			touching.Clear();
			ignored.Clear();
		}
	}
}
