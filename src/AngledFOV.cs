/*
 * Runs a guard's fixed-angle vision cone. Each frame it hides the cone while the guard is dead or
 * stunned, turns it red once the alarm is on, and aims it along a skeleton bone or a fixed angle
 * mirrored by the guard's facing. While the cone is on screen it raycasts every few frames to cut
 * the cone short at walls. When the player enters the cone's trigger while visible, the guard
 * targets and attacks, and can raise the alarm unless an auto steam purge cancels the sighting.
 */
using UnityEngine;
using Spine;

public class AngledFOV : MonoBehaviour
{
    public EnemyAttack enemyAttack;

    public float force;
    public Baddy thisBaddy;

    public tk2dSlicedSprite visionSprite;
    private float visionDistance;
    private bool wasInHitState =  false;

    /// <summary>
    /// Current cone length, set by the raycast to the hit distance or to visionDistance, minus 0.5
    /// in both cases.
    /// </summary>
    public float RayLength;

    public float ourAngle;

    public string tieToBone;
    public SkeletonAnimation ourAnim;

    private Bone theBone;

    public LayerMask mask;

    /// <summary>
    /// Frame counter and threshold for the raycast: the threshold is 0 after a solid hit (a cast
    /// every second frame) and 5 otherwise (every seventh frame).
    /// </summary>
    private int RayCount;
    private int RaycastFreq;

    public bool isAlarmed = false;

    public bool RaiseAlarmIfSeesPlayer = true;

    /// <summary>
    /// Angle added to the bone rotation, chosen each frame by facing.
    /// </summary>
    private float correction = 180;
    public float leftCorrection = -50;
    public float rightCorrection = 120;




    // Use this for initialization
    void Start()
    {
        visionDistance = thisBaddy.VisionDistance;

        // A string.Empty bone name means the cone uses ourAngle instead of a bone.
        if (tieToBone != string.Empty){
            theBone = ourAnim.skeleton.FindBone(tieToBone);
        }

        visionSprite.color = thisBaddy.alarmManager.VisionConeColour;

    }

    public void Switch(bool on)
    {

    	// While the guard is in a hit state the call is ignored, and Update keeps control of
    	// hiding and restoring the cone.
    	if(thisBaddy.health.InHitState){
    		return;
    	}

        renderer.enabled = on;

        collider.enabled = on;
    }

    // Update is called once per frame
    void Update()
    {
    	// Hides the cone while dead or stunned and remembers to show it again afterwards.
    	if(thisBaddy.health.isDead || thisBaddy.health.InHitState){
    		if(renderer.enabled){
    			renderer.enabled = false;
    			wasInHitState = true;
    		}
    		return;
    	}
    	else{
    		//if not in a hit state
	    	if(!isAlarmed && thisBaddy.alarmManager.AlarmOn){
	    		// Turns the cone red once, when the alarm is first seen on.
	    		SetVisionAlarmed();
	    	}
    	}

		// The first frame after a hit state shows the cone again.
		if(wasInHitState){
			renderer.enabled = true;
			wasInHitState = false;
		}




		//flare the vision cone to the ray distance
        if (visionSprite != null)
        {
            // Width is in sprite pixels, so the world length is divided by the texel size to
            // stretch the cone to RayLength.
            visionSprite.dimensions = new Vector2(RayLength / visionSprite.CurrentSprite.texelSize.x, visionSprite.dimensions.y);



            Color _col = visionSprite.color;
            // A random alpha each frame makes the cone flicker.
            _col.a = UnityEngine.Random.Range(0.5f, 0.9f);
            visionSprite.color = _col;
        }



		//follow the bone's rotation, corrected for the facing of the animation
        if (theBone != null)
        {
			Vector3 _v = ourAnim.transform.localScale;
			// Facing comes from the sign of the skeleton's x scale.
			if(_v.x < 0){
				correction = leftCorrection;
			}
			else{
				correction = rightCorrection;
			}
	
			// The sum is multiplied by the x scale, which mirrors it: bone 30° facing right gives
			// (30+120)·1 = 150, facing left gives (30-50)·-1 = 20.
			transform.localEulerAngles = new Vector3(0, 0, (theBone.worldRotation + correction) * ourAnim.transform.localScale.x);

        }
        else
        {
            // Without a bone, the fixed angle is turned 180° when flipped, e.g. ourAngle 30
            // becomes -150.
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ourAnim.transform.localScale.x < 0 ? ourAngle - 180 : ourAngle));
        }



        //don't update the vision cone if it isn't seen
        if (!renderer.isVisible) {
            return;
        }


        //only raycast every few frames
        if (RayCount++ > RaycastFreq)
        {
            RayCount = 0;

            // The direction is built from the local z angle and the ray starts at the parent's
            // position.
            Vector3 a = (Quaternion.AngleAxis(transform.localEulerAngles.z, Vector3.forward) * Vector3.right);
            RaycastHit hit;
            if (Maths.RaycastSolid(transform.parent.position, a, out hit, visionDistance, mask))
            {
                // Trigger colliders do not block sight; they are treated as no hit.
                if (!hit.collider.isTrigger)
                {
                    // Distance is measured in this object's z plane, so depth does not stretch it.
                    RayLength = Vector3.Distance(transform.position, new Vector3(hit.point.x, hit.point.y, transform.position.z)) - 0.5f;
                    RaycastFreq = 0;
                    return;
                }
            }


            //hit nothing, so cast maximum distance
            RayLength = visionDistance - 0.5f;
            RaycastFreq = 5;
        }

    }

    public void SetVisionAlarmed()
    {
        visionSprite.color = new Color(1, 0.2f, 0.2f, 0.7f);
        isAlarmed = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Sightings count only while the cone is shown and on screen.
        if(!renderer.enabled){
        	return;
        }
        
       	if(!renderer.isVisible){
        	return;
        }

        // The player is identified by an object name starting with Player.
        if (other.gameObject.name.StartsWith("Player"))
        {
        	//check for auto purge interrupt:
	        if(thisBaddy.tileMap.playerData.GetUpgradeLevel("AutoSteamPurge") != 0){
	        	//if not using the purge already
	        	if(!thisBaddy.playerHealth.characterController.steamPurge.UsingPurge()){
	        		//auto purge successful
	        		if(other.GetComponent<SteamPurge>().AutoPurge()){
	        			// A successful auto purge cancels the whole sighting: no attack, no red
	        			// cone, no alarm.
	        			return;
	        		}
	        	}
	        }
        	
        		// The player's Visibility component must report visible before the guard reacts.
        		if(other.transform.GetComponent<Visibility>().GetVisibility()){
	            enemyAttack.SetTarget(other.collider.gameObject);
	            enemyAttack.DoAttack(other.collider.gameObject);
	            SetVisionAlarmed();
	            if(RaiseAlarmIfSeesPlayer) thisBaddy.alarmManager.SetAlarm(true, true);
	            

	        	}
        }



    }
}
