/*
 * Returns Screen.width and Screen.height converted to float.
 */
using UnityEngine;

public static class ScreenUtil
{
	public static float getWidth()
	{
		return Screen.width;
	}

	public static float getHeight()
	{
		return Screen.height;
	}
}
