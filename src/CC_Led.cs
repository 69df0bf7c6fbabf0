/*
 * Each frame, sends the element count and brightness unchanged to the shader and blits the camera
 * image through the material.
 */
using UnityEngine;


/// Led post effect
///
/// Red Green Blue led matrix like effect.
[AddComponentMenu("Colorful/LED")]
[ExecuteInEditMode]
public class CC_Led : CC_Base
{
	/// Number of led elements.
	public float scale = 80.0f;

	/// Effect amount.
	public float brightness = 1.0f;


	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_scale", scale);
		material.SetFloat("_brightness", brightness);

		Graphics.Blit(source, destination, material);
	}
}
