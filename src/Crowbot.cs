/*
 * Runs a crow enemy that caws at random intervals until a visible player comes within 2 units. It
 * then latches onto the player, flaps wildly, and once a countdown ends hits the player for 100
 * each frame. Spine events reach EventHandler, which plays the caw and flap sounds. GoNuts makes
 * the one-time switch. OnCollisionEnter watches for the dead crow hitting an unreinforced window.
 */
using Spine;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Event = Spine.Event;

// This is for the single instanced Crow Baddy that goes nuts when you come near.

public class Crowbot : MonoBehaviour
{
    public SkeletonAnimation ourAnimation;
    private float timeToCaw = 0;
    public Health ourHealth;
    public JetpackBaddy jetpackBaddy;
    public AngledFOV ourFOV;
    private bool isGoingNuts;

    private float nutsCountdown = 3.0f;

	// Use this for initialization
	void Start ()
	{
	    ourAnimation.state.Event += EventHandler;

        // Upper bounds are excluded, so the first caw comes after 2 to 7 seconds. The 8 to 11
        // second nuts countdown replaces the field default of 3.
        timeToCaw = Random.Range(2, 8);
        nutsCountdown = Random.Range(8, 12);
	}

    public void Update()
    {
        if (ourHealth.isDead)
        {
            return;
        }

        if (!isGoingNuts
            && jetpackBaddy.playerHealth != null
            && jetpackBaddy.playerHealth.characterController.playerVisibility.GetVisibility()
            && Vector3.Distance(transform.position, jetpackBaddy.playerHealth.transform.position) <= 2)
        {
            GoNuts();
        }

        if (isGoingNuts)
        {
            // The countdown is never reset, so once it reaches zero DoHit runs every frame while
            // the crow is alive.
            nutsCountdown -= 1f * Time.deltaTime;
            if (nutsCountdown <= 0f)
            {
                jetpackBaddy.playerHealth.DoHit(100, transform, null, 5f);
            }
            return;
        }

        timeToCaw -= 1 * Time.deltaTime;
        if (timeToCaw <= 0)
        {
            ourAnimation.state.SetAnimation(1, "Caw_01", false);
            // The next caw comes 4 to 19 seconds later.
            timeToCaw = Random.Range(4, 20);
        }
    }

    public void EventHandler(AnimationState state, int trackIndex, Event e)
    {
        if (e.Data.Name == "CawNoise")
        {
            AudioController.Play("CrowCaw", this.transform.position, null);
        }

        if (e.Data.Name == "FlapNoise")
        {
            AudioController.Play("CrowFlap", this.transform.position, null);
        }
    }

    public void GoNuts()
    {
        if (isGoingNuts)
        {
            return;    
        }
        isGoingNuts = true;
        // The crow is made kinematic, moved to a non-colliding layer and parented about 2 units
        // above the player, with jitter, so it rides along. The JetpackBaddy AI and its vision
        // cone are turned off so nothing else moves the crow.
        rigidbody.isKinematic = true;
        transform.SetParent(jetpackBaddy.playerHealth.transform);
        transform.gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
        transform.localPosition = new Vector3(Random.Range(-1f, 1f), 2 + Random.Range(-0.5f, 0.5f), transform.localPosition.z);
        jetpackBaddy.Body.localScale = new Vector3(Random.value > 0.5f ? 1 : -1, jetpackBaddy.Body.localScale.y, jetpackBaddy.Body.localScale.z);
        ourAnimation.state.SetAnimation(2, "GoingNuts_01", true);
        jetpackBaddy.enabled = false;
        ourFOV.enabled = false;
        ourFOV.renderer.enabled = false;

        AudioController.Play("CrowCaw", this.transform.position, null);
    }
    // for seeing if we're going through a window
    void OnCollisionEnter(Collision other)
    {
        // This counts only when the crow is already dead and the window's ReinforcementLevel is 0.
        if (ourHealth.isDead && other.gameObject.name.StartsWith("Window"))
        {
            var window = other.transform.GetComponent<Window>();
            if (window != null && window.ReinforcementLevel == 0)
            {
                // We've done it
                jetpackBaddy.tileMap.playerData.achievementManager.UnlockAchievement("CawBlimey");
                Debug.Log("Caw Blimey Achievement triggered");
            }
        }
    }
}
