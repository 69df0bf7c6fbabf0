// Stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial (engine); every shape is an axis-aligned box.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		[NonSerialized] internal Rigidbody body;
		[NonSerialized] internal int stamp, build;

		internal override void Attach(GameObject go)
		{
			base.Attach(go);
			Physics.Register(this);
		}

		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get
			{
				// Rotation is not applied to the size, so a turned collider keeps its unturned
				// box, while Unity's bounds enclose the rotated shape.
				Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
				return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalSize { get { return size; } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;

		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}
}
