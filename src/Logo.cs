/*
 * Spins this sprite around z at BigCogSpeed degrees per second, and each frame sets its clip
 * rectangle from the angle, mapped through Maths.GetFloatAsBetween.
 */
using UnityEngine;

public class Logo : MonoBehaviour {

	public float BigCogSpeed = 0.1f;
	private float angle;

	private tk2dClippedSprite theSprite;

	// Use this for initialization
	void Start () {
		theSprite = GetComponent<tk2dClippedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.localRotation = Quaternion.Euler( new Vector3(0,0,angle) );
		angle -= BigCogSpeed * Time.deltaTime;

		float x = Maths.GetFloatAsBetween(angle, 0f,180f, -0.5f, 0.5f);
		float z = Maths.GetFloatAsBetween(angle, 0f, 180f, 1f, 0.5f);
		theSprite.ClipRect = new Rect(0f,x,1f,z);
	}
}
