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
			LocalTransform.position = new Vector3(-half, LocalTransform.position.y);
		} else if (LocalTransform.localPosition.x > half) {	
			LocalTransform.position = new Vector3(half, LocalTransform.position.y);
		}
	}
}
