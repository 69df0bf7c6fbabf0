/*
 * Sets scale 1.5 and a random pulse speed and phase, then tints the emission and light with the
 * main cube's inverted glow colour, moved 10% toward white.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour
{
	float pulseSpeed;
	float phase;

	Vector3 Vec3(float x)
	{
		return new Vector3(x, x, x);
	}

	void Start()
	{
		transform.localScale = Vec3(1.5f);

		pulseSpeed = Random.Range(4.0f, 8.0f);
		phase = Random.Range(0f, 2f * Mathf.PI);
	}

	void Update()
	{
		var color = SENBDLGlobal.mainCube.glowColor;
		color.r = 1.0f - color.r;
		color.g = 1.0f - color.g;
		color.b = 1.0f - color.b;
		color = Color.Lerp(color, Color.white, 0.1f);

		// sin·0.49+0.51 spans 0.02 to 1; squared, the brightness spans 0.0004 to 1 and never
		// reaches zero.
		color *= Mathf.Pow(Mathf.Sin(Time.time * pulseSpeed + phase) * 0.49f + 0.51f, 2f);

		renderer.material.SetColor("_EmissionColor", color);
		light.color = color;
	}
    
    
}
