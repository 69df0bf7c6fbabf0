/*
 * Drives track 0 of the Spine skeleton from the character controller's state. Each frame Update
 * sets the animation state's TimeScale, then starts a new clip when the state changes or an
 * override has just been cleared. While an override is flagged it calls UpdateAnimation instead.
 * StartNewAnimation maps each state to a named clip, sets the component timeScale for idle,
 * running and sneaking, and sets a timed mood on MouthManager. ArmHider restarts the clip through
 * ResetAnimation.
 */
using UnityEngine;

public class CharacterAnimationController : MonoBehaviour {
	
	public SolviLiaCharacterController characterControler;
	public BaseCharacterInputControler inputController;
	
	CharacterState lastState;
	public SkeletonAnimation ourAnimation;
	public Flashlight flashlight;
	public ArmHider armHider;
	public MouthManager mouthManager;
	
	public string overrideClipName { get; private set; }
	public bool HasAnimationOverride = false;
	public bool lastAnimationOverride = false;
	public bool loopOverride = false;
	
	float overrideTimer;
	
	public bool crouching = false;
	
	float animSpeed = 0;
	
	public bool ShouldProcessAnimations = true;
	
	private float runTimeScale = 1.0f;
	private float sneakTimeScale = 1.0f;
	
	/// <summary>
	/// Upgrade levels 0 to 3 scale run and sneak playback from 0.85 up to 1 in steps of 0.05. Any
	/// other level leaves both at 1.
	/// </summary>
	void Start ()
	{
		int level = characterControler.playerData.GetUpgradeLevel("MovementSpeed");
		
		switch (level)
		{
		case 3:
			runTimeScale = 1f;
			sneakTimeScale = 1f;
			break;
		case 2:
			runTimeScale = 0.95f;
			sneakTimeScale = 0.95f;
			break;
		
		case 1:
			runTimeScale = 0.9f;
			sneakTimeScale = 0.9f;
			break;
			
		case 0:
			runTimeScale = 0.85f;
			sneakTimeScale = 0.85f;
			break;
		}
	}
	
	void Update ()
	{
		// This runs before the ShouldProcessAnimations check, so TimeScale follows the Running
		// state even while clip selection is switched off.
		if (characterControler.CharacterState == CharacterState.Running)
		{
			ourAnimation.state.TimeScale = 1.5f;
		}else{
			ourAnimation.state.TimeScale = 1.0f;
		}
		
		if (!ShouldProcessAnimations)
			return;
		
		if (HasAnimationOverride == false)
		{
			// lastState and lastAnimationOverride are updated after this test, so a clip starts
			// only on the frame the state changes, or on the frame after an override is cleared.
			if (lastAnimationOverride == true || lastState != characterControler.CharacterState)
				StartNewAnimation();
		}else{
			UpdateAnimation();
			
		}
		
		lastState = characterControler.CharacterState;
		lastAnimationOverride = HasAnimationOverride;
	}
	
	public void ResetAnimation ()
	{
		StartNewAnimation();
	}
	
	void UpdateAnimation ()
	{
		
	}
	
	public void PlayStandaloneAnimation (int index, string animationName, bool loop)
	{
		ourAnimation.state.SetAnimation(index, animationName, loop);
	}
	
	public void MeleeAttack ()
	{
		// The integer Random.Range excludes its upper bound, so this plays Melee_01 to Melee_03 on
		// track 1 and leaves track 0 untouched.
		ourAnimation.state.SetAnimation(1, "Melee_0" + Random.Range(1,4), false);
		mouthManager.SetMood(Mood.Happy, 2f);
	}
	
