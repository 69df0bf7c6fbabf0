/*
 * After the other updates each frame, clamps a RectTransform's local x to plus or minus half the
 * child's width; a width of 400 keeps x between -200 and 200.
 */
using UnityEngine;

public class ScrollPannelStopper : MonoBehaviour {
	
	public RectTransform LocalTransform;
	public RectTransform ChildTransform;
	
	// Use this for initialization
	void Start () {	
		
	}
	
	// Update is called once per frame
	void LateUpdate () {
		float half = ChildTransform.sizeDelta.x / 2;
		if (LocalTransform.localPosition.x < -half) {
			LocalTransform.localPosition = new Vector3(-half, LocalTransform.localPosition.y, LocalTransform.localPosition.z);
		} else if (LocalTransform.localPosition.x > half) {	
			LocalTransform.localPosition = new Vector3(half, LocalTransform.localPosition.y, LocalTransform.localPosition.z);
		}
	}
}
