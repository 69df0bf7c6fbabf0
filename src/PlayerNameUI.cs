/*
 * Shows a floating name tag for a player. SetData fills in the text and stores the player's
 * transform. Once shouldShow is set, Update places the tag at the player's screen point, eases it
 * upward, and after five seconds calls ourBlipOut.BlipOut.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerNameUI : MonoBehaviour {

	public Image playerNameImage;
	public Text playerNameText;

	private Transform thePlayer;

	private Vector3 vel;
	private Vector3 initialLocalPos;

	public GUIBlipDestroy ourBlipOut;
	public bool shouldShow;

	public CanvasGroup theCanvasGroup;

	void Start(){
	}

	void Update(){
		if (shouldShow)
		{
			// Alpha 0 marks the first shown frame, and setting it to 1 means positioning and the
			// timer start only once. SetData must run first, because this branch reads thePlayer.
			if (theCanvasGroup.alpha == 0){
				theCanvasGroup.alpha = 1;
				playerNameImage.rectTransform.position = RectTransformUtility.WorldToScreenPoint(null, thePlayer.position);
				playerNameImage.transform.localPosition += new Vector3(0,10,-1);
				initialLocalPos = playerNameImage.transform.localPosition;

				StartCoroutine("DestroyAfterTime");

			}else{
				// vel carries the SmoothDamp velocity between frames, so the tag drifts to 3 units
				// above its start over a smooth time of 3.
				playerNameImage.transform.localPosition = Vector3.SmoothDamp(playerNameImage.transform.localPosition, initialLocalPos + new Vector3(0,3,0), ref vel, 3);
			}
		}
	}

	public void SetData(string name, int heistsComplete, Transform player)
	{
		string heistText = " heists successful";
		// Only exactly one heist gets the singular form, so 0 reads "0 heists successful".
		if (heistsComplete == 1){heistText = " heist successful";}

		playerNameText.text = "> "+name + "\n> "+heistsComplete+heistText;
		thePlayer = player;
	}

	IEnumerator DestroyAfterTime()
	{
		yield return new WaitForSeconds(5f);
		ourBlipOut.BlipOut();
	}

}
