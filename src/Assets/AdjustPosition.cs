using UnityEngine;

public class AdjustPosition : MonoBehaviour 
{
	public GameObject Target;

	// Use this for initialization
	void OnEnable () 
	{
		// Snaps to Target every time the object is enabled, not only on the first enable.
		gameObject.transform.position = Target.transform.position;
	}
}
