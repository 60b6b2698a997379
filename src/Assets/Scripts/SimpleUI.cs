/*
 * Draws a coloured GUI label anchored at a point.
 */
using UnityEngine;

public static class SimpleUI
{
	const float WIDTH = 200.0f;
	const float HEIGHT = 20.0f;

	//! (x, y) is the text's anchor point
	public static void DrawText(float x, float y, string text, Color colour, TextAnchor anchor)
	{
		// TextAnchor counts UpperLeft to LowerRight row by row. MiddleCenter (4) gives column 1
		// and row 1, so the rect moves 100 left and 10 up.
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		Color previous = GUI.color;
		GUI.color = colour;
		GUI.Label(new Rect(x - column * WIDTH * 0.5f, y - row * HEIGHT * 0.5f, WIDTH, HEIGHT), text);
		GUI.color = previous;
	}
}
