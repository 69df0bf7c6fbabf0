/*
 * A flying drone that chases its attack target and blows up on contact. Setup must give it its
 * LaunchAttack, whose drone list it reads to keep clear of the other drones. Each unpaused frame
 * it steers toward a jittered point above the target. After more than 15 seconds off screen it
 * hits itself for 100, and within 2 units of the target it hits both the target and itself. When
 * its health is zero it spawns death effects and destroys itself.
 */
using UnityEngine;

public class MiniDrone : Baddy
{
	public LayerMask mask;
	
	public GoombaAttack attack;
	
	private Health ourTargetHealth;
	private Visibility ourTargetVisibility;
	
	public GameObject DeathFX;
	public GameObject KillFX;
	
	private GameObject PlayerTarget;
	
	public float distanceToMoveToTarget = 20;
	
	public Rigidbody myRigidbody;
	
	public GameObject damageZone;
	
	/// <summary>
	/// Integer Range gives each axis -3 to 2. This offset replaces the chase point whenever another
	/// drone is within 2 units.
	/// </summary>
	Vector3 MyPolitePositioning;
	
	float TimeOffScreen;
	
	float desiredFlightSpeed = 2;
	
	LaunchAttack ourLauncher;
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		SetBehaviour(BaddyBehaviour.Walking);
		
		attack.SetTarget(playerHealth.gameObject);
		
		// Varies speed by up to 0.2 so drones in a group spread out.
		desiredFlightSpeed += Random.Range(-0.2f, 0.2f);
		
		MyPolitePositioning = new Vector3(Random.Range(-3,3), Random.Range(-3,3), 0);
	}
	
	public void Setup(LaunchAttack l)
	{
		ourLauncher = l;
	}
	
	bool pausedAudio;
	
	// Update is called once per frame
	protected override void Update ()
	{
		
		base.Update();
		
		// base.Update still runs while paused; the audio is paused only on the first paused frame
		// and resumed on the first frame after.
		if (PauseManager.Instance.IsPaused() == true)
		{
			if (pausedAudio == false)
			{
				audio.Pause();
				pausedAudio = true;
			}
			return;
		}
		
		if (pausedAudio == true)
		{
			audio.Play();
			pausedAudio = false;
		}
		
		if (ourRenderer.isVisible == true)
		{
			TimeOffScreen = 0;
		}
		else
		{
			// Counts seconds while the drone is off screen; any visible frame resets it.
			TimeOffScreen += 1 * Time.deltaTime;
			if (TimeOffScreen > 15)
			{
				health.DoHit(100, transform, null, 0);
				Instantiate(KillFX, transform.position, Quaternion.identity);
			}
		}
		
		if (health.isInteractable() == true)
		{
			unfriendlyBehaviour();
		}
		
		if (health.GetHealth() <= 0)
		{
			Instantiate(DeathFX, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		
		if (Vector3.Distance(transform.position, attack.GetTarget().transform.position) <= 2)
		{
			attack.GetTarget().transform.GetComponent<Health>().DoHit(100, transform, null, 20);
			health.DoHit(100, transform, null, 0);
			Instantiate(KillFX, transform.position, Quaternion.identity);
		}
	}
	
	private void unfriendlyBehaviour()
	{
		
		// The chase point is re-jittered each frame: up to 1.2 units on x and 0.2 to 3.8 units
		// above the target.
		Vector3 moveToPos = attack.GetTarget().transform.position + new Vector3(Random.Range(-1.2f, 1.2f), 2 + Random.Range(-1.8f, 1.8f), 0);
		
		foreach (MiniDrone d in ourLauncher.launchedBaddies)
		{
			if (d != null)
				if (d != this)
				{
					if (Vector3.Distance(d.transform.position, transform.position) <= 2)
					{
						moveToPos = transform.position + MyPolitePositioning;
					}
				}
		}
		
		MoveToTarget(moveToPos);
	}
	
	private void MoveToTarget(Vector3 pos)
	{
		float desiredVelocity = desiredFlightSpeed;
		
		// Inside 1 unit the target velocity becomes zero, so the force only brakes.
		if (Vector3.Distance(transform.position, pos) < 1)
		{
			desiredVelocity = 0;
		}
		
		if (pos.x < transform.position.x)
		{
			direction = CharacterDirection.Left;
		}
		else
		{
			direction = CharacterDirection.Right;
		}
		
		// Target velocity grows with distance, e.g. 3 units away at speed 2 aims for 6 units/s;
		// the velocity gap is divided by mass and then applied as a force.
		Vector3 targetVelocity = (pos - transform.position) * desiredVelocity;
		Vector3 deltaVelocity = targetVelocity - myRigidbody.velocity;
		
		myRigidbody.AddForce(deltaVelocity / myRigidbody.mass);
	}
}
