using UnityEngine;

public class Debris : MonoBehaviour {

	private bool hasBeenVisible;

	// Use this for initialization
	void Start ()
	{
		rigidbody.drag = Random.Range (0f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (this.renderer.isVisible)
		{
			hasBeenVisible = true;
		}
		else if (hasBeenVisible)
		{
			Destroy(this.gameObject);
		}
	}
}
