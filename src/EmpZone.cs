/*
 * EMP blast volume. Trigger enter and exit keep a list of the colliders inside, and ActivateEMP
 * starts a 0.4 second effect window. The next Update pulses every listed collider once through
 * Vzzzum and clears isActive; the window only decides when the hit particles stop. Vzzzum damages
 * Health owners and shuts down the first matching device among mines, traps, cameras, computers,
 * stations and lasers.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmpZone : MonoBehaviour
{
	//These are the objects in the zone, hit when the EMP goes off
	private List<Collider> ObjectsInsideZone;
	
	//how long to remain active for
	private float killingOff;
	
	public float Damage;
	public float force;
	public float stunTime;
	
	//EMP Particle Systems
	public ParticleSystem EMPHit;
	public ParticleSystem EMPPost;
	public ParticleSystem EMPLightning;
	public ParticleSystem Darken;
	
	public bool isActive;
	
	// Use this for initialization
	private void Start()
	{
		// Created in Start; OnTriggerEnter checks for null, so contacts before then are dropped.
		ObjectsInsideZone = new List<Collider>();
	}
	
	public void ActivateEMP()
	{
		killingOff = 0.4f;
		isActive = true;
		audio.Play();
		EMPHit.enableEmission = true;
		EMPPost.Emit(40);
		EMPLightning.Emit(120);
		Darken.Emit(1);
		AudioController.Play("EMPcrackle", transform);
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (killingOff > 0f)
		{
			killingOff -= 1f * Time.deltaTime;
		}
		else
		{
			isActive = false;
			EMPHit.enableEmission = false;
		}
		if (isActive)
		{
			// Iterates a copy so destroyed colliders can be removed from the list during the loop.
			Collider[] array = ObjectsInsideZone.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				Collider collider = array[i];
				if (collider == null)
				{
					ObjectsInsideZone.Remove(collider);
				}
				else
				{
					Vzzzum(collider);
				}
			}
			// Cleared after one pass, so each activation pulses the zone once.
			isActive = false;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (ObjectsInsideZone != null)
		{
			if (!ObjectsInsideZone.Contains(other))
			{
				ObjectsInsideZone.Add(other);
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (ObjectsInsideZone.Contains(other))
		{
			ObjectsInsideZone.Remove(other);
		}
	}
	
	private void Vzzzum(Collider other)
	{
		if (other.gameObject.name.StartsWith("Window"))
		{
			return;
		}
		// The parent and the player are never affected, nor are slope pieces.
		if (other.transform != transform.parent)
		{
			if (other.gameObject.CompareTag("Player"))
			{
				return;
			}
			if (other.gameObject.name.StartsWith("Slope") || other.gameObject.name.StartsWith("RoofSlope"))
			{
				return;
			}
			Health health = other.transform.GetComponent<Health>();
			if (health != null && !health.isDead)
			{
				// Tesla shooters are hit only if they carry a TeslaBot, and with this zone rather
				// than its parent as attacker.
				if (health.gameObject.name.StartsWith("AdvancedShooter_Tesla"))
				{
					TeslaBot teslaBot = other.transform.GetComponent<TeslaBot>();
					if (teslaBot != null)
					{
						health.DoHit(Damage, transform, null, force);
					}
				}
				else
				{
					health.DoHit(Damage, transform.parent, null, force);
				}
			}
			// The else-if chain disables at most one device per collider, checked in this order;
			// computers and stations are shut off by zeroing their health.
			Mine mine = other.GetComponent<Mine>();
			if (mine != null)
			{
				mine.Deactivate();
			}
			else
			{
				ElecTrap elecTrap = other.GetComponent<ElecTrap>();
				if (elecTrap != null)
				{
					elecTrap.Activate(false);
				}
				else
				{
					SecCam secCam = other.GetComponent<SecCam>();
					if (secCam != null)
					{
						secCam.Disable(true);
					}
					else
					{
						Computer computer = other.GetComponent<Computer>();
						if (computer != null)
						{
							computer.ourHealth.SetHealth(0f);
						}
						else
						{
							SecurityStation station = other.GetComponent<SecurityStation>();
							if (station != null)
							{
								station.ourHealth.SetHealth(0f);
							}
							else
							{
								Laser laser = other.GetComponent<Laser>();
								if (laser != null)
								{
									laser.Activate(false);
									laser.beenHacked = true;
								}
							}
						}
					}
				}
			}
		}
	}
}
