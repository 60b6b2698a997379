/*
 * Makes a Light flicker: whenever a random countdown between min and max seconds runs out, the
 * attached Light's enabled state flips and a new countdown is drawn.
 */
using UnityEngine;

public class LightOnOff : MonoBehaviour 
{
		private float timer = 0.0f;
		public float min = 0.1f;
		public float max = 0.7f;
		
		// Use this for initialization
		void Start() 
		{
				SetNewTime();
		}
		
		// Update is called once per frame
		void Update() 
		{
				// Subtracting deltaTime counts real seconds, so a 0.4 draw lasts about 0.4 s at
				// any frame rate.
				timer -= Time.deltaTime;
				if (timer <= 0.0f)
				{
						SetNewTime();
						
						if (GetComponent<Light>().enabled)
						{
								TurnLightState(false);
						}
						else
						{
								TurnLightState(true);
						}
				}
		}
		
		private void SetNewTime()
		{
				timer = Random.Range(min, max);
		}
		
		private void TurnLightState(bool state)
		{
				GetComponent<Light>().enabled = state;
		}
}
