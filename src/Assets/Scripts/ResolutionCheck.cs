/*
 * Sets this object's scale once at start from the screen width: 1136 and 2048 get their own sizes,
 * and anything else gets 1024 by 768.
 */
using UnityEngine;

public class ResolutionCheck : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{

		if (Screen.width == 1136) 
		{
						gameObject.transform.localScale = new Vector3 (1136, 640, 1); 
				} 
		else if (Screen.width == 2048) 
		{
			gameObject.transform.localScale = new Vector3 (2048, 1536, 1); 
		}
				else 
				{
						gameObject.transform.localScale = new Vector3 (1024, 768, 1 ); 
				}
	}
}
