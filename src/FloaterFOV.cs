/*
 * Runs a floating enemy's sweeping vision cone. While on screen it eases its gaze towards random
 * points below itself every few seconds, or towards its target once it has one. Every few frames
 * it raycasts to cut the cone short at walls, and asks the enemy for a new idle spot when the view
 * is blocked close by. LookingAngle is shared with FloaterCamera, which turns the body's camera
 * bone to match. A visible player entering the trigger becomes the target, turns the cone red and
 * can raise the alarm, but this script never attacks.
 */
using UnityEngine;
using Spine;

public class FloaterFOV : MonoBehaviour
{
    public FloatingBaddy thisBaddy;
    public LayerMask mask;

    private Transform target;

    public EnemyAttack enemyAttack;
    public float force;

    public tk2dSlicedSprite visionSprite;
    /// <summary>
    /// Replaced in Start by the enemy's own vision distance.
    /// </summary>
    private float visionDistance = 8;


    public SkeletonAnimation anim;

    /// <summary>
    /// Angle in degrees from the parent to the current look point; it drives both the cone and the
    /// camera bone.
    /// </summary>
    public float LookingAngle;

    private Vector3 currentLookTo;
    private Vector3 nextLookTo;
    private float lookToTimer;

    /// <summary>
    /// Seconds between new look points.
    /// </summary>
    public float thisFloaterSweepTime;
    private bool wasInHitState;

    public float DistanceToTarget;

    public Renderer myRenderer;
    public float RayLength;
    private int RayCount;
    /// <summary>
    /// Same cadence as the fixed cone: threshold 0 after a solid hit (a cast every second frame), 5
    /// otherwise (every seventh).
    /// </summary>
    private int RaycastFreq;

    private bool isAlarmed = false;

    public bool RaiseAlarmIfSeesPlayer = true;

    /// <summary>
    /// Lets the ChangeView animation play once per sweep.
    /// </summary>
    private bool doJiggle = true;

    // Use this for initialization
    void Start()
    {
        visionDistance = thisBaddy.VisionDistance;
        // Integer arguments give an int with an exclusive top, so the sweep time is 5, 6 or 7.
        thisFloaterSweepTime = UnityEngine.Random.Range(5, 8);

        if (myRenderer == null)
        {
            myRenderer = renderer;
        }

        visionSprite.color = thisBaddy.alarmManager.VisionConeColour;

    }

    // Update is called once per frame
    void Update()
    {

		// Hides the cone while dead or stunned and marks that it was hidden.
		if(thisBaddy.health.isDead || thisBaddy.health.InHitState){
			if(myRenderer.enabled){
				myRenderer.enabled = false;
				wasInHitState = true;
			}
			return;
		}
		else{
			//if not in a hit state
	    	if(!isAlarmed && thisBaddy.alarmManager.AlarmOn){
	    		SetVisionAlarmed();
	    	}
    	}
		
        // Off screen the gaze is frozen: no sweep, no raycast and no rotation change.
        if (!myRenderer.isVisible) {
            return;
        }

        Look();

        if(wasInHitState){
        	// After a hit state the sweep pauses for ten sweeps, e.g. 60 seconds for a 6-second
        	// sweep.
        	lookToTimer = thisFloaterSweepTime * 10;
        	wasInHitState = false;
        }

        //flare the vision alpha to the ray distance
        if (visionSprite != null)
        {
            // Width is in sprite pixels, so RayLength is divided by the texel size.
            visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);

            Color _col = visionSprite.color;
            _col.a = UnityEngine.Random.Range(0.5f, 0.9f);
            visionSprite.color = _col;
        }


