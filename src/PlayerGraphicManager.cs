/*
 * Dresses the player's Spine skeleton from PlayerData on Start, and again whenever PostLoad reruns
 * Start. Female characters get the female skin, and face and gear slots are set through
 * SetAttachment. Eyebrows are chosen by sex, skin tone and appendage type, and the weapon follows
 * the MeleeStrength upgrade level. Some part names also start looping animations on fixed tracks
 * through TestHide.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

public class PlayerGraphicManager : MonoBehaviour {
	
	public PlayerData playerData;
	public SkeletonAnimation ourAnimation;
	public SolviLiaCharacterController characterController;
	
	// Use this for initialization
	void Start () {
		// Falls back to the controller's PlayerData when none is assigned.
		if(playerData == null){
			playerData = characterController.playerData;
		}
		
		if(playerData.IsCharacterFemale()){
			ourAnimation.skeleton.SetSkin("FemaleSkin");
			ourAnimation.skeleton.FindSlot("BeltPouchRight").a = 0;
		}
		else{
		}
		
		SetGFX();

		// The level is appended to the path, so level 2 gives "png/Weapon_2".
		ourAnimation.skeleton.SetAttachment("Weapon", "png/Weapon_"+playerData.GetUpgradeLevel("MeleeStrength"));

	}

	public void PostLoad(){
		Start();
	}


	
	// Update is called once per frame
	void Update () {
		
	}
	
	void SetGFX(){
		
		SetAttachment("Head");
		SetAttachment("Hair");
		SetAttachment("Nose");
		SetAttachment("Appendage_Face");
		SetEyebrowType(playerData.IsCharacterDarkSkinned(),playerData.IsCharacterFemale(),playerData.AppendageType);
		
		
		SetAttachment("Goggles");
		SetAttachment("Scarf");
		
	}
	
	void SetAttachment(string part){
		
		// Female parts load from "png_F/" and others from "png/", so the male part "Hair_Male_43"
		// becomes "png/Hair_Male_43".
		string suffix = playerData.IsCharacterFemale() ? "png_F" : "png";
		
		suffix += "/";
		
		// A blank part is hidden by zeroing its slot alpha, and its attachment is left unchanged.
		if(playerData.GetCharacterPart(part).StartsWith("BLANK")){
			ourAnimation.skeleton.FindSlot(part).a = 0;
		}
		else{
			ourAnimation.skeleton.SetAttachment(part,suffix+playerData.GetCharacterPart(part));
			TestHide(playerData.GetCharacterPart(part));
		}
		
	}
	
	void SetEyebrowType(bool darkSkinned, bool isFemale,int AppendageType){
		
		if(isFemale){
			ourAnimation.skeleton.SetAttachment("EyebrowLeft","png_F/LeftEyebrow_1");
			ourAnimation.skeleton.SetAttachment("EyebrowRight","png_F/RightEyebrow_1");
		}
		else if(darkSkinned){
			ourAnimation.skeleton.SetAttachment("EyebrowLeft","png/LeftEyebrow_2");
			ourAnimation.skeleton.SetAttachment("EyebrowRight","png/RightEyebrow_2");
		}		
		else{
			var bigBrowAppendages = new List<int>();
			bigBrowAppendages.Add(3);
			bigBrowAppendages.Add(4);
			// Appendage types 3 and 4 get the type 2 brows, the same as dark-skinned males.
			if(bigBrowAppendages.Contains(AppendageType)){
				ourAnimation.skeleton.SetAttachment("EyebrowLeft","png/LeftEyebrow_2");
				ourAnimation.skeleton.SetAttachment("EyebrowRight","png/RightEyebrow_2");
			}
			else{
				ourAnimation.skeleton.SetAttachment("EyebrowLeft","png/LeftEyebrow_1");
				ourAnimation.skeleton.SetAttachment("EyebrowRight","png/RightEyebrow_1");
			}
		}


		
	}
	
	void TestHide(string appendage){
		
		// Each match starts a looping animation on its own track index, and tracks 96 to 98 are
		// used. Two female parts share track 96, so setting one replaces whatever is playing
		// there.
		if(playerData.IsFemale){
			
			if(appendage == "Appendage_Face_Female_8"){
				ourAnimation.state.SetAnimation(98,"DontDrawNose",true);
			}
			else if(appendage == "Appendage_Face_Female_12"){
				ourAnimation.state.SetAnimation(96,"AppendageOnTop",true);
			}	
			else if(appendage == "Appendage_Face_Female_13"){
				ourAnimation.state.SetAnimation(96,"DontDrawNose",true);
			}
		}
		else{
			
			if(appendage == "Hair_Male_43"){
				ourAnimation.state.SetAnimation(97,"DontDrawFaceAppendage",true);
			}
			else if(appendage == "Appendage_Face_Male_30"){
				ourAnimation.state.SetAnimation(98,"DontDrawNose",true);
			}
			
		}
		
		
	}
	
}
