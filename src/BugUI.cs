using UnityEngine;
using UnityEngine.UI;

public class BugUI : MonoBehaviour {

	public Image bgImage;
	public Text theText;
	public int positionInList;
	public Bug theBug;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
