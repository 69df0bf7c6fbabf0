using UnityEngine;
using UnityEngine.UI;

public class HubDaysRemainingCounter : MonoBehaviour {

	public Text theLabel;
	public PlayerData playerData;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		theLabel.text = playerData.GetDaysRemaining() + " DAYS REMAIN";

		if (playerData.GetDaysRemaining()==1 )
		{
			theLabel.text = "1 DAY REMAINS";
		}
	}
}
