/*
 * Sets the sprite's sorting order from the negated whole part of z, so z=3.7 gives -3.
 */
using UnityEngine;

public class SetSpriteSortOrderToZAxis : MonoBehaviour {

	public tk2dSprite theSprite;
	// Use this for initialization
	void Start () {
		theSprite.SortingOrder = ((int)(transform.position.z)) * -1;
	}
}
