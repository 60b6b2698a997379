using UnityEngine;

public class SetPosition : MonoBehaviour
{
	public GameObject Target;

	public float XOffset ;
	public float YOffset ;




		// Use this for initialization
		void  Awake ()
	{
		gameObject.transform.position = new Vector3 (Target.transform.position.x + XOffset,Target.transform.position.y + YOffset,Target.transform.position.z);
		
		}
		
		// Use this for initialization
		void  Start ()
	{
	

		}
		
		// Update is called once per frame
		void  Update ()
	{
	
		// Re-applied every frame to follow Target; Z is taken unchanged, only X and Y get offsets.
		gameObject.transform.position = new Vector3 (Target.transform.position.x + XOffset,Target.transform.position.y + YOffset,Target.transform.position.z);
		
		}
}
