/*
 * Bobs an object along an axis around its starting local position and can spin it about z. Nothing
 * moves until StartAnimation clears stopped, which starts out true.
 */
using UnityEngine;

public class SineWaveMovement : MonoBehaviour
{
    public Vector3 axis = Vector3.up;
    public float speed = 5.0f;
    public float magnitude = 1.0f;
	public float startMagnitude;
    public bool stopped = true;

    private Vector3 startPos;

    // Use this for initialization
    void Start()
    {
        startPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if (stopped) {
            return;
        }

        // Offset is axis × (sin(t·speed)·magnitude + startMagnitude); with magnitude 1 and
        // startMagnitude 0.5 it swings between -0.5 and 1.5 along the axis.
        Vector3 v = axis * (Mathf.Sin(Time.time * speed) * magnitude + startMagnitude);

		// Unscaled time keeps the motion going while the game's time scale is 0.
		if(ignoreTimeScale){
        	v = axis * (Mathf.Sin(Time.unscaledTime * speed) * magnitude + startMagnitude);
		}
		
        transform.localPosition = startPos + v;
		
		Vector3 euler = transform.localRotation.eulerAngles;
		// Adds rotateSpeed degrees every frame, with no time factor, so spin speed follows frame
		// rate.
		euler.z += rotateSpeed;
		transform.localEulerAngles = euler;
    }
	
	public float rotateSpeed;
	public bool ignoreTimeScale;
	
	public void StopAnimation(){
		stopped = true;
	}
	
	public void StartAnimation(){
		stopped = false;
	}
}
