/*
 * Holds the player's graphics, audio and input settings and applies each one directly to the
 * scene's effect components, audio and quality settings. GetDefaults records the authored lens
 * dirt and bloom intensities, and the two sliders later scale those values. Toggle setters take an
 * int flag, and they skip any effect reference that is not assigned.
 */
using UnityEngine;


public class SystemDataSettings : MonoBehaviour {
	
	public SENaturalBloomAndDirtyLens lensEffects;
	public Bloom bloomFX;
	
	public AudioSource MusicPlayer;

	public Blur BGBlur;
	public CC_HueSaturationValue BGSat;
	public SunShafts SunShafts;
	
	/// <summary>
	/// Base intensities saved by GetDefaults; they stay 0 until that call, so sliders used before
	/// it drive intensity to 0.
	/// </summary>
	private float LensFXDefault;
	private float BloomFXDefault;
	
	public float Deadzone = 0.4f;
	
	public void GetDefaults(){
		LensFXDefault = lensEffects.lensDirtIntensity;
		BloomFXDefault = bloomFX.bloomIntensity;
	}
	
	void Update (){
	}
	
	
	// Visual Effects
	
	
	public void SetLensFX (float amount) {
		// The amount is a multiplier on the saved default, e.g. default 2 and amount 0.5 give 1;
		// exactly 0 also switches the component off.
		lensEffects.lensDirtIntensity = LensFXDefault * amount;
		
		if (amount == 0){
			lensEffects.enabled = false;
		}
		else{
			lensEffects.enabled = true;
		}
	}
	
	public void SetBloom (float amount){
		bloomFX.bloomIntensity = BloomFXDefault * amount;
		
		if (amount == 0){
			bloomFX.enabled = false;
		}
		else{
			bloomFX.enabled = true;
		}
	}
	
	public void SetBGBlur(int on){
		if(BGBlur != null){
			// Any nonzero flag enables the effect.
			BGBlur.enabled = on==0?false:true;
		}
	}
	
	public void SetBGSat(int on){
		if(BGSat != null){
			BGSat.enabled = on==0?false:true;
		}
	}
	
	public void SetSunShafts(int on){
		if(SunShafts != null){
			SunShafts.enabled = on==0?false:true;
		}
	}
	
	
	
	// Audio Effects
	
	
	public void SetSoundVolume (float amount){
		AudioListener.volume = amount;
	}
	
	public void SetMusicVolume (float amount){
		if (MusicPlayer != null){
			MusicPlayer.volume = amount;
		}
	}
	
	
	public void SetDeadzone(float amount){
		// Values below 0.1 are ignored and the previous deadzone is kept.
		if(amount >= 0.1f){
			Deadzone = amount;
		}
	}
	
	public void SetvSync(int on){
		// The flag is passed straight through as the vSync count.
		QualitySettings.vSyncCount = on;
	}
	
}
