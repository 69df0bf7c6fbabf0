/*
 * Runs a guard's horizontal vision cone. Update sizes a sliced cone sprite to the length found by
 * a periodic raycast and flickers its alpha. Trigger callbacks react to colliders entering the
 * cone: a visible player who isn't being auto-purged is attacked, turns the cone red and can raise
 * the alarm, and an idle bug is attacked and marked discovered. Confusable guards register with
 * the player's BotConfuse at Start. IncreaseBotConfusecount fills a count that Update shows on a
 * spawned progress UI, and at 1 Confuse makes the guard attack Enemy-tagged colliders inside its
 * zone.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineFOV : MonoBehaviour {

	public Baddy thisBaddy;
	
	public float visionDistance = 8f;
	public bool RaiseAlarmIfSeesPlayer = true;
	public bool UpdateDirectionConstantly = true;
	public bool Confusable = true;

	public LayerMask mask;

	public EnemyAttack enemyAttack;


	public float force;

	private Health otherHealth;

	public tk2dSlicedSprite visionSprite;
	public MeshRenderer bodyRenderer;

	public bool changeColOnAlarm = true;
	public bool takeColourFromAlarmManager = true;

	public bool IsConfused;
	private float botConfusecount; // count up to IsConfused

	private BotConfuse playerBotConfuse;
	public BotConfuseGUI theBotConfusePrefab;
	private BotConfuseGUI ourBotConfuseUI;

	/// <summary>
	/// Colliders seen entering the cone while it was shown; created on first use and only acted on
	/// while confused.
	/// </summary>
	private List<Collider> ObjectsInsideZone;

	public Renderer myRenderer;

	public float RayLength;

	/// <summary>
	/// Seconds during which Update returns early after the turn check; the initial 0.5 keeps the
	/// cone idle for half a second after spawn.
	/// </summary>
	private float flipOff = 0.5f;
	private bool DeadHideSymbol = true;

	private CharacterDirection prevCharacterDirection;

	private int RayCount;
	/// <summary>
	/// Frames to skip between raycasts in Look, rewritten there: 0 when turning or after a hit, 5
	/// after a miss, 10 while behaviour is Normal.
	/// </summary>
	public int RaycastFreq = 5;
	
	private bool isAlarmed;

	void Start()
	{
		visionDistance = thisBaddy.VisionDistance;

		if (takeColourFromAlarmManager)
		{
			visionSprite.color = thisBaddy.alarmManager.VisionConeColour;
		}

		if (myRenderer == null)
		{
			myRenderer = renderer;
		}

		if (Confusable)
		{
			thisBaddy.playerHealth.characterController.botConfuse.AddConfusableGuard(this);
		}
	}

	void Update()
	{
		// if dead, remove "RunBotConfuse.exe" UI
		if (thisBaddy.health.isDead)
		{
			if (ourBotConfuseUI != null)
			{
				if (ourBotConfuseUI.ConfusedText.enabled)
				{
					ShowConfuseBotSymbol(false);
					ourBotConfuseUI.ConfusedText.enabled = false;
					ourBotConfuseUI.ProgressBar.fillAmount = 0f;
				}
			}
		}
		// once only, if dead, remove "RunBotConfuse.exe" UI
		if (thisBaddy.health.isDead)
		{
			if (DeadHideSymbol)
			{
				ShowConfuseBotSymbol(false);
				DeadHideSymbol = false;
			}
		}
		
		if (changeColOnAlarm && !isAlarmed)
		{
			if (thisBaddy.alarmManager.AlarmOn)
			{
				SetVisionAlarmed();
			}
		}

		if (thisBaddy.direction != prevCharacterDirection)
		{
			// A turn only zeros the cone and restarts the timer at 0.1 s while the timer is still
			// running; later turns are handled by Look and the scale flip below.
			if (flipOff > 0f)
			{
				SetFOVToZero();
				flipOff = 0.1f;
			}
		}
		if (flipOff > 0f)
		{
			flipOff -= 1f * Time.deltaTime;
			prevCharacterDirection = thisBaddy.direction;
			return;
		}

		// if Confusable (i.e. is an automatron or turret)
		if (Confusable)
		{
			// confused actions
			if (IsConfused)
			{
				if (ObjectsInsideZone == null)
				{
					ObjectsInsideZone = new List<Collider>();
				}

				// remove confused gameobject from target if deactivated
				if (enemyAttack.TargetHealth != null)
				{
					if (!enemyAttack.TargetHealth.isInteractable())
					{
						enemyAttack.SetTarget(null);
					}
				}

				// Iterating over a copy lets destroyed colliders, which compare equal to null in
				// Unity, be removed without changing the list being enumerated.
				foreach (Collider c in ObjectsInsideZone.ToArray())
				{
					if (c == null)
					{
						ObjectsInsideZone.Remove(c);
					}
					else
					{
						if (!myRenderer.enabled)
						{
							continue;
						}
						if (!myRenderer.isVisible)
						{
							continue;
						}
						if (c.gameObject.CompareTag("Enemy"))
						{
							AttackObject(c, null);
						}
					}
				}
			}
			if (botConfusecount > 0f && !IsConfused)
			{
				ourBotConfuseUI.RunBotConfuseText.text = "Hacking_";
				ourBotConfuseUI.ProgressBar.fillAmount = botConfusecount;
			}
			if (!IsConfused && botConfusecount >= 1f)
			{
				Confuse(true);
			}
		}
		// remove RunBotConfuse.exe UI if not fully charged
		if (!IsConfused && playerBotConfuse != null)
		{
			if (playerBotConfuse.GetCharge() < 100f)
			{
				if (ourBotConfuseUI.RunBotConfuseText.enabled)
				{
					ShowConfuseBotSymbol(false);
				}
			}
		}


		// don't cast triangle lines if dead or if self "on" if it's still waking up, or is stunned
		if (thisBaddy.health.isDead || thisBaddy.health.InHitState || thisBaddy.GetBehaviour() == BaddyBehaviour.WakeUp)
		{
			if (myRenderer.enabled)
			{
				myRenderer.enabled = false;
			}
			return;
		}

		// wait until the renderer has been visible
		if (!thisBaddy.RendererHasBeenVisible)
		{
			return;
		}

		// Update FOV
		if (UpdateDirectionConstantly && visionSprite != null)
		{
			// Mirrors the cone with negative x scale when facing left; Look reads this sign to
			// pick the ray direction.
			visionSprite.transform.localScale = new Vector3((thisBaddy.direction == CharacterDirection.Left) ? -1 : 1, 1, 1);
		}

		Look();

		if (visionSprite != null)
		{
			// Sliced sprite dimensions are in texels, so world length is divided by texel size:
			// RayLength 3 with texel width 0.05 gives 60.
			visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);
			Color temp = visionSprite.color;
			// A random alpha every frame gives the flicker, and it also replaces the alarm
			// colour's 0.7 alpha.
			temp.a = Random.Range(0.5f, 0.9f);
			visionSprite.color = temp;
		}

		// Set new prev direction
		prevCharacterDirection = thisBaddy.direction;
	}

	/// <summary>
	/// Collapses the cone until the next raycast and mirrors it; any x scale other than exactly 1
	/// becomes 1.
	/// </summary>
	public void FlipFOV()
	{
		RayLength = 0f;
		visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);
		visionSprite.transform.localScale = new Vector3((visionSprite.transform.localScale.x == 1f ? -1 : 1), 1, 1);
	}

	public void SetFOVDir(ObjectDirection d)
	{
		RayLength = 0f;
		visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);
		visionSprite.transform.localScale = new Vector3((d == ObjectDirection.Left ? -1f : 1f), 1f, 1f);
	}

	public void SetFOVToZero()
	{
		if (IsConfused)
		{
			Debug.Log("Confused " + thisBaddy.gameObject.name + ", FOV zero");
		}

		RayLength = 0f;
		visionSprite.dimensions = new Vector2(0f, visionSprite.dimensions.y);
	}

	private void Look()
	{
		if (!myRenderer.enabled)
		{
			myRenderer.enabled = true;
		}

		// quick update direction
		if (thisBaddy.direction != prevCharacterDirection)
		{
			// Always recalculate raycast if turning around
			RaycastFreq = 0;
		}		
		else if (thisBaddy.GetBehaviour() == BaddyBehaviour.Normal)
		{
			// If not turning and is in normal mode, don't need to raycast as much
			RaycastFreq = 10;
		}

		// Post-increment with >= raycasts once every RaycastFreq + 1 frames: every frame at 0,
		// every 11th frame at 10.
		if (RayCount++ >= RaycastFreq)
		{
			RayCount = 0;
			
			RaycastHit hit;
			if (Maths.RaycastSolid(transform.position, (visionSprite.transform.localScale.x > 0f) ? Vector3.right : Vector3.left, out hit, visionDistance, mask))
			{
				// Distance to the hit point at our own z, less 0.5: a wall 4 units to the right
				// gives 3.5.
				RayLength = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z)) - 0.5f;

				// reset raycast count to recheck soon
				RaycastFreq = 0;
			}
			else
			{
				RayLength = visionDistance - 0.5f;

				// Not expecting anything to change, so can wait longer before next check
				RaycastFreq = 5;
			}
		}
   	}

	/// <summary>
	/// Requires the cone renderer to be shown and on screen; every collider entering is recorded,
	/// even when the guard isn't confused.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		if (!myRenderer.enabled)
		{
			return;
		}
		if (!myRenderer.isVisible)
		{
			return;
		}

		if (ObjectsInsideZone == null)
		{
			ObjectsInsideZone = new List<Collider>();
		}
		if (!ObjectsInsideZone.Contains(other))
		{
			ObjectsInsideZone.Add(other);
		}

		// sees bug
		if (other.gameObject.name.StartsWith("Bug"))
		{
			// Objects named with the Bug prefix are assumed to carry a Bug component; only idle or
			// non-earning bugs are attacked.
			Bug bug = other.GetComponent<Bug>();
			if (bug.bugStatus==BugStatus.Idle || bug.bugStatus==BugStatus.EarningNothing)
			{
				AttackObject(other, bug);
			}
		}

		// sees player
		if (other.gameObject.name.StartsWith("Player"))
		{		
			// autopurge shutdown take priority over player visibility - due to it hanging in path whilst wounded
			if (thisBaddy.tileMap.playerData.GetUpgradeLevel("AutoSteamPurge") != 0)
			{
				if (!thisBaddy.playerHealth.characterController.steamPurge.UsingPurge())
				{
					if (thisBaddy.playerHealth.characterController.steamPurge.AutoPurge())
					{
						return;
					}
				}
			}

			// returns if not visible to cam, preventing player from being attacked.
			if (!thisBaddy.playerHealth.characterController.playerVisibility.GetVisibility())
			{
				return;
			}

			// RaiseAlarmIfSeesPlayer only controls the global alarm; the attack, target and red
			// cone happen either way.
			enemyAttack.DoAttack(other.gameObject.collider.gameObject);
			enemyAttack.SetTarget(other.gameObject);
			SetVisionAlarmed();
			if (RaiseAlarmIfSeesPlayer)
			{
				thisBaddy.alarmManager.SetAlarm(true, true);
			}
			thisBaddy.seenPlayer = true;
		}
	}

	/// <summary>
	/// Uses the same renderer guards as entry, so a collider leaving while the cone is hidden stays
	/// in the list.
	/// </summary>
	public void OnTriggerExit(Collider other)
	{
		if (!myRenderer.enabled)
		{
			return;
		}
		if (!myRenderer.isVisible)
		{
			return;
		}
		
		if (ObjectsInsideZone == null)
		{
			ObjectsInsideZone = new List<Collider>();
		}
		if (ObjectsInsideZone.Contains(other))
		{
			ObjectsInsideZone.Remove(other);
		}
	}

	public void SetVisionAlarmed()
	{
		visionSprite.color = new Color(1, 0.2f, 0.2f, 0.7f);
		isAlarmed = true;
	}

	/// <summary>
	/// Does nothing while already attacking. The Health lookup is cached and refetched only for a
	/// different object; a collider without Health, our own object, or a non-interactable one
	/// clears the target and attack instead.
	/// </summary>
	private void AttackObject(Collider other, Bug b)
	{
		if (thisBaddy.GetBehaviour() == BaddyBehaviour.Attacking)
		{
			return;
		}

		if (otherHealth == null || otherHealth.gameObject != other.gameObject)
		{
			otherHealth = other.gameObject.GetComponent<Health>();
		}

		if (otherHealth != null && other.transform != thisBaddy.transform && otherHealth.isInteractable())
		{
			enemyAttack.DoAttack(other.gameObject.collider.gameObject);

			if (b != null)
			{
				b.bugStatus=BugStatus.Discovered;
			}
		}
		else
		{
			otherHealth = null;
			enemyAttack.SetTarget(null);
			enemyAttack.ResetAttack();
		}
	}

	/// <summary>
	/// The UI is spawned once, 4 units above, under our parent, and afterwards only faded by alpha;
	/// hiding it also resets the prompt text.
	/// </summary>
	public void ShowConfuseBotSymbol(bool on)
	{
		if (!Confusable)
		{
			return;
		}

		// spawn prefab
		if (on)
		{
			if (ourBotConfuseUI == null)
			{
				ourBotConfuseUI = Instantiate(theBotConfusePrefab, transform.position + new Vector3(0f, 4f, 0f), Quaternion.identity) as BotConfuseGUI;
				ourBotConfuseUI.transform.SetParent(transform.parent, true);
			}
		}
		// control alpha as need it to remain enabled for npcDialogue display
		if (ourBotConfuseUI != null)
		{
			ourBotConfuseUI.canvasGroup.alpha = (on) ? 1 : 0;
			if (!on)
			{
				ResetInitialText();
			}
		}
	}

	/// <summary>
	/// Needs ourBotConfuseUI and playerBotConfuse set, so ShowConfuseBotSymbol(true) and
	/// IncreaseBotConfusecount must have run first; each call spends one player use.
	/// </summary>
	public void Confuse(bool on)
	{
		if (!Confusable)
		{
			return;
		}

		IsConfused = on;
		ourBotConfuseUI.RunBotConfuseText.enabled = false;
		ourBotConfuseUI.ConfusedText.enabled = true;
		ourBotConfuseUI.ProgressBar.fillAmount = 0f;
		ourBotConfuseUI.confusedGlitch.enabled = true;
		playerBotConfuse.ReduceUseCount();
	}

	/// <summary>
	/// Keeps the first BotConfuse passed and expects the UI already spawned; a charge under 100
	/// zeroes the count, otherwise amount is added, so four calls of 0.25 reach 1.
	/// </summary>
	public void IncreaseBotConfusecount(BotConfuse bc, float amount)
	{
		if (!Confusable)
		{
			return;
		}

		if (IsConfused)
		{
			return;
		}
	
		if (playerBotConfuse == null)
		{
			playerBotConfuse = bc;
		}

		// check charge before kicking off the UI
		if (bc.GetCharge() < 100f)
		{
			botConfusecount = 0f;
			return;
		}

		botConfusecount += amount;
		ourBotConfuseUI.RunBotConfuseText.enabled = true;
	}

	public void ResetBotConfuseCount()
	{
		if (!Confusable)
		{
			return;
		}

		botConfusecount = 0f;
		if (ourBotConfuseUI != null)
		{
			ourBotConfuseUI.ProgressBar.fillAmount = 0f;
		}
		ResetInitialText();
	}

	private void ResetInitialText()
	{
		if (!Confusable)
		{
			return;
		}
		if (IsConfused)
		{
			return;
		}
		if (ourBotConfuseUI != null)
		{
			ourBotConfuseUI.RunBotConfuseText.text = "> Run BotConfuse.exe_";
		}
	}
}
