// Stand-in for the GlitchEffect image effect: holds its settings.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
	public float intensity;
}
