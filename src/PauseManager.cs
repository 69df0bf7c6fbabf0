/*
 * Global pause switch reached through the static Instance set in Awake. Pause freezes time, takes
 * control from the player character and lowers the music. Unpausing restores time and volume at
 * once, but Update hands control back later.
 */
using UnityEngine;
using System.Collections;

public class PauseManager : MonoBehaviour 
{
	public static PauseManager Instance;
	
	bool	isPaused;
	public MapObjectSpawner		mapObjectSpawner;
	
	public	AudioSource				musicPlayer;
	
	SolviLiaCharacterController		thePlayer;
	
	public SystemData systemData;
	
	bool ShouldRestoreControl;
	
	public void Awake()
	{
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Control returns only once Jump and Action are both released, so a press still held from
		// the menu does not reach the character.
		if (ShouldRestoreControl && !cInput.GetButton("Jump") && !cInput.GetButton("Action"))
		{
			SetControl(true);
			ShouldRestoreControl = false;
		}
	}
	
	public bool IsPaused()
	{
		return isPaused;
	}
	
	private void SetControl(bool on)
	{
		if (mapObjectSpawner != null)
		{
			mapObjectSpawner.thePlayer.ShouldProcessCharacterInput = on;
			mapObjectSpawner.thePlayer.ShouldProcessCharacterMovement = on;
		}
		else
		{
			// Without a spawner, the character is found by a scene search and cached for later
			// calls.
			if (thePlayer == null)
			{
				thePlayer = FindObjectOfType<SolviLiaCharacterController>();
			}
			thePlayer.ShouldProcessCharacterInput = on;
			thePlayer.ShouldProcessCharacterMovement = on;
		}
		
	}
	
	public void Pause(bool on)
	{
		if (isPaused == on) return;
		
		isPaused = on;
		
		if (isPaused)
		{
			Time.timeScale = 0f;
			SetControl(false);
			
			
			

			// Music ends at the stored volume if that is below 0.2, otherwise at the lower of its
			// current volume and 0.2. Stored 0.8 with current 0.8 gives 0.2; stored 0.1 gives 0.1.
			if (musicPlayer.volume > 0.2f)
			musicPlayer.volume = 0.2f;
			
			if (systemData.GetFloat("MusicVolume") < 0.2f)
			musicPlayer.volume = systemData.GetFloat("MusicVolume");
		}
			else
		{
			Time.timeScale = 1f;
			
			ShouldRestoreControl = true;
			musicPlayer.volume = systemData.GetFloat("MusicVolume");
		}
	}
	
	IEnumerator SlowTime()
	{
		while (Time.timeScale > 0f)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0f, 0.1f);
			
			yield return null;
		}
	}
	
	IEnumerator UnpauseTime()
	{
		while (Time.timeScale < 1f)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, 0.12f);
			
			yield return null;
		}
	}
}
