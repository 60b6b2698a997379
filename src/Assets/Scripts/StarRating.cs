/*
 * Shows a rating by turning on the first N of five star objects and turning off the rest; for
 * example, 3 turns off indices 3 and 4.
 */
using UnityEngine;


 
public class StarRating : MonoBehaviour
{

		GameObject[] Stars ; 


		// Use this for initialization
    public void SetStars(GameObject[] _stars)
	{
		Stars =_stars;
	}
		
    public void ActivateStars(int _RATEVALUE)
    {
				Debug.Log ("No Of Stars To SEt " + _RATEVALUE);
		
				for (int i= 0; i<_RATEVALUE; i++) {
						Stars [i].SetActive (true);
				}
	
		for (int i = 5-_RATEVALUE, x= 0; x<i; x++) {
						
						Stars [4-x].SetActive (false);
				}



		}
		
}
