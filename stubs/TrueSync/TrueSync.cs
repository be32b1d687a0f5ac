// Stand-in for TrueSync (Photon's lockstep layer): FP fixed-point and TSVector2 arithmetic, a 2D rigid body with
// circle and box colliders, and TrueSyncBehaviour's synced start/input/update and collision callbacks run each fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TrueSync
{
	/// <summary>A fixed-point number, 32.32 bits.</summary>
	public struct FP
	{
		public long RawValue;
		const long ONE = 1L << 32;
		public static implicit operator FP(int v) => new FP { RawValue = (long)v << 32 };
		public static implicit operator FP(float v) => new FP { RawValue = (long)Math.Round(v * (double)ONE) };
		public static explicit operator float(FP v) => (float)(v.RawValue / (double)ONE);
		public static FP operator +(FP a, FP b) => new FP { RawValue = a.RawValue + b.RawValue };
		public static FP operator -(FP a, FP b) => new FP { RawValue = a.RawValue - b.RawValue };
		public static FP operator -(FP a) => new FP { RawValue = -a.RawValue };
		public static FP operator *(FP a, FP b) => new FP { RawValue = (long)(((Int128)a.RawValue * b.RawValue) >> 32) };
		public static FP operator /(FP a, FP b) => new FP { RawValue = (long)(((Int128)a.RawValue << 32) / b.RawValue) };
		public static bool operator <(FP a, FP b) => a.RawValue < b.RawValue;
		public static bool operator >(FP a, FP b) => a.RawValue > b.RawValue;
		public static bool operator <=(FP a, FP b) => a.RawValue <= b.RawValue;
		public static bool operator >=(FP a, FP b) => a.RawValue >= b.RawValue;
		public static bool operator ==(FP a, FP b) => a.RawValue == b.RawValue;
		public static bool operator !=(FP a, FP b) => a.RawValue != b.RawValue;
		public override bool Equals(object o) => o is FP f && f.RawValue == RawValue;
		public override int GetHashCode() => RawValue.GetHashCode();
		public override string ToString() => ((float)this).ToString("0.##");
	}

	public static class TSMath
	{
		public static FP Abs(FP v) => v < 0 ? -v : v;
		public static FP Sign(FP v) => v < 0 ? -1 : v > 0 ? 1 : 0;
		/// <summary>
		/// Goes through float, so only about seven significant digits survive; TrueSync's own
		/// square root stays in fixed point.
		/// </summary>
		public static FP Sqrt(FP v) => (float)Math.Sqrt((float)v);
		public static FP Clamp(FP v, FP min, FP max) => v < min ? min : v > max ? max : v;
	}

	public struct TSVector2
	{
		public FP x, y;
		public TSVector2(FP x, FP y) { this.x = x; this.y = y; }
		public static TSVector2 zero => new TSVector2(0, 0);
		public FP magnitude => TSMath.Sqrt(x * x + y * y);
		public static TSVector2 operator +(TSVector2 a, TSVector2 b) => new TSVector2(a.x + b.x, a.y + b.y);
		public static TSVector2 operator -(TSVector2 a, TSVector2 b) => new TSVector2(a.x - b.x, a.y - b.y);
		public static TSVector2 operator *(TSVector2 a, FP f) => new TSVector2(a.x * f, a.y * f);
		public static FP Dot(TSVector2 a, TSVector2 b) => a.x * b.x + a.y * b.y;
		public override string ToString() => "(" + x + ", " + y + ")";
	}

	public static class TSVector2Extensions
	{
		public static TSVector2 ToTSVector2(this Vector3 v) => new TSVector2(v.x, v.y);
	}

	/// <summary>Marks state that a rollback would restore; the lockstep stand-in never rolls back.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class AddTracking : Attribute { }

	/// <summary>The synced position: the GameObject's x and y.</summary>
	public class TSTransform2D : MonoBehaviour
	{
		/// <summary>
		/// Read from and written to the Unity transform through float each time, while TrueSync's
		/// TSTransform2D holds its own fixed-point position.
		/// </summary>
		public TSVector2 position
		{
			get => transform.position.ToTSVector2();
			set => transform.position = new Vector3((float)value.x, (float)value.y, transform.position.z);
		}
	}

	public class TSRigidBody2D : MonoBehaviour
	{
		public TSVector2 velocity;
		public FP angularVelocity;
		public FP mass = 1;
		public bool isKinematic;
		public TSVector2 position { get => GetComponent<TSTransform2D>().position; set => GetComponent<TSTransform2D>().position = value; }
	}

	/// <summary>A collider; on a body without TSRigidBody2D (or a kinematic one) it does not move.</summary>
	public abstract class TSCollider2D : MonoBehaviour
	{
		public bool isTrigger;
		/// <summary>Share of the normal speed kept after a bounce.</summary>
		public FP restitution = 0;
	}
	public class TSCircleCollider2D : TSCollider2D { public FP radius = (FP)0.5f; }
	public class TSBoxCollider2D : TSCollider2D { public TSVector2 size = new TSVector2(1, 1); }

	public class TSCollision2D
	{
		public GameObject gameObject { get; internal set; }
		public TSTransform2D transform => gameObject.GetComponent<TSTransform2D>();
	}

	public class TrueSyncBehaviour : MonoBehaviour
	{
		/// <summary>The player (actor id) whose input this behaviour reads; 0 for none.</summary>
		public int ownerIndex;
		public TSTransform2D tsTransform2D => GetComponent<TSTransform2D>();
		public TSRigidBody2D tsRigidBody2D => GetComponent<TSRigidBody2D>();
		public virtual void OnSyncedStart() { }
		public virtual void OnSyncedInput() { }
		public virtual void OnSyncedUpdate() { }
	}

	/// <summary>Inputs kept per player: SetX writes the local player's, GetX reads the owner of the behaviour being updated.</summary>
	public static class TrueSyncInput
	{
		static Dictionary<int, Dictionary<byte, int>> sInputs = new Dictionary<int, Dictionary<byte, int>>();
		internal static int sWriter, sReader;
		static Dictionary<byte, int> Of(int player) { if (!sInputs.TryGetValue(player, out var d)) sInputs[player] = d = new Dictionary<byte, int>(); return d; }
		public static void SetInt(byte key, int value) => Of(sWriter)[key] = value;
		public static void SetBool(byte key, bool value) => SetInt(key, value ? 1 : 0);
		public static int GetInt(byte key) => Of(sReader).TryGetValue(key, out int v) ? v : 0;
		public static bool GetBool(byte key) => GetInt(key) != 0;
	}

	/// <summary>Runs the lockstep on each fixed step: synced start once, the local owner's input, synced update, then physics.</summary>
	public class TrueSyncManager : MonoBehaviour
	{
		/// <summary>
		/// Unity's fixed step stands in for TrueSync's configured lockstep time step.
		/// </summary>
		public static FP DeltaTime => Time.fixedDeltaTime;
		public TSVector2 gravity = new TSVector2(0, -10);
		bool mStarted;
		HashSet<(TSCollider2D, TSCollider2D)> mContacts = new HashSet<(TSCollider2D, TSCollider2D)>();

		/// <summary>The local player's actor id (1 outside a room).</summary>
		public static int LocalPlayer => PhotonNetwork.room != null ? PhotonNetwork.player.ID : 1;

		/// <summary>
		/// Each fixed step runs at once; TrueSync instead waits until every player's input for the
		/// tick has arrived.
		/// </summary>
		void FixedUpdate()
		{
			TrueSyncBehaviour[] all = FindObjectsOfType<TrueSyncBehaviour>();
			if (!mStarted) { mStarted = true; foreach (var b in all) Engine.Call(b, "OnSyncedStart"); }
			TrueSyncInput.sWriter = LocalPlayer;
			foreach (var b in all) if (b.ownerIndex == LocalPlayer) Engine.Call(b, "OnSyncedInput");
			// Only the local player's inputs are ever written, so a behaviour owned by another
			// player reads 0 and false for every key.
			foreach (var b in all) { TrueSyncInput.sReader = b.ownerIndex; Engine.Call(b, "OnSyncedUpdate"); }
			Simulate();
		}

		/// <summary>
		/// A plain step: gravity and velocity are added per step, then overlapping pairs are pushed
		/// apart and bounced; contacts give no friction or spin, which TrueSync's 2D physics does
		/// model.
		/// </summary>
		void Simulate()
		{
			FP dt = DeltaTime;
			TSCollider2D[] cols = FindObjectsOfType<TSCollider2D>();
			foreach (TSRigidBody2D rb in FindObjectsOfType<TSRigidBody2D>())
			{
				if (rb.isKinematic) continue;
				rb.velocity = rb.velocity + gravity * dt;
				rb.position = rb.position + rb.velocity * dt;
				rb.transform.localEulerAngles += new Vector3(0, 0, (float)(rb.angularVelocity * dt) * Mathf.Rad2Deg);
			}
			var now = new HashSet<(TSCollider2D, TSCollider2D)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					TSCollider2D a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject || !Overlap(a, b, out TSVector2 n, out FP depth)) continue;
					now.Add((a, b));
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger) Resolve(a, b, n, depth);
					// Only Enter messages are sent; TrueSync also sends Stay and Exit callbacks
					// for collisions and triggers.
					if (mContacts.Contains((a, b))) continue;
					if (b.isTrigger && !a.isTrigger) (a, b) = (b, a);	// the trigger's own object hears of it first
					string msg = trigger ? "OnSyncedTriggerEnter" : "OnSyncedCollisionEnter";
					Tell(a.gameObject, msg, b.gameObject); Tell(b.gameObject, msg, a.gameObject);
				}
			mContacts = now;
		}

		static void Tell(GameObject g, string msg, GameObject other)
		{
			if (!g) return;
			foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>()) Engine.Call(m, msg, new object[] { new TSCollision2D { gameObject = other } });
		}

		static TSRigidBody2D Body(TSCollider2D c) { var rb = c.GetComponent<TSRigidBody2D>(); return rb != null && !rb.isKinematic ? rb : null; }

		/// <summary>Pushes the bodies apart along n (pointing from a to b) and bounces their speeds along it.</summary>
		static void Resolve(TSCollider2D a, TSCollider2D b, TSVector2 n, FP depth)
		{
			TSRigidBody2D ra = Body(a), rb = Body(b);
			FP ia = ra != null ? 1 / ra.mass : 0, ib = rb != null ? 1 / rb.mass : 0;
			if (ia + ib == 0) return;
			if (ra != null) ra.position = ra.position - n * (depth * ia / (ia + ib));
			if (rb != null) rb.position = rb.position + n * (depth * ib / (ia + ib));
			TSVector2 va = ra != null ? ra.velocity : TSVector2.zero, vb = rb != null ? rb.velocity : TSVector2.zero;
			FP vn = TSVector2.Dot(vb - va, n);
			if (vn >= 0) return;
			FP e = a.restitution > b.restitution ? a.restitution : b.restitution;
			FP j = -(1 + e) * vn / (ia + ib);
			if (ra != null) ra.velocity = ra.velocity - n * (j * ia);
			if (rb != null) rb.velocity = rb.velocity + n * (j * ib);
		}

		static bool Overlap(TSCollider2D a, TSCollider2D b, out TSVector2 n, out FP depth)
		{
			n = TSVector2.zero; depth = 0;
			TSVector2 pa = a.transform.position.ToTSVector2(), pb = b.transform.position.ToTSVector2();
			if (a is TSCircleCollider2D ca && b is TSCircleCollider2D cb)
			{
				TSVector2 d = pb - pa; FP len = d.magnitude;
				depth = ca.radius + cb.radius - len;
				n = len > 0 ? d * (1 / len) : new TSVector2(0, 1);
				return depth > 0;
			}
			if (a is TSBoxCollider2D ba && b is TSBoxCollider2D bb)
			{
				FP ox = (ba.size.x + bb.size.x) / 2 - TSMath.Abs(pb.x - pa.x), oy = (ba.size.y + bb.size.y) / 2 - TSMath.Abs(pb.y - pa.y);
				if (ox <= 0 || oy <= 0) return false;
				if (ox < oy) { depth = ox; n = new TSVector2(TSMath.Sign(pb.x - pa.x), 0); } else { depth = oy; n = new TSVector2(0, TSMath.Sign(pb.y - pa.y)); }
				return true;
			}
			bool flip = a is TSBoxCollider2D;
			TSCircleCollider2D c = (TSCircleCollider2D)(flip ? b : a); TSBoxCollider2D box = (TSBoxCollider2D)(flip ? a : b);
			TSVector2 pc = flip ? pb : pa, pbox = flip ? pa : pb, h = box.size * (FP)0.5f;
			TSVector2 near = new TSVector2(TSMath.Clamp(pc.x, pbox.x - h.x, pbox.x + h.x), TSMath.Clamp(pc.y, pbox.y - h.y, pbox.y + h.y));
			TSVector2 dv = near - pc; FP dist = dv.magnitude;
			if (dist >= c.radius) return false;
			depth = c.radius - dist;
			n = dist > 0 ? dv * (1 / dist) : new TSVector2(0, pbox.y > pc.y ? 1 : -1);
			if (flip) n = TSVector2.zero - n;
			return true;
		}
	}
}
