/*
 * Copies the parent camera's field of view onto this camera every frame, so that both zoom
 * together.
 */
using UnityEngine;

public class CameraSettingSynch : MonoBehaviour 
{
    public Camera parentCamera;
    public Camera myCamera;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        myCamera.fieldOfView = parentCamera.fieldOfView;
	}
}
