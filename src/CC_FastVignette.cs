/*
 * Scales its two 0–100 settings into shader ranges and blits the camera image through the
 * material.
 */
using UnityEngine;


/// Fast vignette post effect
///
/// Implements fast dark vignette.
[AddComponentMenu("Colorful/Fast Vignette")]
[ExecuteInEditMode]
public class CC_FastVignette : CC_Base
{
	/// How sharp vignette effect will be
	public float sharpness = 10; // 0 ... 100

	/// How dark vignette should be.
	public float darkness = 30; // 0 ... 100


	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// The defaults of 10 and 30 become 0.1 and 0.6.
		material.SetFloat("_sharpness", sharpness * 0.01f);
		material.SetFloat("_darkness", darkness * 0.02f);

		Graphics.Blit(source, destination, material);
	}
}
