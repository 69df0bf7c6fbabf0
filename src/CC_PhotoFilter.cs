/*
 * Each frame, sends the filter colour and density unchanged to the shader and blits the camera
 * image through the material.
 */
using UnityEngine;


/// Photo filter post effect
///
/// Just replicates known color temperature photo filters.
[ExecuteInEditMode]
[AddComponentMenu("Colorful/Photo Filter")]
public class CC_PhotoFilter : CC_Base
{
	/// Target color
	public Color color = new Color(1, 0.5f, 0.2f, 1);

	/// Effect density
	public float density = 0.35f; // 0 ... 1


	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetColor("_rgb", color);
		material.SetFloat("_density", density);

		Graphics.Blit(source, destination, material);
	}
}
