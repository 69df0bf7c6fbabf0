/*
 * Hands the level count to the shader as a float and blits the camera image through the material.
 */
using UnityEngine;


/// Posterize post effect
///
/// Posterizes colors.
[AddComponentMenu("Colorful/Posterize")]
[ExecuteInEditMode]
public class CC_Posterize : CC_Base
{
	/// Number of color levels
	public int levels = 4;
	

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_levels", (float)levels);

		Graphics.Blit(source, destination, material);
	}
}
