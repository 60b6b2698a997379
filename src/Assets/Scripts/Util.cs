/*
 * Logs a failed assertion as an error; execution continues.
 */
using UnityEngine;

public static class Util
{
	public static void Assert(bool condition, string message)
	{
		if (!condition)
		{
			Debug.LogError("Assertion failed: " + message);
		}
	}
}
