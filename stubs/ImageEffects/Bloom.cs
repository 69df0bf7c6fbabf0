// Stand-in for Unity's standard-assets Bloom image effect: holds its settings.
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 0.5f;
	public float flareRotation;
}
