/*
 * After an initial delay, instantiates toSpawn at spawnFrom plus a random offset, then waits a
 * random interval, while loop stays true. The STOP coroutine clears loop, and GO ends at its next
 * check.
 */
using UnityEngine;
using System.Collections;

public class LoopingObjectSpawner : MonoBehaviour {

	public Vector3 RandomMin;
	public Vector3 RandomMax;

	public float WaitFor;
	public bool loop;
	public float loopWaitMin;
	public float loopWaitMax;

	public GameObject toSpawn;
	public Transform spawnFrom;

	public float stopAfterTime = -1;

	// Use this for initialization
	void Start () {
		StartCoroutine("GO");
		// The default of -1 means spawning never stops on its own.
		if(stopAfterTime > -1){
			StartCoroutine("STOP");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator GO () {

		yield return new WaitForSeconds(WaitFor);

		while(loop){


			//randomness
			Vector3 randomness = new Vector3(
				Random.Range(RandomMin.x, RandomMax.x),
				Random.Range(RandomMin.y, RandomMax.y),
				Random.Range(RandomMin.z, RandomMax.z)
			);

			Instantiate(toSpawn, spawnFrom.position + randomness, Quaternion.identity);
            

			yield return new WaitForSeconds(Random.Range(loopWaitMin, loopWaitMax));
		}
	}

	IEnumerator STOP () {
		
		// WaitFor is added so that stopAfterTime is measured from the first spawn.
		yield return new WaitForSeconds(WaitFor + stopAfterTime);
		
		loop = false;
	}
}
