/*
 * Flickers the skeleton's Info slot while visible, setting its alpha to a random 0.8–0.95 on about
 * one frame in five; TurnOff stops the flicker, plays Close and swaps the sound.
 */
using UnityEngine;

public class TeleporterInfo : MonoBehaviour {
	
	SkeletonAnimation anim;
	Spine.Slot theInfo;
	
	public bool isVisible = true;
	
	void Start () {
		Debug.Log("Remove Teleporter Info!");
		anim = GetComponent<SkeletonAnimation>();
		theInfo = anim.skeleton.FindSlot("Info");
	}
	
	void Update () {
		if(isVisible){
			
			if(Random.Range(0.0f, 1.0f) < 0.2f){
				float alpha = Random.Range(0.8f, 0.95f);
				theInfo.a = alpha;
			}
			
		}
	}
	
	public void TurnOff(){
		isVisible = false;
		anim.state.SetAnimation(0, "Close", false);
		audio.Stop();
		AudioController.Play("projector_off01", transform.position, null);
	}
}
