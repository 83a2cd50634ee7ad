// Stand-in for Unity's physics: colliders as simple shapes (box as a world-aligned box around its
// turned corners, sphere, capsule as a segment with a radius), Rigidbody integrating velocity and
// gravity (no solver), each physics step overlapping pairs (one of them with a Rigidbody) get
// OnTriggerEnter/Stay/Exit, or OnCollisionEnter/Stay/Exit when neither is a trigger.
// Raycast, RaycastAll, Linecast, SphereCastAll and OverlapSphere against the same shapes.
// LayerMask.NameToLayer: Unity's built-in layers, other names get layers 8, 9, ... in order asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mask = i; return m; }
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			// An unknown name is given the next free layer in this stub, starting at 8 because
			// eight names are built in, up to 32 names in all; Unity returns -1 for any name not
			// defined in the project.
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}

	public struct RaycastHit
	{
		internal Collider col;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return col; } }
		public Transform transform { get { return col != null ? col.transform : null; } }
		public Rigidbody rigidbody { get { return col != null ? col.attachedRigidbody : null; } }
	}


	public class Collision
	{
		internal Collider other;
		public Collider collider { get { return other; } }
		public GameObject gameObject { get { return other != null ? other.gameObject : null; } }
		public Transform transform { get { return other != null ? other.transform : null; } }
	}

	public class Collider : Component
	{
		internal bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT)
				{
					Rigidbody rb = (Rigidbody)t.go.FindComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal bool Live { get { return !destroyed && enabledFlag && go.InScene && go.activeInHierarchy; } }

		// the shape in world space: a segment a-b with radius r, or a box (min, max) when box is true
		internal bool box;
		internal Vector3 a, b;
		internal float r;
		internal virtual void Shape() { box = true; a = transform.position - transform.lossyScale * 0.5f; b = transform.position + transform.lossyScale * 0.5f; }

		public Bounds bounds
		{
			get
			{
				Shape();
				if (box) { Bounds bb = new Bounds((a + b) * 0.5f, b - a); return bb; }
				Bounds s = new Bounds(a, Vector3.one * r * 2f);
				s.Encapsulate(b - Vector3.one * r);
				s.Encapsulate(b + Vector3.one * r);
				return s;
			}
		}
		internal Vector3 Closest(Vector3 p, float grow)
		{
			if (box)
			{
				Vector3 g = Vector3.one * grow;
				Bounds bb = new Bounds((a + b) * 0.5f, b - a + g * 2f);
				return bb.ClosestPoint(p);
			}
			Vector3 q = Physics.OnSegment(a, b, p);
			Vector3 d = p - q;
			float rr = r + grow;
			return d.magnitude <= rr ? p : q + d.normalized * rr;
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			Shape();
			return Physics.Cast(this, ray.origin, ray.direction, maxDistance, 0f, out hit);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		Vector3 sz = Vector3.one;
		public Vector3 size { get { return sz; } set { sz = value; } }
		/// <summary>
		/// A turned box becomes the world-aligned box around its eight corners. For example, a
		/// 1x1x1 box turned 45 degrees about y spans about 1.41 along x and z. Unity tests against
		/// the turned box itself, so this box overlaps and hits more than Unity's would.
		/// </summary>
		internal override void Shape()
		{
			box = true;
			Vector3 min = Vector3.one * float.MaxValue, max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = center + Vector3.Scale(sz * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 w = transform.TransformPoint(c);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
			a = min;
			b = max;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		float rad = 0.5f;
		public float radius { get { return rad; } set { rad = value; } }
		internal override void Shape()
		{
			box = false;
			a = b = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			r = rad * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		float rad = 0.5f, h = 2f;
		public float radius { get { return rad; } set { rad = value; } }
		public float height { get { return h; } set { h = value; } }
		public int direction { get; set; } = 1;
		internal override void Shape()
		{
			box = false;
			Vector3 s = transform.lossyScale;
			float sa = Mathf.Abs(direction == 0 ? s.x : direction == 1 ? s.y : s.z);
			r = rad * Mathf.Max(Mathf.Abs(direction == 0 ? s.y : s.x), Mathf.Abs(direction == 2 ? s.y : s.z));
			float half = Mathf.Max(0f, h * sa * 0.5f - r);
			Vector3 axis = direction == 0 ? transform.right : direction == 1 ? transform.up : transform.forward;
			Vector3 c = transform.TransformPoint(center);
			a = c - axis * half;
			b = c + axis * half;
		}
	}


	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// The move happens at once in this stub; Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f;
			if (mode == ForceMode.Force) velocity += f / m * Time.fixedDeltaTime;
			else if (mode == ForceMode.Acceleration) velocity += f * Time.fixedDeltaTime;
			else if (mode == ForceMode.Impulse) velocity += f / m;
			else velocity += f;
		}
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius) { AddExplosionForce(force, explosionPosition, radius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier) { AddExplosionForce(force, explosionPosition, radius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = position - (explosionPosition - Vector3.up * upwardsModifier);
			float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float k = radius > 0f ? 1f - dist / radius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * force * k, mode);
		}

		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
		/// <summary>
		/// In this stub a body counts as sleeping only while its velocity is exactly zero, and
		/// WakeUp does nothing. Unity puts a body to sleep when its energy stays below
		/// sleepThreshold, and WakeUp wakes it.
		/// </summary>
		public bool IsSleeping() { return velocity == Vector3.zero; }

		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			Vector3 v = velocity;
			if (useGravity) v += Physics.gravity * dt;
			if (drag > 0f) v *= Mathf.Clamp01(1f - drag * dt);
			velocity = v;
			transform.position += v * dt;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> ignoredLayers = new HashSet<long>();
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

		public static void IgnoreLayerCollision(int l1, int l2) { IgnoreLayerCollision(l1, l2, true); }
		public static void IgnoreLayerCollision(int l1, int l2, bool ignore)
		{
			long k = Math.Min(l1, l2) * 64L + Math.Max(l1, l2);
			if (ignore) ignoredLayers.Add(k); else ignoredLayers.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int l1, int l2) { return ignoredLayers.Contains(Math.Min(l1, l2) * 64L + Math.Max(l1, l2)); }

		internal static void Reset() { touching.Clear(); ignoredLayers.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

		static List<Collider> Colliders()
		{
			List<Collider> res = new List<Collider>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).Live) res.Add((Collider)c);
			}
			return res;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in UnityEngine.Object.FindObjectsOfType<Rigidbody>()) rb.Integrate(dt);
			List<Collider> cols = Colliders();
			foreach (Collider c in cols) c.Shape();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider x = cols[i], y = cols[j];
					Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
					// A kinematic body against a static collider, or two kinematic bodies, still
					// get OnCollision messages here when neither collider is a trigger; Unity
					// sends collision messages only when at least one body is non-kinematic.
					if (rx == null && ry == null || rx != null && rx == ry) continue;
					if (GetIgnoreLayerCollision(x.gameObject.layer, y.gameObject.layer)) continue;
					if (!Overlap(x, y)) continue;
					long key = x.instanceId < y.instanceId ? (long)x.instanceId << 32 | (uint)y.instanceId : (long)y.instanceId << 32 | (uint)x.instanceId;
					now[key] = new Collider[] { x, y };
				}
			Dictionary<long, Collider[]> before = touching;
			touching = now;
			foreach (KeyValuePair<long, Collider[]> kv in now)
				Notify(kv.Value[0], kv.Value[1], before.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Collider[]> kv in before)
				if (!now.ContainsKey(kv.Key) && kv.Value[0] && kv.Value[1]) Notify(kv.Value[0], kv.Value[1], "Exit");
		}

		static void Notify(Collider x, Collider y, string phase)
		{
			bool trigger = x.isTrigger || y.isTrigger;
			Send(x, y, trigger, phase);
			Send(y, x, trigger, phase);
		}

		static void Send(Collider self, Collider other, bool trigger, string phase)
		{
			if (!self || !other) return;
			object arg = other;
			if (!trigger)
			{
				Collision c = new Collision();
				c.other = other;
				arg = c;
			}
			string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.Send(msg, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.Send(msg, arg);
		}

		static bool Overlap(Collider x, Collider y)
		{
			if (x.box && y.box) return new Bounds((x.a + x.b) * 0.5f, x.b - x.a).Intersects(new Bounds((y.a + y.b) * 0.5f, y.b - y.a));
			if (x.box) { Collider t = x; x = y; y = t; }
			// x is a segment with radius
			if (y.box)
			{
				Vector3 p = (x.a + x.b) * 0.5f;
				for (int i = 0; i < 4; i++) p = OnSegment(x.a, x.b, y.Closest(p, 0f));
				return (y.Closest(p, 0f) - p).magnitude <= x.r;
			}
			return SegmentDistance(x.a, x.b, y.a, y.b) <= x.r + y.r;
		}

		internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			if (l < 1E-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		static float SegmentDistance(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
		{
			Vector3 p = OnSegment(a, b, (c + d) * 0.5f), q = c;
			for (int i = 0; i < 6; i++) { q = OnSegment(c, d, p); p = OnSegment(a, b, q); }
			return (p - q).magnitude;
		}

		// a ray (grown by radius for sphere casts) against one collider's shape
		internal static bool Cast(Collider c, Vector3 origin, Vector3 dir, float maxDistance, float radius, out RaycastHit hit)
		{
			hit = new RaycastHit();
			dir = dir.normalized;
			float t;
			Vector3 normal;
			if (c.box)
			{
				Vector3 g = Vector3.one * radius, min = c.a - g, max = c.b + g;
				// Because t0 starts at 0, a ray whose origin is already inside the box hits it at
				// distance 0. The sphere branch below does the same through cq <= 0. Unity's ray
				// and sphere casts do not report colliders that contain the origin.
				float t0 = 0f, t1 = maxDistance;
				normal = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					if (Mathf.Abs(dir[i]) < 1E-08f)
					{
						if (origin[i] < min[i] || origin[i] > max[i]) return false;
						continue;
					}
					float n = (min[i] - origin[i]) / dir[i], f = (max[i] - origin[i]) / dir[i];
					float sign = -1f;
					if (n > f) { float s = n; n = f; f = s; sign = 1f; }
					if (n > t0) { t0 = n; normal = Vector3.zero; normal[i] = sign; }
					if (f < t1) t1 = f;
					if (t0 > t1) return false;
				}
				t = t0;
			}
			else
			{
				float rr = c.r + radius;
				// march to the segment: solve against the closest sphere along the capsule
				t = -1f;
				normal = Vector3.zero;
				int steps = (c.a - c.b).sqrMagnitude < 1E-10f ? 1 : 16;
				for (int i = 0; i < steps; i++)
				{
					Vector3 center = steps == 1 ? c.a : Vector3.Lerp(c.a, c.b, i / (float)(steps - 1));
					Vector3 oc = origin - center;
					float bq = Vector3.Dot(oc, dir), cq = oc.sqrMagnitude - rr * rr;
					float disc = bq * bq - cq;
					if (disc < 0f) continue;
					float ti = -bq - Mathf.Sqrt(disc);
					if (ti < 0f) ti = cq <= 0f ? 0f : -1f;
					if (ti < 0f) continue;
					if (t < 0f || ti < t) { t = ti; normal = (origin + dir * ti - center).normalized; }
				}
				if (t < 0f) return false;
			}
			if (t > maxDistance) return false;
			hit.col = c;
			hit.distance = t;
			hit.point = origin + dir * t - normal * radius;
			hit.normal = normal;
			return true;
		}

		static bool Accept(Collider c, int mask)
		{
			return (mask & (1 << c.gameObject.layer)) != 0;
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> res = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if (!Accept(c, layerMask)) continue;
				c.Shape();
				RaycastHit h;
				if (Cast(c, origin, direction, maxDistance, radius, out h)) res.Add(h);
			}
			// Hits are sorted nearest first in this stub, which the single-hit Raycast and
			// SphereCast rely on; Unity's RaycastAll and SphereCastAll return hits in no
			// guaranteed order.
			res.Sort((x, y) => x.distance.CompareTo(y.distance));
			return res.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(origin, 0f, direction, maxDistance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = SphereCastAll(origin, radius, direction, maxDistance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(ray.origin, ray.direction, out h, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Linecast(start, end, out h, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> res = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				if (!Accept(c, layerMask)) continue;
				c.Shape();
				if ((c.Closest(position, 0f) - position).magnitude <= radius) res.Add(c);
			}
			return res.ToArray();
		}
	}
}
