/*
 * Drives a flying enemy that, while hostile, follows a list of waypoints toward its attack target
 * and fires once it is close and aimed, and otherwise drifts between random nearby idle points.
 * Each frame Update chooses between hostile behaviour, hacked (friendly) behaviour and floating,
 * while the TargetBreadcrumbs coroutine rebuilds BreadcrumbsToTarget once a second from PathFinder
 * and Update pops waypoints as they are reached. LateUpdate clears angledToFire and sets it again
 * through AngleTurret, so the fire checks in Update read the aim from the previous frame. On death
 * the body becomes hackable, and OnHackComplete revives it as an ally that hunts nearby hostile
 * baddies until its friendly attacks run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class FloatingBaddy : Baddy
{
    public float desiredFlightSpeed = 2.0f;
    public float friendlySurvivalTime = 20f;
    /// <summary>
    /// Lerp factor for the weapon bone each LateUpdate; 0.3 closes 30% of the remaining angle per
    /// frame.
    /// </summary>
    public float AngleWeaponRotationSpeed = 0.3f;
    /// <summary>
    /// When a hacked floater has no friendly attacks left, true runs the AboutToExplode countdown
    /// and false runs DeactivateForever once.
    /// </summary>
    public bool ExplodeOnZeroHits = true;
    /// <summary>
    /// When false, hostile behaviour still moves toward the target but never calls DoAttack itself.
    /// </summary>
    public bool HandleUnfriendlyAttacking = true;
    /// <summary>
    /// Layers that TestRaycast stops at when measuring free space for idle wandering.
    /// </summary>
    public LayerMask mask;
    public SkeletonAnimation ourAnim;
	public bool loopDeathAnim = true;
    public FloaterFOV fov;
    private Bone WeaponHolder;
    private Bone BodyBone;
    public EnemyAttack attack;
    private Health ourTargetHealth;
    private Visibility ourTargetVisibility;
    public HackableObject hackComponent;
    /// <summary>
    /// Filled by OnHackComplete with every Baddy in the scene and scanned for the nearest visible
    /// hostile target.
    /// </summary>
    public Baddy[] baddies;
    /// <summary>
    /// Player object captured on hack; the default target a friendly floater returns to.
    /// </summary>
    private GameObject PlayerTarget;
    private Baddy BaddyTarget;
    public LayerMask friendlyMask;
    private bool KillOff = false;
    /// <summary>
    /// True only while the last AngleTurret left the weapon within 50 degrees of the target.
    /// </summary>
    private bool angledToFire = false;
	public int explodeX = 1;
	public int explodeY = 1;
    public ParticleSystem ExplodingSteam;
    public BasicUILabel labelPrefab;
    private BasicUILabel ourLabel;
    public ParticleSystem ambientParticles;
    public AudioClip ExpandFX;
    /// <summary>
    /// Waypoints toward the target, with index 0 as the next one; created by TargetBreadcrumbs, so
    /// it is null until that coroutine has run.
    /// </summary>
    private List<Vector3> BreadcrumbsToTarget;
    private bool BreadcrumbingStarted = false;
    public Rigidbody myRigidbody;
    public Vector3 TargetPosOffset;
    /// <summary>
    /// Seconds left before FloatAround picks a new idle destination.
    /// </summary>
    public float idling = 0f;
    public float idlingMin = 1f;
    public float idlingMax = 2f;
    private Vector3 newIdleDestination;
    private bool noPath = false;
    /// <summary>
    /// Tile the body occupies this frame; historicalPosition holds the last tile usable for
    /// navigation.
    /// </summary>
    private Point myTilePosition;
    private Point historicalPosition;
    public Ear ourEar;
    /// <summary>
    /// Makes StopAllCoroutines run only on the first dead frame.
    /// </summary>
    private bool DeadStoppedPathFinding = false;
    private bool DeactivatedForever = false;
    /// <summary>
    /// Seconds since AboutToExplode first ran; zero marks that first call.
    /// </summary>
    private float ExplodeTimer = 0f;

	protected override void Start ()
	{
        base.Start();
        SetBehaviour(BaddyBehaviour.Walking);

        // Hacking stays off until death, so a live floater cannot be hacked.
        hackComponent.isActive = false;

        // Looked up once; AngleTurret rotates WeaponHolder every LateUpdate.
        WeaponHolder = ourAnim.skeleton.FindBone("WeaponHolder");
        BodyBone = ourAnim.skeleton.FindBone("Body");
        
        attack.pauseBeforeAttackTime = 0.25f;

        ourAnim.state.SetAnimation(1, "Idle_01", true);

        if (ambientParticles != null)
        {
            StartCoroutine("StartAmbientParticles");
        }

        // If every security station is already disabled, the floater starts dead and tilted by up
        // to 30 degrees.
        if (alarmManager.AllSecStationsDisabled)
        {
            health.ChangeHealth(-100f);
            transform.localEulerAngles = new Vector3(0, 0, Random.Range(-30, 30));
        }
	}

    private IEnumerator StartAmbientParticles()
    {
        // Random 0 to 2 second delay, so floaters spawned together start their particles at
        // different times.
        yield return new WaitForSeconds(Random.Range(0f, 2f));
        if (ambientParticles != null)
        {
            ambientParticles.Play();
        }
    }

	protected override void Update ()
    {
        // Nothing, including base.Update, runs until the renderer has been seen once; at that
        // moment physics is switched on by clearing isKinematic.
        if (!RendererHasBeenVisible)
        {
            if (ourRenderer.isVisible)
            {
                rigidbody.isKinematic = false;
                RendererHasBeenVisible = true;
            }
            return;
        }

        base.Update();

        if (PauseManager.Instance.IsPaused()) { return; }

        if (health.isDead && !DeadStoppedPathFinding)
        {
            // Ends TargetBreadcrumbs and any other running coroutine of this component on the
            // first dead frame.
            StopAllCoroutines();
            DeadStoppedPathFinding = true;
        }

        // Death makes the body hackable and drops it under gravity once; the isActive check stops
        // this repeating, and DeactivatedForever keeps a deactivated floater from becoming
        // hackable again.
        if (health.isDead && !hackComponent.isActive && !DeactivatedForever)
        {
            hackComponent.isActive = true;
            myRigidbody.useGravity = true;

            if (fov != null)
            {
                fov.gameObject.SetActive(false);
            }

            ourAnim.state.SetAnimation(1, "Death_01", loopDeathAnim);
            this.audio.Stop();
            if (ambientParticles != null)
            {
                ambientParticles.Stop();
            }
        }

        if (health.isDead) { return; }

        // Tile coordinates come from truncating the map position to ints.
        myTilePosition = new Point((int)(tileMap.GetMapPosition(transform.position, false).x), (int)(tileMap.GetMapPosition(transform.position, false).y));

        // historicalPosition follows the body except onto a closed exterior door tile, which
        // pathfinding treats as impassable; TargetBreadcrumbs falls back to it when the body sits
        // on a door tile.
        if (myTilePosition.X != historicalPosition.X || myTilePosition.Y != historicalPosition.Y)
        {
            if (PathFinder.Instance.IsInBounds(myTilePosition, false))
            {
                Tile targetTile = PathFinder.Instance.tileMap.map_data[myTilePosition.X, myTilePosition.Y];

                if (targetTile.GetTileType() == TileType.ExteriorDoor)
                {
                    if (!targetTile.exteriorDoor.isOpen) 
                    {
                        //Do not update as this is an impassable tile for the nav!
                    } else {
                        historicalPosition = myTilePosition;
                    }
                } else {
                    historicalPosition = myTilePosition;
                }

            } else {
                historicalPosition = myTilePosition;
            }
        }

        //Am I targetting anything?
    	if (attack.GetTarget() != null)
    	{
            // The first frame with a target starts the path coroutine; afterwards waypoints within
            // 2.9 units are popped, and all are dropped once the target is within 2 units.
            if (!BreadcrumbingStarted)
            {
                StartCoroutine("TargetBreadcrumbs");
            } else {
                if (BreadcrumbsToTarget.Count > 0 && Vector3.Distance(transform.position, BreadcrumbsToTarget[0]) <= 2.9f)
                {
                    BreadcrumbsToTarget.RemoveAt(0);
                }

                //Am I next to it?
                if (Vector3.Distance(transform.position, attack.GetTarget().transform.position) <= 2.0f)
                {
                    BreadcrumbsToTarget.Clear();
                }
            }

    		if (health.isInteractable())
            {
    			if (friendly)
                {
                    //friendlyAttacksRemaining from hacking object
                    if (attack.friendlyAttacksRemaining <= 0)
                    {
                        //Explode
                        if (ExplodeOnZeroHits)
                        {
                            // Called every frame while no attacks remain, which drives the
                            // countdown forward.
                            AboutToExplode();
                        } else if (!DeactivatedForever)
                        {
                            StartCoroutine("DeactivateForever");
                        }
                    } else {
                        friendlyBehaviour();
                    }
    			} else {
                    unfriendlyBehaviour();
                }
    		}
    	} else {
            // With no target the floater just drifts.
            FloatAround();
        }

        // A hit knocks a stopped floater back into Walking.
        if (health.InHitState && GetBehaviour() == BaddyBehaviour.Stopped)
        {
            SetBehaviour(BaddyBehaviour.Walking);
        }
	}

    void LateUpdate ()
    {
        // Cleared every frame so a stale aim never lets Update fire after the target is lost.
        angledToFire = false;
        if (attack.GetTarget() != null)
        {
            AngleTurret();
        }
    }

    private void unfriendlyBehaviour ()
    {
        // Off-screen hostile floaters neither move nor fire.
        if (!ourAnim.renderer.isVisible) { return; }
        
        if (GetBehaviour() == BaddyBehaviour.Walking || GetBehaviour() == BaddyBehaviour.Attacking)
        {
            if (noPath)
            {
                FloatAround();
            } else if (BreadcrumbsToTarget.Count > 0) {
                desiredFlightSpeed = 2f;
                MoveToTarget(BreadcrumbsToTarget[0] + TargetPosOffset);
            }

            if (HandleUnfriendlyAttacking && attack.GetTarget() != null && Vector3.Distance(transform.position, attack.GetTarget().transform.position) <= ProximityBeforeFiring && angledToFire)
            {
                // Fires only when within ProximityBeforeFiring of the target and already aimed.
                attack.DoAttack(attack.GetTarget());
            }
        }

        if (GetBehaviour() == BaddyBehaviour.Stopped)
        {
            // Stopped holds the body still by zeroing velocity directly.
            myRigidbody.velocity = new Vector3(0, 0, 0);
        }
    }

    public override void EndHitState ()
    {
        if (fov != null)
        {
            fov.renderer.enabled = true;
        }
    }

	/// <summary>
	/// Each frame updates the label, follows waypoints and picks a target. While aiming at the
	/// player (the default), it scans baddies that are hostile, alive, not in a hit state, within
	/// 40 units of the player and in line of sight, keeping the one nearest this floater:
	/// candidates 5 and 8 units away give the one at 5.
	/// </summary>
	private void friendlyBehaviour ()
    {
        if (KillOff)
        {
            friendlySurvivalTime -= 1f * Time.deltaTime;
        }

        if (ourLabel != null)
        {
            ourLabel.SetText("> HACKED_hitsRemaining: " + attack.friendlyAttacksRemaining);
        }

        Vector3 transformedTargetOffset = new Vector3(0, 2f, 0) + TargetPosOffset;

        if (noPath)
        {
            FloatAround();
        } else if (BreadcrumbsToTarget.Count > 0)
        {
            MoveToTarget(BreadcrumbsToTarget[0] + TargetPosOffset);
        }

        // Resetting to the player while the current target is still interactable lets the scan
        // below run again, so the nearest candidate is chosen afresh each frame.
        if (attack.TargetHealth != null && attack.TargetHealth.isInteractable())
        {
            attack.SetTarget(PlayerTarget);
        }

        if (attack.GetTarget() == PlayerTarget)
        {
            Baddy closestTarget = null;

            foreach (Baddy baddy in baddies)
            {
                if (baddy.friendly) { continue; }
                if (PlayerTarget != null && baddy != null && Vector3.Distance(PlayerTarget.transform.position, baddy.transform.position + transformedTargetOffset) < 40f)
                {
                    if (!baddy.health.isDead && !baddy.health.InHitState && CanSeeNewTarget(baddy.transform))
                    {
                        if (closestTarget == null)
                        {
                            closestTarget = baddy;
                        }

                        if (Vector3.Distance(closestTarget.transform.position, transform.position) > Vector3.Distance(baddy.transform.position, transform.position))
                        {
                            closestTarget = baddy;
                        }
                    }
                }
            }

            if (closestTarget != null) 
            {
                BaddyTarget = closestTarget;
                attack.SetTarget(BaddyTarget.gameObject);
            } else {
                attack.SetTarget(PlayerTarget);
            }
        }

        // A dead baddy target hands control back to the player target.
        if (BaddyTarget != null && BaddyTarget.health.isDead)
        {
            attack.SetTarget(PlayerTarget);
            BaddyTarget = null;
        }
        
        //Am I next to it?
        if (Vector3.Distance(transform.position, attack.GetTarget().transform.position + transformedTargetOffset) <= ProximityBeforeFiring && angledToFire && attack.GetTarget().tag != "Player")
        {
            // The check above measures to the target raised by 2 units plus TargetPosOffset and
            // skips anything tagged Player, so the player is followed but never shot.
            attack.DoAttack(attack.GetTarget());
        }
	}

    private IEnumerator DeactivateForever ()
    {
        // Flags are set before the first yield so Update does not start this coroutine again or
        // re-enable hacking.
        DeactivatedForever = true;
        hackComponent.isActive = false;
        if (ourLabel != null)
        {
            ourLabel.ourCanvasGroup.alpha = 0f;
        }
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-20, 20)));

        if (fov != null)
        {
            fov.gameObject.SetActive(false);
        }

        ourAnim.state.SetAnimation(1, "Death_01", loopDeathAnim);
        this.audio.Stop();
        if (ambientParticles != null)
        {
            ambientParticles.Stop();
        }

        Instantiate(health.HitFX, transform.position + health.HitFXOffset, Quaternion.identity);
        ourAnim.state.SetAnimation(10, "Deactivated", false);
        // After 1.5 seconds the body is marked dead and falls, with hacking left off.
        yield return new WaitForSeconds(1.5f);
        health.isDead = true;
        myRigidbody.useGravity = true;
    }

    /// <summary>
    /// On the first call (timer at zero) it shuts the ear, plays the expand sound and animation and
    /// detaches the steam so it stays where it is. At 3.5 seconds the label is destroyed and the
    /// steam stops; from 4 seconds ExplodingSteam's owner calls GoBang.
    /// </summary>
    private void AboutToExplode ()
    {
        if (ExplodeTimer == 0f)
        {
            if (ourEar != null)
            {
                ourEar.isShutdown = true;
            }

            this.audio.clip = ExpandFX;
            this.audio.loop = false;
            this.audio.Play();
            ourAnim.state.SetAnimation(4, "AboutToExplode_01", false);

            if (ourLabel != null)
            {
                ourLabel.SetToGlitchSize(false);
            }

            ExplodingSteam.enableEmission = true;
            ExplodingSteam.transform.parent = null;
        }

        // Gives a 30% chance per frame of an Excite on the label.
        if (Random.Range(0f, 1f) < 0.3f && ourLabel != null)
        {
            ourLabel.Excite();
        }

        if (ourLabel != null)
        {
            ourLabel.SetText("[WARNING: explosion imminent]");
        }

        ExplodeTimer += 1f * Time.deltaTime;

        if (ExplodeTimer >= 3.5f)
        {
            if (ourLabel != null)
            {
				Destroy(ourLabel.gameObject);
            }
            ExplodingSteam.enableEmission = false;
        }

        if (ExplodeTimer >= 4f)
        {
			GetComponent<ExplodingObject>().GoBang(explodeX, explodeY, 100, tileMap);
        }

        // Steering to its own position sets speed to zero in MoveToTarget, so the body brakes to a
        // stop.
        MoveToTarget(this.transform.position);
    }

    /// <summary>
    /// True when nothing on attackMask lies between this floater and a point 0.5 units above the
    /// target.
    /// </summary>
    public bool CanSeeNewTarget (Transform theTarget)
    {
        RaycastHit outHit;
        if (Physics.Linecast(transform.position, theTarget.position + new Vector3(0f, 0.5f, 0f), out outHit, (int)attack.attackMask))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steering force is the gap between the desired velocity (offset times speed) and the current
    /// velocity, divided by mass. Target 3 units right, speed 2, velocity (1,0,0): desired (6,0,0),
    /// steering (5,0,0). Within 1 unit the speed is zero, so the force only cancels current
    /// velocity.
    /// </summary>
    public void MoveToTarget (Vector3 pos)
    {
        if (health.isDead) { return; }

        float _mySpeed = desiredFlightSpeed;

        if (Vector3.Distance(transform.position, pos) < 1f)
        {
            _mySpeed = 0f;
        }

        // Facing depends only on the x offset; equal x faces right.
        if (pos.x < transform.position.x)
        {
            direction = CharacterDirection.Left;
        } else {
            direction = CharacterDirection.Right;
        }

        Vector3 desiredVelocity = (pos - transform.position) * _mySpeed;
        Vector3 steering = desiredVelocity - myRigidbody.velocity;
        myRigidbody.AddForce(steering / myRigidbody.mass);
    }

    private void FloatAround ()
    {
        if (health.isDead) { return; }
        idling -= 1f * Time.deltaTime;

        if (idling <= 0f)
        {
            DetermineNewIdlePosition();
        }

        MoveToTarget(newIdleDestination);
    }

    public void DetermineNewIdlePosition ()
    {
        // Off screen it returns without resetting idling, so FloatAround tries again next frame.
        if (!ourAnim.renderer.isVisible) { return; }

        //If we're on a particular tile type, then the I should only stay on that tile
        if (ourTile != null)
        {
            // Offsets -1 to 1, so the chosen tile can be the current one.
            int RandomX = Random.Range(-1, 2);
            int RandomY = Random.Range(-1, 2);

            Tile adjacentTile = tileMap.GetTileAt(ourTile.mapX + RandomX, ourTile.mapY + RandomY);

            if (adjacentTile != null && adjacentTile.IsEmpty()) 
            {
                newIdleDestination = tileMap.RealWorldPosition(adjacentTile.mapX, adjacentTile.mapY) + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
                idling = Random.Range(idlingMin, idlingMax);
                return;
            }

            // Over spikes, stay above the current tile, raised by 1 to 2 units.
            adjacentTile = tileMap.GetTileAt(ourTile.mapX, ourTile.mapY - 1);

            if (adjacentTile != null && adjacentTile.GetTileType() == TileType.Spikes)
            {
                newIdleDestination = tileMap.RealWorldPosition(ourTile.mapX, ourTile.mapY) + new Vector3(Random.Range(-1f, 1f), Random.Range(1f, 2f), 0f);
                idling = Random.Range(idlingMin, idlingMax);
                return;
            }
        }

        Vector2 idleDistances = Vector2.zero;
        Vector2 idleMixedDistances = Vector2.zero;

        // Free distance in each direction, up to 7 units; any under 1.5 becomes zero so the
        // floater never heads toward a close wall. Left 7 and right 1.2 give an x range of -7 to
        // 0.
        idleDistances.x = TestRaycast (Vector3.left);
        idleMixedDistances.x = TestRaycast(Vector3.right); 

        idleDistances.y = TestRaycast (Vector3.down);
        idleMixedDistances.y = TestRaycast (Vector3.up);

        float cap = 1.5f;

        if (idleDistances.x < cap) { idleDistances.x = 0; }
        if (idleMixedDistances.x < cap) { idleMixedDistances.x = 0; }
        if (idleDistances.y < cap) { idleDistances.y = 0; }
        if (idleMixedDistances.y < cap) { idleMixedDistances.y = 0; }

        newIdleDestination = transform.position + new Vector3(Random.Range(-idleDistances.x, idleMixedDistances.x), Random.Range(-idleDistances.y, idleMixedDistances.y), 0f);

        idling = Random.Range(idlingMin, idlingMax);
    }

    private float TestRaycast (Vector3 dir)
    {
        float maxDistance = 7f;

        RaycastHit goalRay;

        // Returns the distance to the first hit on mask, or 7 when nothing lies within 7 units.
        if (Physics.Raycast(transform.position, dir, out goalRay, maxDistance, (int)mask))
        {
            float distanceToGround = Vector3.Distance(transform.position, goalRay.point);
            return distanceToGround;
        }

        return maxDistance;
    }

    private void Chase ()
    {

    }

    /// <summary>
    /// Revives as an invincible friendly on the Character layer, without gravity, held upright, at
    /// speed 4 and with half the attack cooldown, then targets the player and restarts waypoint
    /// tracking.
    /// </summary>
    public void OnHackComplete ()
    {
        health.ChangeHealth(100f);
        health.isDead = false;
        health.InHitState = false;
        health.isInvincible = true;
        friendly = true;
        this.gameObject.layer = LayerMask.NameToLayer("Character");
        myRigidbody.useGravity = false;

        CapsuleCollider myCollider = this.collider as CapsuleCollider;
        myCollider.height = 1f;

        myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        transform.eulerAngles = new Vector3(0, 0, 0);

        desiredFlightSpeed = 4f;

        // Captures every Baddy present at hack time; baddies created later are not scanned.
        baddies = FindObjectsOfType(typeof(Baddy)) as Baddy[];
        attack.ResetAttack();
        attack.SetTarget(tileMap.mapObjectSpawner.thePlayer.gameObject);
        PlayerTarget = attack.GetTarget();
        attack.AttackingCooldown = attack.AttackingCooldown / 2f;

        StartCoroutine("BringUpHitsRemaining");

        ourAnim.state.SetAnimation(1, "Idle_01", true);
        ourAnim.state.SetAnimation(3, "LoseCamera_01", false);
        this.audio.Play();

        StartCoroutine("TargetBreadcrumbs");
    }

    private IEnumerator BringUpHitsRemaining ()
    {
        // Waits one second unless no friendly attacks remain.
        yield return new WaitForSeconds(attack.friendlyAttacksRemaining == 0 ? 0f : 1f);

        ourLabel = Instantiate(labelPrefab, transform.position, Quaternion.identity) as BasicUILabel;
        ourLabel.ourTransform.SetParent(baddyPlacementManager.highlighterGUI.transform);
        ourLabel.FixToPosition(transform, new Vector3(0f, 2f, -0.5f));
        // First sibling under the highlighter GUI, so it is drawn behind that object's other UI
        // children.
        ourLabel.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Once a second, plans a path from this floater's tile to the target's tile. A null target
    /// ends the coroutine.
    /// </summary>
    private IEnumerator TargetBreadcrumbs ()
    {
        BreadcrumbingStarted = true;
        BreadcrumbsToTarget = new List<Vector3>();
        GameObject LastTarget = attack.GetTarget();

        DTileMap tileMap = playerHealth.characterController.tileMap;

        while (true)
        {
            noPath = false;
            GameObject newTarget = attack.GetTarget();

            if (newTarget == null)
            {
                yield break;
            }

            // x comes from the target position, y from a point 1 unit higher.
            Point target = new Point((int)(tileMap.GetMapPosition(newTarget.transform.position, true)).x, (int)(tileMap.GetMapPosition(newTarget.transform.position + new Vector3(0, 1f, 0), true)).y);

            if (PathFinder.Instance.IsInBounds(myTilePosition, false) && PathFinder.Instance.tileMap.map_data[myTilePosition.X, myTilePosition.Y].GetTileType() == TileType.ExteriorDoor)
            {
                myTilePosition = historicalPosition;
            }

            if (PathFinder.Instance.IsInBounds(myTilePosition, true) && PathFinder.Instance.IsInBounds(target, true))
            {
                int total_height = PathFinder.Instance.tileMap.groundLevel_left + 1;
				// A target with negative X at or below groundLevel_left + 1 is lifted to
				// groundLevel_left + 2.
				if (target.X < 0 && target.Y <= total_height)
				{
					target.Y = PathFinder.Instance.tileMap.groundLevel_left + 2;
				}

                List<Point> path = PathFinder.Instance.GetPath(myTilePosition, target);
                float depth = transform.position.z;

                if (path != null)
                {
                    // When chasing the player or when the path has fewer than 10 points, waypoints
                    // become path points scaled by 4 at the current depth; otherwise, or with no
                    // path, waypoints are dropped and the target falls back to the player, so
                    // distant baddies are ignored.
                    if (attack.GetTarget() == PlayerTarget || path.Count < 10)
                    {
                        BreadcrumbsToTarget.Clear();
                        foreach (Point p in path)
                        {
                            BreadcrumbsToTarget.Add(new Vector3(p.X * 4f, p.Y * 4f, depth));
                        }
                    } else {
                        BreadcrumbsToTarget.Clear();
                        attack.SetTarget(PlayerTarget);
                    }
                } else {
                    BreadcrumbsToTarget.Clear();
                    attack.SetTarget(PlayerTarget);
                }
            } else {
                // Outside pathfinder bounds, it appends a point 2 units above the target whenever
                // that point is at least 2 units from the last waypoint.
                Vector3 newPos = attack.GetTarget().transform.position + new Vector3(0f, 2f, 0f);
                if (BreadcrumbsToTarget.Count == 0 || Vector3.Distance(newPos, BreadcrumbsToTarget[BreadcrumbsToTarget.Count - 1]) >= 2f)
                {
                    BreadcrumbsToTarget.Add(newPos);
                }

            }

            LastTarget = attack.GetTarget();

            yield return new WaitForSeconds(1f);
        }
    }

    private void AngleTurret ()
    {
        if (health.isDead) { return; }
        // Aims at a point 1 unit above the target, flattened to the XY plane.
        Vector3 newAngle = attack.GetTarget().transform.position - transform.position + new Vector3(0f, 1f, 0);
        newAngle.z = 0f;
        newAngle.Normalize();

        // Target to the right, direction (1,0): Atan2(1,0) is 90, giving 0. Target above, (0,1):
        // Atan2(0,-1) is 180, giving 90.
        float rot_z = Mathf.Atan2(newAngle.x, -newAngle.y) * Mathf.Rad2Deg - 90;
        WeaponHolder.rotation = Mathf.Lerp (WeaponHolder.rotation, rot_z, AngleWeaponRotationSpeed);

        if (Mathf.Abs(Mathf.DeltaAngle(WeaponHolder.rotation, rot_z)) < 50) 
        {
            angledToFire = true;
        } else {
            angledToFire = false;
        }
    }

    /// <summary>
    /// Only a living friendly floater breaks windows (100 damage) or slams closed doors open in its
    /// facing direction.
    /// </summary>
    public void OnCollisionEnter(Collision other)
    {
        if (health.isDead) { return; }
        if (!friendly) { return; }

        Health otherHealth = (Health)other.gameObject.GetComponent<Health>();
        Window otherWindow = other.gameObject.GetComponent<Window>();
        InteriorDoor otherDoor = other.gameObject.GetComponent<InteriorDoor>();

        if (otherWindow != null && !otherHealth.isDead)
        {
            otherHealth.DoHit(100f, this.transform, null, 20f);
            return;
        }

        if (otherDoor != null)
        {
            if (!otherDoor.isOpen && !otherHealth.isDead)
            {
                otherDoor.SlamOpen(direction);
                return;
            }
        }
    }
}
