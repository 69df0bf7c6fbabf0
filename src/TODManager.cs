/*
 * Picks a time-of-day setting for the current level and applies it to lighting, sky sprites and
 * the background camera. Setup picks one TODsetting at random from the pool indexed by the
 * player's level. SetLighting then jitters each channel of its coreColour within that channel's
 * variance and applies the result to ambient light, the background sprite, the readability
 * gradients and the camera. LevelBrightness stores that colour's brightness.
 */
using UnityEngine;
using System.Collections.Generic;

public class TODManager : MonoBehaviour 
{
	public MapObjectSpawner												mapObjectSpawner;
	public tk2dSprite													backgroundSprite;
	public tk2dSprite													tileReadabilityGradient;
	public tk2dSprite													tileReadabilityGradientUnder;
	public tk2dSprite													SkyThing;
	public Light	 													SkyLight;
	public tk2dSprite													Stars;
	public List<TODpool> 												ourTODs;
	private TODsetting													TOD;
	public bool															debugLighting;
	public SunShafts													sunShafts;
	public PlayerData													playerData;
	public Camera														backgroundCamera;
	public float														LevelBrightness;
	
	public void Setup()
	{	
		// Reads the level from mapObjectSpawner's playerData rather than this component's own
		// field. ourTODs needs an entry for every level reached.
		int numTODs = ourTODs[mapObjectSpawner.playerData.GetLevel()].TODsettings.Count;
		TOD 		= ourTODs[mapObjectSpawner.playerData.GetLevel()].TODsettings[Random.Range(0,numTODs)];
		
		SetLighting();
	}
	
	private void SetLighting ()
	{	
		// Debug mode forces white ambient light and a fixed blue background, and skips everything
		// else.
		if (debugLighting)
		{
			RenderSettings.ambientLight = Color.white;
			backgroundSprite.color = new Color(0.3f, 0.3f, 0.6f, 1);
			return;
		}
		
		// Each channel is offset independently. For example, coreColour.r of 0.5 with rVariance
		// 0.1 gives red between 0.4 and 0.6; alpha is always 1.
		Color CoreColour = new Color(TOD.coreColour.r + Random.Range(-TOD.rVariance, TOD.rVariance) , TOD.coreColour.g + Random.Range(-TOD.gVariance, TOD.gVariance), TOD.coreColour.b + Random.Range(-TOD.bVariance, TOD.bVariance), 1);
		RenderSettings.ambientLight = CoreColour;
		
		HSBColor hsbc = HSBColor.FromColor(CoreColour);
		LevelBrightness = hsbc.b;
		
		// and attach it to the SPRITES
		if (TOD.SkySpriteColour == Color.white)
		{
			// A SkySpriteColour of white, the default, means the background takes the jittered
			// core colour instead.
			backgroundSprite.color = CoreColour;
		}
		else
		{
			backgroundSprite.color = TOD.SkySpriteColour;
		}
		
		//have the tile readability the same colour as the back, but at a strength of 60%
		Color newColour = backgroundSprite.color;
			// The gradients copy the background sprite's final colour at 0.6 alpha.
			newColour.a = 0.6f;
		tileReadabilityGradient.color = newColour;
		tileReadabilityGradientUnder.color = newColour;
		
		// do those here for ease
		backgroundCamera.backgroundColor = CoreColour;
		
		// sky mechanizer
		SkyThing.SetSprite(TOD.skyThingType.ToString());
		// Sprites are looked up by enum value name, so each SkyThingType and StarsType name must
		// exist as a sprite.
		Stars.SetSprite(TOD.starsType.ToString());
		SkyLight.color = TOD.skyLightColour;
		
		// With no sky thing the stars are hidden too; otherwise their alpha is randomised between
		// 0.5 and 1.
		if (TOD.skyThingType == SkyThingType.None) {
			Stars.renderer.enabled = false;
		} else {
			Stars.color = new Color(1.0f, 1.0f, 1.0f, Random.Range(0.5f, 1.0f));
		}
		
		// mr sunny
		sunShafts.SunColor = TOD.sunShaftsColour;
	}
}

[System.Serializable]
public class TODpool
{
	public List<TODsetting>		TODsettings;
}

/// <summary>
/// One selectable time-of-day look; coreColour together with the per-channel variances defines the
/// range of the ambient colour.
/// </summary>
[System.Serializable]
public class TODsetting
{
	public SkyThingType		skyThingType;
	public StarsType		starsType;
	public Color			skyLightColour		= Color.white;
	public Color			sunShaftsColour		= new Color(1.0f, 0.9f, 0.5f, 1.0f);
	public Color			SkySpriteColour		= Color.white;
	
	public Color			coreColour;
	public float			rVariance;
	public float			gVariance;
	public float			bVariance;
}
