/*
 * Moves the player's ball along a track running along +z or, after a right turn, along +x, inside
 * a band _movementWidth wide around the base class's path point. Each physics step reads input,
 * lets the base class advance the path point and detect sticking, then rebuilds the rigidbody
 * velocity: from input, plus a push off the last collided object while stuck, with a sideward cap
 * and no outward motion at the band edges. Update raises CollisionDetected at an edge whose swipe
 * detector reports a hit; trigger volumes switch the shared Player.direction and the plane angle.
 */
using UnityEngine;
using System;
using System.Collections;

public class BallController : BaseController
{
	//! constants
	const float UNSTUCK_FORCE_STATIC = 3.0f;
	/// <summary>
	/// Sideward speed added per physics step while stuck: 3 beside static obstacles, 12 when the
	/// collided object's parent is tagged Vehicle.
	/// </summary>
	const float UNSTUCK_FORCE_VEHICLES = 12.0f;
	//! parameters
	public AudioClip _sfxBallRoll;
	//! public params
	public float _minPosUpdateAmount = 0.01f;
	public float _maxPosUpdateAmount = 0.05f;
	/// <summary>
	/// Gap between the smoothed _posX and the input at which movement abruptness reaches its cap of
	/// 1.
	/// </summary>
	public float _maxCurrentTargetDiff = 0.4f;
	public float _sidewardsVelocityMultiplier = 1.5f;
	public float _sidewardsMaxAbsoluteVelocity = 12.0f;
	//! properties
	public float posX { get { return _posX; } }
	public bool isSwipping { get { return _isSwipping; } }
	//! privates
	float _posX = 0.0f;
	float _posUpdateAmountX = 0.0f;
	float _movementAbruptnessX = 0.0f;
	private float _timeSinceRollAudioStarted = 0.0f;
	//! debug
	private float _debugSpeedForward = 0.0f;
	private float _debugSpeedSidewards = 0.0f;
	private float _debugSpeedSum = 0.0f;
	private bool _debugStuckNasty = false;
	private int _debugStuckNastyDisplayedFrames = 0;
	//! swipping
	private bool _isSwipping = false;
	//! events
	public delegate void EventHandler(SwipeController.Direction direction);
	public event EventHandler CollisionDetected;
	public event EventHandler CollisionDetectLeftRight;
	//! onecheck
	private int numTriesToUnstuck = 0;
	/// <summary>
	/// Copy of the static Player.direction taken in SetState and on turn triggers; the physics and
	/// swipe code branch on this copy.
	/// </summary>
	private Player.MOVE_DIRECTION Mdirection;

	//! referneces
	private Player _player;
	#region UNITY FUNCTIONS
	void Awake()
	{
		_player = GameObject.Find("Player").GetComponent<Player>();
		Util.Assert(_player != null, "_player != null");
	}
	void Start()
	{
		Util.Assert(_sfxBallRoll != null, "_sfxBallRoll != null");
	}
	
