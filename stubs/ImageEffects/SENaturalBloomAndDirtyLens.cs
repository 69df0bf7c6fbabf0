// Stand-in for Sonic Ether's natural bloom and dirty lens image effect: holds its settings.
using UnityEngine;

public class SENaturalBloomAndDirtyLens : MonoBehaviour
{
	public float lensDirtIntensity = 0.05f;
	public Texture2D lensDirtTexture;
}
