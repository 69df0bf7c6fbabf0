/*
 * Shows a tutorial label near this object while the player is inside its trigger, and hides it
 * when the player leaves. Setup must run before any trigger event, because both handlers use the
 * spawner's GUI and player data. The first entry starts a twenty-second countdown, after which the
 * object hides the label if needed and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TutorialTrigger : MonoBehaviour
{
	MapObjectSpawner mapObjectSpawner;
	string ourText;
	Vector3 ourOffset;
	string ourFlag;
	bool playerIn;
	bool isDying;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	public void Setup(MapObjectSpawner mapo, Vector3 offset, string theText, string flag)
	{
		mapObjectSpawner = mapo;
		ourText = theText;
		ourOffset = offset;
		ourFlag = flag;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			mapObjectSpawner.highlighterGUI.TutorialLabel.gameObject.SetActive(true);
			mapObjectSpawner.highlighterGUI.TutorialLabel.transform.position = RectTransformUtility.WorldToScreenPoint(null , transform.position + ourOffset);
			mapObjectSpawner.highlighterGUI.TutorialText.text = ourText;
			playerIn = true;
			// Every entry adds one to the seen count for the flag, so walking in and out several
			// times counts several views.
			mapObjectSpawner.playerData.SetTutorialSeenAmount(ourFlag, mapObjectSpawner.playerData.GetTutorialSeenAmount(ourFlag) + 1);
			AudioController.Play("TutorialOpen", transform);

			// isDying stops later entries from starting a second countdown, so the timer runs from
			// the first entry.
			if(!isDying)
				StartCoroutine("KillOff");
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			mapObjectSpawner.highlighterGUI.TutorialLabel.gameObject.SetActive(false);
			playerIn = false;
		}
	}

	IEnumerator KillOff()
	{
		isDying = true;
		yield return new WaitForSeconds(20);

		// If the player has already left, OnTriggerExit has hidden the label.
		if(playerIn)
			mapObjectSpawner.highlighterGUI.TutorialLabel.gameObject.SetActive(false);

		Destroy(gameObject);
	}
}
