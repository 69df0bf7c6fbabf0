// Stand-in for Unity's standard-assets SunShafts image effect: holds its settings.
using UnityEngine;

public class SunShafts : MonoBehaviour
{
	public Color SunColor = Color.white;
}
