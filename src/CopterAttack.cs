/*
 * Provides the helicopter enemy's gun geometry. GetBarrelPos looks up the BarrelEnd bone on first
 * use, MomentOfAttack fires a physics bullet from the barrel, and BlockedAttack tests for anything
 * on attackMask between the copter and its target.
 */
using System;
using UnityEngine;

public class CopterAttack : EnemyAttack
{
    public GameObject damageZone;
    public GameObject bullet;
    public float ProjectileSpeed = 19f;
    public int bulletCount;
    public SkeletonAnimation ourAnim;

    private Spine.Bone Barrel;
    private Transform currentTarget;

    protected override void Start()
    {
        this.thisBaddy.RendererHasBeenVisible = true;
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void MomentOfAttack(float angle)
    {
        // Barrel is read without a lookup, so GetBarrelPos must have run first. The bone position
        // is scaled, then offset by the object's position.
        float x = Barrel.WorldX * this.transform.localScale.x + this.transform.position.x;
        float y = Barrel.WorldY * this.transform.localScale.y + this.transform.position.y;

        GameObject go = Instantiate(bullet, new Vector3(x, y, transform.position.z), Quaternion.identity) as GameObject;
        Physics.IgnoreCollision(go.collider, this.collider, true);
        go.GetComponent<Bullet>().SetOwner(this.gameObject);

        // Rotates local right by angle degrees around z, then converts the result to world space.
        // An angle of 0 fires along the object's local x axis.
        Vector3 localDirection = this.transform.TransformDirection(Quaternion.Euler(0, 0, angle) * Vector3.right);
        localDirection.Normalize();
        go.rigidbody.velocity = localDirection * ProjectileSpeed;
    }

    public Vector3 GetBarrelPos()
    {
        if (Barrel == null)
        {
            Barrel = ourAnim.skeleton.FindBone("BarrelEnd");
        }

        // Returns an offset without the object's position, so callers add transform.position.
        float x = Barrel.worldX * ourAnim.transform.localScale.x;
        float y = Barrel.worldY * ourAnim.transform.localScale.y;
        return new Vector3(x, y, 0);
    }

    public bool BlockedAttack()
    {
        RaycastHit hit;
        if (Physics.Linecast(this.transform.position + new Vector3(0f, 0.5f, 0f), Target.transform.position + new Vector3(0f, 0.5f, 0f), out hit, (int)attackMask))
        {
            return true;
        }
        return false;
    }
}
