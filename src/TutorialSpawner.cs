/*
 * Sets up the tutorial scene: Awake spawns the audio controller, Start asks playerData to load,
 * and PostLoad spawns the player at the spawn point, sets it up for the hub and turns it to face
 * right.
 */
using UnityEngine;

public class TutorialSpawner : MonoBehaviour {

	public SolviLiaCharacterController ourPlayer;
	public Transform playerSpawnPoint;

	public GameObject AudioControllerPrefab;

	public PlayerData playerData;

	private SolviLiaCharacterController ThePlayer;

    private void Awake()
    {
        GameObject newAudioController = Instantiate(AudioControllerPrefab, transform.position, Quaternion.identity) as GameObject;
        newAudioController.name = "_AudioController";
    }

    void Start () {
		playerData.Load();
	}

	public void PostLoad () {

		// The null check means repeated PostLoad calls spawn only one player.
		if(ThePlayer == null)
		{
			ThePlayer = Instantiate(ourPlayer, playerSpawnPoint.position, Quaternion.identity) as SolviLiaCharacterController;
			ThePlayer.name = "Player";
			ThePlayer.HubSetup(playerData);
			ThePlayer.faceDirection(CharacterDirection.Right);
		}
	}
	
	void Update () {
		
	}
}
