/*
 * Serializable hue, saturation and lightness colour with alpha. Hue h is in degrees from 0 to 360,
 * and s, l and a run from 0 to 1. It converts to and from Unity Color both explicitly and through
 * implicit operators.
 */
using UnityEngine;

[System.Serializable]
public struct HSLColor
{
	public float h;
	public float s;
	public float l;
	public float a;

	public HSLColor(float h, float s, float l, float a)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = a;
	}

	public HSLColor(float h, float s, float l)
	{
		this.h = h;
		this.s = s;
		this.l = l;
		this.a = 1f;
	}

	public HSLColor(Color c)
	{
		HSLColor temp = FromRGBA(c);
		h = temp.h;
		s = temp.s;
		l = temp.l;
		a = temp.a;
	}

	public static HSLColor FromRGBA(Color c)
	{
		float h, s, l;
		float a = c.a;
		float cmin = Mathf.Min(Mathf.Min(c.r, c.g), c.b);
		float cmax = Mathf.Max(Mathf.Max(c.r, c.g), c.b);

		l = (cmin + cmax) / 2f;

		// A grey has no chroma, so its hue and saturation are both 0.
		if (cmin == cmax) {
			s = 0;
			h = 0;
		}
		else {
			float delta = cmax - cmin;
			// Pure red (1,0,0) gives l=0.5 and delta=1, so s=1/(1+0)=1.
			s = (l <= 0.5f) ? (delta / (cmax + cmin)) : (delta / (2f - (cmax + cmin)));
			h = 0;
			if (c.r == cmax) {
				h = (c.g - c.b) / delta;
			}
			else if (c.g == cmax) {
				h = 2f + (c.b - c.r) / delta;
			}
			else if (c.b == cmax) {
				h = 4f + (c.r - c.g) / delta;
			}
			// Each sector offset (0 red, 2 green, 4 blue) times 60 gives degrees, and Repeat folds
			// negatives: magenta gives -1, then -60, then 300.
			h = Mathf.Repeat(h * 60f, 360f);
		}

		return new HSLColor(h, s, l, a);
	}

	public Color ToRGBA()
	{
		float r, g, b;
		float a = this.a;

		float m2 = (l <= 0.5f) ? (l * (1 + s)) : (l + s - l * s);
		float m1 = 2f * l - m2;

		if (s == 0f) {
			r = g = b = l;
		}
		else {
			// Each channel samples the same ramp, with red offset by +120 degrees and blue by −120
			// degrees.
			r = Value(m1, m2, h + 120f);
			g = Value(m1, m2, h);
			b = Value(m1, m2, h - 120f);
		}

		return new Color(r, g, b, a);
	}

	/// <summary>
	/// Rises from n1 to n2 over 0–60 degrees, holds n2 until 180, falls back by 240, then stays at
	/// n1.
	/// </summary>
	static float Value(float n1, float n2, float hue)
	{
		hue = Mathf.Repeat(hue, 360f);
		if (hue < 60f) {
			return n1 + (n2 - n1) * hue / 60f;
		}
		if (hue < 180f) {
			return n2;
		}
		if (hue < 240f) {
			return n1 + (n2 - n1) * (240f - hue) / 60f;
		}
		return n1;
	}

	public override string ToString()
	{
		return string.Format("H: {0} S: {1} L: {2} A: {3}", h, s, l, a);
	}

	public static implicit operator HSLColor(Color src)
	{
		return HSLColor.FromRGBA(src);
	}

	public static implicit operator Color(HSLColor src)
	{
		return src.ToRGBA();
	}
}
