using UnityEngine;

public static class VisualDebug
{
	//! a bar filled from the left by value within min..max
	public static void RenderBar(float x, float y, float w, float h, float min, float max, float value, string label)
	{
		float fill = Mathf.Clamp01((value - min) / (max - min));
		DrawBar(x, y, w, h, x, x + w * fill, value, label);
	}

	//! a bar filled from its middle, right for positive values, left for negative ones
	public static void RenderPosNegBar(float x, float y, float w, float h, float min, float max, float value, string label)
	{
		float fill = Mathf.Clamp01((value - min) / (max - min));
		DrawBar(x, y, w, h, x + w * 0.5f, x + w * fill, value, label);
	}

	private static void DrawBar(float x, float y, float w, float h, float from, float to, float value, string label)
	{
		GUI.Box(new Rect(x, y, w, h), "");
		GUI.Box(new Rect(from < to ? from : to, y, Mathf.Abs(to - from), h), "");
		GUI.Label(new Rect(x + 4.0f, y, w, h), label + ": " + value.ToString("0.00"));
	}
}
