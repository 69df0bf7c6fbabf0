/*
 * Ends the level once the spawned player dies, showing the death scoresheet a single time.
 */
using UnityEngine;

public class LevelEnder : MonoBehaviour
{
	private PlayerHealth playerHealth;
	
	public ScoresheetManager scoresheetManager;
	public LevelStarter levelStarter;
	void Start()
	{
	
	}
	
	void Update()
	{
		if (!levelStarter.spawnedPlayer){
			return;
		}
		// The health reference is cached on the first frame after spawning, and death is checked
		// from the next frame on.
		if (playerHealth == null){
			playerHealth = levelStarter.mapObjectSpawner.thePlayer.playerHealth;
			return;
		}
		if (!LevelEnded){
			if (playerHealth.isDead){
				scoresheetManager.Show(HeistOutcome.Dead);
				LevelEnded = true;
			}
		}
	}
	
	private bool LevelEnded = false;
	
}
