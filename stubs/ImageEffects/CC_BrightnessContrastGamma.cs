// Stand-in for Colorful's Brightness/Contrast/Gamma effect, built on CC_Base like its siblings in src/.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Brightness, Contrast, Gamma")]
public class CC_BrightnessContrastGamma : CC_Base
{
	public float brightness;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_brightness", brightness);

		Graphics.Blit(source, destination, material);
	}
}
