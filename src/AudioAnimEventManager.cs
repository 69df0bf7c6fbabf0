using UnityEngine;

public class AudioAnimEventManager : MonoBehaviour
{
	public SkeletonAnimation ourAnimation;
	public EnemyAttack enemyAttack;
	public Baddy thisBaddy;

	public string footstep;

	public Transform myTransform;

	// Use this for initialization
	void Start ()
	{	
		ourAnimation.state.Event += EventHandler;

		if (myTransform == null) {
			myTransform = transform;
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e) {
        
		if (!thisBaddy.RendererHasBeenVisible) {
			return;
		}
        
		if (e.Data.Name == "Footstep" && footstep != string.Empty) {
			Footstep ();
		}

		if (e.Data.Name == "Hit") {
			Hit ();
		}

		// Light up attack light
		if (e.Data.Name == "AttackLightOn")
		{
			AttackLight(true);
		}
		
		// Light off attack light
		if (e.Data.Name == "AttackLightOff")
		{
			AttackLight(false);
		}

		// Trigger Alien Suicide
		if (e.Data.Name == "Explode")
        {
            thisBaddy.DoExplode();
		}

        // Baddy back to normal behaviour
        if (e.Data.Name == "Walking")
        {
            thisBaddy.SetBehaviour(BaddyBehaviour.Walking);
        }

        // Baddy Jump
        if (e.Data.Name == "DoJump")
        {
            thisBaddy.DoJump();
        }

        // End Attack
        if (e.Data.Name == "EndAttack")
        {
            enemyAttack.EndAttack();
        }

        // End Hit Animation
        if (e.Data.Name == "EndHitState")
        {
            thisBaddy.EndHitState();
        }

        } // eventhandler
        
        private void Footstep()
	{
		AudioController.Play(footstep,transform.position);
	}

	private void Hit()
	{	
		enemyAttack.MomentOfAttack();
	}
    
	private void AttackLight(bool on)
	{		
		enemyAttack.ToggleLight(on);
	}

}
