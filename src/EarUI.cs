/*
 * Draws the microphone badge above a guard that has an ear. It loops a four-frame microphone
 * animation. Each frame it mirrors its x offset to match the body's facing. SetAlarmed recolours
 * it and Hide toggles all three sprites. SetBody and SetOffset must be called for the badge to
 * follow the body.
 */
using UnityEngine;
using System.Collections;

public class EarUI : MonoBehaviour
{
    public tk2dSprite bgImage;
    public tk2dSprite bgImageOutline;
    public tk2dSprite iconImage;
   	/// <summary>
   	/// Offset as authored; ourOffset is this with x mirrored by facing.
   	/// </summary>
   	private Vector3 initialOffset;

    private Vector3 ourOffset;

    private Transform Body;
    public Color alarmedColour;

    private float animSpeed = 0.5f;

    private bool animating = true;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("AnimateMic");
    }

    private IEnumerator AnimateMic()
    {

        // One loop lasts six animSpeed units: 1.5 s on the first frame and 0.5 s on each of the
        // rest at the default speed.
        while (animating)
        {
            iconImage.SetSprite("MicrophoneIcon_anim0");
            yield return new WaitForSeconds(animSpeed * 3);
            iconImage.SetSprite("MicrophoneIcon_anim1");
            yield return new WaitForSeconds(animSpeed);
            iconImage.SetSprite("MicrophoneIcon_anim2");
            yield return new WaitForSeconds(animSpeed);
            iconImage.SetSprite("MicrophoneIcon_anim3");
            yield return new WaitForSeconds(animSpeed);
        }


    }

    // Update is called once per frame
    void Update()
    {
        // With no body set, the position is never updated.
        if (Body != null)
        {
            if (Body.localScale.x < 0)
            {
                // A body with negative x scale flips the offset, e.g. (1,2,0) becomes (-1,2,0).
                ourOffset.x = initialOffset.x * -1;
            }
            else
            {
                ourOffset.x = initialOffset.x;
            }

            transform.localPosition = ourOffset;
        }

    }

    /// <summary>
    /// Sets both the base and the current offset so the first Update uses it.
    /// </summary>
    public void SetOffset(Vector3 v)
    {
        initialOffset = v;
        ourOffset = v;
	}

    public void SetBody(Transform b)
    {
        Body = b;
    }

    public void SetAlarmed(bool on)
    {
        if (on)
        {
            bgImage.color = alarmedColour;
            iconImage.color = Color.white;
        }
        else
        {
            bgImage.color = Color.white;
            iconImage.color = Color.black;
        }
        
	}

    /// <summary>
    /// Passing false hides the badge and true shows it again.
    /// </summary>
    public void Hide(bool on) {
        bgImage.renderer.enabled = on;
        iconImage.renderer.enabled = on;
        bgImageOutline.renderer.enabled = on;
    }

}
