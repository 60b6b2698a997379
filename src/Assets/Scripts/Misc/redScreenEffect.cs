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
		sp.color = new Color(255f,255f,255f,255f);	
	}
	

	void OnEnable ()
	{
		sp.color = new Color(255f,255f,255f,255f);	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Color c = sp.color;
		c.a +=  Time.deltaTime * 0.1f;
		float newSize = transform.localScale.x;
		newSize -= Time.deltaTime  * 100;
	}

}
