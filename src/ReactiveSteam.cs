/*
 * At start, finds a Health component up the hierarchy and the local ParticleSystem. Each frame,
 * emission is switched off while that owner is not interactable and switched on otherwise.
 */
using UnityEngine;

public class ReactiveSteam : MonoBehaviour {

    Health ownerHealth;
    ParticleSystem ourParticles;
    bool shutDownIfDead = true;
	void Start () {
        Debug.Log("UH OH REMOVE THE GET COMPONENTS IF YOU SEE THIS.");
        ownerHealth = transform.FindComponentInParents<Health>();
        ourParticles = GetComponent<ParticleSystem>();
	}

    void Update()
    {
        if (shutDownIfDead && ownerHealth != null)
        {
            if (!ownerHealth.isInteractable())
            {
                ourParticles.enableEmission = false;
            }
            else
                ourParticles.enableEmission = true;
        }
        
    }
}
