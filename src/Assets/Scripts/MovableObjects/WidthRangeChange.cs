/*
 * Eases the movement width of both the ball and plane controllers toward a target read from a
 * widthRange trigger's WidthAmount component. OnTriggerEnter stores the target and arms the easing
 * only when the active mode's width differs; Update then moves the plane width toward it and
 * copies the result to the ball, so both widths stay equal.
 */
using UnityEngine;


public class WidthRangeChange : MonoBehaviour {
	// privs
	private Player _player;
	private BallController _ballController;
	private PlaneController _planeController;
	bool onTriggerEnter;

	// pubs
	public float _widthRange = 9f;
	public float _speed = 1f;
	private void Awake()
	{
		_player = GameObject.Find("Player").GetComponent<Player>();
		Util.Assert(_player != null, "_player != null");
		//! Get ball and plane controler 

		_ballController = _player._ballController;
		_planeController = _player._planeController;
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag !="widthRange")
		{
			return;
		}
		WidthAmount _collider = other.GetComponent<WidthAmount>();
		Util.Assert(_collider != null, "_collider != null");
		

		_widthRange = _collider._Amount;
		// Entering a zone whose target equals the current width leaves the flag as it was.
		if ((_player.playerMode == Player.PlayerMode.PLAYER_MODE_BALL && _ballController._movementWidth != _widthRange) ||
			(_player.playerMode == Player.PlayerMode.PLAYER_MODE_PLANE && _planeController._movementWidth != _widthRange))
			onTriggerEnter = true;
		

	}
	
	void Update()
	{
		// Nothing here clears the flag, so once armed the easing keeps running toward the latest
		// target.
		if (!onTriggerEnter)
		{
			return;
		}
		// Example: width 9, target 5, delta 0.02 and speed 1 give 8.92; each frame covers the same
		// fraction of the remaining gap, so the width approaches the target without overshooting.
		float a = Mathf.Lerp(_planeController._movementWidth, _widthRange, Time.deltaTime * _speed);
		_planeController._movementWidth = a;
		_ballController._movementWidth = a;
	  
	}
	
	void Update1() {
		
		if (!onTriggerEnter)
		{
			return;
		}
		if (_planeController._movementWidth - _widthRange < 0)	
		{
			if (_ballController._movementWidth < _widthRange && _player.playerMode == Player.PlayerMode.PLAYER_MODE_BALL)
			{
				_ballController._movementWidth = Mathf.Lerp(_ballController._movementWidth,_widthRange,Time.deltaTime);
				if (_ballController._movementWidth > _widthRange)
				{
					_ballController._movementWidth = _widthRange;
					onTriggerEnter = false;
				}
				_planeController._movementWidth = _ballController._movementWidth;
			}
			
			else if (_planeController._movementWidth < _widthRange && _player.playerMode == Player.PlayerMode.PLAYER_MODE_PLANE)
			{
				_planeController._movementWidth = Mathf.Lerp(_planeController._movementWidth,_widthRange,Time.deltaTime * 1000);
				if (_planeController._movementWidth > _widthRange)
				{
					_planeController._movementWidth = _widthRange;
					onTriggerEnter = false;
				}
				_ballController._movementWidth = _planeController._movementWidth;
			}
	    }
		else if (_planeController._movementWidth - _widthRange > 0)		 
		{
			if (_ballController._movementWidth > _widthRange && _player.playerMode == Player.PlayerMode.PLAYER_MODE_BALL)
			{
				_ballController._movementWidth = Mathf.Lerp(_ballController._movementWidth,_widthRange,Time.deltaTime * 1000);
				if (_ballController._movementWidth < _widthRange)
				{
					_ballController._movementWidth = _widthRange;
					onTriggerEnter = false;
				}
				_planeController._movementWidth = _ballController._movementWidth;
			}
			
			else if (_planeController._movementWidth > _widthRange && _player.playerMode == Player.PlayerMode.PLAYER_MODE_PLANE)
			{
				_planeController._movementWidth = Mathf.Lerp(_planeController._movementWidth,_widthRange,Time.deltaTime * 1000);
				if (_planeController._movementWidth < _widthRange)
				{
					_planeController._movementWidth = _widthRange;
					onTriggerEnter = false;
				}
				_ballController._movementWidth = _planeController._movementWidth;
			}
		}
	}
}
