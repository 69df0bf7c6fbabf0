/*
 * Sets up a background building once at start. Its sorting order and tint brightness come from its
 * z depth, and its sprite is picked at random from the collection entries whose names begin with
 * SpriteCore. A turbine child sprite is added when the chosen sprite's name contains "turbine".
 */
using UnityEngine;
using System.Collections.Generic;

public class BG_Building : MonoBehaviour {

    public tk2dSprite ourSprite;
    public string SpriteCore;

    List<string> potentialBuildingSprites; 

    public tk2dSprite Turbine;

    void Start()
    {        
        // The cast applies before the multiply, so z is truncated and then negated; for example z
        // = 35.7 gives order -35, so buildings with larger z sort further back.
        ourSprite.SortingOrder = (int)(transform.position.z)*-1; // sets the buildings according to z position 
        // Hue and saturation stay those of the scene ambient light; only brightness is replaced on
        // the next line.
        HSBColor InteriorColour = HSBColor.FromColor(RenderSettings.ambientLight);
        InteriorColour.b = Maths.GetFloatAsBetween(transform.position.z, 10, 90, 0.5f, 1f); // 0.5 - 1 is the range
        ourSprite.color = InteriorColour.ToColor();
        tk2dSpriteCollectionData ourCollection = ourSprite.Collection;
        potentialBuildingSprites = new List<string>();
        foreach (tk2dSpriteDefinition potentialSprite in ourCollection.spriteDefinitions) {
            if (potentialSprite.name.StartsWith( SpriteCore ))
            {
                potentialBuildingSprites.Add(potentialSprite.name);
            }
        }
       
        // The int Random.Range excludes its upper bound, so any matching name can be picked; at
        // least one collection entry must start with SpriteCore.
        ourSprite.SetSprite(potentialBuildingSprites[Random.Range(0, potentialBuildingSprites.Count)]);
        if (ourSprite.CurrentSprite.name.Contains("turbine")) {
            tk2dSprite newTurbine = Instantiate(Turbine, transform.position, Quaternion.identity) as tk2dSprite;
            newTurbine.transform.parent = this.transform;
            newTurbine.transform.localPosition = new Vector3(-0.5f, 4.7f, -0.01f);
            float randomScale = Random.Range(2f, 10f);
            newTurbine.scale = new Vector3( randomScale, randomScale, 1f);
            // One above the building so the turbine draws in front of it, with the same tint.
            newTurbine.SortingOrder = ourSprite.SortingOrder + 1;
            newTurbine.color = InteriorColour.ToColor();
        }
    }   
}
