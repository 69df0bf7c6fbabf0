/*
 * A bug leeches cash from nearby computers. Setup finds every Computer closer than cutoffRange,
 * builds a placement rate weighted by closeness and player level, and registers itself with each
 * computer and with activePrograms. It starts LeechCash only if that rate is at least 1. LeechCash
 * pays out BonusCash first, then drains the computers once per second. The rate is shared out when
 * other bugs sit on the same computers. Update stops leeching when the bug or any computer dies,
 * and KillOff unregisters the bug from its computers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Bug : MonoBehaviour {

	private Computer[] allComputers;
	private List<Computer> computersWeLeechFrom;
	private float cashPerSec;
	private float cashPerSecWhenPlaced;
	private PlayerData playerData;
	public BasicUILabel text;
	public string Address;
	public float chanceOfDiscovery = 1;
	public bool isEarning = true;
	public Health ourHealth;
	float cutoffRange = 18;
	private int BonusCash = 1;
	public SkeletonAnimation skeletonAnim;
	private ActivePrograms activePrograms;
	private bool doneDeathAnim;
	public BugStatus bugStatus;
	public Tile ourTile;

	// Use this for initialization
	public void Setup(PlayerData p, Tile t)
	{
		playerData = p;
		activePrograms = playerData.activePrograms;
		Address = activePrograms.thisAddress.GetFullAddress();
		ourTile = t;

		allComputers = (Computer[]) GameObject.FindObjectsOfType(typeof(Computer));
		computersWeLeechFrom = new List<Computer>();

		// The one-off bonus grows with level: level 0 gives 1000 and level 2 gives 3000.
		BonusCash = 1000 * (playerData.GetLevel() + 1);

		foreach (Computer thisComp in allComputers)
		{
			float dist = Vector3.Distance(transform.position, thisComp.transform.position);
			if(dist < cutoffRange)
			{
				// Closer computers add more; at distance 8 on level 0 a computer adds (18 - 8) * 1
				// = 10.
				cashPerSecWhenPlaced += (cutoffRange - dist) * (playerData.GetLevel() + 1);
				computersWeLeechFrom.Add(thisComp);
				thisComp.AddBug(this);
			}
		}

		bugStatus = BugStatus.Earning;
		activePrograms.AddBug(this);
		// The cast truncates, so a summed rate below 1 counts as earning nothing and no coroutine
		// starts.
		if((int)cashPerSecWhenPlaced > 0)
		{
			StartCoroutine("LeechCash");
		}
		else
		{
			bugStatus = BugStatus.EarningNothing;
			isEarning = false;
		}

	}
	
	/// <summary>
	/// Splits the placement rate by the total bugs on the linked computers; e.g. a rate of 30 over
	/// 3 computers carrying 6 bugs gives 30 * 3 / 6 = 15, and a zero count leaves cashPerSec
	/// unchanged.
	/// </summary>
	void UpdateCashPerSec()
	{
		int computerBugCount = 0;
		foreach (Computer thisComp in computersWeLeechFrom)
		{
			computerBugCount += thisComp.GetBugCount();
		}

		if(computerBugCount > 0)
		{
			cashPerSec = cashPerSecWhenPlaced * computersWeLeechFrom.Count / computerBugCount;
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(rigidbody.IsSleeping ())
		{
			rigidbody.WakeUp ();
		}

		if(ourHealth.isDead)
		{
			StopCoroutine("LeechCash");
			KillOff ();
		}

		// A kinematic bug stays fixed only while its tile is a wall, indestructible or window; any
		// other tile type hands it back to physics.
		if(rigidbody.isKinematic)
		{
			if(ourTile != null)
			{
				if(ourTile.GetTileType() != TileType.Wall)
				{
					if(ourTile.GetTileType() != TileType.Indestructible)
					{
						if(ourTile.GetTileType() != TileType.Window)
						{
							rigidbody.isKinematic = false;
						}
					}
				}
			}
		}

		// If Computers do not have any Cash left, remove them from list
		foreach (Computer thisComp in computersWeLeechFrom.ToArray())
		{
			// Drained computers are dropped only once the bonus is spent; looping over a copy lets
			// the list shrink inside the loop.
			if(thisComp.GetWorth() == 0 && BonusCash <= 0)
			{
				computersWeLeechFrom.Remove (thisComp);
			}

			// GIVE UP!! if computers dead
			if(thisComp.ourHealth.isDead)
			{
				StopCoroutine("LeechCash");
				bugStatus = BugStatus.Waiting;
			}
		}
	}

	void KillOff()
	{
		// KillOff runs every frame while the health is dead, so the flag stops the death animation
		// restarting.
		if(!doneDeathAnim)
		{
			skeletonAnim.state.SetAnimation(0,"Die_01", false);
			doneDeathAnim = true;
		}

		foreach (Computer thisComp in computersWeLeechFrom)
		{
			thisComp.RemoveBug(this);
		}
		isEarning = false;
		// Only a bug still earning becomes Destroyed; Waiting or EarningNothing is kept.
		if(bugStatus == BugStatus.Earning)
			bugStatus = BugStatus.Destroyed;
		
	}

	public int GetCashPerSec()
	{
		return (int)cashPerSec;
	}

	public void StopLeeching()
	{
		StopCoroutine("LeechCash");
	}


		
	IEnumerator LeechCash()
	{
	    while (true)
	    {
			UpdateCashPerSec();

			// Bonus ticks pay cashPerSec each second until the bonus runs out; e.g. 1000 at 15 per
			// second takes 67 ticks and ends at -5.
			while(BonusCash > 0)
			{
				Vector3 pos = transform.position;
				pos.y += 2;
				pos.z = -0.5f;
				BasicUILabel newLabel = Instantiate(text, pos, Quaternion.identity) as BasicUILabel;;
				newLabel.ourTransform.SetParent(activePrograms.alarmManager.highlighterGUI.transform);
				newLabel.SetText("+£" + (int)cashPerSec);
				newLabel.SetBGColour(Color.white);
				newLabel.SetTextColour(Color.black);
				newLabel.MoveUp (0.5f,2);
				newLabel.DestroyAfterTime(0.4f);
				BonusCash -= (int)cashPerSec;
				playerData.AddToBank((int)cashPerSec);

				yield return new WaitForSeconds(1);
			}

			int DrainedComputerCount = 0;
			foreach (Computer thisComp in computersWeLeechFrom)
			{
				if(thisComp.GetWorth() > 0)
				{
					Debug.Log ("Computer Cash");
					Vector3 pos = transform.position;
					pos.y += 2;
					pos.z = -0.5f;
					BasicUILabel newLabel = Instantiate(text, pos, Quaternion.identity) as BasicUILabel;;
					newLabel.ourTransform.SetParent(activePrograms.alarmManager.highlighterGUI.transform);
					newLabel.SetText("+£" + (int)cashPerSec);
					newLabel.SetBGColour(Color.white);
					newLabel.SetTextColour(Color.black);
					newLabel.MoveUp (0.5f,2);
					newLabel.DestroyAfterTime(0.4f);
					// Each computer that still has worth pays cashPerSec, so income per tick rises
					// with the number of undrained computers.
					thisComp.BugReduceWorth((int)cashPerSec);
					playerData.AddToBank((int)cashPerSec);
				}
				else
				{
					DrainedComputerCount++;
				}
			}

			// With every computer drained the status turns Waiting, but the loop keeps ticking.
			if(DrainedComputerCount == computersWeLeechFrom.Count)
			{
				bugStatus = BugStatus.Waiting;
			}

			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Starts at 18 and subtracts 3 each for being kinematic, ghost mode, all enemies dead, the
	/// alarm being off, and a camera within 8 units. The early return counts cameras once, so with
	/// every condition met the result is 3.
	/// </summary>
	public void DetermineChanceOfDiscovery(bool Ghost, bool EnemiesAllDead, bool alarmOn)
	{
		chanceOfDiscovery = 18;
		float multiplier = 3;
		if(rigidbody.isKinematic)
		{
			chanceOfDiscovery -= multiplier;
		}

		if(Ghost)
		{
			chanceOfDiscovery -= multiplier;
		}

		if(EnemiesAllDead)
		{
			chanceOfDiscovery -= multiplier;
		}

		if(!alarmOn)
		{
			chanceOfDiscovery -= multiplier;
		}

		// Security Cameras
		SecCam[] allCameras = (SecCam[])GameObject.FindObjectsOfType(typeof(SecCam));
		foreach (SecCam thisCam in allCameras)
		{
			if(Vector3.Distance(thisCam.transform.position, transform.position) < 8)
			{
				chanceOfDiscovery -= multiplier;
				return;
			}
		}
			
	}


}
