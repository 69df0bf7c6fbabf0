/*
 * Tracks which Ear components are on screen and turns a noise request into a timed NoiseZone.
 * Update drops destroyed ears and sets ShouldShowNoise while any remain. MakeNoise quits when
 * visibility reports hidden or the owner is dead, then passes the size to ourNoiseZone. The zone
 * shows its ripple only with ears on screen, a nonzero goggles upgrade and the goggles switched
 * on.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class NoiseGenerator : MonoBehaviour {
	
	public	Visibility					visibility;
	public	Health						health;
	public	int							GogglesNoiseLevel;
	public	PlayerToolkit				toolkit;
	
	public	int							noiseUpgradeLevel;
	
	public	NoiseZone					ourNoiseZone;	
	
	public 	List<Ear>					onScreenEars;
	public	bool						ShouldShowNoise = false;
	
	protected virtual void Start () {
		GogglesNoiseLevel = toolkit.characterController.playerData.GetUpgradeLevel("Goggles_Noise");
		noiseUpgradeLevel = toolkit.characterController.playerData.GetUpgradeLevel("Stealth");
		onScreenEars = new List<Ear>();
	}
	
	protected virtual void Update () {
		// Iterates a copy because removing from the list inside a foreach over it would throw.
		foreach(Ear e in onScreenEars.ToArray())
		{
			if(e == null) 
				onScreenEars.Remove(e);
		}
		if(onScreenEars.Count == 0) ShouldShowNoise = false;
		else ShouldShowNoise = true;
	}
	
	public void RegisterEar(Ear e)
	{
		if(!onScreenEars.Contains(e)) onScreenEars.Add(e);
	}
	
	public void RemoveEar(Ear e)
	{
		if(onScreenEars.Contains(e)) onScreenEars.Remove(e);
	}
	
	public void MakeNoise(Vector3 position, float size)
	{
		if(visibility != null)
		{
			if(visibility.GetVisibility() == false)
				return;
		}
		
		if(health.isDead) return;
		
		float noiseSize = size;
		
		bool showNoise = ShouldShowNoise;
		
		if(GogglesNoiseLevel == 0) showNoise = false;
		if(toolkit.goggles.GetGogglesStatus() == false) showNoise = false;
		
		ourNoiseZone.Setup(noiseSize, this.gameObject, showNoise);
	}
}
