/*
 * Each frame, passes a displacement and amount to the shader and blits the camera image through
 * the material.
 */
using UnityEngine;


/// Double vision post effect
///
/// Replicates the double vision effect when eyes are out of focus
/// or eye sight is lost.
[ExecuteInEditMode]
[AddComponentMenu("Colorful/Double Vision")]
public class CC_DoubleVision : CC_Base
{
	/// Displacement vector
	public Vector2 displace = new Vector2(0.7f, 0f);

	/// Effect amount
	public float amount = 1f;
    
    
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Converts the pixel displacement to screen fractions, so 0.7 on a 1400-wide screen gives
		// 0.0005.
		material.SetVector("_displace", new Vector2(displace.x / Screen.width,
                                                    displace.y / Screen.height));

		material.SetFloat("_amount", amount);

		Graphics.Blit(source, destination, material);
	}
}
