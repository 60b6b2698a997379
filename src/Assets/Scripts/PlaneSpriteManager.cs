using UnityEngine;
using MiniJSON;


public class PlaneSpriteManager : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
