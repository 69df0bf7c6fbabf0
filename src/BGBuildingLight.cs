/*
 * Recolours a sprite once: it sorts one layer above its parent sprite, takes a random colour from
 * the list, then removes this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGBuildingLight : MonoBehaviour {

    public tk2dSprite ourSprite;
    public tk2dSprite parentSprite;
    public List<Color> potentialColours;

    void Update() {
        ourSprite.SortingOrder = parentSprite.SortingOrder + 1;
        ourSprite.color = potentialColours[Random.Range(0, potentialColours.Count)];        
            Destroy( this );
        
    }
}
