/*
 * Handles the player's melee hit box: on trigger entry with a character, floating character or
 * wall enemy it checks line of sight from the attacker, then damages the target's Health or plays
 * an invincible-hit effect. A kill of a target with a cash multiplier, when the Scrapyard upgrade
 * is owned, pays a reward into the bank and shows it as floating text. Setup must supply the
 * scoresheet before such a kill, since the reward reads its XP bonus.
 */
using UnityEngine;

public class HitCollider : MonoBehaviour {

	public PlayerAttack playerAttack;
	public SolviLiaCharacterController characterController;

	public LayerMask blockMask;

	public BasicUILabel floatingText;

	ScoresheetManager theScoresheet;

	public GameObject invincibleHit;

	public void Setup(ScoresheetManager s) {
		theScoresheet = s;
	}

	void Update () {

	}
	
	void OnTriggerEnter(Collider other) {

		// this collider can be destroyed, dont listen for anything until its gone
		if(collider.enabled == false)
			return;

		// Allow hitting of the player object (with health)
		// Or Floating Character
		if(other.gameObject.layer == LayerMask.NameToLayer("Character") || other.gameObject.layer == LayerMask.NameToLayer("FloatingCharacter") || other.gameObject.layer == LayerMask.NameToLayer("WallBaddy")) {
			// The line starts half a unit up and half a unit to the side away from the facing
			// direction, and ends half a unit above the target; wall enemies skip the check.
			if(!Physics.Linecast(playerAttack.transform.position + new Vector3(characterController.CurrentFacingDirection == CharacterDirection.Left ? 0.5f : -.5f ,0.5f, 0f), other.transform.position + new Vector3(0f, 0.5f, 0f), blockMask) || other.gameObject.layer == LayerMask.NameToLayer("WallBaddy")) {

				Health h = other.GetComponent<Health>();
				if(h != null) {
					if(h.isDead == false) {
				
						if(h.isInvincible || h.OnlyHurtByExplosion) {
							Instantiate(invincibleHit, other.transform.position + h.HitFXOffset, Quaternion.identity);
							AudioController.Play("InvincibleHit", other.transform.position, null);
							return;
						}
				
						// Damage grows by 10 per melee upgrade level: level 0 deals 10, level 2
						// deals 30. The parent transform is passed as attacker, setting knock-back
						// direction.
						h.DoHit(10 * (playerAttack.meleeUpgradeLevel + 1), transform.parent, null, 20f);

						// If killed with Melee && has bump
						if(h.GetHealth() <= 0f && h.BankCashOnDeathMultiplier != 0f && characterController.playerData.GetUpgradeLevel("Scrapyard") != 0) {
							int startingRandomnCash = 50;
							// For example multiplier 2, XP bonus 1.5 and player level 1 give 50 ×
							// 2 × 1.5 × 2 = 300.
							float reward = (startingRandomnCash * h.BankCashOnDeathMultiplier) * theScoresheet.CalculateXPBonus() * (characterController.playerData.GetLevel() + 1);

							BasicUILabel newXP = Instantiate(floatingText, h.transform.position + new Vector3(0f, 4f, 0f), Quaternion.identity) as BasicUILabel;
							newXP.ourTransform.SetParent(characterController.mapo.alarmManager.highlighterGUI);
							newXP.SetText("£"+(int)reward);
							newXP.SetBGColour(Color.white);
							newXP.SetTextColour(Color.black);
							newXP.MoveUp(0.5f, 2f);
							newXP.DestroyAfterTime(0.4f);

							characterController.playerData.AddToBank((int)reward);
						}

						return;
					}
				}
			}
		}

		// AM I SO STILL ALLOWED TO DAMAGE
		if(other.gameObject.layer == LayerMask.NameToLayer("Character") || other.gameObject.layer == LayerMask.NameToLayer("FloatingCharacter") || other.gameObject.layer == LayerMask.NameToLayer("WallBaddy")) {
			Health h = other.GetComponent<Health>();
			if(h != null) {
				if(h.isDead == false) {
				
					if(h.isInvincible) {
						Instantiate(invincibleHit, other.transform.position, Quaternion.identity);
						AudioController.Play("InvincibleHit", other.transform.position, null);
						return;
					}
				}
			}
		}
	}
}
