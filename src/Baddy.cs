/*
 * Shared enemy base that turns health, tiles and visibility into a BaddyBehaviour state. Setup
 * stores the tile map, player, managers, room detector and camera, and it must run before Update,
 * which reads them. Each frame Update faces the body, waits for the player to spawn and checks the
 * tile for explosions. It then puts long-unseen bodies to sleep and maps death and hit state onto
 * the behaviour that GetBehaviour exposes to animation and subclass code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Baddy : MonoBehaviour
{
	private LevelStarter levelStarter;
	private BaddyBehaviour behaviour;
	public float movementSpeed = 10f;
	public CharacterDirection direction;
	public Vector3 initialScale;
	public bool IsOnGround;
	public Health health;
	public AlarmManager alarmManager;
	public BaddyPlacementManager baddyPlacementManager;
	public bool flipBodyToFaceDirection = true;
	public bool RaiseAlarmIfSeesPlayer;
	public float VisionDistance = 10f;
	public bool CheckTilesForExplosion = true;
	public float ProximityBeforeFiring = 1f;
	public int SideSpace = 1;
	protected GameObject thePlayer;
	public bool AllowOptimisation = true;
	private float alarmTriggerCounter;
	public ParticleSystem theSteamPrefab;
	private ParticleSystem ourSteam;
	public Vector3 SteamOffset;
	public Transform Body;
	public string SoundOnDeath = string.Empty;
	public int xExplode = 1;
	public int yExplode = 1;
	public bool friendly;
	/// <summary>
	/// Created in Setup, so RegisterInSensor and UnRegisterInSensor need Setup to have run first.
	/// </summary>
	protected List<Sensor> SensorsImIn;
	public bool RendererHasBeenVisible;
	public Renderer ourRenderer;
	public bool CanOpenDoors;
	public bool CanOpenExteriorDoors;
	public bool seenPlayer;
	public PlayerHealth playerHealth;
	public ExplodingObject ourExplodingObject;
	public ParticleSystem DeadImpactFX;
	private Transform RoomDetector;
	private Camera MainCam;
	/// <summary>
	/// Seconds counted while the body is off screen after having been seen; at 22 the rigidbody is
	/// put to sleep.
	/// </summary>
	private float DeactivateCount;
	/// <summary>
	/// Guards the one-time death effects in Update so the steam stop, death sound and achievement
	/// check fire once.
	/// </summary>
	public bool registeredAsDead;
	public void RegisterInSensor(Sensor theSensor)
	{
		SensorsImIn.Add(theSensor);
	}
	
	public void UnRegisterInSensor(Sensor theSensor)
	{
		SensorsImIn.Remove(theSensor);
	}
	
	protected virtual void Start()
	{
		// Falls back to the Body renderer when none is assigned in the inspector.
		if (ourRenderer == null)
		{
			ourRenderer = Body.renderer;
		}
	}
	
	public Tile ourTile;
	public DTileMap tileMap;
	
	protected virtual void Update()
	{
		// Facing is updated before the spawn check, so flips show even while the level is still
		// waiting for the player.
		UpdateDirection();
		if (levelStarter != null)
		{
			if (!levelStarter.spawnedPlayer)
			{
				return;
			}
		}
		// Samples the map one unit above the transform position and keeps that tile for
		// TileExplosionTest.
		Vector2 mapPosition = tileMap.GetMapPosition(transform.position + new Vector3(0f, 1f, 0f), true);
		ourTile = tileMap.GetTile((int)mapPosition.x, (int)mapPosition.y);
		if (CheckTilesForExplosion)
		{
			TileExplosionTest();
		}
		// Dead baddies move to the NoCollPhysicsObject layer; DamageZone skips that layer for
		// anything not named Mine, so corpses stop taking zone damage.
		if (gameObject.layer == LayerMask.NameToLayer("Character") && health.isDead)
		{
			gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
		}
		// Culling: once seen and then off screen, the body sleeps after 22 seconds. It also sleeps
		// at once when it is farther from the room detector than 1.8 times the camera field of
		// view; a 60 degree view gives 108 units.
		if (RendererHasBeenVisible && !ourRenderer.isVisible && AllowOptimisation)
		{
			DeactivateCount += 1f * Time.deltaTime;
			if (DeactivateCount >= 22f)
			{
				RendererHasBeenVisible = false;
				rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				rigidbody.Sleep();
				DeactivateCount = 0f;
			}
			if (Vector3.Distance(transform.position, RoomDetector.position) > MainCam.fieldOfView * 1.8f)
			{
				RendererHasBeenVisible = false;
				rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
				rigidbody.Sleep();
				DeactivateCount = 0f;
			}
		}
		// Coming back into view with Discrete detection undoes the culling: continuous detection
		// is restored and the body woken.
		if (ourRenderer.isVisible && rigidbody.collisionDetectionMode == CollisionDetectionMode.Discrete)
		{
			rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			rigidbody.WakeUp();
		}
		// Dead is set again every frame and the method returns, so hit handling never overrides
		// it.
		if (health.isDead)
		{
			if (!registeredAsDead)
			{
				registeredAsDead = true;
				if (ourSteam != null)
				{
					ourSteam.Stop();
				}
				if (SoundOnDeath != string.Empty)
				{
					AudioController.Play(SoundOnDeath, transform, 0.6f, 0f, 0f);
				}
				if (health.ourAttacker != null && health.ourAttacker.gameObject.name.StartsWith("InteriorDoor"))
				{
					tileMap.playerData.achievementManager.UnlockAchievement("AffrontDoor");
				}
			}
			behaviour = BaddyBehaviour.Dead;
			return;
		}
		// When the hit state ends, a Hit behaviour becomes WakeUp once; the next frame it is no
		// longer Hit, so this branch does not repeat.
		if (health.InHitState)
		{
			behaviour = BaddyBehaviour.Hit;
		}
		else if (behaviour == BaddyBehaviour.Hit)
		{
			behaviour = BaddyBehaviour.WakeUp;
		}
	}
	
	/// <summary>
	/// Must be called before the first Update. It also captures initialScale, which UpdateDirection
	/// mirrors, and spawns the steam effect as a child at SteamOffset.
	/// </summary>
	public void Setup(DTileMap t, PlayerHealth p, LevelStarter l, AlarmManager a, BaddyPlacementManager b)
	{
		tileMap = t;
		playerHealth = p;
		thePlayer = p.gameObject;
		levelStarter = l;
		alarmManager = a;
		baddyPlacementManager = b;
		behaviour = BaddyBehaviour.Stopped;
		RoomDetector = t.roomDecorator.roomDetector;
		MainCam = t.cameraShake.camera;
		initialScale = Body.transform.localScale;
		SensorsImIn = new List<Sensor>();
		if (theSteamPrefab != null)
		{
			ourSteam = (UnityEngine.Object.Instantiate(theSteamPrefab, transform.position + SteamOffset, Quaternion.identity) as ParticleSystem);
			ourSteam.transform.parent = transform;
		}
	}
	
	/// <summary>
	/// Deals a 100-damage hit with force 20 when the sampled tile is in an explosion. It does the
	/// same when the tile kills everything and the baddy is on the ground. Dead baddies are
	/// skipped.
	/// </summary>
	private void TileExplosionTest()
	{
		if (tileMap == null)
		{
			return;
		}
		if (ourTile == null)
		{
			return;
		}
		if (ourTile.inExplosion && !health.isDead)
		{
			health.DoHit(100f, null, null, 20f);
		}
		if (ourTile.KillEverything && !health.isDead && IsOnGround)
		{
			health.DoHit(100f, null, null, 20f);
		}
	}
	
	/// <summary>
	/// Mirrors only the x scale: an initialScale of (2, 2, 1) becomes (-2, 2, 1) when facing left,
	/// and any other direction restores the original.
	/// </summary>
	private void UpdateDirection()
	{
		if (!flipBodyToFaceDirection)
		{
			return;
		}
		if (direction == CharacterDirection.Left)
		{
			Body.localScale = new Vector3(initialScale.x * -1f, initialScale.y, initialScale.z);
		}
		else
		{
			Body.localScale = initialScale;
		}
	}
	
	public BaddyBehaviour GetBehaviour()
	{
		return behaviour;
	}
	
	public void SetBehaviour(BaddyBehaviour behaviourType)
	{
		behaviour = behaviourType;
	}
	
	/// <summary>
	/// Kinematic bodies are left alone; otherwise velocity is zeroed without changing behaviour.
	/// </summary>
	public void Stop()
	{
		if (rigidbody.isKinematic)
		{
			return;
		}
		rigidbody.velocity = new Vector3(0f, 0f, 0f);
	}
	
	public virtual void DoJump()
	{
	}
	
	public virtual void EndHitState()
	{
	}
	
	/// <summary>
	/// Uses xExplode and yExplode as the blast reach; nothing happens without an ExplodingObject.
	/// </summary>
	public void DoExplode()
	{
		if (ourExplodingObject != null)
		{
			ourExplodingObject.GoBang(xExplode, yExplode, 100, tileMap);
		}
	}
	
	/// <summary>
	/// While health is not interactable, striking an object whose name starts with Tile faster than
	/// 10 units per second spawns DeadImpactFX at the first contact point.
	/// </summary>
	public void OnCollisionEnter(Collision other)
	{
		if (!health.isInteractable())
		{
			if (rigidbody.velocity.magnitude > 10f && DeadImpactFX != null && other.gameObject.name.StartsWith("Tile"))
			{
				UnityEngine.Object.Instantiate(DeadImpactFX, other.contacts[0].point, Quaternion.identity);
			}
		}
	}
}
