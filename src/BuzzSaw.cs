/*
 * Ground-bound saw hazard. It snaps down to the first masked surface within 20 units at start and
 * spins its Buzzsaw bone at 600 degrees per second. It takes a 100-damage hit whenever no ground
 * remains under it.
 */
using UnityEngine;

public class BuzzSaw : MonoBehaviour
{
	public LayerMask mask;
	private Health health;
	public SkeletonAnimation ourAnim;
	private Spine.Bone Wheel;
	private float WheelSpeed = 600f;
	
	// Use this for initialization
	private void Start()
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(transform.position, Vector3.down, out raycastHit, 20f, mask))
		{
			transform.position = raycastHit.point;
		}
		health = GetComponent<Health>();
		Wheel = GetComponentInChildren<SkeletonAnimation>().skeleton.FindBone("Buzzsaw");
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (health.isDead)
		{
			Destroy(gameObject);
		}
		Wheel.rotation -= WheelSpeed * Time.deltaTime;
		CheckGroundUnder();
	}
	
	private void CheckGroundUnder()
	{
		RaycastHit raycastHit;
		// Casts from half a unit above, 2 units down, so ground up to 1.5 units below counts.
		if (Physics.Raycast(transform.position + new Vector3(0f, 0.5f, 0f), Vector3.down, out raycastHit, 2f, mask))
		{
			return;
		}
		health.DoHit(100f, null, null, 0f);
	}
}
