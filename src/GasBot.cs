/*
 * Waits until its baddy is dead and its rigidbody has come to rest, then runs DoGassyTrump once:
 * it starts the listed particle systems and sound, and after 10 seconds stops all emission and
 * sound and disables the gas tile component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GasBot : MonoBehaviour
{
    public Baddy thisBaddy;
    public ParticleSystem ourParticles;
    public ParticleSystem ourParticlesBG;
    private bool doneAGassyTrump = false;
    public List<ParticleSystem> particlesToEnable;
    public GassedTile gasTile;

    void Start ()
    {

    }

    void Update ()
    {
        if (thisBaddy.health.isDead && !doneAGassyTrump)
        {
            if (rigidbody.IsSleeping())
            {
                StartCoroutine("DoGassyTrump");
            }
        }
    }

    private IEnumerator DoGassyTrump ()
    {
        foreach (ParticleSystem p in particlesToEnable)
        {
            p.enableEmission = true;
            p.Play();
        }
        ourParticles.audio.Play();
        // Set before the yield, so Update does not start a second coroutine.
        doneAGassyTrump = true;
        yield return new WaitForSeconds(10f);
        ourParticles.enableEmission = false;
        ourParticlesBG.enableEmission = false;
        ourParticles.audio.Stop();
        foreach (ParticleSystem p in particlesToEnable)
        {
            p.enableEmission = false;
        }
        gasTile.enabled = false;
    }
}
