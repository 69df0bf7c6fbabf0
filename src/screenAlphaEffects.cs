/*
 * Makes a UI image's alpha wander. Every 0.8 to 3 seconds a new target alpha between 0.25 and 1 is
 * picked, and each frame the alpha eases 8% of the way toward it.
 */
using UnityEngine;
public class screenAlphaEffects : MonoBehaviour
{

    public UnityEngine.UI.Image theSprite;
    
    float timer;
    float newAlpha = 1;
	// Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        timer -= 1f * Time.deltaTime;
        if (timer <= 0)
        {
            newAlpha = Random.Range(0.25f, 1f);
            timer = Random.Range(0.8f, 3f);
        }
        float currentAlpha = theSprite.color.a;
        currentAlpha = Mathf.Lerp(currentAlpha, newAlpha, 0.08f);
        theSprite.color = new Color(theSprite.color.r, theSprite.color.g, theSprite.color.b, currentAlpha);
	}

}
