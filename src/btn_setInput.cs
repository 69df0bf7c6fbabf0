/*
 * Starts a cInput rebind for the action named after this object, keyboard slot 1 or gamepad slot
 * 2, and waits until scanning ends.
 */
using UnityEngine;
using System.Collections;

public class btn_setInput : MonoBehaviour 
{
	bool lastScanning;
	public bool isGamepad;
	float scantime;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetTheInput()
	{
		// Ignored while any rebind scan is already running.
		if (!cInput.scanning)
		{
			StartCoroutine("Scan");
		}
	}
	
	IEnumerator Scan()
	{
		if (!isGamepad)
		{
			cInput.ChangeKey(gameObject.name, 1, false, true, false, false, true);
		}
		else
		{
			cInput.ChangeKey(gameObject.name, 2, false, false, true, true, false);
		}
		
		
		while (cInput.scanning)
		{
			yield return null;
		}
		
		yield break;
	}
}
