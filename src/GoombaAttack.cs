/*
 * Runs melee attacks for an enemy. DoAttack checks line of sight and the cooldown, then
 * DoAttackActual sets the cooldown and moves the owning Baddy through Attacking, Stopped and
 * Walking over 0.7 seconds. MomentOfAttack spawns an optional DamageZone and effect at
 * AttackOffset, with x mirrored when facing left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoombaAttack : EnemyAttack 
{
    public DamageZone damageZone;

    private Health playerHealth;

	public GameObject AttackFX;

	public string SFXonAttack;

    // Use this for initialization
    protected override void Start ()
    {
        base.Start ();
    }
    
    // Update is called once per frame
    protected override void Update () 
    {

        if (ourHealth.InHitState)
        {
            StopCoroutine("DoAttackActual");
            // Being hit cancels the sequence and sets the cooldown to three times its normal
            // length.
            Attacking = AttackingCooldown * 3f;
        }

        if (ShouldStopAttackCoroutine)
        {
            StopCoroutine("DoAttackActual");
            ShouldStopAttackCoroutine = false;
        }
        base.Update ();
    }

    public override void DoAttack (GameObject target)
    {
        base.DoAttack(target);

        // Blocked when anything on attackMask lies between points 0.5 units above this object and
        // the target.
        if (BlockedAttack()) { return; }

        if (playerHealth == null)
        {
            playerHealth = thisBaddy.playerHealth;
        }

        TargetHealth = target.GetComponent<Health>();

        if (!thisBaddy.health.isDead && !thisBaddy.health.InHitState) 
        {
            // Starts only once the cooldown is at or below zero; DoAttackActual sets it again at
            // once.
            if (Attacking <= 0f)
            {
                StartCoroutine("DoAttackActual");
            }
        }
    }

    
    public override void MomentOfAttack ()
    {
        base.MomentOfAttack();
        if (damageZone != null)
        {

            DamageZone newZone = Instantiate(damageZone, transform.position + new Vector3(thisBaddy.direction == CharacterDirection.Right ? AttackOffset.x : -AttackOffset.x, AttackOffset.y, AttackOffset.z), Quaternion.identity) as DamageZone;
            // Parented so the zone moves with the attacker.
            newZone.transform.parent = this.transform;

            // A friendly owner's zone never damages the player.
            if (thisBaddy.friendly) 
            {
                newZone.DamagesPlayer = false; 
            }

            newZone.ownerHealth = thisBaddy.health;
        }

		if (AttackFX != null)
		{
			Instantiate(AttackFX, transform.position + new Vector3(thisBaddy.direction == CharacterDirection.Right ? AttackOffset.x : -AttackOffset.x, AttackOffset.y, AttackOffset.z), Quaternion.identity);
		}

		if (SFXonAttack != string.Empty)
		{
			AudioController.Play(SFXonAttack, transform.position);
		}
    }
    
    private IEnumerator DoAttackActual ()
    {
        Attacking = AttackingCooldown;

        // Player targets are recognised by a name starting with Player.
        if (Target.gameObject.name.StartsWith("Player") && playerHealth != null && playerHealth.isInteractable())
        {
            thisBaddy.SetBehaviour(BaddyBehaviour.SpotPlayer);
        }
        thisBaddy.Stop();
        thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);
        yield return new WaitForSeconds(0.5f);
        thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);
        yield return new WaitForSeconds(0.2f);
        thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
    }

    public bool BlockedAttack ()
    {
        RaycastHit outHit;
        if (Physics.Linecast(transform.position + new Vector3(0f, 0.5f, 0f), Target.transform.position + new Vector3(0f, 0.5f, 0f), out outHit, (int)attackMask))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cancels any running sequence and clears the cooldown so the next DoAttack can start one at
    /// once.
    /// </summary>
    public void ResetAttack ()
    {
        StopCoroutine("DoAttackActual");
        Attacking = 0f;
    }
}
