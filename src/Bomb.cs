/*
 * A placed bomb runs a fuse. Setup sets the blast reach from the player's bomb-strength upgrade
 * and pins the bomb when the player stands on ground beside a wall. Halfway through the fuse,
 * TickTock switches to a faster warning animation and a looping alarm, then detonates at the end.
 * Update follows the tile map's pause manager, pausing and resuming the audio once per change.
 */
using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour 
{
	private DTileMap tileMap;
	private float fuse;
	public SkeletonAnimation theAnim;
	private int DamageReach;
	public ExplodingObject explodingObject;
	public AudioClip alarmFX;
	public AudioSource myAudio;
	private bool audioPaused;

	public void Setup(SolviLiaCharacterController characterController)
	{
		fuse = 3;
		StartCoroutine("TickTock");
		tileMap = characterController.tileMap;
		// Upgrade levels outside 0 to 3 match no case and leave DamageReach at its default of 0.
		switch(characterController.playerData.GetUpgradeLevel("BombStrength"))
		{
		case 0:
			DamageReach = 0;
			break;
		case 1:
			DamageReach = 1;
			break;
		case 2:
			DamageReach = 2;
			break;
		case 3:
			DamageReach = 3;
			break;
		}

		if(characterController.IsOnGround && characterController.HasWallToLeftOrRight)
		{
			rigidbody.isKinematic = true;
		}
	}



	void Update () 
	{
		if(!audioPaused && tileMap.pauseManager.IsPaused())
		{
			myAudio.Pause();
			audioPaused = true;
		}

		if(audioPaused && !tileMap.pauseManager.IsPaused())
		{
			myAudio.Play();
			audioPaused = false;
		}

	}

	IEnumerator TickTock()
	{
		yield return new WaitForSeconds(fuse / 2);
		theAnim.state.SetAnimation(0,"AboutToExplode_01", true);
		theAnim.state.TimeScale = 1.5f;
		audio.clip = alarmFX;
		audio.loop = true;
		audio.maxDistance = 50;
		audio.Play();

		yield return new WaitForSeconds(fuse / 2);
		explodingObject.GoBang(DamageReach + 1, 1, 100, tileMap);
	}


}
