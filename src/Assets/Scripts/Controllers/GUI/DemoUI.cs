/*
 * Logs a line when a GUI control sends the OnGoPressed message and changes no state.
 */
using UnityEngine;

public class DemoUI : MonoBehaviour
{
	void OnGoPressed( GameObject sender )
	{
		Debug.Log( "Go Pressed" );
	}
}
