using UnityEngine;

public class ToolkitUI : MonoBehaviour {

	private Transform playerTransform;
	public RectTransform ourRectTransform;
	public Camera mainCam;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if (playerTransform != null)
		{

			ourRectTransform.position = RectTransformUtility.WorldToScreenPoint(mainCam, playerTransform.position);
			ourRectTransform.localPosition += new Vector3(0,2,0);
		}
		
	}
	
	public void FindPlayer(Transform t)
	{
		playerTransform = t;
	}
}
