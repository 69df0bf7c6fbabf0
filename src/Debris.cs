using UnityEngine;

public class Debris : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		rigidbody.drag = Random.Range (0f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!this.renderer.isVisible)
		{
			Destroy(this.gameObject);
		}
	}
}
