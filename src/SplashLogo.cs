/*
 * Plays a sequence of logos on one sprite. DoLogo hides the sprite, waits, then asks for a fade in
 * and later a fade out. Meanwhile Update eases the alpha toward the wanted state and, once the
 * logo has faded out, moves to the next name or loads the title screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashLogo : MonoBehaviour
{

    public tk2dSprite theSprite;
    public List<string> LogoSpriteNames;
    public LerpLocalPosition lerpPos;
    int positionInList;
    public float delay;
    public float DisplayTimePerLogo = 3;
    FadeState ourFadeState;

    bool fadeIn;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("DoLogo");
        Screen.showCursor = false;
        Screen.lockCursor = true;
        Application.targetFrameRate = 60;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Each frame moves 10 percent of the remaining difference toward opaque white, or toward
        // transparent for any other state.
        theSprite.color = Color.Lerp(theSprite.color, ourFadeState == FadeState.MoveToIn ? Color.white : new Color(1, 1, 1, 0), 0.1f);

        if(ourFadeState == FadeState.MoveToOut)
        {
            // The fade-out counts as done at alpha 0.1, and the alpha is snapped to 0 before the
            // next logo starts.
            if(theSprite.color.a <= 0.1f)
            {
                ourFadeState = FadeState.Out;
                theSprite.color = new Color(1, 1, 1, 0);
                StopCoroutine("DoLogo");
                lerpPos.Reset();
                if (positionInList < LogoSpriteNames.Count - 1)
                {
                    positionInList++;
                    StartCoroutine("DoLogo");
                }
                else
                {
                    Application.LoadLevel("TitleScreen");
                }
            }
        }
	}

    IEnumerator DoLogo()
    {
        theSprite.color = new Color(1, 1, 1, 0);
        theSprite.SetSprite(LogoSpriteNames[positionInList]);
        ourFadeState = FadeState.Out;
        yield return new WaitForSeconds(delay);
        ourFadeState = FadeState.MoveToIn;
        yield return new WaitForSeconds(DisplayTimePerLogo);
        ourFadeState = FadeState.MoveToOut;
    }
}
