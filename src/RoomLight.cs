/*
 * Setup fits the room light to its room. Short rooms shrink it, and its range grows with width and
 * height. The floor light is placed lower for taller rooms and switched off below height 3.
 * Intensity is scaled by the level's brightness. SetAlarmed tints the light, the listed sprites,
 * flare, particles and floor light red; passing false changes nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomLight : MonoBehaviour {

	public Light theLight;
	public tk2dSprite childLightSprite;
	public Color AlarmedColour = Color.red;
	public LensFlare shimmer;
	public ParticleSystem floatingLightThings;
	public float alarmLightIntensity = 1;
	public List<tk2dBaseSprite> spritesToChangeOnAlarm;
	public Light FloorLight;
	public bool ShrinkToFit;

	public void Setup(int roomWidth, int roomHeight, PlayerData playerData, float LevelBrightness)
	{
        if (roomHeight <= 4 && ShrinkToFit)
        {
            float scaleToUse = Maths.GetFloatAsBetween(roomHeight, 3, 4, 0.25f, 0.5f);
            transform.localScale = new Vector3(scaleToUse, scaleToUse, 1);
        }

        // Brightness
		theLight.gameObject.isStatic = false;
        // e.g. width 10 and height 4 give 5 * 6 = 30.
        theLight.range = (roomWidth/2f) * (roomHeight * 1.5f);

        if (FloorLight != null)
        {
            Vector3 floorLightPos = transform.position;
            // At height 3 the floor light sits level with this light; each extra unit of height
            // drops it 4 units.
            floorLightPos.y -= (roomHeight - 3) * 4;
            floorLightPos.z = -6;
            FloorLight.transform.position = floorLightPos;


            if(roomHeight < 3)
            {
                FloorLight.enabled = false;
            }
        }

        theLight.gameObject.isStatic = true;

		// Level Brightness
		float brightness = 1 - ((LevelBrightness - 0.5f));
		// Level brightness 0.5 keeps the intensity, 1 halves it and 0 multiplies it by 1.5.
		theLight.intensity *= brightness;
	}

	public void SetAlarmed(bool on)
	{
		if(on)
		{
			if(theLight != null)
				theLight.color = new Color(1f,0.3f,0.3f,1);
			foreach (tk2dBaseSprite thisSprite in spritesToChangeOnAlarm)
			{
				thisSprite.color = new Color(1f,0.5f,0.5f, 0.6f);
			}

			if(shimmer != null)
				shimmer.color = AlarmedColour;

			if(floatingLightThings != null)
				floatingLightThings.startColor = AlarmedColour;

			if(FloorLight != null)
			{
				FloorLight.color = AlarmedColour;
			}
		}
	}
}
