/*
 * Each frame, sends the scale unchanged to the shader and blits the camera image through the
 * material.
 */
using UnityEngine;


/// Pixelate post effect
///
/// Pixelate effect. Similar to what you can achieve by significantly
/// downsizing and upsampling using the nearest filter.
[AddComponentMenu("Colorful/Pixelate")]
[ExecuteInEditMode]
public class CC_Pixelate : CC_Base
{
	/// Net size, number of pixels
	public float scale = 80.0f;


	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_scale", scale);

		Graphics.Blit(source, destination, material);
	}
}
