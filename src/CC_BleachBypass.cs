/*
 * Each frame, passes amount to the shader and blits the camera image through the material.
 */
using UnityEngine;


/// Bleach bypass post effect
///
/// Bleach bypass is a photographic processing technique originally
/// used to increase the latitude of the film (allowing recovery of
/// overexposed highlights), used widely in cinema.
///
/// Bleach bypass processing leaves a large amount of silver in the
/// emulsion, resulting in a high contrast image with a low color
/// saturation.
[AddComponentMenu("Colorful/Bleach Bypass")]
[ExecuteInEditMode]
public class CC_BleachBypass : CC_Base
{
	/// Effect amount
	public float amount = 1.0f;

   
	/// <summary>
	/// Unity calls this after the camera renders. The material property creates the material on the
	/// first call, so no setup is needed beforehand.
	/// </summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_amount", amount);

		Graphics.Blit(source, destination, material);
	}
}
