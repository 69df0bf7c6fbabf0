// Stand-in for HSBColor (community colour script): hue, saturation, brightness and alpha, all 0..1.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float d = max - min;
		float hue = 0f;
		if (d > 0f)
		{
			if (max == color.r) hue = (color.g - color.b) / d;
			else if (max == color.g) hue = 2f + (color.b - color.r) / d;
			else hue = 4f + (color.r - color.g) / d;
			hue /= 6f;
			if (hue < 0f) hue += 1f;
		}
		return new HSBColor(hue, max > 0f ? d / max : 0f, max, color.a);
	}

	public Color ToColor()
	{
		float v = Mathf.Clamp01(b), sat = Mathf.Clamp01(s);
		float hh = (h - Mathf.Floor(h)) * 6f;
		int i = (int)hh % 6;
		float f = hh - (int)hh;
		float p = v * (1f - sat), q = v * (1f - sat * f), t = v * (1f - sat * (1f - f));
		switch (i)
		{
			case 0: return new Color(v, t, p, a);
			case 1: return new Color(q, v, p, a);
			case 2: return new Color(p, v, t, a);
			case 3: return new Color(p, q, v, a);
			case 4: return new Color(t, p, v, a);
			default: return new Color(v, p, q, a);
		}
	}
}
