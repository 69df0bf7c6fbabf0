/*
 * Runs a wall security camera's swinging vision cone, posed by a Spine skeleton. Setup must run
 * before Update, which uses the alarm manager and camera body bone that Setup stores; Setup also
 * hooks animation events, starts the sweep and registers the camera. Each frame Update aligns the
 * cone with the bone, raycasts along it every few frames to size the sprite, and flickers its
 * alpha while the "CamOn" event state holds. A visible player entering the trigger sets the alarm,
 * and once the alarm is on the bone tracks the player. If the owning tile stops being a wall, an
 * effect spawns and the parent object is destroyed.
 */
using UnityEngine;

public class SecCamFOV : MonoBehaviour 
{
	public LayerMask mask;

	public tk2dSlicedSprite visionSprite;

	public float visionDistance = 12f;
	public float RayLength;

	private Tile owningTile;
	private AlarmManager alarmManager;
	public bool IsAlarmed=false;

	private int RaycastFreq = 5;
	
	private Spine.Bone CamBody;

	public Renderer ourRenderer;
	private bool RendererHasBeenVisible;
	
	public bool IsEnabled = true;
	
	public Transform transform;

	public SecCam thisSecCam;

	private Transform ThePlayer;

	private int RayCount;

	public SkeletonAnimation skeletonAnim;
	
	public string BoneName;
	
	public GameObject DestroyFX;
	
	private void Start()
	{
		transform = gameObject.transform;
	}	
	
	public void Setup(AlarmManager a)
	{
		skeletonAnim.state.Event += EventHandler;

		skeletonAnim.state.SetAnimation(0, "Sweep_01", true);

		alarmManager = a;

		CamBody = skeletonAnim.skeleton.FindBone("png/Camera_Body");

		visionSprite.color = alarmManager.VisionConeColour;

		alarmManager.RegisterSecurityCamera(thisSecCam);

		if (alarmManager.AllSecStationsDisabled)
		{
			thisSecCam.Disable(true);
		}
	}

	public void AlarmCamera()
	{
		ThePlayer = alarmManager.mapObjectSpawner.thePlayer.transform;

		// Alarm Cam
		skeletonAnim.state.SetAnimation(0, "Slack_01", true);
		SetVisionAlarmed();
		IsAlarmed=true;
	}

	public void SetVisionAlarmed()
	{
		IsEnabled=true;
		CamOn=true;
		visionSprite.color = new Color(1, 0.2f, 0.2f, 0.7f);
	}

	private bool CamOn=false;

	/// <summary>
	/// Angle of p2 seen from p1 in degrees, from Atan2: (0,0) to (0,1) gives 90.
	/// </summary>
	public static float GetAngleBetweenPoints(Vector3 p1, Vector3 p2)
	{	
		float deltaX = p2.x - p1.x;
		float deltaY = p2.y - p1.y;
		
		float radians = Mathf.Atan2(deltaY, deltaX);
		return radians * Mathf.Rad2Deg;
	}
	
	private void Update()
	{
		// Activate Surprise!
		if (!IsAlarmed)
		{
			if (alarmManager.AlarmOn)
			{
				AlarmCamera();
			}
		}
	
		// Disabled cameras fade the cone alpha 10% toward 0 per frame and skip tracking, raycasts
		// and the tile check.
		if (!IsEnabled)
		{		
			Color fadeTemp = visionSprite.color;
			fadeTemp.a = Mathf.Lerp(fadeTemp.a, 0f, 0.1f);
			visionSprite.color = fadeTemp;
			return;
		}	

		if (IsAlarmed)
		{
			// With the player at (0,0) and the camera at (0,5) this gives 90 − 90 = 0; the result
			// is clamped to −90..90.
			CamBody.rotation = GetAngleBetweenPoints(ThePlayer.position, transform.position)-90f;

			if (CamBody.rotation<-90f)
			{
				CamBody.rotation=-90f;
			}
			
			if (CamBody.rotation>90f)
			{
				CamBody.rotation=90f;
			}
		}
		
		float AngleRotation = CamBody.Rotation-90f;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, AngleRotation));

		if (!ourRenderer.isVisible)
		{
			return;
		}

		// Post-increment with > raycasts every RaycastFreq + 2 frames: every 7th frame after a
		// miss, every 2nd after a hit.
		if (RayCount++>RaycastFreq)
		{
			RayCount=0;

			RaycastHit hit;

			Vector3 dir = Quaternion.AngleAxis(AngleRotation, Vector3.forward)*Vector3.right;

			bool Raycasted=false;
			if (Maths.RaycastSolid(transform.position, dir, out hit, visionDistance, mask))
			{
				// Trigger colliders don't shorten the cone; such a hit counts as a miss.
				if (!hit.collider.isTrigger)
				{			
					RayLength = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z)) - 0.5f;
					RaycastFreq=0;

					Raycasted=true;
				}
			}
			
			if (!Raycasted)
			{
				RayLength = visionDistance- 0.5f;
				RaycastFreq=5;
			}
			
		}

		
		// ourtk2d sprite
		visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);


		// Alpha Juddering
		Color temp = visionSprite.color;
		// While on, the alpha jumps to a random 0.5–1 each frame; while off it eases 30% toward 0.
		temp.a = Mathf.Lerp(temp.a, (CamOn? Random.Range(0.5f, 1f): 0f), (CamOn? 1f: 0.3f));
		visionSprite.color = temp;

		// Destroy if the owning tile is no longer a wall
		if (owningTile != null)
		{
			if (owningTile.GetTileType() != TileType.Wall)
			{
				GameObject obj = (GameObject)Instantiate(DestroyFX, transform.position, Quaternion.identity);
				obj.transform.parent = null;
				
				// kill the original security camera gameobject, lest it fire onwards
				Destroy(transform.parent.gameObject);
			}
		}
	}

	public void SetOwningTile(Tile t)
	{
		owningTile=t;
	}

	/// <summary>
	/// Animation events switch the trigger collider along with CamOn, so detection only happens
	/// during the on part of the sweep.
	/// </summary>
	public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{	
		if (e.Data.Name == "CamOn")
		{
			CamOn=true;			
			collider.enabled=true;
		}
		
		if (e.Data.Name == "CamOff")
		{
			CamOn=false;
			collider.enabled=false;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!CamOn)
		{
			return;
		}
		if (!renderer.isVisible)
		{
			return;
		}
		if (!IsEnabled)
		{
			return;
		}

		if (other.gameObject.name.StartsWith("Player"))
		{
			// An auto purge that starts takes priority, and the player isn't reported.
			if (alarmManager.playerData.GetUpgradeLevel("AutoSteamPurge") != 0)
			{
				if (!alarmManager.mapObjectSpawner.thePlayer.steamPurge.UsingPurge())
				{
					if (other.GetComponent<SteamPurge>().AutoPurge())
					{
						// early out as it's about to get shut down
						return;
					}
				}
			}

			// player not visible
			if (!alarmManager.mapObjectSpawner.thePlayer.playerVisibility.GetVisibility())
			{
				return;
			}	
			
			// player visible
			SetVisionAlarmed();
			alarmManager.SetAlarm(true, false);
		}
	}
}
