// Stand-in for Unity's Rigidbody (engine): velocity, gravity, forces and sleep, moved by Physics.Step.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 velocityField;
		bool kinematic;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		[NonSerialized] internal Vector3 force;
		[NonSerialized] internal bool sleeping;
		[NonSerialized] internal int stillSteps;

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			Physics.Register(this);
		}

		public Vector3 velocity
		{
			get { return velocityField; }
			set { velocityField = value; if (value != Vector3.zero) WakeUp(); }
		}
		public bool isKinematic
		{
			get { return kinematic; }
			set { kinematic = value; WakeUp(); }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f)
		{
			force += f;
			WakeUp();
		}
		public void Sleep() { sleeping = true; velocityField = Vector3.zero; }
		public void WakeUp() { sleeping = false; stillSteps = 0; }
		public bool IsSleeping() { return sleeping; }
	}

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
}
