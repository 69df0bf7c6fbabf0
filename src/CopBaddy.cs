/*
 * Adds voice lines and facing tweaks to a cop enemy. A looping coroutine plays a random clip, but
 * only while the body is on screen. While the baddy is in Hit, Update sets its direction from the
 * side of the attack target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopBaddy : MonoBehaviour
{
    public LayerMask TurnForCopMask;
    public GoombaBaddy thisBaddy;
    public List<AudioClip> thingsToSay;
    public EnemyAttack ourAttack;
    public Renderer bodyRenderer;

    void Start ()
    {
        StartCoroutine("SaySomethingThen");
        // About one cop in five stops facing the player when aware.
        if (Random.Range(0f, 1f) < 0.2f)
        {
            thisBaddy.FacePlayerIfAware = false;
        }
	}

    IEnumerator SaySomethingThen()
    {
        // Integer Random.Range excludes the upper bound, so the first line plays after 1 to 19
        // seconds and the next ones every 20 to 59 seconds.
        yield return new WaitForSeconds(Random.Range(1, 20));
        while (true)
        {
            if (bodyRenderer.isVisible)
            {
                audio.clip = thingsToSay[Random.Range(0, thingsToSay.Count)];
                audio.volume = 2f;
                audio.Play();
            }
            yield return new WaitForSeconds(Random.Range(20, 60));
        }
    }

    void Update()
    {
        if (thisBaddy.GetBehaviour() == BaddyBehaviour.Hit && ourAttack.GetTarget() != null)
        {
            // The two checks run in sequence but cannot both flip. Once Right becomes Left the
            // target is still to the right, so the second test fails.
            if (thisBaddy.direction == CharacterDirection.Right)
            {
                if (ourAttack.GetTarget().transform.position.x > transform.position.x)
                {
                    thisBaddy.direction = CharacterDirection.Left;
                }
            }

            if (thisBaddy.direction == CharacterDirection.Left)
            {
                if (ourAttack.GetTarget().transform.position.x < transform.position.x)
                {
                    thisBaddy.direction = CharacterDirection.Right;
                }
            }
        }
    }
}
