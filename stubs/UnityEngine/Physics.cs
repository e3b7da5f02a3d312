// Stand-in for Unity 4 physics: colliders by their shapes, Physics.Raycast honouring layer masks, and
// OnTriggerEnter/Stay/Exit between overlapping colliders where one is a trigger and one has a Rigidbody.
// Bodies are not simulated (no gravity or forces): objects move by their transforms, as the game moves them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 o, d;

		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }

		internal Vector3 origin { get { return o; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		internal Vector3 GetPoint(float distance) { return o + d * distance; }
	}

	/// <summary>
	/// Only collider and point are filled; Unity's RaycastHit also gives distance, normal and more.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal Vector3 hitPoint;

		public Collider collider { get { return hitCollider; } }
		public Vector3 point { get { return hitPoint; } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class Collider : Component
	{
		private bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal bool live { get { return isEnabled && !destroyed && go.activeInHierarchy; } }

		// world shape: a box (centre, axes, half sizes) or a capsule (segment a-b and radius; a sphere when a == b)
		internal virtual bool isBox { get { return false; } }
		internal virtual void box(out Vector3 centre, out Quaternion rot, out Vector3 half) { centre = Vector3.zero; rot = Quaternion.identity; half = Vector3.zero; }
		internal virtual void capsule(out Vector3 a, out Vector3 b, out float r) { a = b = Vector3.zero; r = 0; }

		internal Vector3 closestPoint(Vector3 p)
		{
			if (isBox)
			{
				Vector3 c, h; Quaternion q;
				box(out c, out q, out h);
				Vector3 l = Quaternion.Inverse(q) * (p - c);
				l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
				return c + q * l;
			}
			Vector3 a, b; float r;
			capsule(out a, out b, out r);
			Vector3 s = Physics.closestOnSegment(p, a, b), d = p - s;
			return d.magnitude <= r ? p : s + d.normalized * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool isBox { get { return true; } }
		internal override void box(out Vector3 c, out Quaternion rot, out Vector3 half)
		{
			c = transform.TransformPoint(center);
			rot = transform.rotation;
			Vector3 s = transform.lossyScale;
			half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void capsule(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		// 0 = x, 1 = y, 2 = z
		public int direction = 1;

		internal override void capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			float along = s[direction];
			r = radius * Mathf.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float half = Mathf.Max(height * along * 0.5f - r, 0f);
			Vector3 axis = Vector3.zero;
			axis[direction] = 1f;
			Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis;
			a = c - w * half;
			b = c + w * half;
		}
	}

	public static class Physics
	{
		private const float skin = 1e-3f;
		private static HashSet<long> touching = new HashSet<long>();
		private static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();
		private static Dictionary<Collider, int> ids = new Dictionary<Collider, int>();

		internal static void reset() { touching.Clear(); pairs.Clear(); ids.Clear(); }

		private static List<Collider> colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).live) list.Add((Collider)c);
			return list;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			float best = distance;
			foreach (Collider c in colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				if (rayHits(c, ray.origin, ray.direction, out t) && t <= best)
				{
					best = t;
					hit.hitCollider = c;
					hit.hitPoint = ray.GetPoint(t);
				}
			}
			return hit.hitCollider != null;
		}

		// a ray that starts inside a collider does not hit it, as in Unity
		private static bool rayHits(Collider c, Vector3 o, Vector3 d, out float t)
		{
			t = 0;
			if (c.isBox)
			{
				Vector3 centre, half; Quaternion q;
				c.box(out centre, out q, out half);
				Quaternion inv = Quaternion.Inverse(q);
				Vector3 lo = inv * (o - centre), ld = inv * d;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (Mathf.Abs(ld[i]) < 1e-8f)
					{
						if (lo[i] < -half[i] || lo[i] > half[i]) return false;
						continue;
					}
					float t1 = (-half[i] - lo[i]) / ld[i], t2 = (half[i] - lo[i]) / ld[i];
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
				}
				if (tmax < tmin || tmin < 0) return false;
				t = tmin;
				return true;
			}
			Vector3 a, b; float r;
			c.capsule(out a, out b, out r);
			if ((o - closestOnSegment(o, a, b)).magnitude <= r) return false;
			float best = float.PositiveInfinity, ts;
			if (raySphere(o, d, a, r, out ts)) best = Mathf.Min(best, ts);
			if (raySphere(o, d, b, r, out ts)) best = Mathf.Min(best, ts);
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 n = ab / len, ao = o - a;
				Vector3 dp = d - n * Vector3.Dot(d, n), op = ao - n * Vector3.Dot(ao, n);
				float qa = Vector3.Dot(dp, dp), qb = 2 * Vector3.Dot(dp, op), qc = Vector3.Dot(op, op) - r * r;
				float disc = qb * qb - 4 * qa * qc;
				if (qa > 1e-10f && disc >= 0)
				{
					ts = (-qb - Mathf.Sqrt(disc)) / (2 * qa);
					float s = Vector3.Dot(ao + d * ts, n);
					if (ts >= 0 && s >= 0 && s <= len) best = Mathf.Min(best, ts);
				}
			}
			t = best;
			return best < float.PositiveInfinity;
		}

		private static bool raySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r, disc = b * b - cc;
			t = -b - Mathf.Sqrt(Mathf.Max(disc, 0));
			return disc >= 0 && t >= 0;
		}

		internal static Vector3 closestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l2 = ab.sqrMagnitude;
			if (l2 < 1e-12f) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
		}

		// ---- overlaps

		internal static bool overlap(Collider x, Collider y)
		{
			Vector3 cx, cy;
			float rx = bound(x, out cx), ry = bound(y, out cy);
			if ((cx - cy).magnitude > rx + ry) return false; // bounding spheres apart: no need for the exact test
			if (x.isBox && y.isBox) return boxBox(x, y);
			if (!x.isBox && !y.isBox)
			{
				Vector3 a1, b1, a2, b2; float r1, r2;
				x.capsule(out a1, out b1, out r1);
				y.capsule(out a2, out b2, out r2);
				return segmentDistance(a1, b1, a2, b2) < r1 + r2 - skin;
			}
			Collider bx = x.isBox ? x : y, cp = x.isBox ? y : x;
			Vector3 a, b; float r;
			cp.capsule(out a, out b, out r);
			if (a == b) return boxDistance(bx, a) < r - skin;
			// the distance from a point of the segment to the box is convex along it
			float lo = 0, hi = 1;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
				if (boxDistance(bx, Vector3.Lerp(a, b, m1)) < boxDistance(bx, Vector3.Lerp(a, b, m2))) hi = m2; else lo = m1;
			}
			return boxDistance(bx, Vector3.Lerp(a, b, (lo + hi) / 2)) < r - skin;
		}

		private static float bound(Collider c, out Vector3 centre)
		{
			Vector3 a, b; float r;
			if (c.isBox) { Quaternion q; c.box(out centre, out q, out a); return a.magnitude; }
			c.capsule(out a, out b, out r);
			centre = (a + b) * 0.5f;
			return (b - a).magnitude * 0.5f + r;
		}

		private static float boxDistance(Collider bx, Vector3 p)
		{
			Vector3 c, h; Quaternion q;
			bx.box(out c, out q, out h);
			Vector3 l = Quaternion.Inverse(q) * (p - c);
			Vector3 o = new Vector3(Mathf.Max(Mathf.Abs(l.x) - h.x, 0), Mathf.Max(Mathf.Abs(l.y) - h.y, 0), Mathf.Max(Mathf.Abs(l.z) - h.z, 0));
			if (o.sqrMagnitude > 0) return o.magnitude;
			return -Mathf.Min(h.x - Mathf.Abs(l.x), Mathf.Min(h.y - Mathf.Abs(l.y), h.z - Mathf.Abs(l.z)));
		}

		private static bool boxBox(Collider x, Collider y)
		{
			Vector3 c1, h1, c2, h2; Quaternion q1, q2;
			x.box(out c1, out q1, out h1);
			y.box(out c2, out q2, out h2);
			Vector3[] a1 = { q1 * Vector3.right, q1 * Vector3.up, q1 * Vector3.forward };
			Vector3[] a2 = { q2 * Vector3.right, q2 * Vector3.up, q2 * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(a1);
			axes.AddRange(a2);
			foreach (Vector3 u in a1)
				foreach (Vector3 v in a2)
				{
					Vector3 n = Vector3.Cross(u, v);
					if (n.sqrMagnitude > 1e-6f) axes.Add(n.normalized);
				}
			Vector3 d = c2 - c1;
			foreach (Vector3 n in axes)
			{
				float r1 = 0, r2 = 0;
				for (int i = 0; i < 3; i++)
				{
					r1 += h1[i] * Mathf.Abs(Vector3.Dot(a1[i], n));
					r2 += h2[i] * Mathf.Abs(Vector3.Dot(a2[i], n));
				}
				if (Mathf.Abs(Vector3.Dot(d, n)) >= r1 + r2 - skin) return false;
			}
			return true;
		}

		private static float segmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			float lo = 0, hi = 1;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
				Vector3 x1 = Vector3.Lerp(p1, q1, m1), x2 = Vector3.Lerp(p1, q1, m2);
				if ((x1 - closestOnSegment(x1, p2, q2)).magnitude < (x2 - closestOnSegment(x2, p2, q2)).magnitude) hi = m2; else lo = m1;
			}
			Vector3 x = Vector3.Lerp(p1, q1, (lo + hi) / 2);
			return (x - closestOnSegment(x, p2, q2)).magnitude;
		}

		// ---- trigger messages, once a frame before Update

		private static int id(Collider c)
		{
			int i;
			if (!ids.TryGetValue(c, out i)) { i = ids.Count + 1; ids[c] = i; }
			return i;
		}

		/// <summary>
		/// Runs once per rendered frame; Unity detects triggers in its fixed physics step, which
		/// may run several times in a frame or not at all.
		/// </summary>
		internal static void step()
		{
			List<Collider> list = colliders();
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>(), stayed = new List<Collider[]>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
				{
					Collider x = list[i], y = list[j];
					// Pairs where neither collider is a trigger are skipped, so OnCollisionEnter,
					// OnCollisionStay and OnCollisionExit are never sent, unlike Unity for
					// colliding bodies.
					if (!x.isTrigger && !y.isTrigger) continue;
					Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
					if ((rx == null && ry == null) || (rx != null && rx == ry)) continue;
					// Layers are not checked, so pairs on layers that Unity's layer collision
					// matrix keeps apart still get trigger messages here.
					if (!overlap(x, y)) continue;
					long key = ((long)Math.Min(id(x), id(y)) << 32) | (long)Math.Max(id(x), id(y));
					now.Add(key);
					pairs[key] = new Collider[] { x, y };
					(touching.Contains(key) ? stayed : entered).Add(pairs[key]);
				}
			List<Collider[]> left = new List<Collider[]>();
			foreach (long key in touching)
				if (!now.Contains(key))
				{
					Collider[] p = pairs[key];
					if (p[0].live && p[1].live) left.Add(p);
					pairs.Remove(key);
				}
			touching = now;
			foreach (Collider[] p in entered) send("OnTriggerEnter", p);
			foreach (Collider[] p in stayed) send("OnTriggerStay", p);
			foreach (Collider[] p in left) send("OnTriggerExit", p);
		}

		private static void send(string message, Collider[] p)
		{
			tell(p[0], p[1], message);
			tell(p[1], p[0], message);
		}

		private static void tell(Collider self, Collider other, string message)
		{
			if (self.destroyed || other.destroyed || !self.live || !other.live) return; // a collider switched off by an earlier message of this step hears no more
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject) targets.Add(r.gameObject);
			foreach (GameObject go in targets)
				foreach (Component c in go.components.ToArray())
					// as in Unity, disabled scripts get trigger messages too
					if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).awoken)
						Engine.call((MonoBehaviour)c, message, new object[] { other });
		}
	}
}
