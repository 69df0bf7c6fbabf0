/*
 * Runs particles and audio while the character rigs a bomb, and moves the effect according to
 * ground state and facing.
 */
using UnityEngine;

public class RiggingFX : MonoBehaviour {

    public SolviLiaCharacterController characterController;
    public ParticleSystem ourParticles;
    Vector3 initialLocalPos;
    Vector3 inverseInitialLocalPos;
    bool currentState;
    
    // Use this for initialization
	void Start () 
    {
        // The mirrored position is the start position with x zeroed, and it is used when facing
        // left.
        initialLocalPos = transform.localPosition;
        inverseInitialLocalPos = initialLocalPos;
        inverseInitialLocalPos.x = 0;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (characterController.CharacterState == CharacterState.RiggingBomb)
            Toggle(true);
        else
            Toggle(false);

        if (!characterController.IsOnGround)
        {
            // In the air, the effect sits 0.8 above its start position whichever way the character
            // faces.
            transform.localPosition = initialLocalPos + new Vector3(0, 0.8f, 0);
        }
        else
        {
            if (characterController.CurrentFacingDirection == CharacterDirection.Right)
            {
                transform.localPosition = initialLocalPos;
            }
            else
            {
                transform.localPosition = inverseInitialLocalPos;
            }
        }

	}

    void Toggle(bool on)
    {
        // Only real state changes touch emission and audio, so Play is not restarted every frame.
        if (currentState == on)
            return;
        currentState = on;
        ourParticles.enableEmission = on;
        if (on)
        {
            this.audio.Play();
        }
        else
        {
            this.audio.Stop();
        }
    }
}
