/*
 * Drives a police van along x to moveTo, where it stops and drops police bots one at a time. Setup
 * must run first: it supplies the CopManager and chooses MaxCops from the player's level. Update
 * moves the van until it passes moveTo and then calls Stop once, and Stop starts the DoCops
 * coroutine that places the bots.
 */
using System.Collections;
using UnityEngine;

public class CopVan : MonoBehaviour
{
    public SkeletonAnimation ourAnim;
    public Vector3 moveTo;
    public CharacterDirection ourDirection;
    public Baddy PoliceBotPrefab;
    public CopManager copManager;

    private int CopCount;
    private float speed = 1f;
    private bool DoStop = true;
    private int MaxCops = 3;

	// Use this for initialization
	void Start ()
	{
	}

    public void Setup(CopManager c)
    {
        copManager = c;
        if (c.playerData.GetLevel() == 0)
        {
            // Upper bounds are excluded. Level 0 gives 1 or 2 cops, level 1 gives 1 to 3, levels 3
            // and 4 give 3 or 4, and level 5 gives 5. Any other level keeps the default of 3.
            MaxCops = Random.Range(1, 3);
        }

        if (c.playerData.GetLevel() == 1)
        {
            MaxCops = Random.Range(1, 4);
        }

        if (c.playerData.GetLevel() == 3)
        {
            MaxCops = Random.Range(3, 5);
        }

        if (c.playerData.GetLevel() == 4)
        {
            MaxCops = Random.Range(3, 5);
        }

        if (c.playerData.GetLevel() == 5)
        {
            MaxCops = 5;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (ourDirection == CharacterDirection.Right)
        {
            if (transform.position.x < moveTo.x)
            {
                // Moves a fixed step per frame, not scaled by frame time.
                transform.position += new Vector3(speed, 0, 0);
            }
            else
            {
                if (DoStop)
                {
                    Stop();
                }
            }
        }

        if (ourDirection == CharacterDirection.Left)
        {
            if (transform.position.x > moveTo.x)
            {
                transform.position += new Vector3(-speed, 0, 0);
            }
            else
            {
                if (DoStop)
                {
                    Stop();
                }
            }
        }
	}

    IEnumerator DoCops()
    {
        yield return new WaitForSeconds(2);
        while (CopCount < MaxCops)
        {
            CopCount++;
            // Each bot spawns 2 units above the van with up to 1 unit of x jitter and faces the
            // van's direction. Bots are spawned 2 or 3 seconds apart.
            copManager.baddyPlacementManager.PlaceBaddyAt(PoliceBotPrefab, transform.position + new Vector3(Random.Range(-1f, 1f), 2, 0), ourDirection);

            yield return new WaitForSeconds(Random.Range(2, 4));
        }
    }
    public void SetBodyScale(Vector3 newScale)
    {
        ourAnim.transform.localScale = newScale;
    }
    void Stop()
    {
        if (ourDirection == CharacterDirection.Left)
        {
            transform.position += new Vector3(0, 3.6f, 0);
        }

        ourAnim.state.SetAnimation(0, "Stop", false);
        StartCoroutine("DoCops");
        // Clearing DoStop stops Update from calling Stop again, and so from restarting DoCops, on
        // every frame after arrival.
        DoStop = false;
    }
}
