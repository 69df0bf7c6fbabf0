/*
 * Runs a breakable window that can be reinforced. Setup tints the glass to the ambient light and
 * stores the PlayerData used by the collision check. Update shows damage at 10 health or less and
 * smashes the window once it is dead. Collisions from rigidbody objects break an unreinforced
 * window under several conditions, and DoSmash passes hits on only while the window is
 * unreinforced. Reinforce(1) adds shutters and invincibility, and DoExplosion strips them after
 * 1.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class Window : MonoBehaviour {

	public Health health;
	public tk2dSprite frontGlass;
	public tk2dSprite backGlass;
	public tk2dSprite frontShutter;
	public tk2dSprite backShutter;
	public tk2dSprite bars;
	private bool damaged;
	public Color DamagedColour;
	public ParticleSystem SmashFX;
	public ParticleSystem DirectionalSmash;
	public bool HitLeft = true;
	public int ReinforcementLevel;


	private PlayerData playerData;


	public void Setup(PlayerData p) {
		frontGlass.color = RenderSettings.ambientLight;
		backGlass.color = RenderSettings.ambientLight;
		playerData = p;
	}

	// Update is called once per frame
	void Update () {
	
		// The damaged flag makes the tint change happen once.
		if (health.GetHealth() <= 10 && !damaged) {
			frontGlass.color = DamagedColour;
			backGlass.color = DamagedColour;
			damaged = true;
		}

		// The smash disables the collider, so it runs once.
		if (health.isDead && collider.enabled) {
			OstensiblyDestroy();
		}

	}

	void OstensiblyDestroy() {

		collider.enabled = false;
		frontGlass.renderer.enabled = false;
		backGlass.renderer.enabled = false;
		bars.renderer.enabled = false;
		AudioController.Play("glassBreak01", transform.position, null);

		// HitLeft is cleared when the colliding object was to the right, which mirrors the window
		// and turns the smash effect the other way.
		if (!HitLeft) {
			Vector3 temp = transform.localScale;
			temp.x*=-1;
			transform.localScale = temp;
			DirectionalSmash.transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 90f));
		}
		else {
			DirectionalSmash.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 90f));
		}

		DirectionalSmash.startColor = RenderSettings.ambientLight;
		// Emits 45 to 79 particles, because the integer Range excludes its upper bound.
		DirectionalSmash.Emit(Random.Range(45, 80));
	}

	public void SetDirection(ObjectDirection dir) {
		if (dir == ObjectDirection.Right) {
			// Right-facing windows are mirrored horizontally.
			transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
		}
	}

	public void OnCollisionEnter(Collision other) {

		// Only objects with a rigidbody can break the window.
		if (other.transform.rigidbody == null) {
			return;
		}

		// Reinforced windows ignore every collision.
		if (ReinforcementLevel != 0) {
			return;
		}

		if (other.transform.position.x > transform.position.x) {
			HitLeft = false;
		}

		var otherHealth = other.transform.GetComponent<Health>();
		if (otherHealth != null) {
			// A body whose Health is not interactable breaks the window.
			if (!otherHealth.isInteractable()) {
				health.ChangeHealth(-100);
			}
		}

		if (other.gameObject.CompareTag("Player")) {
			// The player breaks it only while holding Action with an ActionHero level above 0,
			// which also triggers bullet time.
			if (cInput.GetButton("Action") && playerData.GetUpgradeLevel("ActionHero") > 0) {
				health.ChangeHealth(-100);
				Camera.main.GetComponent<BulletTime>().EnterBulletTime(0.05f, 0.01f, 0.001f, 0.05f);
			}
		}

		if (other.gameObject.name.StartsWith("Police")) {
			health.ChangeHealth(-100);
		}

	}

	public void DoSmash(float healthReductionOnAttack, Transform attacker, DamageZone damageZone, float force) {

		if (ReinforcementLevel != 0) {
			return;
		}

		health.DoHit(healthReductionOnAttack, attacker, damageZone, force);
	}

	public void DoExplosion() {
		// Only a reinforced window reacts. Zeroing the level at once lets collisions and DoSmash
		// through during the 1.2-second delay.
		if (ReinforcementLevel == 0) {
			return;
		}
		ReinforcementLevel = 0;
		StartCoroutine("RemoveReinforcement");
	}

	IEnumerator RemoveReinforcement() {
		yield return new WaitForSeconds(1.2f);
		// One health point remains once invincibility and the explosion-only rule are lifted.
		health.SetHealth(1);
		health.isInvincible = false;
		health.OnlyHurtByExplosion = false;
		frontShutter.renderer.enabled = false;
		backShutter.renderer.enabled = false;
		gameObject.layer = LayerMask.NameToLayer("Windows");
	}

	public void Reinforce(int ToLevel) {

		ReinforcementLevel = ToLevel;

		// Only level 1 changes the visuals; any other nonzero level just blocks collisions and
		// DoSmash.
		switch (ToLevel) {

		case 1:
			health.isInvincible = true;
			frontGlass.color = Color.white;
			backGlass.color = Color.white;
			frontShutter.renderer.enabled = true;
			backShutter.renderer.enabled = true;
			gameObject.layer = LayerMask.NameToLayer("Default");
			break;

		}

	}

}
