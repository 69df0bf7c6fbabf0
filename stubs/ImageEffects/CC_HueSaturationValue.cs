// Stand-in for Colorful's Hue/Saturation/Value effect, built on CC_Base like its siblings in src/.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Hue, Saturation, Value")]
public class CC_HueSaturationValue : CC_Base
{
	public float hue;
	public float saturation;
	public float value;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_hue", hue);
		material.SetFloat("_saturation", saturation);
		material.SetFloat("_value", value);

		Graphics.Blit(source, destination, material);
	}
}
