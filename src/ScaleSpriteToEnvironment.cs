/*
 * Stretches a sprite's height to reach the first surface on the mask within thirty units along a
 * direction. If no surface is found, it destroys the whole object.
 */
using UnityEngine;

public class ScaleSpriteToEnvironment : MonoBehaviour 
{								
	public tk2dBaseSprite theSprite;
	public LayerMask mask;
	private Vector3 initialScale;
	public Vector3 OnStartDir;

	void Start () 
	{
		if(OnStartDir != Vector3.zero)
			ScaleSprite(OnStartDir);
	}

	public void ScaleSprite(Vector3 rayDir)
	{
		// A zero vector means the scale has not been captured yet, so later calls keep the
		// original x and z.
		if(initialScale == Vector3.zero)
			initialScale = theSprite.scale;

		RaycastHit hit;			
		if(Physics.Raycast(transform.position, rayDir, out hit, 30, mask))
		{
			float distanceToPoint = Vector3.Distance(transform.position, hit.point);

			// Height is distance ÷ 4 + 0.5; for example, a hit ten units away gives 3.
			theSprite.scale = new Vector3(initialScale.x, (distanceToPoint / 4) + .5f, initialScale.z);
		}

		else
		{
			Destroy(this.gameObject);
		}
	}
}
