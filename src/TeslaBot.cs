/*
 * Cycles an electric field off and on in 4-second phases and, while the field is on, strikes back
 * once at whatever hit the bot. ElecField skips the on phase if the bot is in a hit state when
 * that phase would start. Update damages the recorded attacker when it has Health and its name
 * doesn't start with EMPZone. ZapAttacker then stays false until the hit state or the field ends,
 * which allows one zap per hit. Standing on a tile that is in an explosion also suppresses the
 * zap.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TeslaBot : MonoBehaviour
{
    public List<ParticleSystem> particleEffects;
    public Light ElecFieldLight;
    public Health ourHealth;

    public bool elecFieldState;
    public Baddy thisBaddy;

    private bool registeredAsDead;
    /// <summary>
    /// One-shot guard for the counter-zap; it is re-armed in the else branch of the hit-state
    /// check.
    /// </summary>
    private bool ZapAttacker = true;
	// Use this for initialization
	void Start ()
	{
        StartCoroutine("ElecField");
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (ourHealth.isDead && !registeredAsDead)
        {
            ElecState(false);
            StopCoroutine("ElecField");
            registeredAsDead = true;
        }

        // we are being exploded, don't zap
		if (thisBaddy.ourTile != null && thisBaddy.ourTile.inExplosion)
        {
            ZapAttacker = false;
        }

        if (ourHealth.InHitState && elecFieldState)
        {
            if (ourHealth.ourAttacker != null && ZapAttacker)
            {
                Health attackerHealth = ourHealth.ourAttacker.GetComponent<Health>();
                if (attackerHealth != null)
                {
                    if (!ourHealth.ourAttacker.gameObject.name.StartsWith("EMPZone"))
                    {
                        attackerHealth.DoHit(100, transform, null, 35);
                        AudioController.Play("ElecTrapShort", transform.position);
                    }
                }
                
                ZapAttacker = false;
            }
             
        }
        else
        {
            ZapAttacker = true;
        }
	}

    private IEnumerator ElecField()
    {
        // The loop ends once the bot is dead; Update also stops it by name.
        while (!ourHealth.isDead)
        {
            ElecState(false);
			elecFieldState = false;
            yield return new WaitForSeconds(4.0f);
            if (!ourHealth.InHitState)
            {
                ElecState(true);
                elecFieldState = true;
                yield return new WaitForSeconds(4.0f);
            }
        }
    }

    private void ElecState(bool on)
    {
        foreach (ParticleSystem PFX in particleEffects)
        {
            PFX.enableEmission = on;
        }
        ElecFieldLight.enabled = on;
    }
}
