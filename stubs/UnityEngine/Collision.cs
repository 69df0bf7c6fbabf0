// Stand-in for Unity's Collision, ContactPoint and RaycastHit (engine).
namespace UnityEngine
{
	public class Collision
	{
		internal Collision(Collider other, ContactPoint contact, Vector3 relativeVelocity)
		{
			collider = other;
			// Exactly one contact point is stored, whereas Unity may report several.
			contacts = new[] { contact };
			this.relativeVelocity = relativeVelocity;
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.normal = normal;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}

		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
		public Collider thisCollider { get; private set; }
		public Collider otherCollider { get; private set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}
}
