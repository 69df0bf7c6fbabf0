using UnityEngine;

public class Scanline : MonoBehaviour {
	
	private Vector3 initialPos;

	public float MaxDist;
	public float speed;
	// Use this for initialization
	void Start () {
		initialPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (transform.localPosition.y <= MaxDist)
		{
			transform.localPosition = initialPos;
		}
		else{
			Vector3 nextTarget = transform.position;
			nextTarget.y -= speed;
			transform.position = Vector3.Lerp(transform.position, nextTarget, .3f);
		}
	}
}
