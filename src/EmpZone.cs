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
			Health component = other.transform.GetComponent<Health>();
			if (component != null && !component.isDead)
			{
				if (component.gameObject.name.StartsWith("AdvancedShooter_Tesla"))
				{
					TeslaBot component2 = other.transform.GetComponent<TeslaBot>();
					if (component2 != null)
					{
						component.DoHit(Damage, transform, null, force);
					}
				}
				else
				{
					component.DoHit(Damage, transform.parent, null, force);
				}
			}
			Mine component3 = other.GetComponent<Mine>();
			if (component3 != null)
			{
				component3.Deactivate();
			}
			else
			{
				ElecTrap component4 = other.GetComponent<ElecTrap>();
				if (component4 != null)
				{
					component4.Activate(false);
				}
				else
				{
					SecCam component5 = other.GetComponent<SecCam>();
					if (component5 != null)
					{
						component5.Disable(true);
					}
					else
					{
						Computer component6 = other.GetComponent<Computer>();
						if (component6 != null)
						{
							component6.ourHealth.SetHealth(0f);
						}
						else
						{
							SecurityStation component7 = other.GetComponent<SecurityStation>();
							if (component7 != null)
							{
								component7.ourHealth.SetHealth(0f);
							}
							else
							{
								Laser component8 = other.GetComponent<Laser>();
								if (component8 != null)
								{
									component8.Activate(false);
									component8.beenHacked = true;
								}
							}
						}
					}
				}
			}
		}
	}
}
