// Stand-in for Unity's Component and Behaviour (engine), with the Unity 4 shortcut properties.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject owner;

		internal virtual void Attach(GameObject go) { owner = go; }
		internal virtual void Destroyed()
		{
			if (this is MonoBehaviour mb) PlayerLoop.Destroyed(mb);
			destroyed = true;
			owner.components.Remove(this);
		}
		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform destroys its whole GameObject, whereas Unity refuses and logs
			// an error.
			if (this is Transform) { owner.DestroyNow(); return; }
			if (owner.activeInHierarchy && this is Behaviour b && b.enabled) PlayerLoop.Disable(b);
			Destroyed();
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) { return owner.tag == t; }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Light light { get { return owner.light; } }
		public Camera camera { get { return owner.camera; } }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { owner.SendMessageUpwards(methodName, options); }
	}

	public class Behaviour : Component
	{
		bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (gameObject.activeInHierarchy)
				{
					if (value) PlayerLoop.Enable(this); else PlayerLoop.Disable(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
	}
}
