/*
 * Spawns hazards around this object at start: two mines, two security cameras, two lasers set
 * active, and one guard, each at a fixed or random offset from its position.
 */
using UnityEngine;

public class ArrayShip : MonoBehaviour
{
	public GameObject securityCamera, mine, laser, guard;

	// Use this for initialization
	void Start ()
	{
		AddMines();
		AddSecurityCameras();
		AddLasers();
		AddGuard(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void AddMines()
	{
		for (int i=0;i<1;i++)
		{
			// Integer Random.Range excludes its maximum, so this mine's x offset is -7 to -4 and
			// the next one's is 3 to 6.
			Instantiate(mine, transform.position + new Vector3(Random.Range(-7,-3), 10f, 0f), Quaternion.identity);
			Instantiate(mine, transform.position + new Vector3(Random.Range(3,7), 10f, 0f), Quaternion.identity);
		}
	}
	
	private void AddSecurityCameras()
	{
		for (int i=0;i<2;i++)
		{
			Instantiate(securityCamera, transform.position + new Vector3((i==0)?-15:15, 10f, 0f), Quaternion.identity);
		}
	}
	
	private void AddLasers()
	{
		for (int i=0;i<2;i++)
		{
			GameObject lz = Instantiate(laser, transform.position + new Vector3((i==0)?-20:20, 2f, 0f), Quaternion.identity) as GameObject;
			lz.GetComponent<Laser>().activeOnStart = true;
		}
	}
	
	private void AddGuard(int count)
	{
		for (int i=0;i<count;i++)
		{
			Instantiate(guard, transform.position + new Vector3(Random.Range(-10,10), 3f, 0f), Quaternion.identity);
		}
	}
}
