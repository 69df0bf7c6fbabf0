/*
 * Decides whether the player stands under cover and blends the rain audio and background camera
 * effects to match. Setup must run before Update, because it copies the tile map, audio sources
 * and effects from the weather manager; outside the level named Map_01 the component destroys
 * itself instead. Update skips everything while the weather manager's fade-in canvas is visible.
 * Otherwise it rechecks cover every 21st frame with a tile lookup and an upward raycast, and every
 * frame it eases the volumes and effects toward the inside or outside targets.
 */
using UnityEngine;

public class InsideOutside : MonoBehaviour {
	[System.NonSerialized]
	public bool Inside;
	
	DTileMap tileMap;
	AudioSource Rain;
	AudioSource InteriorRain;

	WeatherManager weatherMgr;

	public SolviLiaCharacterController characterController;
	
	public LayerMask mask;
	CC_HueSaturationValue bgCamHueSat;
	Blur theBlur;

	public Transform myTransform;

	void Start(){
		if (Application.loadedLevelName != "Map_01") {
			Destroy(this);
			return;
		}
	}

	public void Setup(WeatherManager weatherMan){
		if (Application.loadedLevelName != "Map_01") {
			Destroy(this);
			return;
		}

		tileMap = weatherMan.tileMap;
		Rain = weatherMan.Rain;

		weatherMgr = weatherMan;

		InteriorRain = weatherMan.InteriorRain;

		bgCamHueSat = weatherMan.bgCamHueSat;

		theBlur = weatherMan.theBGblur;

		weatherMan.SetupPlayer (this);
	}

	int RayCount = 0;
	void Update(){

		if(weatherMgr.rainMan.fadeInCanvasGroup.alpha > 0.1f) 
			return;

		// The counter increments before the test and fires only above 20, so the check runs once
		// every 21 frames.
		RayCount++;
		if(RayCount > 20){
			RayCount = 0;
			Inside = false;

			Vector3 mapPos = tileMap.GetMapPosition(myTransform.position + new Vector3(characterController.CurrentFacingDirection == CharacterDirection.Left ? 1 : -1,5,0), true);
			// Only a tile that exists and is not ExteriorEmpty leads to the raycast; otherwise
			// Inside stays false until the next check.
			if(tileMap.GetTileAt((int)mapPos.x, (int)mapPos.y) != null && tileMap.GetTileAt((int)mapPos.x, (int)mapPos.y).GetTileType() != TileType.ExteriorEmpty){
				Inside = RaycastSkywards();
			}
		}
		UpdateRainSound();
		updateBGcamValues();

	}

	bool RaycastSkywards(){
		float dirFloat = characterController.CurrentFacingDirection == CharacterDirection.Left ? 1 : -1;

		if (characterController.wallJumpControler.WallJumpState != WallJumpState.NotWallJumping) {
			dirFloat = characterController.CurrentFacingDirection == CharacterDirection.Left ? -1 : 1;
		}

		RaycastHit hit;
		if (Physics.Raycast (myTransform.position + new Vector3 (dirFloat, 2, 0), Vector3.up, out hit,50,mask)) {
			return true;
		}
		return false;
	}

	void UpdateRainSound(){
		if(Inside == true){
			// Lerping by a fixed fraction each frame eases toward the target; for example, volume
			// 0.75 drops to about 0.70 after one frame at 0.07.
			Rain.volume = Mathf.Lerp(Rain.volume,0f,0.07f);
			InteriorRain.volume = Mathf.Lerp(InteriorRain.volume,0.75f,0.1f);
			return;
		}
		else {
			Rain.volume = Mathf.Lerp(Rain.volume,0.75f,0.1f);
			InteriorRain.volume = Mathf.Lerp(InteriorRain.volume,0f,0.3f);
			return;
		}
	}

	void updateBGcamValues(){
		if(Inside == true){
			bgCamHueSat.saturation = Mathf.Lerp(bgCamHueSat.saturation,-25f,0.05f);
			bgCamHueSat.value = Mathf.Lerp(bgCamHueSat.value,-7f,0.05f);

			theBlur.blurSize = Mathf.Lerp(theBlur.blurSize,3f,0.05f);

		}
		else {
			bgCamHueSat.saturation = Mathf.Lerp(bgCamHueSat.saturation,0f,0.05f);
			bgCamHueSat.value = Mathf.Lerp(bgCamHueSat.value,0f,0.05f);

			theBlur.blurSize = Mathf.Lerp(theBlur.blurSize,0f,0.05f);
		}

		// While the effect is disabled, its values are forced back to 0 so it resumes from
		// neutral.
		if (bgCamHueSat.enabled == false) {
			bgCamHueSat.saturation = 0f;
			bgCamHueSat.value = 0f;
		}
	}
}
