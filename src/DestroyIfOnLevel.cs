using UnityEngine;

public class DestroyIfOnLevel : MonoBehaviour {
	public string LevelName;
	// Use this for initialization
	void Start () {
		if(Application.loadedLevelName == LevelName)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
