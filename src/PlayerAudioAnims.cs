/*
 * Drives footsteps, state changes and the weapon hitbox from Spine animation events, reusing
 * NoiseGenerator to emit footstep noise. Start subscribes EventHandler to the skeleton's event
 * stream, which dispatches on the event name.
 */
using UnityEngine;

public class PlayerAudioAnims : NoiseGenerator {
	
	public SkeletonAnimation 		ourAnimation;
	public SolviLiaCharacterController characterController;
	
	public	Collider			WeaponCollider;
	public	TrailRenderer		WeaponTrail;
	
	public ParticleSystem runLeftFX;
	public ParticleSystem runRightFX;
	
	public	PlayerAttack 		playerAttack;
	
	public Rigidbody myRigidbody;
	
	public Transform myTransform;
	
	protected override void Start () {
		base.Start ();
		
		ourAnimation.state.Event += EventHandler;
	}
	
	protected override void Update () {
		base.Update ();
		
	}
	
	public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e) {
			
		if(e.Data.Name == "Footstep")
		{
			Footstep();
		}
		
		if(e.Data.Name == "ResetToIdle")
		{
			ResetToIdle();
		}
		
		if(e.Data.Name == "SetToWallGrab")
		{
			SetToWallGrab();
		}
		
		if(e.Data.Name == "WeaponHot")
		{
			ToggleWeapon();
		}
	}
	
	private void Footstep()
	{
		string materialName = "Default";
		// Strips Unity's " (Instance)" suffix so instanced materials map to the same sound name; a
		// null material plays no footstep sound.
		if(characterController.FloorMaterial != null) materialName = characterController.FloorMaterial.name.Replace(" (Instance)",string.Empty);
		
		if(characterController.FloorMaterial != null && !characterController.FloorMaterial.name.StartsWith("NoSound"))
			AudioController.Play("Footsteps_" + materialName, myTransform, 1f, 0f, 0f);
		
		// Noise sizes: with no Stealth upgrade, 4 while sneaking and 6 otherwise; with any
		// upgrade, 3 while walking and none while sneaking.
		if (noiseUpgradeLevel == 0)
		{
			if(cInput.GetButton("Sneak")) MakeNoise(myTransform.position + new Vector3(0,2,-0.5f), 4);
			else MakeNoise(myTransform.position + new Vector3(0,2,-0.5f), 6);
		}
		else
		{
			if(!cInput.GetButton("Sneak")) MakeNoise(myTransform.position + new Vector3(0,2,-0.5f), 3);
		}
		
		if(characterController.CurrentFacingDirection == CharacterDirection.Left)
			runLeftFX.Emit(20);
		else
			runRightFX.Emit(20);
	}
	
	private void ResetToIdle()
	{
		// An animation ending during a hack does not break the Hacking state.
		if(characterController.CharacterState == CharacterState.Hacking) return;
		
		characterController.CharacterState = CharacterState.Idle;
		ourAnimation.state.SetAnimation(0, "Idle_01", true);
	}
	
	private void SetToWallGrab()
	{
		myRigidbody.isKinematic = false;		
		myRigidbody.WakeUp();
		characterController.CharacterState = CharacterState.ScramblingEnd;
	}
	
	private void ToggleWeapon()
	{
		if(WeaponCollider.enabled == false) AudioController.Play("MeleeWhip", myTransform);
		// Each WeaponHot event flips both the collider and the trail, so the events must come in
		// on/off pairs; the whip sound plays on the turning-on half.
		WeaponCollider.enabled = !WeaponCollider.enabled;
		WeaponTrail.enabled = !WeaponTrail.enabled;
		
		if(WeaponTrail.enabled == false)
		{
			// Turning the trail off ends the swing and lets PlayerAttack accept the next press.
			playerAttack.CanAttack = true;
		}
	}
}
