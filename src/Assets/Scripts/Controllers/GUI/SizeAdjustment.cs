/*
 * Scales its object uniformly once, in Awake, by a factor picked from the object's name: 1.18 for
 * Anchor and the two game-over panel clones, 1.13 for LoadingAnim, and 1 for any other name.
 */
using UnityEngine;

public class SizeAdjustment : MonoBehaviour {

	private float sizeFactor = 1;
	void Awake () 
	{
		if(gameObject.name == "Anchor")
		{
			sizeFactor = 1.18f;
		}
		if(gameObject.name == "PanelGameOverAwesome(Clone)")
		{
			sizeFactor = 1.18f;
		}
		if(gameObject.name == "PanelGameOverSorry(Clone)")
		{
			sizeFactor = 1.18f;
		}
		if(gameObject.name == "LoadingAnim")
		{
			sizeFactor = 1.13f;
		}
		
		// Example: an Anchor with scale (1,1,1) ends up at (1.18,1.18,1.18).
		transform.localScale = new Vector3(transform.localScale.x * sizeFactor, transform.localScale.y * sizeFactor, transform.localScale.z * sizeFactor);
	}
}