	void OnDisable()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}

	public void setPathPos(Vector3 pos){
		pathPos = pos;
	}
	
	public override void SetState(Vector3 position, float currentVelocity)
	{
		base.SetState(position, currentVelocity);
		CalcVelocityWithModifier();
		// Only the cross-track coordinate is clamped to half the band width either side of
		// pathPos: x going forward, z after a right turn. Example: pathPos.x 0 and width 9 limit x
		// to [-4.5, 4.5].
		if(Player.direction == Player.MOVE_DIRECTION.FORWARD)
		{
			if(position.x <= pathPos.x - 0.5f * _movementWidth)
			{
				position.x = pathPos.x - 0.5f * _movementWidth;
			}
			if(position.x >= pathPos.x + 0.5f * _movementWidth)
			{
				position.x = pathPos.x + 0.5f * _movementWidth;
			}
		}
		else if (Player.direction == Player.MOVE_DIRECTION.RIGHT)
		{
			if(position.z <= pathPos.z -0.5f * _movementWidth)
			{
				position.z = pathPos.z - 0.5f * _movementWidth;
			}
			if(position.z >= pathPos.z + 0.5f * _movementWidth)
			{
				position.z = pathPos.z +0.5f * _movementWidth;
			}
		}
		Mdirection = Player.direction;
		transform.localPosition = position;
		// Starting velocity points along +z with a spin about x scaled by 1000; FixedUpdate
		// replaces the velocity on the next physics step according to Mdirection.
		rigidbody.velocity = new Vector3(0.0f,0.0f, _currentVelocityWithModifier);
		rigidbody.angularVelocity = new Vector3(1000.0f * _currentVelocityWithModifier, 0.0f, 0.0f);
	}
	
	IEnumerator WaitAndBackToBallAgain(float time)
	{
		yield return new WaitForSeconds(time);
		transform.parent.GetComponent<Player>().SwitchMode(Player.PlayerMode.PLAYER_MODE_BALL);
	}
	void FixedUpdate()
	{
		// Input comes first so abruptness uses this step's _inputX, and Iterate must run before
		// the stuck branch below because it refreshes _isStuck through CheckIfStuck.
		QueryInput();
		Iterate(Time.deltaTime);
		
		// Example: _posX 0 and _inputX 0.2 give 0.5; a gap of 0.4 or more gives 1. The smoothing
		// factor after it is 0.01 + 0.05 × abruptness, so _posX covers 1% to 6% of the gap per
		// step.
		_movementAbruptnessX = Mathf.Min(Mathf.Abs(_posX - _inputX) / _maxCurrentTargetDiff, 1.0f);
		
		_timeSinceRollAudioStarted += Time.deltaTime;
		
		if(_movementAbruptnessX > 0.7f && _timeSinceRollAudioStarted > 1.0f)
		{
			SoundManager.Instance.PlaySound(_sfxBallRoll, null);
			_timeSinceRollAudioStarted = 0;

		}
		// get lerp amount
		_posUpdateAmountX = _minPosUpdateAmount + _maxPosUpdateAmount * _movementAbruptnessX;

		// actual position
		_posX = Mathf.Lerp(_posX, _inputX, _posUpdateAmountX);
		

		Vector3 currPos = transform.localPosition;
		Vector3 vel = rigidbody.velocity;
		// Going forward the sideways x speed scales with input and forward speed: input 1,
		// multiplier 1.5 and speed 4 give 6. After a right turn x is the forward axis and the
		// sideways part goes to -z.
		if(Mdirection == Player.MOVE_DIRECTION.FORWARD)
		{
			vel.x = _inputX * _sidewardsVelocityMultiplier * _currentVelocityWithModifier;
			vel.z = _currentVelocityWithModifier;
		} 
		if(Mdirection == Player.MOVE_DIRECTION.RIGHT)
		{
			vel.z = - (_inputX * _sidewardsVelocityMultiplier * _currentVelocityWithModifier);
			vel.x = _currentVelocityWithModifier;
		}
		
		// While stuck the ball is pushed along x away from the last collided object, toward the
		// side of it the ball is already on; that object must have a parent for the tag check.
		if(_isStuck)
		{
			Util.Assert(_lastCollisionObject != null, "_lastCollisionObject != null");
			if(currPos.x < _lastCollisionObject.transform.position.x)
			{
				if(_lastCollisionObject.transform.parent.tag == "Vehicle")
				{
					vel.x -= UNSTUCK_FORCE_VEHICLES;
				}else
				{
					// Only this side counts attempts: 50 steps push, then one step without a push
					// resets the counter and the cycle repeats.
					if(numTriesToUnstuck < 50)
					{
						vel.x -= UNSTUCK_FORCE_STATIC;
						numTriesToUnstuck ++;
					}else if (numTriesToUnstuck >= 50)
					{
						numTriesToUnstuck = 0;
					}
				}
				
			}
			else
			{
				if(_lastCollisionObject.transform.parent.tag == "Vehicle")
				{
					vel.x += UNSTUCK_FORCE_VEHICLES;
				}
				else
				{
					vel.x += UNSTUCK_FORCE_STATIC;
				}
			}
		}
		
		// Caps sideways speed at ±_sidewardsMaxAbsoluteVelocity, on z after a right turn and on x
		// otherwise; with speed 10 and full input, 15 is cut to 12.
		if(Mdirection == Player.MOVE_DIRECTION.RIGHT)
			vel.z = Mathf.Clamp(vel.z, -1.0f * _sidewardsMaxAbsoluteVelocity, _sidewardsMaxAbsoluteVelocity);
		else if(vel.x > _sidewardsMaxAbsoluteVelocity)
			vel.x = _sidewardsMaxAbsoluteVelocity;
		else if(vel.x < -1.0f * _sidewardsMaxAbsoluteVelocity)
			vel.x = -1.0f * _sidewardsMaxAbsoluteVelocity;
				
		// bounds
		if(currPos.x < _pathPos.x - 0.5f * _movementWidth + 0.05f && Mdirection == Player.MOVE_DIRECTION.FORWARD)
		{
			// Within 0.05 of the left edge outward x speed is dropped, and a ball already past the
			// edge is set back onto it; the other branches do the same for the right edge and for
			// both z edges after a right turn.
			if(vel.x < 0)
				vel.x = 0;
			if(currPos.x < _pathPos.x - 0.5f * _movementWidth)
			{
				transform.localPosition = new Vector3(pathPos.x - 0.5f * _movementWidth, currPos.y, currPos.z);
			}
		}
		else if(currPos.x > _pathPos.x + 0.5f * _movementWidth - 0.05f && Mdirection == Player.MOVE_DIRECTION.FORWARD)
		{
			if(vel.x > 0)
				vel.x = 0;

			if(currPos.x > _pathPos.x + 0.5f * _movementWidth)
			{
				transform.localPosition = new Vector3(pathPos.x + 0.5f * _movementWidth, currPos.y, currPos.z);
			}
		}else if(currPos.z < _pathPos.z - 0.5f * _movementWidth + 0.05f && Mdirection == Player.MOVE_DIRECTION.RIGHT)
		{
			if(vel.z < 0)
				vel.z = 0;
			if(currPos.z < _pathPos.z - 0.5f * _movementWidth)
			{
				transform.localPosition = new Vector3(currPos.x, currPos.y, pathPos.z - 0.5f*_movementWidth);
			}
		}
		else if(currPos.z > _pathPos.z + 0.5f * _movementWidth - 0.05f && Mdirection == Player.MOVE_DIRECTION.RIGHT)
		{
			if(vel.z>0)
				vel.z = 0;
			if(currPos.z > _pathPos.z + 0.5f * _movementWidth)
			{
				transform.localPosition = new Vector3(currPos.x, currPos.y, pathPos.z + 0.5f*_movementWidth);
			}
		}

		// Reads the velocity left from the previous step, before the new one is written; a
		// near-still ball is lifted 0.03 and moved back 0.5 along z, and STUCK shows in the debug
		// overlay.
		if(rigidbody.velocity.magnitude < 0.001f)
		{
			// hop!
			currPos.y += 0.03f;
			currPos.z -= 0.5f;
			transform.position = new Vector3(transform.position.x, currPos.y, currPos.z);
			_debugStuckNasty = true;
			_debugStuckNastyDisplayedFrames = 0;
		}
		// write back to the member variables
		rigidbody.velocity = vel;

		// debug
		_debugSpeedForward = vel.z;
		_debugSpeedSidewards = Mathf.Abs(vel.x);
		_debugSpeedSum = Mathf.Sqrt(vel.x*vel.x + vel.z*vel.z);
		
		// Resyncs the along-track coordinate of the path point to where physics actually carried
		// the ball, overriding Iterate's advance; the cross-track coordinate is left as it was.
		if(Mdirection == Player.MOVE_DIRECTION.LEFT)
		{
			_pathPos = new Vector3(currPos.x, _pathPos.y, _pathPos.z);
		}else if(Mdirection == Player.MOVE_DIRECTION.FORWARD)
		{
			_pathPos = new Vector3(_pathPos.x, _pathPos.y, currPos.z);
		}
		else if (Mdirection == Player.MOVE_DIRECTION.RIGHT)
		{
			_pathPos = new Vector3(currPos.x, _pathPos.y, _pathPos.z);
		}
		

	}
	
	void Update()
	{
		if (transform.position.y < -0.7f)
		{
			transform.position = new Vector3(transform.position.x, - 0.0f, transform.position.z);
		}

		// boundary check
		if(transform.parent == null)
			return;

		if(transform.parent.GetComponent("SwipeController") == null)
			return;
		
		Vector3 posCurr = transform.localPosition;
		// sideways offset from the path: x going forward, -z after a right turn (where x is forward)
		float side = Mdirection == Player.MOVE_DIRECTION.RIGHT ? _pathPos.z - posCurr.z : posCurr.x - _pathPos.x;

		// With width 9 the left test needs side below -4.4, a leftward input and the left detector
		// hit; CollisionDetected is invoked without a null check, so a handler must be subscribed.
		if(side < - 0.5f * _movementWidth + 0.1f && _inputX < 0 && SwipeController.leftDetectorHit)
		{
			CollisionDetected(SwipeController.Direction.LEFT);
			SetSwipeState(true);
		} 
		else if(side > 0.5f * _movementWidth - 0.1f && _inputX > 0 && SwipeController.rightDetectorHit)
		{
			CollisionDetected(SwipeController.Direction.RIGHT);
			SetSwipeState(true);
		}
		else
		{
			// Any other frame clears the swipe state, so a true set by ApplyAutoSwipe lasts only
			// until the next Update that gets past the parent checks.
			SetSwipeState(false);
		}
	}
	
	void OnGUI()
	{
		if(_showInfo)
		{
			VisualDebug.RenderBar(100, 100, 200, 30, 0, 10, _currentVelocityWithModifier, "speed" );
			VisualDebug.RenderBar(100, 150, 200, 30, 0, 25, _debugSpeedForward, "vel forward" );
			VisualDebug.RenderBar(100, 190, 200, 30, 0, 25, _debugSpeedSidewards, "vel sidewards" );
			VisualDebug.RenderBar(100, 230, 200, 30, 0, 25, _debugSpeedSum, "vel sum" );
			
			if(_debugStuckNasty)
			{
				_debugStuckNastyDisplayedFrames ++;
				
				if(_debugStuckNastyDisplayedFrames > 120)
				{
					_debugStuckNasty = false;
				}
				SimpleUI.DrawText(400, 300, "STUCK!", Color.red, TextAnchor.UpperLeft);
			}
			
		}
	}

	#endregion

	public void SetSwipeState(bool value)	
	{
		_isSwipping = value;
	}
	
	/// <summary>
	/// Briefly raises the parent SwipeController's lerpSpeed to 100, detaches the ball for one
	/// frame, then reattaches it, restores the speed and clears the swipe state; the ball must
	/// start parented to that controller.
	/// </summary>
	public IEnumerator ApplyManualSwipe(SwipeController.Direction direction)
	{
		SwipeController swipeController = transform.parent.GetComponent<SwipeController>();
		float lastSpeed = swipeController.lerpSpeed;
		swipeController.lerpSpeed = 100.0f;
		transform.parent = null;
		yield return null;
		transform.parent = swipeController.transform;
		swipeController.lerpSpeed = lastSpeed;
		SetSwipeState(false);
	}
	
	public IEnumerator ApplyAutoSwipe(SwipeController.Direction direction)
	{
		SetSwipeState(true);
		
		yield return new WaitForSeconds(1.0f);
		
		SetSwipeState(false);
	}

	/// <summary>
	/// Swipe tags only raise CollisionDetectLeftRight, which needs a subscriber; turn tags set the
	/// shared Player.direction, and right or straight turns also store the trigger's z or x in
	/// _savePathPos and set the plane angle to 90 or 0.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "SwipeLeft"){
			CollisionDetectLeftRight(SwipeController.Direction.LEFT);
		}
		else if(collider.tag == "SwipeRight"){
			CollisionDetectLeftRight(SwipeController.Direction.RIGHT);
		}else if(collider.tag == "rightturn"){
			Player.direction = Player.MOVE_DIRECTION.RIGHT;
			Mdirection = Player.direction;
			_savePathPos.z = collider.transform.position.z;
			_player._planeController._angle = 90f;
		}else if(collider.tag == "leftturn"){
			Player.direction = Player.MOVE_DIRECTION.LEFT;
			Mdirection = Player.direction;
		}else if(collider.tag == "movestraight"){
			Player.direction = Player.MOVE_DIRECTION.FORWARD;
			Mdirection = Player.direction;
			_savePathPos.x = collider.transform.position.x;
			_player._planeController._angle = 0;
		}else if(collider.tag == "rotationColliderLow"){
			transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX;
		}
	}
	
}
