/*
 * Breaks on its first collision: it hides the sprites, enables the danger collider and starts the
 * gas particles and sound. Six seconds later the danger collider is turned off again.
 */
using UnityEngine;
using System.Collections;

public class GasVial : MonoBehaviour
{
    public tk2dBaseSprite ourSprite;
    public tk2dBaseSprite ourLiquid;
    public AudioSource ourAudio;
    public Collider dangerCollider;
    public ParticleSystem gasFX;
    public ParticleSystem gasFXbg;
    private bool broken = false;

    private void OnCollisionEnter (Collision other)
    {
        if (!broken)
        {
            StartCoroutine("RemoveDanger");
            ourSprite.renderer.enabled = false;
            ourLiquid.renderer.enabled = false;
            dangerCollider.enabled = true;
            gasFX.enableEmission = true;
            gasFX.Play();
            gasFXbg.enableEmission = true;
            gasFXbg.Play();
            ourAudio.Play();
            // Later collisions do nothing once broken.
            broken = true;
        }
    }

    private IEnumerator RemoveDanger ()
    {
        yield return new WaitForSeconds(6f);

        if (dangerCollider != null)
        {
            dangerCollider.enabled = false;
        }
    }
}
