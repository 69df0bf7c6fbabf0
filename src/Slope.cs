/*
 * Disables a slope piece when its Health reports death. It spawns the destruction effect once, and
 * a moment later hides its renderer and child objects.
 */
using UnityEngine;
using System.Collections;

public class Slope : MonoBehaviour {
	
	public Health ourHealth;
	public GameObject DestroyFX;
	public Collider ourCollider;

	// Use this for initialization
	void Start () {
		// Falls back to this object's own collider when none is assigned.
		if(ourCollider == null)
			ourCollider = collider;
	}
	
	// Update is called once per frame
	void Update () {
		if (ourHealth.isDead) {
			// The collider is disabled straight away, so the effect and the coroutine start only
			// on the first frame after death.
			if (ourCollider.enabled)
			{
				ourCollider.enabled = false;
				Instantiate(DestroyFX, transform.position + new Vector3(0,0,-0.5f), Quaternion.identity);
				StartCoroutine("RemoveBits");
			}
		}
	}

	IEnumerator RemoveBits () {
		// The 0.1 second delay lets the destruction effect appear before the slope's visuals are
		// hidden.
		yield return new WaitForSeconds(0.1f);
		renderer.enabled = false;
		ourCollider.enabled = false;
		foreach(Transform child in transform) 
		{
	 		child.gameObject.SetActive(false);
		}
	}
}
