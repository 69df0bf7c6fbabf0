/*
 * Holds two tile colours for other code; its Update is empty.
 */
using UnityEngine;

public class LevelColourManager : MonoBehaviour
{
	
	public Color TileColour;
	public Color ExteriorTileColour;

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
	
}
