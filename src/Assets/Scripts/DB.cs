/*
 * Reads and writes integer PlayerPrefs and seeds first-launch values.
 */
using UnityEngine;

public static class DB
{
	//! first-launch values, written only where nothing is saved yet
	public static void SetDB()
	{
		SetDefault("KEY_FOR__PLANE_LOCKED_FIRE_PLANE", 1);
		SetDefault("KEY_FOR__PLANE_LOCKED_BEAST_PLANE", 1);
		SetDefault("KEY_FOR__PLANE_LOCKED_LEAF_PLANE", 1);
		SetDefault("KEY_FOR__PLANE_LOCKED_LIGHTNING_PLANE", 1);
		SetDefault("KEY_FOR__PLANE_LOCKED_WATER_PLANE", 1);
		SetDefault("KEY_FOR_LAUNCH_FIRST_TIME", 1);
		SetDefault("KEY_FOR_INDEX_OF_SELECTED_PLANE", 5);
	}

	public static int getIntForKey(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// The value comes first here, the reverse of PlayerPrefs.SetInt.
	/// </summary>
	public static void setIntForKey(int value, string key)
	{
		PlayerPrefs.SetInt(key, value);
	}

	private static void SetDefault(string key, int value)
	{
		// The HasKey check lets SetDB run on every launch without overwriting saved values.
		if (!PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.SetInt(key, value);
		}
	}
}
