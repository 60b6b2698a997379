using UnityEngine;

public class OnHItMagnet : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}
	
	//for magnetic glow Mesh
	public static bool Hit = false;
	
	void Awake()
	{
		
	}
	void OnTriggerEnter(Collider Other)
	{
	    if (Other.transform.tag == "Player")
	    {
		// Static flag shared by all instances. Nothing in this class resets it.
		Hit = true;
	    }
	}
}
