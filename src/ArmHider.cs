/*
 * Shows or hides the right arm, hand and weapon slots of a Spine skeleton by setting their alpha.
 * The character's state decides first. A sideways raycast every second frame hides the arm near
 * geometry in the mask. Show writes the alpha, records the flag and restarts the current clip
 * through the animation controller.
 */
using UnityEngine;
using Spine;

public class ArmHider : MonoBehaviour {

	public SolviLiaCharacterController characterController;

	public LayerMask mask;
	public SkeletonAnimation anim;

	Skeleton theSkeleton;

	Spine.Slot upperArm;
	Spine.Slot lowerArm;
	Spine.Slot hand;
	Spine.Slot weapon;

	private PlayerData playerData;

	float RayCount;
	
	bool showing = true;

	public Rigidbody myRigidbody;
	public Transform myTransform;

	void Start ()
	{
		theSkeleton = anim.skeleton;
		upperArm = theSkeleton.FindSlot("RightArmUpper");
		lowerArm = theSkeleton.FindSlot("RightArmLower");
		hand = theSkeleton.FindSlot("RightHand");
		weapon = theSkeleton.FindSlot("Weapon");

		playerData = characterController.playerData;
	}

	void Update ()
	{
		// Hacking, rigging a bomb and flashlighting force the arm visible and skip the raycast.
		// Scrambling and death force it hidden.
		if (characterController.CharacterState == CharacterState.Hacking)
		{
			if (!showing)
				Show(true);
				
			return;
		}
		else if (characterController.CharacterState == CharacterState.RiggingBomb)
		{
			if (!showing)
				Show(true);
			return;
		}
		else
		if (characterController.CharacterState == CharacterState.Flashlighting)
		{
			if (!showing)
				Show(true);
			return;
		}else
		if (characterController.CharacterState == CharacterState.Scrambling)
		{
			if (showing)
				Show(false);
			return;
		}else
		if (characterController.playerHealth.isDead)
		{
			if (showing)
				Show(false);
			return;
		}
		// Any other non-idle state shows the arm but still falls through to the raycast, which can
		// hide it again in the same frame.
		if (characterController.CharacterState != CharacterState.Idle)
		{
			if(!showing)
				Show(true);
		}
		
		if (characterController.playerToolkit.toolkitOpen)
			return;
		
		if (characterController.tileMap != null)
		{
			// Beyond 15 units past either end of the tile map (width size_x * 4), visibility is
			// left unchanged.
			if (transform.position.x < -15 || transform.position.x > characterController.tileMap.size_x * 4 + 15 )
				return;
		}
			
		// The counter runs 1, 2, 0: the first call returns, the second casts and resets, so the
		// ray fires every other frame.
		RayCount++;
		if (RayCount < 2)
			return;
		
		RayCount = 0;
		
		RaycastHit hit;
		
		Vector3 raycastPoint = myTransform.position + new Vector3(0, 2, 0);
		if(Physics.Raycast(raycastPoint, characterController.CurrentFacingDirection == CharacterDirection.Left? Vector3.left : Vector3.right, out hit, 1f, mask))
		{
			if (cInput.GetButton("Action"))
			{
				if (Mathf.Abs(myRigidbody.velocity.x) > 1)
				{
					// Only a hit on the side being faced counts; a door behind the player is not
					// slammed.
					if (characterController.CurrentFacingDirection == CharacterDirection.Left && hit.transform.position.x < myTransform.position.x|| 
						characterController.CurrentFacingDirection == CharacterDirection.Right && hit.transform.position.x > myTransform.position.x)
					{
						if (playerData.GetUpgradeLevel("ActionHero") > 0)
						{
							InteriorDoor interiorDoor = hit.transform.GetComponent<InteriorDoor>();
							
							if (interiorDoor != null)
							{
								interiorDoor.SlamOpen(characterController.CurrentFacingDirection);
								// Returning here skips the hide below, so the arm keeps its
								// current visibility while the door slams.
								return;
							}
						}
					}
				}
			}
			
			if (showing)
				Show(false);
		}else
		{
			if (!showing)
				Show(true);
		}
	}
	
	void Show (bool on)
	{
		float showWeapon = 0;
		
		if (on)
			showWeapon = 1;
		
		upperArm.a = showWeapon;
		lowerArm.a = showWeapon;
		hand.a = showWeapon;
		weapon.a = showWeapon;
		
		// The flag is set before ResetAnimation because the idle branch of the animation
		// controller reads it through IsArmHidden.
		showing = on;
		
		characterController.animationController.ResetAnimation();
		
		
	}
	
	public bool IsArmHidden ()
	{
		// Returns true while the slots are visible.
		return showing;
	}
}
