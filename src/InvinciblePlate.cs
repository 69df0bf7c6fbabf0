using UnityEngine;

public class InvinciblePlate : MonoBehaviour {

	DTileMap tileMap;
	
	int ourX;
	int ourY;
	
	// Use this for initialization
	public void Setup(int x, int y, DTileMap t)
	{
		tileMap = t;	
		ourX = x;
		ourY = y;
	}
	
	// Update is called once per frame
	void Update () {
		if(tileMap.map_data[ourX,ourY].GetTileType() != TileType.Indestructible){
			Destroy(gameObject);
		}
	}
}
