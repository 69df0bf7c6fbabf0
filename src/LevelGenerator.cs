using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
	public GameObject TilePrefab;
	
	private DTileMap tileMap;
	
	public int MapSizeX = 50;
	public int MapSizeY = 25;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void SetupTiles()
	{
	}
}
