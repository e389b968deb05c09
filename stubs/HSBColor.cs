// Stand-in for the HSBColor add-on: a hue/saturation/brightness colour (hue 0..1) with a real conversion to
// and from RGB.
using System;
using UnityEngine;

/// <summary>
/// Converts between RGB and hue/saturation/brightness, taking hue from the largest channel and
/// rebuilding RGB from one of six hue sectors.
/// </summary>
public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b) : this(h, s, b, 1f) { }

	public HSBColor(float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color color)
	{
		float max = Math.Max(color.r, Math.Max(color.g, color.b)), min = Math.Min(color.r, Math.Min(color.g, color.b)), delta = max - min;
		float h = 0;
		if (delta > 0) {
			if (max == color.r) h = (color.g - color.b) / delta;
			else if (max == color.g) h = 2 + (color.b - color.r) / delta;
			else h = 4 + (color.r - color.g) / delta;
			h = Mathf.Repeat(h / 6, 1);
		}
		return new HSBColor(h, max > 0 ? delta / max : 0, max, color.a);
	}

	public static Color ToColor(HSBColor hsb)
	{
		float h = Mathf.Repeat(hsb.h, 1) * 6, s = Mathf.Clamp01(hsb.s), v = Mathf.Clamp01(hsb.b);
		int sector = (int)h % 6;
		float f = h - (int)h, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
		switch (sector) {
		case 0: return new Color(v, t, p, hsb.a);
		case 1: return new Color(q, v, p, hsb.a);
		case 2: return new Color(p, v, t, hsb.a);
		case 3: return new Color(p, q, v, hsb.a);
		case 4: return new Color(t, p, v, hsb.a);
		default: return new Color(v, p, q, hsb.a);
		}
	}

	public Color ToColor() { return ToColor(this); }
}
