/*
 * Switches the attached particle system's emission on only while the scene's RainManager reports
 * rain. Update retries LateStart every frame until that manager is found, and only then starts
 * following it.
 */
using UnityEngine;

public class TieParticlesToRain : MonoBehaviour
{
    private RainManager rainManager;
    ParticleSystem theParticleSystem;

    public tk2dSprite theSprite;
    private bool lateStart = true;

    void Start ()
    {
        theParticleSystem = GetComponent<ParticleSystem>();
	}

    void LateStart()
    {
        GameObject rainObject = GameObject.Find("RainManager");
        if (rainObject != null)
        {
            rainManager = rainObject.GetComponent<RainManager>();
        }

        if (rainManager != null)
        {
            lateStart = false;
        }

        // Objects whose sprite is not a drainpipe bottom piece are removed, so only pipe outlets
        // emit.
        if (!theSprite.CurrentSprite.name.StartsWith("drainpipe_bottom"))
        {
            Destroy(this.gameObject);
        }
    }
	
	void Update ()
    {
        if (lateStart)
        {
            LateStart();
            return;
        }
        if (rainManager.isRaining)
        {
            theParticleSystem.enableEmission = true;
        }
        else
        {
            theParticleSystem.enableEmission = false;
        }
	}
}
