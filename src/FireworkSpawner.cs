/*
 * Start launches an endless loop. Each pass picks a random firework from the list, moves it near
 * this object and emits 60 to 99 particles, then waits 0.5 to 4 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FireworkSpawner : MonoBehaviour {
	public List<ParticleSystem> fireworks;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("DoFireworks");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	

	IEnumerator DoFireworks()
	{
		while(true)
		{
			ParticleSystem theFirework = fireworks[Random.Range(0,fireworks.Count)];

			float offset = 6;

			// A world position is written to localPosition; z ends up between -12 and -6.
			theFirework.transform.localPosition = transform.position + new Vector3(Random.Range(-offset,offset) , Random.Range(-offset,offset), Random.Range(-offset,-offset * 2));
			theFirework.Emit(Random.Range(60,100));


			yield return new WaitForSeconds(Random.Range(0.5f, 4));
		}
	}
}
