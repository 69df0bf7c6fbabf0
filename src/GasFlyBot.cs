/*
 * Runs a flying enemy that loops its propeller animation and plays an attack animation every 8 to
 * 11 seconds until it dies. The animation's Hit event spawns a GasVial at the claw bone.
 */
using UnityEngine;
using System.Collections;

public class GasFlyBot : MonoBehaviour
{
    public SkeletonAnimation ourAnim;
    private bool attacking = true;
    public Health ourHealth;
    private bool registeredAsDead = false;
    public Baddy thisBaddy;
    public GoombaAttack ourAttack;
    public Transform ourTransform;
    public GasVial gasVial;
    public Spine.Bone hand;

    void Start () 
    {
        hand = ourAnim.skeleton.FindBone("png/claw_bottom2");
        ourAnim.state.SetAnimation(1, "Propellor_01", true);
        ourAnim.state.Event += EventHandler; 
        StartCoroutine("DoAttack");
    }

    void Update ()
    {
        if (ourHealth.isDead && !registeredAsDead)
        {
            ourAnim.state.SetAnimation(1, "Propellor_01", false);
            registeredAsDead = true;
            attacking = false;
            StopCoroutine("DoAttack");
        }
    }
    
    public void EventHandler (Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Events are ignored until the baddy has been on screen once.
        if (!thisBaddy.RendererHasBeenVisible) { return; }

        if (e.Data.Name == "Hit")
        {
            Hit();
        }
    }

    private IEnumerator DoAttack ()
    {
        while (attacking)
        {
            ourAnim.state.SetAnimation(2, "Attack_01", false);
            // Integer Random.Range excludes 12, so waits are 8 to 11 whole seconds.
            yield return new WaitForSeconds(Random.Range(8, 12));
        }
        ourAnim.state.SetAnimation(2, "Idle_01", true);
    }

    public void Hit ()
    {
        float x = hand.worldX;
        float y = hand.worldY;

        // The claw bone's worldX and worldY are added as an offset to this object's position to
        // place the vial.
        Instantiate(gasVial, transform.position + new Vector3(x, y, 0), Quaternion.identity);
    }
}
