/*
 * Lets a guard hear player noises. While the guard's body is on screen and alive, the ear
 * registers itself with the player's noise generator; it unregisters when the body goes off screen
 * or the guard dies. A heard noise can raise the alarm, trigger an attack, send HeardPlayer up to
 * other scripts, and mark the ear's UI. It then ignores noises for 4 seconds. An optional EarUI
 * prefab is spawned as a child and kept beside the body.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class Ear : MonoBehaviour
{
    public EarUI EarCanvasPrefab;

    private EarUI OurEarUI;

    public Vector3 EarUIoffset;

    public Health health;
    private AlarmManager alarmManager;

    public bool AlarmOnHearing;
    public bool AttackOnHearing = true;

    public bool SendMessageOnHearing;
    public EnemyAttack enemyAttack;
    public Transform Body;

    /// <summary>
    /// Stays true from a heard noise until the cooldown ends.
    /// </summary>
    public bool HeardNoise;
    public Vector3 LastNoisePosition;
    /// <summary>
    /// Tracks registration so RegisterEar and RemoveEar are each called once per change.
    /// </summary>
    private bool registeredEar;

    public bool isShutdown;
    private bool registeredAsDead;
    private bool inCooldown;

    // Use this for initialization
    void Start()
    {
       	if(EarCanvasPrefab != null){
            OurEarUI = Instantiate(EarCanvasPrefab, transform.position + EarUIoffset, Quaternion.identity) as EarUI;
            OurEarUI.transform.SetParent(transform);
            OurEarUI.SetBody(Body);
            OurEarUI.SetOffset(EarUIoffset);
            


        }

    }

    // Update is called once per frame
    void Update()
    {
        if (enemyAttack.thisBaddy.Body.renderer.isVisible && !health.isDead)
        {
            if (!registeredEar)
            {
                // The noise generator comes from the player's character controller through the
                // guard's references.
                enemyAttack.thisBaddy.playerHealth.characterController.noiseGenerator.RegisterEar(this);
                registeredEar = true;
            }

        }
        else if (registeredEar) {
            enemyAttack.thisBaddy.playerHealth.characterController.noiseGenerator.RemoveEar(this);
            registeredEar = false;
        }
        //switch off ear if dead
        if (health.isDead && !registeredAsDead) {
            if (OurEarUI != null) {
                OurEarUI.Hide(false);
            }
            // Hides the ear UI only once after death.
            registeredAsDead = true;
        }



    }

    public void RegisterNoise(NoiseZone noise)
    {
        // Noises are dropped while cooling down, shut down, or when health reports the guard
        // cannot interact.
        if (inCooldown)
            return;

        if (isShutdown)
        {
            return;
        }

        //don't react if not allowed:
        if (!health.isInteractable())
        {
            return;
        }

        if (AlarmOnHearing)
        {
        
            if(alarmManager == null){
                // The alarm manager is found lazily by the scene object name _AlarmManager.
                alarmManager = GameObject.Find("_AlarmManager").GetComponent<AlarmManager>();
            }
            alarmManager.SetAlarm(true, true);
        }

        if (AttackOnHearing)
        {
            if(enemyAttack != null){
                // A null target is passed, so the attack is not aimed at the noise.
                enemyAttack.DoAttack(null);
            }
        }

        if (SendMessageOnHearing)
        {
			//send message up the prefab heirarchy
            gameObject.SendMessage("HeardPlayer", noise.transform.position,SendMessageOptions.DontRequireReceiver); 
        }


        //if there's an UI element (there will be unless specifically turning off):
        if (OurEarUI != null)
        {
            OurEarUI.SetAlarmed(true);
        }


        //BEEP BEEP
        AudioController.Play("AudioHeard", transform.position);

        //require a cooldown
        StartCoroutine("Cooldown");

        //keep track of last
        LastNoisePosition = noise.transform.position;
		HeardNoise = true;
    }


    /// <summary>
    /// Blocks new noises for 4 seconds, then clears HeardNoise.
    /// </summary>
    private IEnumerator Cooldown(){
        inCooldown = true;
        yield return new WaitForSeconds(4);
		HeardNoise = false;
        inCooldown = false;
	}



}
