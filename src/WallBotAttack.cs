/*
 * Wall bot attack: when off cooldown and able, it stops, plays its sound, and after two seconds
 * explodes through ExplodingObject before walking again.
 */
using UnityEngine;
using System.Collections;

public class WallBotAttack : EnemyAttack {

	public ExplodingObject explodingObject;

	protected override void Start() {
		base.Start();
	}

	protected override void Update() {

		if(ourHealth.InHitState) {
			StopCoroutine("DoAttackActual");
			// Being hit cancels a pending explosion and triples the cooldown before the next
			// attempt.
			Attacking = AttackingCooldown * 3f;
		}

		if(ShouldStopAttackCoroutine) {
			StopCoroutine("DoAttackActual");
			ShouldStopAttackCoroutine = false;
		}

		base.Update();
	}

	public override void DoAttack(GameObject target) {
		
		base.DoAttack(target);

		if(!thisBaddy.health.isDead && !thisBaddy.health.InHitState && Attacking <= 0f) {
			StartCoroutine("DoAttackActual");
		}
	}

	IEnumerator DoAttackActual() {

		Attacking = AttackingCooldown;

		thisBaddy.Stop();
		thisBaddy.SetBehaviour(BaddyBehaviour.Attacking);

		audio.Play();

		yield return new WaitForSeconds(2f);

		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);

		explodingObject.GoBang(2, 1, 100, thisBaddy.tileMap);
		
		yield return new WaitForSeconds(0.2f);

		thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
	}

	public void ResetAttack() {
		StopCoroutine("DoAttackActual");

		// A zero cooldown lets the next DoAttack start at once.
		Attacking = 0f;
	}
}
