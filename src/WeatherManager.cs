/*
 * Chooses at most one weather effect per level from a pool seeded by the map, so the same map
 * gives the same weather. ChooseWeather spawns the effect under the main camera and sets the flag
 * that Update waits for; rain is left to RainManager, which reads weatherSystem. For wind, Update
 * fades its audio toward zero indoors and back outdoors once SetupPlayer has supplied the player's
 * InsideOutside.
 */
using UnityEngine;
using System.Collections.Generic;

public enum WeatherSystem
{
	None = 0,
	LightSnow = 1,
	SnowStorm = 2,
	LightRain = 3,
	HeavyRain = 4,
	Fog = 5,
	ThunderLightning = 6,
	Wind = 7
}

[System.Serializable]
public class WeatherPool
{
	public List <WeatherSystem> PotentialWeathers;
	/// <summary>
	/// A level gets weather only when its seeded roll is at least this value; at 0.5, about half of
	/// the seeds keep None.
	/// </summary>
	public float DoWeatherIfOver = 0.5f;
}

public class WeatherManager : MonoBehaviour {

	public WeatherSystem weatherSystem = WeatherSystem.None;

	/// <summary>
	/// Indexed directly by playerData.GetLevel(), so there must be an entry for every level number,
	/// starting at 0.
	/// </summary>
	public List <WeatherPool> WeatherPools;
	public PlayerData playerData;
	public SystemData systemData;

	public DTileMap tileMap;

	public RainManager rainMan;

	public AudioSource Rain;
	public AudioSource InteriorRain;

	public CC_HueSaturationValue bgCamHueSat;
	public Blur theBGblur;

	private InsideOutside insideOutside;

	private AudioSource weatherAudio;
	private float initialWeatherVolume;

	public ParticleSystem Fog;
	public GameObject LightSnow;
	public GameObject SnowStorm;
	public GameObject Wind;

	public bool isSnowing=false;

	private bool WeatherChosen=false;

	public void ChooseWeather()
	{

		// Seeding from the map seed makes the choice repeatable per map, and it also reseeds
		// Unity's shared generator for any later Random calls.
		Random.seed = tileMap.SeedActual;
	
		// Returning here leaves WeatherChosen false, so Update does nothing for this level.
		if (Random.value<WeatherPools[playerData.GetLevel()].DoWeatherIfOver)
			return;

		// The integer Range leaves out Count, so any entry can be picked; the list must not be
		// empty.
		weatherSystem = WeatherPools[playerData.GetLevel()].PotentialWeathers[Random.Range(0,WeatherPools[playerData.GetLevel()].PotentialWeathers.Count)];

	
		switch (weatherSystem) 
		{
			case WeatherSystem.None:
			
				break;

			case WeatherSystem.Fog:
			
				ParticleSystem fog = Instantiate (Fog, transform.position, Quaternion.identity) as ParticleSystem;
				// Emission is scaled by the particle effects setting.
				fog.emissionRate *= systemData.GetParticleFXLevel();
				fog.transform.parent = Camera.main.transform;
				fog.transform.localPosition = new Vector3 (0f,0f,48f);
				break;

			// Rain needs nothing spawned here because RainManager acts on weatherSystem in its own
			// Start.
			case WeatherSystem.LightRain:
				break;

			case WeatherSystem.LightSnow:
				GameObject lightsnow = Instantiate (LightSnow, transform.position, Quaternion.identity) as GameObject;
				lightsnow.transform.parent = Camera.main.transform;
				lightsnow.transform.localPosition = new Vector3 (0f,20f,44f);
				isSnowing = true;
			break;
		
			case WeatherSystem.SnowStorm:
				GameObject snowstorm = Instantiate (SnowStorm, transform.position, Quaternion.identity) as GameObject;
				snowstorm.transform.parent = Camera.main.transform;
				snowstorm.transform.localPosition = new Vector3 (12f,20f,44f);
				isSnowing = true;
				break;
			
			case WeatherSystem.Wind:
				GameObject wind = Instantiate (Wind, transform.position, Quaternion.identity) as GameObject;
				wind.transform.parent = Camera.main.transform;
				wind.transform.localPosition = new Vector3 (32f,0f,44f);
				// Only wind sets weatherAudio, so only wind records an initial volume and gets
				// faded.
				weatherAudio = wind.GetComponent<AudioSource>();
				break;

			default:
				break;

		} // switch

		if (weatherAudio != null)
		{
			initialWeatherVolume = weatherAudio.volume;
		}
	
		WeatherChosen = true;

	} // ChooseWeather

	void Update ()
	{

		if (!WeatherChosen)
			return;

		if (insideOutside != null)
		{
			if (weatherAudio!=null)
			{
				if (weatherSystem == WeatherSystem.Wind)
				{
					
					if (insideOutside.Inside)
					{
						// Lerping by 0.2 each frame takes a volume of 1 to 0.8, then 0.64.
						weatherAudio.volume = Mathf.Lerp(weatherAudio.volume, 0f, 0.2f);
					}
					else
					{
						weatherAudio.volume = Mathf.Lerp(weatherAudio.volume, initialWeatherVolume, 0.2f);
					}
				}
			}	
		}
	} // Update
	
	public void SetupPlayer(InsideOutside inOut)
	{
		insideOutside = inOut;
	}
}
