// Stand-in for Unity's standard-assets Vignetting image effect: holds its settings.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
	public float intensity = 1f;
	public float blur;
}
