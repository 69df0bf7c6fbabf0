/*
 * Sets the enemy's skin to the player's current level and copies vision distance and movement
 * speed from each upgrade entry whose SecurityLevel matches that level; if several entries match,
 * the last one in the list wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyUpgradeManager : MonoBehaviour {

	public SkeletonAnimation anim;

	public List<EnemyUpgrade> enemyUpgrades;

	public Baddy thisBaddy;

	// Use this for initialization
	void Start () {
		anim.skeleton.SetSkin("Level_" + thisBaddy.tileMap.playerData.GetLevel());

		foreach( EnemyUpgrade e in enemyUpgrades ) {
			if( e.SecurityLevel == thisBaddy.tileMap.playerData.GetLevel() ) {
				DoUpgrade (e);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void DoUpgrade( EnemyUpgrade e ) {
		thisBaddy.VisionDistance = e.visionDistance;
		thisBaddy.movementSpeed = e.movementSpeed;
	}
}

[System.Serializable]
public class EnemyUpgrade {
	
	public int SecurityLevel;

	public float visionDistance = 6f;
	public float movementSpeed = 5f;
}
