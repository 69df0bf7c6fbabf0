/*
 * A turret that plays a fire animation on a timer and, on the animation's FireActual event, spawns
 * five bullets from five skeleton bones in fixed diagonal and downward directions. DoShooting
 * loops while shooting is set and triggers the animation only when the bot is visible, every 4
 * seconds when hacked and 5 otherwise. Update stops the loop while the bot is in a hit state and
 * restarts it afterwards. On death it plays the death animation once and turns off the light. When
 * hacked, volleys use HackedBullet and each one decrements the attack's friendlyAttacksRemaining.
 */
using UnityEngine;
using System.Collections;

public class StarFlyBot : MonoBehaviour
{
	public Bullet projectile;
	public SkeletonAnimation ourAnim;
    public Health ourHealth;
	public Bullet HackedBullet;
    public GoombaAttack ourAttack;
    public BaddyAnimationController animControl;

    private Spine.Bone Barrel1;
    private Spine.Bone Barrel2;
    private Spine.Bone Barrel3;
    private Spine.Bone Barrel4;
    private Spine.Bone Barrel5;
    /// <summary>
    /// Per-axis bullet speed, so each diagonal bullet travels at about 14.1 (10 times the square
    /// root of 2).
    /// </summary>
    private float speed = 10.0f;
    /// <summary>
    /// Tracks whether DoShooting should be running; it starts true to match the coroutine begun in
    /// Start.
    /// </summary>
    bool shooting = true;

    public HackableObject hackComponent;
    public Light ourLight;

    /// <summary>
    /// Makes the death block run once; OnHackComplete clears it, so the block runs again on the
    /// next frame that isDead is true.
    /// </summary>
    private bool registeredAsDead;

    // Use this for initialization
	void Start ()
	{
        StartCoroutine("DoShooting");
        Barrel1 = ourAnim.skeleton.FindBone("BarrelPos1");
        Barrel2 = ourAnim.skeleton.FindBone("BarrelPos2");
        Barrel3 = ourAnim.skeleton.FindBone("BarrelPos3");
        Barrel4 = ourAnim.skeleton.FindBone("BarrelPos4");
        Barrel5 = ourAnim.skeleton.FindBone("BarrelPos5");
        ourAnim.state.Event += EventHandler;
	}
	
	// Update is called once per frame
	void Update ()
	{

        if (ourHealth.isDead && !registeredAsDead)
        {
            shooting = false;
            ourAnim.state.SetAnimation(0, "Death_01", false);
            StopCoroutine("DoShooting");
            registeredAsDead = true;
            ourLight.enabled = false;
        }

        // Dead bots skip hit-state handling, so the shooting loop is never restarted after death.
        if (ourHealth.isDead)
        {
            return;
        }

        if (shooting && ourHealth.InHitState)
        {
            shooting = false;
            StopCoroutine("DoShooting");
        }

        if (!shooting && !ourHealth.InHitState)
        {
            shooting = true;
            // A fresh loop triggers the fire animation at once if visible, rather than waiting out
            // the delay first.
            StartCoroutine("DoShooting");
        }
    }

    public void EventHandler(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == "FireActual")
        {
            Bang(hackComponent.isHacked ? HackedBullet : projectile);
            if(hackComponent.isHacked)
            {
                // Each hacked volley counts as one friendly attack, however many bullets it
                // contains.
                ourAttack.friendlyAttacksRemaining--;
            }
        }
    }
    
    IEnumerator DoShooting()
    {
        while (shooting)
        {
            if(ourAnim.renderer.isVisible) // only do this if we are on screen
            {
                ourAnim.state.SetAnimation(0, "Fire_01", false);
            }
            yield return new WaitForSeconds(hackComponent.isHacked ? 4 : 5);
        }
    }
    
    void Bang(Bullet bulletToFire)
    {
        AudioController.Play("PistolShot", transform.position);
        Bullet  bullet;

        bullet = (Bullet)Instantiate(bulletToFire, transform.position + GetBarrelPos(Barrel1), Quaternion.identity);
        // Keeps each bullet from colliding with the bot's own collider as it spawns.
        Physics.IgnoreCollision(collider, bullet.collider);
        // Bullet directions in order are up-left, up-right, down-right, straight down and
        // down-left.
        bullet.rigidbody.velocity = new Vector3(-speed, speed, 0);

        bullet = (Bullet)Instantiate(bulletToFire, transform.position + GetBarrelPos(Barrel2), Quaternion.identity);
        Physics.IgnoreCollision(collider, bullet.collider);
        bullet.rigidbody.velocity = new Vector3(speed, speed, 0);

        bullet = (Bullet)Instantiate(bulletToFire, transform.position + GetBarrelPos(Barrel3), Quaternion.identity);
        Physics.IgnoreCollision(collider, bullet.collider);
        bullet.rigidbody.velocity = new Vector3(speed, -speed, 0);

        bullet = (Bullet)Instantiate(bulletToFire, transform.position + GetBarrelPos(Barrel4), Quaternion.identity);
        Physics.IgnoreCollision(collider, bullet.collider);
        bullet.rigidbody.velocity = new Vector3(0, -speed, 0);

        bullet = (Bullet)Instantiate(bulletToFire, transform.position + GetBarrelPos(Barrel5), Quaternion.identity);
        Physics.IgnoreCollision(collider, bullet.collider);
        bullet.rigidbody.velocity = new Vector3(-speed, -speed, 0);

    }

    public Vector3 GetBarrelPos(Spine.Bone b)
    {
        float posX = b.worldX * ourAnim.transform.localScale.x;
        float posY = b.worldY * ourAnim.transform.localScale.y;

        return new Vector3(posX, posY, 0);
    }

    public void OnHackComplete()
    {
        registeredAsDead = false;
    }
}
