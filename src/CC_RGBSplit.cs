/*
 * Converts amount and angle into shader values and blits the camera image through the material.
 */
using UnityEngine;


/// RGB split post effect
///
/// Demonstrates the RGB split effect.
[AddComponentMenu("Colorful/RGB Split")]
[ExecuteInEditMode]
public class CC_RGBSplit : CC_Base
{
	/// Effect amount
	public float amount;

	/// Effect angle
	public float angle;
    

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_rgbShiftAmount", amount * 0.001f);
		// The angle is in radians, as Mathf.Cos and Mathf.Sin expect. The amount is scaled by
		// 0.001, so 5 becomes 0.005.
		material.SetFloat("_rgbShiftAngleCos", Mathf.Cos(angle));
		material.SetFloat("_rgbShiftAngleSin", Mathf.Sin(angle));

		Graphics.Blit(source, destination, material);
	}
}
