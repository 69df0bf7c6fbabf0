using UnityEngine;

public class SimpleRotate : MonoBehaviour {

	private float angle;	// angle that we will be rotating towards
	public bool ignoreTimeScale;

	public float speed = 1;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 euler = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, angle);
		transform.localRotation = Quaternion.Euler(euler);
		float timeScaleToUse = ignoreTimeScale ? 1 : Time.timeScale;
		angle = Mathf.Lerp(angle, angle + speed * timeScaleToUse, 0.5f);
	}
}
