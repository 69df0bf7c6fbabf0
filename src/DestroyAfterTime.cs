/*
 * Destroys its object after a random delay between countMin and countMax seconds.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour {

	public float countMin = 1;
	public float countMax = 1;

	// Use this for initialization
	void Start () {
		StartCoroutine("Countdown");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator Countdown () {
		// With the default values of 1 and 1 the delay is exactly one second.
		yield return new WaitForSeconds(Random.Range(countMin, countMax));
		Destroy(gameObject);
	}
}
