// Stand-in for Unity's physics engine: Rigidbody motion (gravity, drag, position constraints), sphere/box/capsule
// overlap tests that send OnTrigger*/OnCollision* to both objects, and a simple contact response (push out, bounce).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Steps every live Rigidbody and Collider once a frame on Engine.PhysicsStep.</summary>
	internal static class PhysicsWorld
	{
		struct Shape { public bool box; public Vector3 a, b, c, h; public float r; public Vector3[] ax; }
		static readonly List<Rigidbody> sBodies = new List<Rigidbody>();
		static readonly List<Collider> sColliders = new List<Collider>();
		static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

		static PhysicsWorld() { Engine.PhysicsStep += Step; }
		internal static void Add(Rigidbody b) { sBodies.Add(b); }
		internal static void Add(Collider c) { sColliders.Add(c); }

		static bool Live(Component c) => !c.mDestroyed && c.gameObject.activeInHierarchy;
		static bool Dynamic(Rigidbody b) => b != null && !b.isKinematic;
		static Vector3 Mask(Rigidbody b)
		{
			RigidbodyConstraints f = b.constraints;
			return new Vector3((f & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : 1, (f & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : 1, (f & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : 1);
		}
		static float InvMass(Rigidbody b) => Dynamic(b) && Mask(b) != Vector3.zero ? 1 / b.mass : 0;

		static void Step()
		{
			sBodies.RemoveAll(b => b.mDestroyed);
			sColliders.RemoveAll(c => c.mDestroyed);
			float dt = Time.fixedDeltaTime;
			// A body sleeps only after Sleep() is called and is skipped until something wakes it;
			// Unity also puts slow bodies to sleep by itself.
			List<Rigidbody> bodies = sBodies.Where(b => Live(b) && Dynamic(b) && !b.IsSleeping()).ToList();
			// Only linear velocity is stepped: angularVelocity and angularDrag never turn a body
			// here, unlike in Unity.
			foreach (Rigidbody b in bodies)
			{
				Vector3 v = b.velocity + (b.useGravity ? Physics.gravity * dt : Vector3.zero);
				b.velocity = Vector3.Scale(v * Mathf.Clamp01(1 - b.drag * dt), Mask(b));
			}
			List<Collider> cols = sColliders.Where(c => c.enabled && Live(c) && !(c is MeshCollider)).ToList();
			var touching = new HashSet<(Collider, Collider)>();
			// Sub-steps keep a fast body from passing through a thin collider.
			float fastest = bodies.Select(b => b.velocity.magnitude * dt).DefaultIfEmpty(0).Max();
			int n = Mathf.Clamp(Mathf.CeilToInt(fastest / 0.05f), 1, 20);
			for (int s = 0; s < n; s++)
			{
				foreach (Rigidbody b in bodies) b.transform.position += b.velocity * (dt / n);
				Shape[] shapes = cols.Select(ShapeOf).ToArray();
				for (int i = 0; i < cols.Count; i++)
					for (int j = i + 1; j < cols.Count; j++)
					{
						Collider a = cols[i], c = cols[j];
						Rigidbody ra = a.attachedRigidbody, rc = c.attachedRigidbody;
						bool trigger = a.isTrigger || c.isTrigger;
						if (ra == rc || !trigger && !Dynamic(ra) && !Dynamic(rc)) continue;
						if (!Overlap(shapes[i], shapes[j], out Vector3 normal, out float depth)) continue;
						touching.Add((a, c));
						if (!trigger) Respond(a, ra, c, rc, normal, depth);
					}
			}
			HashSet<(Collider, Collider)> before = sTouching;
			sTouching = touching;
			foreach (var p in touching) Send(p.Item1, p.Item2, before.Contains(p) ? "Stay" : "Enter");
			foreach (var p in before) if (!touching.Contains(p) && Live(p.Item1) && Live(p.Item2)) Send(p.Item1, p.Item2, "Exit");
		}

		/// <summary>OnTrigger/OnCollision + phase to the behaviours of both objects (and of their rigidbodies' objects).</summary>
		static void Send(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			void To(Collider self, Collider other)
			{
				object arg = trigger ? (object)other : new Collision { collider = other };
				var targets = new List<GameObject> { self.gameObject };
				Rigidbody rb = self.attachedRigidbody;
				if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
				foreach (GameObject g in targets)
					foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
						if (!mb.mDestroyed) Engine.Call(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, new[] { arg });
			}
			To(a, b);
			To(b, a);
		}

		/// <summary>Pushes the dynamic side(s) apart along the normal (which points from b to a) and removes the closing
		/// speed, with the colliders' average bounciness and friction.</summary>
		static void Respond(Collider a, Rigidbody ra, Collider b, Rigidbody rb, Vector3 normal, float depth)
		{
			float wa = InvMass(ra), wb = InvMass(rb), w = wa + wb;
			if (w == 0) return;
			if (wa > 0) ra.transform.position += Vector3.Scale(normal * (depth * wa / w), Mask(ra));
			if (wb > 0) rb.transform.position -= Vector3.Scale(normal * (depth * wb / w), Mask(rb));
			Vector3 rel = (wa > 0 ? ra.velocity : Vector3.zero) - (wb > 0 ? rb.velocity : Vector3.zero);
			float vn = Vector3.Dot(rel, normal);
			if (vn >= 0) return;
			float e = ((a.material?.bounciness ?? 0) + (b.material?.bounciness ?? 0)) / 2;
			float mu = ((a.material?.dynamicFriction ?? 0.6f) + (b.material?.dynamicFriction ?? 0.6f)) / 2;
			float jn = -(1 + e) * vn / w;
			Vector3 tangent = rel - normal * vn;
			// The impulse acts through the centre, so contacts never set a body spinning as they
			// can in Unity.
			Vector3 impulse = normal * jn - (tangent.magnitude > 1e-6f ? tangent.normalized * Mathf.Min(tangent.magnitude / w, mu * jn) : Vector3.zero);
			if (wa > 0) ra.velocity += Vector3.Scale(impulse * wa, Mask(ra));
			if (wb > 0) rb.velocity -= Vector3.Scale(impulse * wb, Mask(rb));
		}

		// ---- shapes: a sphere or capsule is a segment a-b with a radius; a box has a centre, axes and half sizes ----
		static Shape ShapeOf(Collider col)
		{
			Transform t = col.transform;
			Vector3 s = t.lossyScale;
			s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			if (col is BoxCollider box)
				return new Shape { box = true, c = t.TransformPoint(box.center), h = Vector3.Scale(box.size, s) / 2, ax = new[] { t.right, t.up, t.forward } };
			if (col is SphereCollider sp)
			{
				Vector3 p = t.TransformPoint(sp.center);
				return new Shape { a = p, b = p, r = sp.radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)) };
			}
			var cap = (CapsuleCollider)col;
			int d = cap.direction;
			float r = cap.radius * Mathf.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
			float half = Mathf.Max(cap.height * s[d] / 2 - r, 0);
			Vector3 axis = t.rotation * (d == 0 ? Vector3.right : d == 1 ? Vector3.up : Vector3.forward), mid = t.TransformPoint(cap.center);
			return new Shape { a = mid - axis * half, b = mid + axis * half, r = r };
		}

		/// <summary>Whether two shapes overlap; the normal points from y towards x (the way to push x out).</summary>
		static bool Overlap(Shape x, Shape y, out Vector3 normal, out float depth)
		{
			if (x.box && y.box) return BoxBox(x, y, out normal, out depth);
			if (x.box) { bool hit = RoundBox(y, x, out normal, out depth); normal = -normal; return hit; }
			if (y.box) return RoundBox(x, y, out normal, out depth);
			SegmentSegment(x.a, x.b, y.a, y.b, out Vector3 p, out Vector3 q);
			return Apart(p - q, x.r + y.r, out normal, out depth);
		}
		static bool Apart(Vector3 d, float reach, out Vector3 normal, out float depth)
		{
			float dist = d.magnitude;
			normal = dist > 1e-6f ? d / dist : Vector3.up;
			depth = reach - dist;
			return depth > 0;
		}
		static bool RoundBox(Shape x, Shape box, out Vector3 normal, out float depth)
		{
			Vector3 p = ClosestOnSegment(x.a, x.b, box.c), q = ClosestInBox(box, p);
			p = ClosestOnSegment(x.a, x.b, q); q = ClosestInBox(box, p);
			if ((p - q).sqrMagnitude > 1e-10f) return Apart(p - q, x.r, out normal, out depth);
			// The segment's point is inside the box: out through the nearest face.
			normal = Vector3.up; depth = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				float l = Vector3.Dot(p - box.c, box.ax[k]), pen = box.h[k] - Mathf.Abs(l);
				if (pen < depth) { depth = pen; normal = box.ax[k] * (l < 0 ? -1 : 1); }
			}
			depth += x.r;
			return true;
		}
		static bool BoxBox(Shape x, Shape y, out Vector3 normal, out float depth)
		{
			normal = Vector3.up; depth = float.MaxValue;
			Vector3 d = x.c - y.c;
			// Only the six face axes are tested, without Unity's edge-against-edge checks, so
			// turned boxes whose edges pass close to each other may count as overlapping here.
			foreach (Vector3 axis in x.ax.Concat(y.ax))
			{
				float reach = 0;
				for (int k = 0; k < 3; k++) reach += x.h[k] * Mathf.Abs(Vector3.Dot(x.ax[k], axis)) + y.h[k] * Mathf.Abs(Vector3.Dot(y.ax[k], axis));
				float l = Vector3.Dot(d, axis), pen = reach - Mathf.Abs(l);
				if (pen <= 0) return false;
				if (pen < depth) { depth = pen; normal = axis * (l < 0 ? -1 : 1); }
			}
			return true;
		}
		static Vector3 ClosestInBox(Shape box, Vector3 p)
		{
			Vector3 q = box.c;
			for (int k = 0; k < 3; k++) q += box.ax[k] * Mathf.Clamp(Vector3.Dot(p - box.c, box.ax[k]), -box.h[k], box.h[k]);
			return q;
		}
		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1e-10f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}
		static void SegmentSegment(Vector3 a, Vector3 b, Vector3 c, Vector3 d, out Vector3 p, out Vector3 q)
		{
			p = ClosestOnSegment(a, b, (c + d) / 2);
			for (int i = 0; i < 3; i++) { q = ClosestOnSegment(c, d, p); p = ClosestOnSegment(a, b, q); }
			q = ClosestOnSegment(c, d, p);
		}
	}
}
