/*
 * Makes this object follow a target on selected axes, keeping the offset it had from the target at
 * Start plus initialOffset. Axes left off keep this object's current coordinate, and any axis can
 * then be clamped between boundMin and boundMax.
 */
using UnityEngine;

public class tieToObjectPosition : MonoBehaviour
{
    private Vector3 offset = new Vector3();
    public Transform target;
    public bool x = false;
    public bool y = false;
    public bool z = true;

    public Vector3 initialOffset = new Vector3();

    public bool boundX;
    public bool boundY;
    public bool boundZ;
    public Vector3 boundMin = new Vector3();
    public Vector3 boundMax = new Vector3();
	
    // Use this for initialization
	void Start ()
    {
        if (target != null)
        {
            offset = this.transform.position - target.transform.position;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Without a target, the main camera is followed with no start offset.
        if (target == null)
        {
            target = Camera.main.transform;
            offset = new Vector3(0, 0, 0);
        }
        Vector3 updatedPosition = target.position + offset + initialOffset;
        // By default only z follows the target; x and y stay where they are.
        if (!x)
        {
            updatedPosition.x = this.transform.position.x;
        }

        if (!y)
        {
            updatedPosition.y = this.transform.position.y;
        }
        
        if (!z)
        {
            updatedPosition.z = this.transform.position.z;
        }
        if (boundX)
        {
            updatedPosition.x = Mathf.Clamp(updatedPosition.x, boundMin.x, boundMax.x);
        }
        if (boundY)
        {
            updatedPosition.y = Mathf.Clamp(updatedPosition.y, boundMin.y, boundMax.y);
        }
        if (boundZ)
        {
            updatedPosition.z = Mathf.Clamp(updatedPosition.z, boundMin.z, boundMax.z);
        }
        this.transform.position = updatedPosition;
	}
}
