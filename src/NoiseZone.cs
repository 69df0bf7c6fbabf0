/*
 * Acts as a short-lived trigger area that delivers a noise to nearby listeners. Setup arms it for
 * 0.1 seconds and sizes its sprite to the noise, and OnTriggerEnter/Exit keep the list of
 * colliders inside. Update counts down and, while armed, hands itself to any Ear on the Character
 * or WallBaddy layers, then disarms.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoiseZone : MonoBehaviour {

	private float		killingOff;
	public GameObject	Owner;
	public tk2dSlicedSprite theSprite;
	public Color		colour;
	private BoxCollider coll;
	private bool wasActiveLastFrame;
	private bool isActive = false;
	
	private List<GameObject> IgnoreList;
	private List<Collider> ObjectsInsideZone;
	
	public ParticleSystem NoiseFX;
	
	public NoiseGenerator ourNoiseGenerator;
	
	private float noiseSizeStore;
	
	// Use this for initialization
	void Start () {
	
		IgnoreList = new List<GameObject>();
		ObjectsInsideZone = new List<Collider>();
	}
	
	public void Setup(float noiseSize, GameObject owner, bool Show)
	{
		isActive = true;
		killingOff = 0.1f;
		
		// A noise size of 4 gives a 1000 by 1000 sprite, and the particle size below is 6.25 times
		// the noise, so 25.
		theSprite.dimensions = new Vector2(250 * noiseSize, 250 * noiseSize);
		
		if(Show)
		{
			NoiseFX.startColor = new Color(1f, 1f, 1f, 0.3f);
			NoiseFX.startSize = noiseSize * 6.25f;
			NoiseFX.Emit (1);
		}

		theSprite.ForceBuild();
		
		Owner = owner;
		
		
		noiseSizeStore = noiseSize;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(killingOff > 0)
			killingOff -= 1 * Time.deltaTime;
		else
			isActive = false;
		
		if(isActive)
		{
			
			foreach(Collider c in ObjectsInsideZone.ToArray())
			{
				if(c == null) ObjectsInsideZone.Remove(c);
				else
				{
					if(c.gameObject.layer == LayerMask.NameToLayer("Character") ||
				   		c.gameObject.layer == LayerMask.NameToLayer("WallBaddy"))
					{
						// Colliders found without an Ear go into IgnoreList and are skipped in
						// later pulses too.
						if(IgnoreList.Contains(c.gameObject)) continue;
						
						if(c.transform != transform.parent)
						{												
							Ear ear = c.transform.GetComponent<Ear>();
							if(ear != null) 
							{
								
								ear.RegisterNoise(this);
								
								// Disarms after a hit, but the loop carries on over the snapshot,
								// so other ears inside this frame also receive the noise.
								killingOff = 0;
								isActive = false;
								
								if(ourNoiseGenerator.GogglesNoiseLevel != 0)
								{
									NoiseFX.startColor = new Color(1f, 0f, 0f, 0.8f);
									NoiseFX.startSize = noiseSizeStore * 6.25f;
									NoiseFX.Emit (1);
								}
							}
							else 
							{
								IgnoreList.Add(c.gameObject);
							}
						}
					}
				}
			}
			if(killingOff <= 0)
				isActive = false;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{		
		// The null check covers trigger events arriving before Start has created the list.
		if(ObjectsInsideZone != null && !ObjectsInsideZone.Contains(other))
			ObjectsInsideZone.Add(other);
	}
	
	void OnTriggerExit(Collider other)
	{
		if(ObjectsInsideZone.Contains(other))
			ObjectsInsideZone.Remove(other);
	}
}
