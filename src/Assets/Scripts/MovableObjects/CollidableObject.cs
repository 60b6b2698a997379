using UnityEngine;

public class CollidableObject : MonoBehaviour
{
	//! where a crumpled plane is thrown: "left", "right" or anything else for up
	public string MoveTowards = "";
	//! "wall" or any other obstacle type
	public string _type = "obstacle";

	private Player _player;

	void Awake()
	{
		_player = GameObject.Find("Player").GetComponent<Player>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			_player.SetCollided(_type, this);
		}
	}
}
