/*
 * Each frame sets the main texture offset to scrollSpeed times game time, scrolling it steadily.
 */
using UnityEngine;

public class SimpleTextureScroll : MonoBehaviour {

	public Vector2 scrollSpeed;

	void Start () 
	{
	}

	void Update () 
	{
		Vector2 offset = scrollSpeed * Time.time;
		renderer.material.SetTextureOffset("_MainTex", offset);
	}
}
