/*
 * Eases an object's local position from where it starts to that spot plus offsetFromStart, after
 * waiting delay seconds. Reset returns it to the start and restores the original delay so the move
 * can play again.
 */
using UnityEngine;

public class LerpLocalPosition : MonoBehaviour
{
    /// <summary>
    /// Passed as SmoothDamp's smooth time, so a larger value gives a slower approach.
    /// </summary>
    public float speed = 0.01f;
    public Vector3 offsetFromStart;
    private Vector3 initialPos;
    public float delay;
    private Vector3 vel;
	private float initialDelay;

    // Use this for initialization
    void Start()
    {
        initialPos = transform.localPosition;
		initialDelay = delay;
    }

    // Update is called once per frame
    void Update()
    {
        if (delay <= 0) {
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, initialPos + offsetFromStart, ref vel, speed);
        }
        else {
            // The countdown shrinks by Time.deltaTime each frame.
            delay -= 1.0f * Time.deltaTime;
        }
    }
	
	public void Reset(){
		transform.localPosition = initialPos;
		delay = initialDelay;	
	}
}
