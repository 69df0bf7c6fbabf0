/*
 * Handles the hub's lighting and screen effects. PostLoad sets the ambient light and records the
 * default bloom, and it starts a pulsing red ambient light when ten or fewer days remain. After
 * loading, Update reads the open flag set through SetIsUIOpen. While a UI is open it dims bloom,
 * turns on TV distortion and glitch, slides the days-remaining panel aside and pauses the credits.
 * When the UI closes it undoes these effects and gives control back once Jump and Action are
 * released.
 */
using UnityEngine;
using System.Collections;

public class HubManager : MonoBehaviour
{
	public Color hubAmbient;
	public PlayerData playerData;
	
	public Bloom MainCamBloom;
	
	public GlitchEffect MainCamGlitch;
	public CC_AnalogTV tvEffect;
	
	private float DefaultBloomLevel;
	
	public Credits credits;
	
	private void PostLoad(){
		RenderSettings.ambientLight = hubAmbient;
		playerData.ShowContinueGameOnTitle = true;
		DefaultBloomLevel = MainCamBloom.bloomIntensity;
		if (playerData.GetDaysRemaining() <= 10){
			StartCoroutine("SinAmbientLight");
		}
		// Update does nothing until this flag is set.
		IsLoaded = true;
		// The panel's starting position is the point it slides back to when no UI is open.
		initialDRpos = DaysRemainingObject.position;
		playerController = FindObjectOfType<SolviLiaCharacterController>();
	}
	
	public bool isOpenUISkills;
	
	private bool isUIOpen;
	private SolviLiaCharacterController playerController;
	
	public Transform DaysRemainingObject;
	private Vector3 initialDRpos;
	private bool IsLoaded;
	
	void Update(){
		if (!IsLoaded){
			return;
		}
		if (isUIOpen){
			credits.pause = true;
			MainCamBloom.bloomIntensity = Mathf.Lerp(MainCamBloom.bloomIntensity, 0.1f, 0.1f);
			tvEffect.enabled = true;
			// The skills UI uses lighter distortion (0.15) and no glitch; other UIs use 0.35
			// distortion with glitch on.
			if (isOpenUISkills){
				MainCamGlitch.enabled = false;
				tvEffect.distortion = 0.15f;
			}
			else {
				MainCamGlitch.enabled = true;
				tvEffect.distortion = 0.35f;
			}
			// Setting this while open means control is handed back once after the UI closes.
			ShouldRestoreControl = true;
			DaysRemainingObject.position = Vector3.Lerp(DaysRemainingObject.position, initialDRpos + new Vector3(-10, 0f, 0f), 0.1f);
		}
		else {
			MainCamBloom.bloomIntensity = Mathf.Lerp(MainCamBloom.bloomIntensity, DefaultBloomLevel, 0.12f);
			MainCamGlitch.enabled = false;
			tvEffect.enabled = false;
			credits.pause = false;
			if (ShouldRestoreControl){
				if (!cInput.GetButton("Jump") && !cInput.GetButton("Action")){
					playerController.ShouldProcessCharacterInput = true;
					playerController.ShouldProcessCharacterMovement = true;
					ShouldRestoreControl = false;
				}
			}
			DaysRemainingObject.position = Vector3.Lerp(DaysRemainingObject.position, initialDRpos, 0.1f);
		}
	}
	
	public void SetIsUIOpen(bool on){
		isUIOpen = on;
	}
	
	public bool GetIsUIOpen(){
		return isUIOpen;
	}
	
	/// <summary>
	/// Starting as true makes the first frames after loading give the player control once no button
	/// is held.
	/// </summary>
	private bool ShouldRestoreControl = true;
	
	private float speed = 3f;  // Speed of sin movement 
	IEnumerator SinAmbientLight(){
		while (true){
			// The red channel swings between -0.3 and 0.7, with a period of about 2.1 seconds at
			// speed 3.
			RenderSettings.ambientLight = new Color((Mathf.Sin (Time.time * speed) * 0.5f) + 0.2f, 0.2f, 0.2f, 1f);
			yield return null;
		}
	}
	
}
