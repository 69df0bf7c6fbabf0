/*
 * Trigger entries start the mine's countdown. While the mine is hostile, only objects named with a
 * "Player" prefix set it off. Once it is friendly, Character-layer objects that are not friendly
 * Baddies set it off, as do objects named "Cubebot", which also unlock an achievement.
 */
using UnityEngine;

public class MineSensor : MonoBehaviour 
{
	public Mine theMine;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		if(theMine.isFriendly == false)
		{
			if(other.gameObject.name.StartsWith("Player"))
			{
				theMine.StartCountdown();
			}
		}
		else
		{
			if(other.gameObject.layer == LayerMask.NameToLayer ("Character"))
			{
				Baddy otherBaddy = other.GetComponent<Baddy>();
				if(otherBaddy != null)
				{
					if(otherBaddy.friendly)
						return;
				}

				theMine.StartCountdown();
			}
			else if(other.gameObject.name.StartsWith("Cubebot")) // CubeBot
			{
				Baddy otherBaddy = other.GetComponent<Baddy>();
				if(otherBaddy != null)
				{
					if(otherBaddy.friendly)
						return;
				}

				theMine.StartCountdown();
				theMine.playerData.achievementManager.UnlockAchievement("MineFurore");
			}
		}
	}
}
