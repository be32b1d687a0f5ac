// Stand-in for UnityEngine's physics types: Rigidbody and colliders holding their values. Motion and contacts are
// stepped by PhysicsWorld (PhysicsStep.cs) on Engine.PhysicsStep.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }
	public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } = 0.6f; }

	public class Rigidbody : Component
	{
		public Rigidbody() { PhysicsWorld.Add(this); }
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool sleeping { get; private set; }
		public RigidbodyConstraints constraints { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			sleeping = false;
			float dt = Time.fixedDeltaTime;
			velocity += mode == ForceMode.Force ? f * dt / mass : mode == ForceMode.Acceleration ? f * dt : mode == ForceMode.Impulse ? f / mass : f;
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		/// <summary>
		/// Torque ignores mass and inertia here: Impulse and VelocityChange add t straight to
		/// angularVelocity, and Force and Acceleration add t times fixedDeltaTime, whereas Unity
		/// divides Force and Impulse by the inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { angularVelocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? t : t * Time.fixedDeltaTime; }
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		public void WakeUp() => sleeping = false;
		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public bool IsSleeping() => sleeping;
	}

	public class Collider : Component
	{
		public Collider() { PhysicsWorld.Add(this); }
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2; public int direction { get; set; } = 1; }
	/// <summary>
	/// PhysicsWorld never tests this collider for contacts.
	/// </summary>
	public class MeshCollider : Collider { }

	public struct ContactPoint { public Vector3 point { get; set; } public Vector3 normal { get; set; } }
	public class Collision
	{
		public Collider collider { get; set; }
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
		public Vector3 relativeVelocity { get; set; }
		/// <summary>
		/// PhysicsWorld sets only collider, so contacts stays empty and relativeVelocity stays
		/// zero, whereas Unity fills both.
		/// </summary>
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
	}
}
