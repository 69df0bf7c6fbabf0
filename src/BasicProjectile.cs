/*
 * Handles a projectile's first impact. It damages anything on the Character or Player layer that
 * has a Health component, then the projectile goes dead. A dead projectile either disappears or
 * drops under gravity on a layer set aside for non-colliding physics objects, and it can no longer
 * hurt anything.
 */
using UnityEngine;

public class BasicProjectile : MonoBehaviour
{

    public float hurtfulness = 100.0f;

    //PRESET VALUES
    public bool bounceAfterDeath = true;

    /// <summary>
    /// Cleared by Boing, so only the first qualifying hit deals damage.
    /// </summary>
    private bool willHurt = true;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void OnCollisionEnter(Collision other)
    {
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("Character") || other.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // A spent projectile that bounces into a character does nothing.
            if (!willHurt) { return; }

            Health _testForNull = other.gameObject.GetComponent<Health>();
            if (_testForNull != null)
            {
                // The hit uses fixed values and passes this projectile's transform as the source.
                _testForNull.DoHit(100.0f, this.transform, null, 40.0f);
                Boing();
                return;
            }
        }
        //collided with other object, so at this point, the bullet is dead
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("Default"))
        {
            // Every collision that does not damage a character ends in Boing, whatever layer was
            // hit.
            Boing();
        }
		else{
			Boing();
		}

    }

    /// <summary>
    /// Kills the projectile: it is destroyed when bounceAfterDeath is off, otherwise it is left as
    /// loose debris.
    /// </summary>
    void Boing()
    {
        if (!bounceAfterDeath)
        {
            Destroy(this.gameObject);
            return;
        }

        // Turning on gravity, moving to the no-collision layer and clearing willHurt together make
        // the projectile fall harmlessly.
        rigidbody.useGravity = true;
        gameObject.layer = LayerMask.NameToLayer("NoCollPhysicsObject");
        willHurt = false;

    }


}
