/*
 * Mirrors the object horizontally once at start when Random.value exceeds flipIfOver; with the
 * default 0.5, about half of them flip.
 */
using UnityEngine;

public class RandomiseXFlip : MonoBehaviour {
    public float flipIfOver = 0.5f;
    void Start()
    {
        if (Random.value > flipIfOver)
        {
            Vector3 newScale = transform.localScale;
            newScale.x = newScale.x * -1;
            transform.localScale = newScale;
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
