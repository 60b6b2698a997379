using UnityEngine;

public class ChaseTtack : MonoBehaviour
{
	//! the block the endless track starts with; it is never moved
	public bool firstBlock = false;
	public bool canMove = false;

	private Player _player;
	private ModularBox _box;

	void Awake()
	{
		_player = GameObject.Find("Player").GetComponent<Player>();
		_box = GetComponent<ModularBox>();
	}

	void Update()
	{
		if (!canMove && _player.position.z > transform.position.z + _box.zScale)
		{
			canMove = true;
			ChaseTrackManager.Instance.numberOfTracksToRandomize += 1;
		}
	}

	//! moves the block just past the block furthest ahead and resets what it carries
	public void moveChaseTrack()
	{
		float end = transform.position.z;
		foreach (Transform track in transform.parent)
		{
			float trackEnd = track.position.z + track.GetComponent<ModularBox>().zScale;
			if (trackEnd > end)
				end = trackEnd;
		}
		transform.position = new Vector3(transform.position.x, transform.position.y, end);
		canMove = false;

		foreach (PickupItem item in GetComponentsInChildren<PickupItem>(true))
		{
			item.Reset();
			item.ActivateObjectAndChildren(true);
		}
		foreach (CarController car in GetComponentsInChildren<CarController>(true))
		{
			car.gameObject.SetActive(true); // a sonic boom switches cars off
			car.Reset();
		}
	}
}
