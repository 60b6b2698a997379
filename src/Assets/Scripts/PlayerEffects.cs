/*
 * Declares two public string constants; only the first has the class-name prefix.
 */
using UnityEngine;

public class PlayerEffects : MonoBehaviour {

	public const string GOT_A_CLOSE_PASS = "PlayerEffects.GOT_A_CLOSE_PASS";
	
	public const string SONIC_BOOM_ACTIVATED = "SONIC_BOOM_ACTIVATED";
	
}
