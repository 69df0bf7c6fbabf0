/*
 * Runs a gold pickup. Setup must run first: it works out Worth from the player's level and
 * registers the coin with GoldLabel. On trigger contact the Tutorial scene uses a simpler pickup.
 * Otherwise a player collects the gold, with a floating "+£" label, effects and a rising pitch.
 * While the alarm is on, a guard can take the coin away without crediting anything.
 */
using UnityEngine;

public class Gold : MonoBehaviour {
	
	public bool pickedUp;
	private int Worth;
	private PlayerData playerData;
	public float Variance = 1;
	public BasicUILabel labelPrefab;
	public ParticleSystem pickupFX;
	private AlarmManager alarmManager;
	public bool hideRendererOnPickup = true;
	private GoldLabel goldLabel;
	public SkeletonAnimation ourAnim;

	public void Setup(PlayerData p, AlarmManager a, GoldLabel g) {
		playerData = p;
		alarmManager = a;
		float level = playerData.GetLevel()+1;
		level*=Variance;
		// Worth is 100·level²/2 with level = (GetLevel()+1)·Variance; for example GetLevel 2 and
		// Variance 1 give 3, so 100·9/2 = 450.
		Worth = (int)(100 * ((level*level)/2));
		if (playerData.TotalCompletedHeists < 2) {
			// A player with fewer than two completed heists always gets 22.
			Worth = 22;
		}
		goldLabel = g;
		goldLabel.RegisterGold(this);
	}

	void OnTriggerEnter(Collider other) {

		if (pickedUp) {
			return;
		}

		if (Application.loadedLevelName == "Tutorial") {
			TutorialPickup(other);
			return;
		}

		if (other.CompareTag("Player")) {
			
			pickedUp = true;
			PlayerToolkit toolkit = other.transform.GetComponent<PlayerToolkit>();
			int displayAmount = Worth;
			playerData.AddGold(displayAmount);
			goldLabel.RemoveGold(this);
			if (toolkit != null) toolkit.characterController.sensor.RemoveFromSensor(gameObject);

			Vector3 pos = transform.position;
			pos.y+=1.5f;
			pos.z = -0.5f;
			BasicUILabel l = Instantiate(labelPrefab, pos, Quaternion.identity) as BasicUILabel;
			l.ourTransform.SetParent(alarmManager.highlighterGUI);
			l.SetToPosition(transform, new Vector3(0f, 1.5f, -0.5f));
			l.MoveUp(0.5f, 1f);
			l.DestroyAfterTime(0.3f);
			l.SetText("+£" + displayAmount);

			pickupFX.Play();
			ourAnim.state.SetAnimation(0, "Open", false);

			if (hideRendererOnPickup) {
				ourAnim.renderer.enabled = false;
			}

			if (toolkit != null) {
				AudioObject audioObject = AudioController.Play("CashPickup", transform.position, null);
				if (audioObject != null) {
					// The pitch uses GoldCounter before the increase, so each pickup sounds 0.1
					// higher than the last.
					audioObject.pitch = toolkit.GoldCounter;
				}
				toolkit.GoldCounter+=0.1f;
			}


		}

		// This check runs for every collider, even after a player pickup this frame; only a guard
		// whose Health is interactable takes the coin.
		if (alarmManager.IsAlarmOn()) {

			if (other.gameObject.name.StartsWith ("Guard")) {

				Health guardHealth = other.GetComponent<Health>();
				if (guardHealth != null && guardHealth.isInteractable()) {
					pickedUp = true;
					pickupFX.Play();
					goldLabel.RemoveGold(this);
					ourAnim.state.SetAnimation(0, "Open", false);
					if (hideRendererOnPickup) {
						ourAnim.renderer.enabled = false;
					}
				}


			}
		}
	}

	public int GetWorth() {
		return Worth;
	}

	void TutorialPickup(Collider other) {

		if (other.CompareTag("Player")) {
			
			pickedUp = true;
			// The tutorial pickup credits no gold and shows no label.
			other.transform.GetComponent<ObjectInteraction>().sensor.RemoveFromSensor(gameObject);

			pickupFX.Play();
			ourAnim.state.SetAnimation(0, "Open", false);
			if (hideRendererOnPickup) {
				ourAnim.renderer.enabled = false;
			}


			
			AudioController.Play("CashPickup", transform.position, null);
		}
	}
}
