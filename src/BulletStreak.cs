/*
 * Tints a sliced sprite with a random colour between two bounds, then fades it and destroys the
 * object.
 */
using UnityEngine;

public class BulletStreak : MonoBehaviour {

    public tk2dSlicedSprite theSprite;
    public Color MinColour;
    public Color MaxColour;
	// Use this for initialization
	void Start () 
    {
        theSprite.color = new Color(Random.Range(MinColour.r, MaxColour.r), Random.Range(MinColour.g, MaxColour.g), Random.Range(MinColour.b, MaxColour.b), 0.9f);
	}
	
	// Update is called once per frame
	void Update () 
    {
        Color col = theSprite.color;
        // Each frame keeps 70% of the alpha (0.9, 0.63, 0.44 and so on), which falls to 0.1 or
        // below on the seventh Update.
        col.a = Mathf.Lerp(col.a, 0, 0.3f);
        theSprite.color = col;
        if(col.a <= 0.1f)
        {
            Destroy(this.gameObject);
        }
	}
}
