/*
 * On start, finds the "_PlayerData" object and applies each slot-to-attachment pair in its
 * CharacterParts to the Spine skeleton of anim.
 */
using UnityEngine;
using Spine;

public class PlayerGFXsetup : MonoBehaviour {
	
	private PlayerData playerData;
	
	public SkeletonAnimation anim;
	private Skeleton theSkeleton;
	
	// Use this for initialization
	void Start () {
		playerData = GameObject.Find("_PlayerData").GetComponent<PlayerData>();
		theSkeleton = anim.skeleton;
		
		LoadParts();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void LoadParts(){

		foreach (var item in playerData.CharacterParts) {

			// The first five characters of a "BLANK" value are stripped and the rest is set as the
			// attachment. The slot's alpha is then set to 0 so it stays hidden.
			if(item.Value.StartsWith("BLANK")){
				string val = item.Value.Remove(0,5);
				theSkeleton.SetAttachment(item.Key, val);
				theSkeleton.FindSlot(item.Key).a = 0;
				continue;
			}

			theSkeleton.SetAttachment(item.Key, item.Value);

			Debug.Log(item.Key + ", " + item.Value);		
		}

	}
}
