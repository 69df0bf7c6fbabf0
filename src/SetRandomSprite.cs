/*
 * Sets the sprite to stem followed by a random number from 1 to MaxCount inclusive.
 */
using UnityEngine;

public class SetRandomSprite : MonoBehaviour {

	public string stem;
	public int MaxCount;
	public tk2dSprite spriteinfo;

	// Use this for initialization
	void Start () {
		spriteinfo.SetSprite(stem + Random.Range(1,MaxCount+1) );
	}
}
