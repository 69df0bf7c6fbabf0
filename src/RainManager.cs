/*
 * Turns the weather held by weatherManager into rain, sound and lightning. Start picks the clip
 * and either starts or stops the rain. StartRaining and StopRaining set isRaining, which Update
 * uses to fade the uvRain tint and the rain audio in or out, and which ends the Thunder loop. Each
 * lightning strike flashes the tint and the interior brightness, and Update then eases the
 * brightness back down.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RainManager : MonoBehaviour 
{
	[HideInInspector]
	public bool isRaining;

	[HideInInspector]
	public bool Thundering = false;

	public ParticleSystem RainFallSystem;

	public GameObject uvRain;

	private float chanceOfRain;
	private float chanceOfThunder;

	public AudioSource theAudio;
	public AudioSource interiorRain;
	public Transform Lightning;
	public CanvasGroup fadeInCanvasGroup;
	public Transform mainCam;

	/// <summary>
	/// StartRaining starts thunder only when Random.value is above this value, and Random.value is
	/// never above 1, so at the default only ThunderLightning weather brings thunder.
	/// </summary>
	public float rainChanceQualifier = 1f;
	public float thunderChanceQualifier = 1f;

	public WeatherManager weatherManager;

	public CC_BrightnessContrastGamma InteriorCameraBrightness;

	// Use this for initialization
	void Start () 
	{
		if (weatherManager.weatherSystem == WeatherSystem.LightRain)
		{
			uvRain.SetActive(false);
			theAudio.clip = Resources.Load("Audio/Environmental/LightRain_01",typeof(AudioClip)) as AudioClip;
		}

		if (weatherManager.weatherSystem == WeatherSystem.HeavyRain || weatherManager.weatherSystem == WeatherSystem.LightRain)
		{
			StartRaining();
		}
		else
		{
			StopRaining();
		}

		// Thunder weather also rains, and here the Thunder coroutine is started directly instead
		// of relying on the chance check in StartRaining.
		if (weatherManager.weatherSystem == WeatherSystem.ThunderLightning)
		{
			InteriorCameraBrightness.enabled = true;
			StartRaining();
			StartCoroutine("Thunder");
		}

		if (!isRaining)
		{
			audio.Stop ();
		}

	}

	public void StartRaining()
	{
		isRaining = true;

		chanceOfThunder = Random.value;
		
		if (chanceOfThunder > thunderChanceQualifier)
		{
			StartCoroutine("Thunder");
			Thundering = true;
		}
		
		RainFallSystem.enableEmission = true;
		RainFallSystem.Play();
		theAudio.Play();
		interiorRain.Play();
	}

	public void StopRaining()
	{
		isRaining = false;

		RainFallSystem.enableEmission = false;

		Thundering = false;
		StopCoroutine("Thunder");
	}

	// Update is called once per frame
	void Update () 
	{
		if (isRaining)
		{
			if (uvRain.activeSelf)
			{
				if (uvRain.renderer.material.GetColor("_TintColor").a<0.2f)
				{
					Color col = uvRain.renderer.material.GetColor("_TintColor");
					col.a += 0.01f;
					uvRain.renderer.material.SetColor ("_TintColor",col);
				}
			}

			// Rain volume follows the inverse of the fade overlay, so an overlay alpha of 0.4
			// gives a volume of 0.6; at 0.1 or below the volume is left as it was.
			if (fadeInCanvasGroup.alpha > 0.1f)
				theAudio.volume = 1f- fadeInCanvasGroup.alpha;
		}
		else
		{
			if (uvRain.activeSelf)
			{
				if (uvRain.renderer.material.GetColor("_TintColor").a>0)
				{
					Color col = uvRain.renderer.material.GetColor("_TintColor");
					// Scaling by timeScale stops the fade-out while the game is paused.
					col.a -= 0.01f * Time.timeScale;
					uvRain.renderer.material.SetColor ("_TintColor",col);
				}
			}

			if (theAudio.volume >0)
				theAudio.volume -= 0.02f;

			// At 0.02 per frame, full volume reaches this 0.1 cutoff after about 45 frames.
			if (theAudio.volume <= 0.1f)
				theAudio.Stop();
		}

		if (InteriorCameraBrightness.enabled)
		{
			// Moves 10% of the way to zero each frame, so a lightning flash of 100 decays to 90,
			// then 81.
			InteriorCameraBrightness.brightness = Mathf.Lerp(InteriorCameraBrightness.brightness,0,0.1f);
		}
	}

	IEnumerator Thunder()
	{
		while (isRaining)
		{
			SpawnLightning ();
			
			// The integer overload leaves out the maximum, so strikes come 1 to 6 whole seconds
			// apart.
			yield return new WaitForSeconds(Random.Range(1,7));
		}
	}
	
	void SpawnLightning ()
	{
		Color col = uvRain.renderer.material.GetColor("_TintColor");
		col.a = 0.2f;
		uvRain.renderer.material.SetColor ("_TintColor",col);

		Vector3 pos = mainCam.position;
		// Places the bolt at the camera's x and y but at a fixed depth of 100.
		pos.z = 100;

		Instantiate(Lightning, pos, Quaternion.identity);
		InteriorCameraBrightness.brightness = 100f;

		StartCoroutine("DoThunder");
	}

	IEnumerator DoThunder()
	{
		// Delays the second flash and the thunder sound by up to half a second after the strike.
		yield return new WaitForSeconds (Random.Range (0f, 0.5f));
		InteriorCameraBrightness.brightness = 100f;

		AudioController.Play("Thunder",transform);
	}
}
