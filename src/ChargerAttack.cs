/*
 * Drives a charging melee enemy. On its first attack it stands still to spot the target, then
 * charges at chargeSpeed until it is within 3 units, stops and enters the Attacking behaviour, and
 * MomentOfAttack spawns the damage zone. Update runs every frame and calls ChargeToRange while
 * isCharging is set. Coroutines started by string name (DoSpotPlayer, EndCharge, DoAttackActual)
 * change the baddy's behaviour and movementSpeed over time. initialSpeed, captured in Start, is
 * the speed every path restores.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChargerAttack : EnemyAttack
{
    public GameObject damageZone;
    public LayerMask seeingMask;
    public float chargeSpeed = 20f;
    public float WaitAfterSpot = 0.5f;
    private float initialSpeed;
    private bool isCharging;
    public GameObject AttackFX;
    public Vector3 AttackFXOffset;
    public string AttackAudio;
    private bool inAttack;
    public SkeletonAnimation ourAnim;
    private bool spottedPlayer;

    protected override void Start()
    {
        base.Start();
        // Captured after base.Start so the charge can be undone later; every reset of
        // movementSpeed returns to this value.
        initialSpeed = thisBaddy.movementSpeed;
    }

    protected override void Update()
    {
        base.Update();

        if (!thisBaddy.health.isInteractable())
        {
            // A hit or any other non-interactable state cancels a pending spot pause. Stopping by
            // name only affects coroutines started with the same string, and that is how DoAttack
            // starts it.
            StopCoroutine("DoSpotPlayer");

            if (inAttack)
            {
                // Attack has been interrupted
                ourAnim.state.SetAnimation(1, "Hit_01", false);
                inAttack = false;
            }
        }
        else if (isCharging)
        {
            ChargeToRange();
        }

        // Charging can also start here without the spot pause, whenever the target is within
        // VisionDistance and the cooldown counter has run out.
        if (thisBaddy.GetBehaviour() != BaddyBehaviour.Attacking
            && GetTarget() != null
            && Attacking <= 0 
            && Vector3.Distance(GetTarget().transform.position, transform.position) <= thisBaddy.VisionDistance)
        {
            isCharging = true;
        }

        if (thisBaddy.GetBehaviour() == BaddyBehaviour.Dead)
        {
            // spottedPlayer is cleared only here, so the spot pause in DoAttack happens once per
            // life.
            thisBaddy.movementSpeed = initialSpeed;
            spottedPlayer = false;
        }
    }

    public override void DoAttack(GameObject target)
    {
        if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking 
            || !thisBaddy.health.isInteractable()
            || thisBaddy.GetBehaviour() == BaddyBehaviour.WakeUp)
        {
            return;
        }

        base.DoAttack(target);

        if (!spottedPlayer)
        {
            StartCoroutine("DoSpotPlayer");
            spottedPlayer = true;
            inAttack = true;
        }
    }

    void ChargeToRange()
    {
        if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking)
        {
            return;
        }

        if (thisBaddy.GetBehaviour() == BaddyBehaviour.Walking)
        {
            thisBaddy.SetBehaviour(BaddyBehaviour.Running);
        }

        // The speed is reapplied on every charging frame. DoAttackActual, EndCharge and death each
        // put it back to initialSpeed.
        thisBaddy.movementSpeed = chargeSpeed;

        if (Target != null
            && Vector3.Distance(Target.transform.position, transform.position) <= 3
            && thisBaddy.GetBehaviour() != BaddyBehaviour.Attacking
            && Attacking <= 0)
        {
            StartCoroutine("DoAttackActual");
        }
    }

    IEnumerator DoAttackActual()
    {
        // The cooldown is set first, so the Attacking <= 0 check in ChargeToRange blocks a second
        // attack.
        Attacking = AttackingCooldown;

        thisBaddy.Stop();

        thisBaddy.movementSpeed = initialSpeed;
        thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);

        yield return null;
    }

    public override void EndAttack()
    {
        base.EndAttack();

        thisBaddy.SetBehaviour(BaddyBehaviour.Walking);

        inAttack = false;
    }

    IEnumerator DoSpotPlayer()
    {
        thisBaddy.SetBehaviour(BaddyBehaviour.SpotPlayer);
        thisBaddy.Stop();
        // The enemy holds still in SpotPlayer for WaitAfterSpot seconds (0.5 by default).
        // EndCharge then limits the charge to two seconds.
        yield return new WaitForSeconds(WaitAfterSpot);
        isCharging = true;
        thisBaddy.SetBehaviour(BaddyBehaviour.Running);
        StartCoroutine("EndCharge");
    }

    public override void MomentOfAttack()
    {
        // The x offset is mirrored by facing. With AttackOffset.x = 1.5 the zone spawns 1.5 units
        // right when facing Right and 1.5 left otherwise. Parenting keeps the zone moving with the
        // enemy.
        var z = Instantiate(damageZone, transform.position + new Vector3(thisBaddy.direction == CharacterDirection.Right ? AttackOffset.x : -AttackOffset.x, AttackOffset.y, AttackOffset.z), Quaternion.identity) as GameObject;
        z.transform.parent = this.transform;
        if (AttackFX != null)
        {
            Instantiate(AttackFX, transform.position + new Vector3(thisBaddy.direction == CharacterDirection.Right ? AttackFXOffset.x : -AttackFXOffset.x, AttackFXOffset.y, AttackFXOffset.z), Quaternion.identity);
        }
        if (AttackAudio != string.Empty)
        {
            AudioController.Play(AttackAudio, this.transform);
        }
        thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
    }

    private IEnumerator EndCharge()
    {
        yield return new WaitForSeconds(2);
        // An attack in progress restores speed and behaviour through its own flow, so only a
        // charge that ran out is reset here. isCharging is cleared in either case.
        if (thisBaddy.GetBehaviour() != BaddyBehaviour.Attacking)
        {
            thisBaddy.movementSpeed = initialSpeed;
            if (thisBaddy.GetBehaviour() != BaddyBehaviour.Dead)
            {
                thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
            }
        }
        isCharging = false;
    }
}
