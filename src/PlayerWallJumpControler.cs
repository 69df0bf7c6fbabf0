using UnityEngine;

public abstract class BaseWallJumpControler : MonoBehaviour {

    /// <summary>
    /// How long we give ourselves after first touching a wall to wall grab again (otherwise we can from the inital wall jump)
    /// </summary>
    public float WallJumpCooldownTime =.25f;

    /// <summary>
    /// The minimum angle to allow wall jumping on
    /// </summary>
    public float minAcceptableWallAngle = 80f;
    public float maxAcceptableWallAngle = 100f;

    /// <summary>
    /// How far towards the ground from the loosely defined "horizontalness" that we allow ourselves to grab the wall.
    /// </summary>
    public float maxGrabbedRotationAllowance = 40f;

    /// <summary>
    /// How long it takes after landing on a wall before we check for pushing away from the wall and track that as afterTouch
    /// </summary>
    private float afterTouchReset = 0.15f;

    //our essentials
    public SolviLiaCharacterController characterControler;
    public BaseCharacterInputControler inputControler;
    public PlayerJumpControler jumpController;
    public CharacterAnimationController animController;

    public string GrabbedSurfaceLayerName;

    //Internal and public variables required for operation
    public float wallJumpCooldown;
    public WallJumpState WallJumpState;
    public WallJumpState PreviousWallJumpState;
    public WallDirection WallDirection;

    public bool canWallGrab = false;

    private float surfaceAngle;

    private float afterTouchCount;

    //The layers that count as grabbable sloped surfaces
    public LayerMask mask;

    private int mostRecentWallSide = -0;

    protected int WallJumpAbility;

    private bool GetWJability =true;

    public float initialStickTime = .3f;
    public float initialStickCount;

    public GameObject WallGrabHitLeftFX;
    public GameObject WallGrabHitRightFX;

    //----------------------------------------------------------
    //overridable functions to handle input and movement seperately
    protected abstract void Reset();
    public abstract void UpdateWallJump();

    private void DetermineWallJumpAbility() {

        //What's our ability level?
        WallJumpAbility = characterControler.playerData.GetUpgradeLevel("WallJumping");

        //Never run this again
        GetWJability = false;

        //We can grab walls now.
        canWallGrab = true;
    }

    public bool DidLedgeMove = false;

    void Start() {
        if (GetWJability)
            DetermineWallJumpAbility();

        //Start off uninterested in wall jumping
        WallJumpState = WallJumpState.None;
    }

    //Check for being pushed off the wall
    public void WallJumpConstaUpdate() {
        // ensure characterControler is not null before accessing it
        if (characterControler == null) return;

        //Did we touch a wall, implies if we ever pushed away from it that we're not wall jumping
        if (characterControler.HasWallToLeft) {
            mostRecentWallSide = -1;
        }
        if (characterControler.HasWallToRight) {
            mostRecentWallSide = 1;
        }

        //Check the surface, scrap the wall jump idea if it's not steep enough
        if (WallJumpState == WallJumpState.Jumped) {
            if (characterControler.IsOnGround) {
                WallJumpState = WallJumpState.None;
            }

            //Wait a while (otherwise just rubbing against the wall makes us pull away from it)
            if (afterTouchCount > 0f) {
                afterTouchCount -= Time.deltaTime;
            }
            else //then check if we're going away from the wall we initated the wall jump on, if so kill the wall jump state
            {
                if (mostRecentWallSide == -1 && characterControler.inputControler.MovementStick.x < 0) {
                    WallJumpState = WallJumpState.AfterTouch;
                }
                else if (mostRecentWallSide == 1 && characterControler.inputControler.MovementStick.x > 0) {
                    WallJumpState = WallJumpState.AfterTouch;
                }
            }
        }
        else {
            afterTouchCount = afterTouchReset;
        }
    }

