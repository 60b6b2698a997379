/*
 * Holds game-wide settings in static fields; volume and effects default to 0.5.
 */
using UnityEngine;

public class Global : MonoBehaviour 
{
	public static float Brightness;
	public static float Volume = 0.5f;
	public static float Fx = 0.5f;
	public static float Senstivity;
}
