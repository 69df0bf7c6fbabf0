using UnityEngine;
using UnityEngine.UI;

public class CreditsLabel : MonoBehaviour
{

	public Image bg;
	public Text theText;
	public float movementSpeed = 0.4f;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate(new Vector3(0, movementSpeed * Time.deltaTime, 0));
	}
}
