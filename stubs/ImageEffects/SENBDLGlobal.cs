// Stand-in for the natural bloom demo's globals: the main cube whose glow colour the orbiting cubes follow.
using UnityEngine;

public static class SENBDLGlobal
{
	public static SENBDLMainCube mainCube;
}

public class SENBDLMainCube : MonoBehaviour
{
	public Color glowColor = Color.white;

	void Awake()
	{
		SENBDLGlobal.mainCube = this;
	}
}
