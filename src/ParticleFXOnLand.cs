/*
 * Emits EmitCount particles, and plays AudioToPlay when it is set, on each of the first Count
 * collisions; LandCount makes every later collision do nothing.
 */
using UnityEngine;

public class ParticleFXOnLand : MonoBehaviour
{
	public ParticleSystem theFX;
	public int EmitCount;
	private int LandCount;
	public string AudioToPlay;
	public int Count = 1;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (LandCount >= Count)
		{
			return;
		}
		
		theFX.Emit(EmitCount);
		if (AudioToPlay != string.Empty)
		{
			AudioController.Play(AudioToPlay, transform.position, null);
		}
		LandCount++;
	}
}
