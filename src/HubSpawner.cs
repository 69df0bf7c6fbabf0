/*
 * Sets up the hub scene. Awake creates the audio controller. PostLoad spawns the player once,
 * under the name "Player" that the hub's stations search for. On the first frame after loading,
 * the player is turned to face left.
 */
using UnityEngine;

public class HubSpawner : MonoBehaviour
{
	public SolviLiaCharacterController Player;
	public GameObject Entrance;
	public Transform StartAt;
	public GameObject LevelSelectPanel;
	public GameObject MonitorBG;
	public LevelSelectDisplay levelSelectDisplay;
	
	public GameObject AudioControllerPrefab;
	
	void Awake(){
		GameObject AC = Instantiate(AudioControllerPrefab, transform.position, Quaternion.identity) as GameObject;
		AC.name = "_AudioController";
	}
	
	public PlayerData playerdata;
	
	private SolviLiaCharacterController ourPlayer;
	
	public void PostLoad(){
		Debug.Log("POSTLOAD!");
		if (ourPlayer == null){
			// The null check makes a second PostLoad call reuse the existing player.
			ourPlayer = Instantiate(Player, StartAt.position, Quaternion.identity) as SolviLiaCharacterController;
			ourPlayer.name = "Player";
			ourPlayer.HubSetup(playerdata);
		}
		loaded = true;
	}
	
	private bool loaded = false;
	private bool flippedPlayer = false;
	
	void Update(){
		if (!loaded){
			return;
		}
		// Facing is applied in Update after loading, and only once.
		if (!flippedPlayer){
			ourPlayer.faceDirection(CharacterDirection.Left);
			flippedPlayer = true;
		}
	}
	
}
