/*
 * Mirrors the local z offset recorded at Start: facing right restores it, facing left negates it.
 * Calls that arrive before Start are ignored.
 */
using UnityEngine;

public class RootZFlipper : MonoBehaviour
{
	private float depth;
	private bool hasStarted;

	public void Start()
	{
		depth = transform.localPosition.z;
		hasStarted = true;
	}

	public void FacingDirectionChanged(CharacterDirection dir)
	{
		if (!hasStarted)
			return;

		if (dir == CharacterDirection.Right)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, depth);
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -depth);
		}
	}
}
