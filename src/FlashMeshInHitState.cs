/*
 * Loops "Flash" on Spine track 99 while the health is in its hit state and not dead, and plays
 * "FlashStop" when that ends. The flashing flag sets each animation only on a change rather than
 * every frame.
 */
using UnityEngine;

public class FlashMeshInHitState : MonoBehaviour
{
	public Health theHealth;
	bool flashing;
	public SkeletonAnimation theAnim;
	
	void Update ()
	{
		if(theHealth.InHitState == true && theHealth.isDead == false)
		{
			if(!flashing)
			{
				flashing = true;
				theAnim.state.SetAnimation(99, "Flash", true);
			}
		}

		else
		{
			if(flashing)
			{
				flashing = false;
				theAnim.state.SetAnimation(99, "FlashStop", true);
			}
		}
	}
}
