// Stand-in for Colorful's Analog TV effect, built on CC_Base like its siblings in src/.
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Analog TV")]
public class CC_AnalogTV : CC_Base
{
	public float distortion = 0.2f;
	public float scanlinesIntensity = 2f;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_distortion", distortion);
		material.SetFloat("_scanlinesIntensity", scanlinesIntensity);

		Graphics.Blit(source, destination, material);
	}
}