    //Should we even check for wall jumping this frame?
    public bool ShouldStartWalljump() {
        PreviousWallJumpState = WallJumpState;

        //not able to grab walls?
        if (!canWallGrab)
            return false;

        //or in grab state already?
        if (WallJumpState == WallJumpState.Grab)
            return false;

        //Dead characters can't grab walls
        if (characterControler.playerHealth.isDead)
            return false;

        if (characterControler.inputControler.MovementStick.y < -.7f)
            return false;

        //Pressing action discounts (wall activities take precedence to other states as it's the same button)
        if (cInput.GetButton("Action")) {
            if (characterControler.CharacterState == CharacterState.ScramblingEnd) {
                characterControler.CharacterState = CharacterState.Idle;
            }

            return false;
        }

        //Make an exception for wall jumping when we just jumped
        float approximateHeightOfJump = 4.2f;
        if (transform.position.y < jumpController.JumpPoint.y + approximateHeightOfJump &&
            characterControler.CharacterState == CharacterState.Jumping) {
            return false;
        }

        if (characterControler.IsOnGround || characterControler.IsCloseToGround)
            return false;

        //In air?
        if (characterControler.CharacterState == CharacterState.Falling
            || characterControler.CharacterState == CharacterState.Jumping
            || characterControler.CharacterState == CharacterState.Sliding
            || characterControler.CharacterState == CharacterState.ScramblingEnd
            || DidLedgeMove) {
            //look for near-by walls:
            if (characterControler.HasWallToLeftOrRight) {
                if (characterControler.IsCloseToGround || characterControler.IsOnGround) {
                    return false;
                }

                //Look for these walls
                RaycastHit hit;

                //Look in the direction we're facing
                Vector3 characterTransform = transform.position + new Vector3(0, 1, 0);
                Vector3 direction = Vector3.right;
                if (characterControler.CurrentFacingDirection == CharacterDirection.Left) {
                    direction = Vector3.left;
                }

                //If we found a wall
                if (Physics.Raycast(characterTransform, direction, out hit, 2f, mask)) {
                    Vector3 surfaceNormal = hit.normal;
                    surfaceAngle = Mathf.Acos(Vector2.Dot(surfaceNormal, Vector2.up)) * Mathf.Rad2Deg;

                    //if it's too flat or too steep, give up on the idea
                    if (surfaceAngle < minAcceptableWallAngle || surfaceAngle > maxAcceptableWallAngle) {
                        return false;
                    }

                    //don't wall jump on windows if we don't have a upgrade that allows us to on them
                    if (WallJumpAbility < 2 && hit.collider.gameObject.layer == LayerMask.NameToLayer("Windows")) {
                        return false;
                    }

                    //Trigger areas can't be walljumped!
                    if (hit.collider.isTrigger) {
                        return false;
                    }
                }
                else //or if it's not there just do things as normal.
                {
                    return false;
                }

                Reset();

                if (characterControler.HasWallToLeft) {
                    WallDirection = WallDirection.Left;
                }
                else {
                    WallDirection = WallDirection.Right;
                }

                //Face away from the wall and spawn the hit effect
                if (characterControler.HasWallToLeft) {
                    characterControler.faceDirection(CharacterDirection.Right);
                    Instantiate(WallGrabHitLeftFX, hit.point, Quaternion.identity);
                }
                else {
                    characterControler.faceDirection(CharacterDirection.Left);
                    Instantiate(WallGrabHitRightFX, hit.point, Quaternion.identity);
                }

                initialStickCount = initialStickTime;

                //Enter the wall jump state
                characterControler.CharacterState = CharacterState.WallJump;

                AudioController.Play("BodyImpact", transform.position);

                //also make note of the tileset of the surface the player grabbed onto
                GrabbedSurfaceLayerName = LayerMask.LayerToName(hit.collider.gameObject.layer);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns whether we are still in the wall jump, cancelling it when near or on the ground
    /// </summary>
    public bool StillInWallJump() {
        if (characterControler.IsCloseToGround && canWallGrab) {
            float sideForce = 5f;
            

            //Cancel wall jump:
            rigidbody.isKinematic = false;
            rigidbody.velocity = new Vector3(WallDirection == WallDirection.Left ? sideForce : -sideForce, 8f, 0f);
            characterControler.CharacterState = CharacterState.Jumping;
            characterControler.muteLanding = true;

            WallJumpState = WallJumpState.None;
            return false;
        }
        else if (characterControler.IsOnGround) {
            //Cancel wall jump:
            characterControler.faceDirection(WallDirection == WallDirection.Left ? CharacterDirection.Left : CharacterDirection.Right);
            characterControler.CharacterState = CharacterState.Idle;
            WallJumpState = WallJumpState.None;
            return false;
        }

        return true;
    }
}



/// <summary>
/// Wall jumping driven by the player's input.
/// </summary>
public class PlayerWallJumpControler : BaseWallJumpControler {
    //Settings you can change
    /// <summary>
    /// The strength of the wall jump
    /// </summary>
    public float WallJumpForce = 8f;

    /// <summary>
    /// The angle forward towards the actual wall that the jump aims
    /// </summary>
    public int WallJumpUpAngle = 35;

    /// <summary>
    /// The angle away from the wall that the jump aims
    /// </summary>
    public int WallJumpDownAngle = 80;

    /// <summary>
    /// How long you can stick to the wall
    /// </summary>
    public float WallStickTime = 1.5f;

    /// <summary>
    /// How long you can slide on the wall
    /// </summary>
    public float WallSlideTime = 1.5f;

    /// <summary>
    /// How hard you stick to a wall
    /// </summary>
    public float stickForce = 10f;

    /// <summary>
    /// How hard you slide down a wall
    /// </summary>
    public float slideForce = 1f;

    private bool playSlideFX = true;

    public Rigidbody myRigidbody;
    public Transform myTransform;
    private bool forciblyGrabbing;
    public ParticleSystem slideFX;

    public PlayerFallController fallController;

    //Called every update, performs input, movement and all that
    public override void UpdateWallJump() {
        if (!canWallGrab) {
            return; //You can't wall grab!
        }
        
        //Not currently in the wall jump state - means not still on a wall, so should be falling
        if (!characterControler.HasWallToLeftOrRight && !DidLedgeMove) {
            if (myRigidbody.isKinematic == true && WallJumpState != WallJumpState.None) {
                characterControler.CharacterState = CharacterState.Falling;
                rigidbody.isKinematic = false;
            }
            
            WallJumpState = WallJumpState.None;
        }

        if (initialStickCount > 0) {
            initialStickCount -= 1 * Time.deltaTime;
        }
        if (initialStickCount < 0) {
            initialStickCount = 0;
        }

        switch (WallJumpState) {
            case WallJumpState.Grab:
                if (initialStickCount == 0 && !forciblyGrabbing) {
                    if (myRigidbody.isKinematic == true) {
                        myRigidbody.isKinematic = false;
                    }

                    myRigidbody.WakeUp();
                    myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);
                    DidLedgeMove = false;
                }
                else {
                    myRigidbody.isKinematic = true;
                }

                break;

            case WallJumpState.Slide:
                if (myRigidbody.isKinematic) {
                    myRigidbody.isKinematic = false;
                }

                myRigidbody.velocity = new Vector3((WallDirection == WallDirection.Left ? -1 : 1) * stickForce, -slideForce,
                    myRigidbody.velocity.z);
                break;

            case WallJumpState.Jumped:
                //Special stuff is handled in DoWallJump
                break;

            case WallJumpState.None:
                break;
        }

        //Handle jumping even when in the Grab/Slide states
        if (inputControler.JumpPressed && inputControler.MovementStick.y > -.3f
            && characterControler.HasWallToLeftOrRight) {
            DoWallJump();
        }

        //allow backing away from a grabbed position
        if (WallJumpState == WallJumpState.Grab || WallJumpState == WallJumpState.Slide)
        {
            //stop wall jumping if I slide off the wall
            if (inputControler.MovementStick.y <= -.8f && Mathf.Abs(inputControler.MovementStick.x) < .3f)
            {
                DoWallDetach();
                myRigidbody.WakeUp();
            }
        }
    }


    public void DoWallJump() {
        if (myRigidbody.isKinematic == true) {
            myRigidbody.isKinematic = false;
        }

        if (WallJumpState != WallJumpState.Grab && WallJumpState != WallJumpState.Slide) {
            return;
        }

        //We're going to handle this now!
        inputControler.JumpPressed = false;

        WallJumpState = WallJumpState.Jumped;
        wallJumpCooldown = WallJumpCooldownTime;
        characterControler.CharacterState = CharacterState.Jumping;

        //Jump away from the wall
        float jumpDirection = WallDirection == WallDirection.Left ? 1 : -1;
        
        //make it more manual and easier to predict from an AI perspective
        float xSpeed = 15;
        if ((jumpDirection == 1 && characterControler.inputControler.MovementStick.x < 0) ||
            (jumpDirection == -1 && characterControler.inputControler.MovementStick.x > 0)) {
            xSpeed = 5;
        }
        Vector3 jumpForce = new Vector3(xSpeed * jumpDirection, jumpController.JumpForce * 2, 0);

        //fling away from the wall
        myRigidbody.velocity = jumpForce;

        forciblyGrabbing = false;
        
        fallController.DeclareSafePoint(myTransform.position);
        if (WallJumpAbility >= 3)
            jumpController.jumpCount = 0;
        
        characterControler.UpdateDirection(true);
    }

    //Detach from the wall without jumping, stopping the wall jump entirely.
    public void DoWallDetach() {
        if (myRigidbody.isKinematic == true) {
            myRigidbody.isKinematic = false;
        }

        inputControler.JumpPressed = false;

        WallJumpState = WallJumpState.None;
        wallJumpCooldown = 0;
        characterControler.CharacterState = CharacterState.Falling;

        myRigidbody.velocity = new Vector3(0, 0, 0);
    }

    void Update() {
        wallJumpCooldown = Mathf.Clamp(wallJumpCooldown - Time.deltaTime, 0, WallJumpCooldownTime);

        if (characterControler.IsOnGround)
        {
            WallJumpState = WallJumpState.None;
        }

        //Hold on to the wall while pushing against it or pushing up
        float slideSpeed = -8f;
        if (WallJumpAbility > 0 && characterControler.CharacterState == CharacterState.WallJump) {
            if ((characterControler.HasWallToLeft && inputControler.MovementStick.x > .8f)
                ||
                (characterControler.HasWallToRight && inputControler.MovementStick.x < -.8f)
                ||
                inputControler.MovementStick.y > .8f) {
                if (WallJumpState == WallJumpState.Grab || WallJumpState == WallJumpState.Slide)
                {
                    WallJumpState = WallJumpState.Grab;
                    myRigidbody.isKinematic = true;
                    if (!forciblyGrabbing) {
                        animController.PlayStandaloneAnimation(0, "WallGrab_01", true);
                    }

                    forciblyGrabbing = true;
                    return;
                }
            }
            else
            {
                if (forciblyGrabbing)
                {
                    animController.PlayStandaloneAnimation(0, "WallSlide_01", true);
                }
            }
        }

        //resume wall sliding/ jumping
        if (forciblyGrabbing && characterControler.CharacterState == CharacterState.WallJump) {
            myRigidbody.isKinematic = false;
            myRigidbody.WakeUp();
            forciblyGrabbing = false;
        }

        //emit slide particles when sliding too fast
        if (WallJumpState == WallJumpState.Grab) {
            if (myRigidbody.velocity.y < slideSpeed) {
                if (playSlideFX) {
                    AudioController.Play("BodySlide", myTransform.position);

                    animController.PlayStandaloneAnimation(0, "WallSlide_01", true);

                    playSlideFX = false;
                }

                slideFX.Emit(3);

                if (myRigidbody.isKinematic == false) {
                    myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, slideSpeed, 0f);
                }
            }
        }

        if (WallJumpState != WallJumpState.Grab) {
            if (!playSlideFX) {
                playSlideFX = true;
            }

            AudioController.Stop("BodySlide", 0.2f);
        }
    }

    protected override void Reset() {
        WallJumpState = WallJumpState.Grab;
    }
}
