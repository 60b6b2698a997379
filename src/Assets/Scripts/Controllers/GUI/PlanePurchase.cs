/*
 * Shows this object's children only while its x position lies strictly between leftLimit and
 * rightLimit. Once the object leaves that range it hides them, which it does only while the first
 * child is still active.
 */
using UnityEngine;

public class PlanePurchase : MonoBehaviour {

	public float rightLimit;
	public float leftLimit;

	void Update () 
	{
		if((transform.position.x > leftLimit) && (transform.position.x < rightLimit))
		{
			foreach(Transform child in gameObject.transform)
			{
				child.gameObject.SetActive(true);
			}
		}
		else if(transform.GetChild(0).gameObject.activeSelf == true)
		{
			foreach(Transform child in gameObject.transform)
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
