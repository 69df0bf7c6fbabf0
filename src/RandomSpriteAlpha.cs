using UnityEngine;

public class RandomSpriteAlpha : MonoBehaviour {

    public tk2dSprite theSprite;
    Color coreColour;
	// Use this for initialization
	void Start () {
        coreColour = theSprite.color;
	}
	
	// Update is called once per frame
	void Update () {
        theSprite.color = new Color(coreColour.r, coreColour.g, coreColour.b, Random.Range(0.2f, 0.6f));        
	}
}
