/*
 * Picks a random sprite named Core_N, with N from 1 to the number of collection entries whose
 * names start with Core, so those entries must be numbered from 1 without gaps.
 */
using UnityEngine;

public class BG_Exterior : MonoBehaviour {

    public string Core;
    public tk2dSprite theSprite;

    void Start()
    {
        theSprite = GetComponent<tk2dSprite>();
        tk2dSpriteCollectionData ourCollection = theSprite.Collection;
        int count = 0;
        foreach ( var newSprite in ourCollection.spriteDefinitions) {
            if (newSprite.name.StartsWith(Core)) { count++; }
        }

        theSprite.SetSprite(Core+"_"+Random.Range(1,count+1));


    }


    // Update is called once per frame
    void Update() {

    }
}
