/*
 * Keeps at most one child. With probability SpawnChance it draws a child weighted by its
 * SocketRule.Chance, destroys the rest and then this component; otherwise it destroys the whole
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocketManager : MonoBehaviour {

	[Range(0,1)]
	public float SpawnChance = 1f;
	
	// Use this for initialization
	void Start () {
	
		Debug.Log("Socket Mgr");
	
		float c = Random.value;
		
		if (c <= SpawnChance)
		{
			List<Transform> possibleSocketContents = new List<Transform>();
			foreach(Transform child in transform)
			{
				SocketRule r = child.GetComponent<SocketRule>();
				
				if (r == null)
				{
					possibleSocketContents.Add(child);
					continue;
				}
				
				// Chance 3 adds three entries; Chance 0 or less leaves the child unpickable.
				for (int j=0;j<r.Chance;j++)
				{
					possibleSocketContents.Add(child);
				}
			}
			
			Transform chosen = possibleSocketContents[Random.Range(0,possibleSocketContents.Count)];
			
			foreach(Transform child in transform)
			{
				if (child != chosen)
				{
					Destroy(child.gameObject);
				}
			}
			
			Destroy(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
