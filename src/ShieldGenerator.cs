using UnityEngine;

public class ShieldGenerator : MonoBehaviour
{
	public Health owningObjectHealth;
	
	public Health ourHealth;
	
	public tk2dSprite ourSprite;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ourHealth.isDead == true)
		{
			ourSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
	}
}
