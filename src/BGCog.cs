/*
 * Gives each background cog pair a random look when it spawns. The lower cog gets a scale of 1.5–2
 * and a random spin speed and direction. The upper cog is 75% of that size, turns at half the
 * speed the other way, and is nudged sideways by a random amount.
 */
using UnityEngine;

public class BGCog : MonoBehaviour
{
    public tk2dBaseSprite theSprite;
    public SimpleRotate theRotate;
    public tk2dBaseSprite theUpperSprite;
    public SimpleRotate theUpperRotate;

    // Use this for initialization
    void Start()
    {
        //set scale:
        float _scale = UnityEngine.Random.Range(1.5f, 2.0f);
        theSprite.scale = new Vector3(_scale, _scale, 1);

        //set rotation:
        theRotate.speed = UnityEngine.Random.Range(2.0f, 6.0f) * (Random.value > 0.5 ? -1 : 1);

        theUpperSprite.scale = new Vector3(_scale * 0.75f, _scale * 0.75f, 1);
        // For example, a lower speed of 4 gives the upper cog -2.
        theUpperRotate.speed = (theRotate.speed / 2.0f) * -1.0f;
        // The upper cog shifts 0–8 units along x and up to 1 unit either way along y from its
        // placed position.
        theUpperRotate.transform.localPosition =
            new Vector3(theUpperRotate.transform.localPosition.x + UnityEngine.Random.Range(0.0f, 8.0f),
            theUpperRotate.transform.localPosition.y + UnityEngine.Random.Range(-1.0f, 1.0f),
            theUpperRotate.transform.localPosition.z);
    }
}
