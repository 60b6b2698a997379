/*
 * Fades a white-tinted UISprite in from fully transparent, raising its alpha by 0.1 per second so
 * it turns opaque after about ten seconds; every enable makes it transparent again.
 */
using UnityEngine;

public class redScreenEffect : MonoBehaviour
{
	UISprite sp;
	
	void Awake ()
	{
		sp = transform.gameObject.GetComponent<UISprite>();	
	}
	void Start ()
	{
		sp.color = new Color(1f,1f,1f,0f);	
	}
	

	void OnEnable ()
	{
		sp.color = new Color(1f,1f,1f,0f);	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Color c = sp.color;
		c.a +=  Time.deltaTime * 0.1f;
		sp.color = c;
		float newSize = transform.localScale.x;
		newSize -= Time.deltaTime  * 100;
	}

}
