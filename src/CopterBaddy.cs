/*
 * Flies a helicopter enemy that hovers at a random offset beside the player and fires hitscan
 * minigun bursts. Update faces the player and steers toward the hover point through MoveToTarget.
 * MoveToTarget starts DoAttackingSequence once the copter is close, has been on screen long enough
 * and its cooldown has run out. Shots are not timed in code: Spine animation events reach
 * EventHandler, which calls RaycastGunfire. LateUpdate aims the WeaponHolder bone and counts down
 * the cooldown.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class CopterBaddy : Baddy
{
    public LayerMask mask;
    public SkeletonAnimation ourAnim;
    public ParticleSystem casingFX;
    public Vector3 MoveToOffset;
    public CopterAttack attack;
    public Light GunLight;
    public GameObject BulletHitPrefab;
    public tk2dSlicedSprite BulletStreakPrefab;
    public Rigidbody myRigidbody;
    public Vector2 ourRandomOffset;
    public float desiredFlightSpeed = 2f;
    public float attackTime = 4f;
    public float prepTime = 2f;
    public float chanceToHitRegardless = 0.08f;

    private float visibleCount;

    private Spine.Bone WeaponHolder;
    private Health ourTargetHealth;
    private Visibility ourTargetVisibility;
    private bool inFiringSequence;
    public CopterAttack copterAttack;

    public LayerMask GunMask;

    private SolviLiaCharacterController playerCharacterController;

    protected override void Start()
    {
        base.Start();

        this.SetBehaviour(BaddyBehaviour.Walking);
        WeaponHolder = ourAnim.skeleton.FindBone("WeaponHolder");

        playerCharacterController = playerHealth.characterController;
        attack.SetTarget(playerCharacterController.gameObject);
        ourAnim.state.Event += EventHandler;
        // Integer ranges give an x offset of 7 to 13 units, randomly to the player's left or
        // right, and a y offset of -3 to 5 units. Both are added to the inspector MoveToOffset.
        ourRandomOffset = new Vector2(Random.Range(7, 14), Random.Range(-3, 6));
        MoveToOffset.x += ourRandomOffset.x * (UnityEngine.Random.value < 0.5 ? -1 : 1);
        MoveToOffset.y += ourRandomOffset.y;
    }

    protected override void Update()
    {
        base.Update();

        // Accumulates seconds on screen and stops once past 5. MoveToTarget needs at least 3
        // before it opens fire.
        if (Body.renderer.isVisible && visibleCount < 5)
        {
            visibleCount += 1*Time.deltaTime;
        }

        if (attack.GetTarget().transform.position.x < transform.position.x)
        {
             direction = CharacterDirection.Left;
        }
        else
        {
            direction = CharacterDirection.Right;
        }      


        if (attack.GetTarget()!=null)
        {
            unfriendlyBehaviour();
        }


        if (GetBehaviour() == BaddyBehaviour.Attacking)
        {
            // Aborts firing when the copter is lower than the target, more than 14 units away, or
            // the player is dead or inactive. Firing_01 is set to stop looping.
            if (transform.position.y < attack.GetTarget().transform.position.y
                || Vector3.Distance(transform.position, attack.GetTarget().transform.position) > 14
                || (playerCharacterController.playerHealth.isDead
                || !playerCharacterController.gameObject.activeSelf))
            {
                StopCoroutine("DoAttackingSequence");
                ourAnim.state.SetAnimation(1, "Firing_01", false);
                inFiringSequence = false;
                SetBehaviour(BaddyBehaviour.Walking);
            }
        }

        if (playerCharacterController.playerHealth.isDead && GetBehaviour() != BaddyBehaviour.Walking)
        {
            SetBehaviour(BaddyBehaviour.Walking);
        }
    }

    private void LateUpdate()
    {
        // The lerp factor is 0.3 while walking and 0.1 otherwise, so the gun tracks more slowly
        // during an attack.
        AngleTurret(GetBehaviour() == BaddyBehaviour.Walking ?  0.3f : 0.1f);
        if (attack.Attacking > 0.0f)
        {
            // This countdown of the attack cooldown is the one MoveToTarget checks.
            attack.Attacking -= Time.deltaTime;
        }
    }

    void unfriendlyBehaviour()
    {
        if (GetBehaviour() == BaddyBehaviour.Walking)
        {
           MoveToTarget( attack.GetTarget().transform.position + MoveToOffset);
        }

        if (GetBehaviour() == BaddyBehaviour.Dead)
        {
            myRigidbody.velocity = new Vector3(0, 0, 0);
        }
    }

    IEnumerator DoAttackingSequence()
    {
        SetBehaviour(BaddyBehaviour.Attacking);
        ourAnim.state.SetAnimation(1, "PrepareToFire_01", true);
        AudioController.Play("MiniGunWindUp", this.transform);

        float prepRemaining = prepTime;
        while (prepRemaining > 0)
        {
            MoveToTarget(attack.GetTarget().transform.position + MoveToOffset);
            // The copter keeps steering toward the hover point but blends its velocity 30% toward
            // zero each frame, so it nearly holds position. No shots come from here; they come
            // from the animation's FireActual events.
            myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, new Vector3(0,0,0), 0.3f);
            prepRemaining -= 1*Time.deltaTime;
            yield return null;
        }

        ourAnim.state.SetAnimation(1, "Firing_01", true);

        float attackRemaining = attackTime;
        while (attackRemaining > 0)
        {
            MoveToTarget(attack.GetTarget().transform.position + MoveToOffset);
            myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, new Vector3(0,0,0), 0.3f);
            attackRemaining -= 1*Time.deltaTime;
            yield return null;
        }

        // A normal end comes after prepTime plus attackTime seconds (2 + 4 by default). Restoring
        // Walking resumes movement.
        ourAnim.state.SetAnimation(1, "Firing_01", false);
        inFiringSequence = false;
        SetBehaviour(BaddyBehaviour.Walking);
    }

    void MoveToTarget(Vector3 pos)
    {
        var speed = desiredFlightSpeed;

        // Inside 5 units and not already firing, the copter either opens fire, braking with speed
        // 0, or returns without any force and coasts.
        if (!inFiringSequence &&
            Vector3.Distance(transform.position, pos) < 5
            && !playerCharacterController.playerHealth.isDead)
        {
            if (visibleCount >= 3
                && attack.Attacking <= 0.0f)
            {
                speed = 0f;
                inFiringSequence = true;
                StartCoroutine("DoAttackingSequence");
                attack.Attacking = attack.AttackingCooldown;
            }
            else
            {
                return;
            }
        }

        // Proportional steering: 10 units away at speed 2 with zero velocity gives a target
        // velocity of 20, which is a force of 10 at mass 2.
        var targetVelocity = (pos - transform.position)*speed;
        var velocityChange = (targetVelocity - myRigidbody.velocity);
        myRigidbody.AddForce(velocityChange/myRigidbody.mass);
    }

    void AngleTurret(float speed)
    {
        Vector3 targetDirection = Vector3.zero;
        
        targetDirection = attack.GetTarget().transform.position - transform.position;
        targetDirection.z = 0;
        targetDirection.Normalize(); 


        float currentAngle = direction == CharacterDirection.Left ? -1 : 1;
        // The angle is measured from straight down and negated when facing left, so the mirrored
        // skeleton aims the same way. A target level to the right gives atan2(1, 0) = 90 degrees,
        // clamped to 70.
        float ff = (Mathf.Atan2(targetDirection.x, -targetDirection.y) * Mathf.Rad2Deg * currentAngle);

        if (ff > 70f)
        {
            ff = 70f;
        }

        if (ff < -70f)
        {
            ff = -70f;
        }
        WeaponHolder.rotation = Mathf.Lerp(WeaponHolder.rotation, ff, speed);
    }

    public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {

        if (e.Data.Name == "FireActual")
        {
            GunLight.enabled = true;
            AudioController.Play("PoliceMiniGun", this.transform);
            casingFX.Emit(1);
            RaycastGunfire();
        }

        if (e.Data.Name == "LightOff")
        {
            GunLight.enabled = false;
        }

    }

    void RaycastGunfire()
    {
        // Do raycast from barrel with random angle tolerance
        float dirMod1 = direction == CharacterDirection.Right ? 0f : 180;
        float dirMod2 = direction == CharacterDirection.Right ? 1 : -1;
        float angleMod = UnityEngine.Random.Range(-8, 8);

        // Rebuilds the firing direction from the bone angle with a spread of -8 to 7 degrees.
        // Facing right at rotation 0 with no spread gives -90 degrees, straight down. Facing left
        // gives (0 - 90 + 180) * -1, also -90.
        float rads = ((this.WeaponHolder.rotation-90f + dirMod1 + angleMod) * Mathf.Deg2Rad) * dirMod2;

        Vector3 dir = new Vector3((float)Math.Cos(rads), (float)Math.Sin(rads), 0f);

        RaycastHit hit;
        // When the copter's z is zero or less, z + |z| is zero, so the ray starts at the target's
        // depth. The ray is unlimited in length and uses GunMask.
        if (Physics.Raycast(transform.position + attack.GetBarrelPos() + new Vector3(0, 0, Mathf.Abs(transform.position.z) + attack.GetTarget().transform.position.z), dir, out hit, Mathf.Infinity, GunMask))
        {
            if (hit.collider.gameObject.CompareTag("Player")
                && playerHealth.characterController.playerVisibility.GetVisibility())
            {
                // Check whether player is in cover
                if (playerCharacterController.CharacterState == CharacterState.Normal ||
                    playerCharacterController.CharacterState == CharacterState.Hacking ||
                    playerCharacterController.CharacterState == CharacterState.RiggingBomb)
                {
                    playerHealth.DoHit(100, transform, null, 20f);
                }
                else if (UnityEngine.Random.Range(0f, 1f) < chanceToHitRegardless)
                {
                    playerHealth.DoHit(100, transform, null, 20f);
                }
            }

            // The streak length is the 2D distance from the copter's centre to the hit point,
            // divided by the sprite's texel width to get sprite units.
            float dist = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z));

            tk2dSlicedSprite line = Instantiate(BulletStreakPrefab, transform.position + attack.GetBarrelPos(), Quaternion.Euler(new Vector3(0, 0, (this.WeaponHolder.rotation + (direction == CharacterDirection.Left ? 90f : -90f)) * (direction == CharacterDirection.Left ? -1 : 1)))) as tk2dSlicedSprite;
            line.dimensions = new Vector2(dist / line.CurrentSprite.texelSize.x, line.dimensions.y);

            Instantiate(BulletHitPrefab, hit.point, Quaternion.identity);
            AudioController.Play("BulletRicochet", this.transform);
        }
    }

}
