/*
 * Start shakes the main camera with a roll tilted left or right at random and records the
 * teleporter's starting rotation. Update then jitters the teleporter's z angle each frame by a
 * whole number from -4 to 3 degrees around that rotation.
 */
using UnityEngine;
using Thinksquirrel.Utilities;

public class TeleporterCU : MonoBehaviour {
	public Transform teleporter;
	private Vector3 teleporterInitialRot;

	// Use this for initialization
	void Start () 
	{
		// Shake camera
	    float roll = Random.Range(0f,1f) < 0.5f ? -2.5f : 2.5f;
		Vector3 tiltToUse = new Vector3(0, 0, roll);
		Camera.main.GetComponent<CameraShake>().Shake(CameraShake.ShakeType.CameraMatrix, 2000, Vector3.one, tiltToUse, 0.02f, 50.0f, 0.001f, 1.0f, true, null);
		teleporterInitialRot = teleporter.localRotation.eulerAngles;

	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 teleporterRot = teleporterInitialRot;
		teleporterRot.z += Random.Range (-4,4);
		teleporter.localEulerAngles = teleporterRot;
	}
}
