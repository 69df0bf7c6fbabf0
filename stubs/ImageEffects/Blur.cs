// Stand-in for Unity's standard-assets Blur image effect: holds its settings.
using UnityEngine;

public class Blur : MonoBehaviour
{
	public float blurSize = 3f;
}
