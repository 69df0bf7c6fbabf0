/*
 * At Start, destroys the object when a 0–1 roll exceeds DestroyIfOver, so 0.7 removes it about 30%
 * of the time.
 */
using UnityEngine;

public class RandomDestroyOnStart : MonoBehaviour {

	public float DestroyIfOver = 1.0f;


	// Use this for initialization
	void Start () {
		if(Random.Range(0f, 1f) > DestroyIfOver){
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
