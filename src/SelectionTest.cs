using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectionTest : MonoBehaviour {
	
	public Image image;
	
	// Use this for initialization
	void Start () {
		image = GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
		EventSystem e = EventSystem.current;
		
		if (e.currentSelectedGameObject == null) {
			image.color = Color.red;
			e.SetSelectedGameObject(e.lastSelectedGameObject);
		} else {
			image.color = Color.green;
		}
	}
}
