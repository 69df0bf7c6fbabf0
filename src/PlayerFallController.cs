/*
 * Kills the player on landing after a drop of more than KillFallDistance from the last safe point.
 * The safe point is refreshed on enable and whenever the character is grounded or wall jumping.
 * Hub_01 skips the check. With any Falling upgrade, a held Jump turns the lethal landing into
 * particle and sound effects.
 */
using UnityEngine;

public class PlayerFallController : MonoBehaviour {

	public SolviLiaCharacterController characterController;
	public Health ourHealth;
	public Transform myTransform;
	public ParticleSystem DoubleJumpFX;
	public ParticleSystem DoubleJumpLines;
	
	Vector3 LastSafePoint;
	
	float KillFallDistance = 24f;
	private bool FallingCanKill = true;
	private bool isHub = true;
	
	void Start ()
	{
		DeclareSafePoint(myTransform.position);
		
		if (characterController.playerData.GetUpgradeLevel("Falling") != 0)
			FallingCanKill = false;
		
		if (Application.loadedLevelName != "Hub_01")
		{
			isHub = false;
		}
		if (characterController.playerData.GetIsShowBuild())
			KillFallDistance = 40f;
	}
	
	void Update ()
	{
		if (characterController.CharacterState != CharacterState.WallJump)
			TestForLanded();	

		if (characterController.IsOnGround || characterController.CharacterState == CharacterState.WallJump)
			DeclareSafePoint(myTransform.position);
	}
	
	public void DeclareSafePoint(Vector3 v)
	{
		LastSafePoint = v;
	}
	
	void TestForLanded()
	{
		if (isHub)
			return;
			
		if (characterController.CharacterState == CharacterState.Landed || characterController.IsOnSlope)
		{
			// Safe y 30 landing at y 4 gives 26 > 24 and kills; show builds raise the limit to 40.
			// The difference is absolute, so ending that far above the safe point also counts.
			if (Mathf.Abs(LastSafePoint.y - myTransform.position.y) > KillFallDistance)
			{
				if (!FallingCanKill && cInput.GetButton("Jump"))
				{
					DoubleJumpFX.Emit(20);
					DoubleJumpLines.Emit(12);
					AudioController.Play("SteamHit01", myTransform.position);
					return;	
				}
			
				ourHealth.DoHit(100, null, null, 5f);
				
				Debug.Log("FALL DAMAGE KILL: " + transform.position + ", " + LastSafePoint);
			}
		}
	}
	
	void OnEnable ()
	{
		DeclareSafePoint(myTransform.position);
	}
}