        // The cone is rotated after Look has updated LookingAngle.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, LookingAngle));
    }

    private void Look()
    {
	
        // This is where the cone's renderer is shown again.
        if (!myRenderer.enabled)
            myRenderer.enabled = true;

        

        lookToTimer -= 1.0f * Time.deltaTime;
        // One second before the next look point, the view-change animation plays once.
        if (lookToTimer <= 1.0f && doJiggle ) {
            anim.state.SetAnimation(0, "ChangeView_01", false);
            doJiggle = false;
        }

        if (lookToTimer <= 0)
        {
            // New points always lie below the floater: x in [-1,1] and y in [-1,-0.5] times
            // visionDistance, e.g. with distance 8, (0.5,-0.75) gives (4,-6).
            nextLookTo = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, -0.5f), 0);
            nextLookTo *= visionDistance;
            nextLookTo += transform.position;
            lookToTimer = thisFloaterSweepTime;
            anim.state.SetAnimation(0, "Idle_01", true);
            doJiggle = true;
        }

        // Moves 5% of the remaining way each frame, so the easing speed follows frame rate.
        currentLookTo = Vector3.Lerp(currentLookTo, nextLookTo, 0.05f);

        if (enemyAttack.GetTarget() != null) {
            // A target overrides the sweep: the gaze locks 2 units above it in this object's z
            // plane.
            currentLookTo = new Vector3(enemyAttack.GetTarget().transform.position.x, enemyAttack.GetTarget().transform.position.y + 2,
                transform.position.z);

        }


        RaycastHit hit;

        // The angle is measured from the parent, which is also where the ray starts.
        LookingAngle = GetAngleBetweenPoints(transform.parent.position, currentLookTo);

        //this one is visible, so check if we need to move
        if (RayCount++ > RaycastFreq)
        {
            Vector3 p = (Quaternion.AngleAxis(LookingAngle, Vector3.forward) * Vector3.right);
            if (Maths.RaycastSolid(transform.parent.position, p, out hit, visionDistance, mask))
            {
                // Trigger colliders do not block sight; they count as no hit.
                if (!hit.collider.isTrigger){
                    RayLength = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z)) - 0.5f;

                    RaycastFreq = 0;

                    // A blocker nearer than 3 units sends the enemy to a new idle position.
                    if (RayLength < 3.0f) {
                        thisBaddy.DetermineNewIdlePosition();
                    }

                    return;

                }
            }
            //hit nothing, so cast maximum distance
            RayLength = visionDistance - 0.5f;

            RaycastFreq = 5;

        }


    }

    public Vector3 GetCurrentLookTo() {
        return currentLookTo;
    }

    /// <summary>
    /// Returns the angle of p2 seen from p1 in degrees, ignoring z: (0,0) to (1,1) gives 45, and to
    /// (-1,0) gives 180.
    /// </summary>
    public static float GetAngleBetweenPoints(Vector3 p1, Vector3 p2)
    {
        float deltaX = p2.x - p1.x;
        float deltaY = p2.y - p1.y;
        //Angle between the points
        return Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg;

    }

    public void SetVisionAlarmed()
    {
        visionSprite.color = new Color(1, 0.2f, 0.2f, 0.7f);
        isAlarmed = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        
        // Sightings count only while the cone is shown and on screen.
        if(!myRenderer.enabled){
        	return;
        }
        
       	if(!myRenderer.isVisible){
        	return;
        }
        
        if (other.gameObject.name.StartsWith("Player"))
        {
            // A successful auto steam purge cancels the sighting entirely.
            if(thisBaddy.tileMap.playerData.GetUpgradeLevel("AutoSteamPurge") != 0){
	        	//if not using the purge already
	        	if(!thisBaddy.playerHealth.characterController.steamPurge.UsingPurge()){
	        		//auto purge successful
	        		if(other.GetComponent<SteamPurge>().AutoPurge()){
	        			return;
	        		}
	        	}
	        }
	        
            // Requires the player's Visibility to report visible; setting the target also locks
            // Look's gaze onto the player.
            if(other.transform.GetComponent<Visibility>().GetVisibility()){
	            //passive trigger, whether it attacks or not is up to the enemy itself
	            enemyAttack.SetTarget(other.collider.gameObject);
	            SetVisionAlarmed();
	            if (RaiseAlarmIfSeesPlayer) thisBaddy.alarmManager.SetAlarm(true, true);
        	}
        }
    }
}
