/*
 * Keeps the tile manager passed to Setup, alongside a public sprite reference.
 */
using UnityEngine;

public class OutsideTile : MonoBehaviour
{
    TileManager tileManager;
    public tk2dSprite spriteinfo;

	// Use this for initialization
	void Start ()
    {
        
	}

    public void Setup(TileManager t)
    {
        tileManager = t;
    }
}