	void StartNewAnimation()
	{
		// While a Land clip is current and the stick is inside the deadzone, the new clip is
		// skipped unless the state is Jumping, Falling, RiggingBomb or Flashlighting, so landing
		// plays out.
		if (ourAnimation.state.GetCurrent(0) != null &&
			ourAnimation.state.GetCurrent(0).animation.Name.StartsWith("Land") &&
				Mathf.Abs(inputController.MovementStick.x) < characterControler.playerData.systemData.systemDataSettings.Deadzone
				&& characterControler.CharacterState != CharacterState.Jumping
				&& characterControler.CharacterState != CharacterState.Falling
				&& characterControler.CharacterState != CharacterState.RiggingBomb
				&& characterControler.CharacterState != CharacterState.Flashlighting
				&& characterControler.CharacterState != CharacterState.Flashlighting
				)
				{
					return;
				}
		
		// A Dead state that follows Dead does not restart the death clip, for example when
		// ResetAnimation is called after death.
		if (characterControler.CharacterState == CharacterState.Dead && lastState == CharacterState.Dead)
			return;
		
		try
		{
			switch (characterControler.CharacterState)
			{
				case CharacterState.Idle:
					
					// IsArmHidden returns true while the arm is shown, so the edge idle is used
					// only while ArmHider has hidden the arm. After Stopping or flashlighting no
					// idle clip is set, and the current clip keeps playing.
					if (characterControler.IsAgainstWindow)
					{
						ourAnimation.state.SetAnimation(0, "Idle_AgainstWindow_01", true);
					}else
					if (!armHider.IsArmHidden())
						ourAnimation.state.SetAnimation(0, "Idle_AgainstEdge_01", true);
					else
					if (lastState != CharacterState.Stopping &&
						lastState != CharacterState.Flashlighting &&
						lastState != CharacterState.FlashlightingEnd
						)
							ourAnimation.state.SetAnimation(0, "Idle_0" + Random.Range(1,3), true);
						
						
					ourAnimation.timeScale = 1.0f;
					break;
				
				case CharacterState.Walking:
					break;
				
				case CharacterState.Running:
					// Picks Running_01 to Running_03 at random; runTimeScale comes from the
					// upgrade level read in Start.
					ourAnimation.state.SetAnimation(0, "Running_0" + Random.Range(1,4), true);
					ourAnimation.timeScale = runTimeScale;
					break;
				
				case CharacterState.Stopping:
					ourAnimation.state.SetAnimation(0, "Stopping_01", false);
					break;
				case CharacterState.Sneaking:
					ourAnimation.state.SetAnimation(0, "Sneaking_01", true);
					ourAnimation.timeScale = sneakTimeScale;
					mouthManager.SetMood(Mood.Anxious, 10f);
					break;
				
				case CharacterState.Jumping:
					ourAnimation.state.SetAnimation(0, "Jump_01", false);
					break;
				
				case CharacterState.Falling:
					ourAnimation.state.SetAnimation(0, "Fall_01", false);
					break;
				
				case CharacterState.Impaled:
					ourAnimation.state.SetAnimation(0, "Impaled_01", true);
					break;
					
				case CharacterState.Hit:
					ourAnimation.state.SetAnimation(0, "Dead_01", false);
					break;
				case CharacterState.Climbing:
					break;
				case CharacterState.RiggingBomb:
					if (characterControler.IsOnGround)
					{
						ourAnimation.state.SetAnimation(0, "BombRigging_01", true);
						mouthManager.SetMood(Mood.Concentrating, 2f);
					}
					else
					{
						ourAnimation.state.SetAnimation(0, "WallRigging_01", true);
						mouthManager.SetMood(Mood.Open, 2f);
					}
						
					break;
				case CharacterState.Hacking:
					ourAnimation.state.SetAnimation(0, "Hack_01", true);
					mouthManager.SetMood(Mood.Concentrating, 10f);
					break;
				case CharacterState.WallJump:
					ourAnimation.state.SetAnimation(0, "WallHit_01", false);
					break;
				case CharacterState.Dead:
					ourAnimation.state.SetAnimation(0, "Dead_01", false);
					mouthManager.SetMood(Mood.Dead, 9999f);
					break;
				case CharacterState.Flashlighting:
					string anim = flashlight.flashlightDirection == FlashlightDirection.Up ? "Flashlight_UP" : "Flashlight_DOWN";
					ourAnimation.state.SetAnimation(0, anim, true);
					mouthManager.SetMood(Mood.HalfOpen, 2f);
					break;
				case CharacterState.FlashlightingEnd:
					ourAnimation.state.SetAnimation(0, "FlashlightEnd", false);
					break;
			}
		}catch (System.ArgumentException exception)
		{
			Debug.LogException(exception, this);
		}
	}
	
	public void SetAttachment (string slot, string attachmentName)
	{
		ourAnimation.skeleton.SetAttachment(slot, attachmentName);
	}
}
