/*
 * Tracks the cash a property holds. Computers and gold register themselves here, and every frame
 * availableCash is recomputed from their current worth, with computers counted only when HackSkill
 * is above zero. initialWorth adds up worth at registration and is not reduced by RemoveGold.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoldLabel : MonoBehaviour
{
	public PlayerData playerData;
	private int initialWorth;

	private List<Computer> allComputers;
	private List<Gold>allGolds;

	public int availableCash;

	// Use this for initialization
	void Start()
	{
		allComputers = new List<Computer>();
		allGolds = new List<Gold>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		availableCash = 0;
		foreach(Computer c in allComputers)
		{
			// The upgrade check runs once per computer every frame.
			if (playerData.GetUpgradeLevel("HackSkill") > 0)
			{
				availableCash += c.GetWorth();
			}
		}
		foreach(Gold g in allGolds)
		{
			availableCash += g.GetWorth();
		}
	}


	public int GetCashAvailable()
	{
		return availableCash;
	}
	
	public void RegisterComputer(Computer c)
	{
		allComputers.Add(c);
		if (playerData.GetUpgradeLevel("HackSkill") > 0)
		{
			initialWorth += c.GetWorth();
		}
	}
	
	public void RegisterGold(Gold g)
	{
		allGolds.Add(g);

		initialWorth += g.GetWorth();
	}

	public void RemoveGold(Gold g)
	{
		// Removed gold stops counting toward availableCash from the next frame.
		allGolds.Remove(g);
	}

	public int GetInitialWorth()
	{
		return initialWorth;
	}
}
