/*
 * Keeps the movement state for a controller that follows a path point: the point advances along z,
 * or along x after a turn, at the current speed times an optional speed modifier, and a 0-to-1
 * transition amount grows after each SetState. Subclasses call QueryInput and then Iterate each
 * step; ReportCollision records the obstacle that CheckIfStuck later uses to flag a stall. The
 * static _savePathPos is shared by every controller.
 */
using UnityEngine;

public class BaseController : ExtendedMonoBehaviour
{
	// protected params
	public float _movementWidth = 9.0f;
	public float _movementHeight = 4.0f;
	
	public float _baseVelocity = 4.0f;
	public float _accelerationSpeedIncrease = 10.0f;
	public float _accelerationSpeedDecrease = 2.0f;
	//! time for transition between normal/speedgate speed
	public float _timeForTransition = 3.0f;

	public bool _showInfo;
	//! tilt controls
	public TiltControls _tiltControls;
	
	// protected variables
	protected Vector3 _pathPos = new Vector3();
	protected Vector3 _initialPathPos = new Vector3();

	//safesave pathPos
	public static Vector3 _savePathPos = new Vector3();

	protected float _inputX = 0.0f;
	protected float _inputY = 0.0f;
	
	protected float _currentVelocity = 0.0f;
	protected float _currentVelocityWithModifier = 0.0f;
	protected SpeedModifier _speedModifier;
	protected float _timeSinceTransitionStart = 0.0f;
	protected float _transitionAmount = 0.0f;
	
	protected Vector3 _lastPosition = new Vector3();
	protected bool _isStuck = false;
	protected CollidableObject _lastCollisionObject = null;
	protected bool wardashActive;
	//! accesors
	
	public Vector3 pathPos
	{
		get{ return _pathPos;}
		set{ _pathPos = value;}
		
	}
	public float currentVelocity { get { return _currentVelocity; } }
	public float currentVelocityWithMultiplier { get { return _currentVelocityWithModifier; } }
	
	//! other variables
	public float transitionAmount{ get { return _transitionAmount;} }
	
	#region PROTECTED METHODS
	public void Awake()
	{
		Util.Assert(rigidbody != null, "rigidbody != null");
		Util.Assert(_tiltControls != null, "_tiltControls != null");
		
		_initialPathPos = transform.position;
		Reset();
	}
	
	public virtual void Reset()
	{
		_pathPos = _initialPathPos;
		SetState(_initialPathPos, _baseVelocity);
		_timeSinceTransitionStart = 0.0f;
	}

	/// <summary>
	/// Only the along-track coordinate of the path point is taken from position, chosen by the
	/// static Player.direction, and the transition timer restarts.
	/// </summary>
	public virtual void SetState(Vector3 position, float currentVelocity)
	{
		if (Player.direction == Player.MOVE_DIRECTION.FORWARD)
		{
			_pathPos.z = position.z;
		}
		if (Player.direction == Player.MOVE_DIRECTION.LEFT)
		{
			_pathPos.x = position.x;
		}
		if (Player.direction == Player.MOVE_DIRECTION.RIGHT)
		{
			_pathPos.x = position.x;
		}
		_currentVelocity = currentVelocity;
		_timeSinceTransitionStart = 0.0f;
	}
	
	
	
	public virtual void SetSpeedModifier(SpeedModifier speedModifier)
	{
		_speedModifier = speedModifier;
	}	
	
	/// <summary>
	/// Tilt values replace the stored input only when they move by more than 0.1: stored 0.3
	/// ignores a tilt of 0.35 but takes 0.45. The joystick is read only while both inputs are
	/// exactly 0 and must pass 0.5. Holding R places the object at the path point's x and y with z
	/// 5.
	/// </summary>
	protected void QueryInput()
	{
		float threshold = 0.1f;
		if(Mathf.Abs(_inputX - _tiltControls.getAmountX()) > threshold)
		{
			_inputX = _tiltControls.getAmountX();
		}
		if(Mathf.Abs(_inputY - _tiltControls.getAmountY()) > threshold)
		{
			_inputY = _tiltControls.getAmountY();
		}
		if(_inputX == 0 && _inputY == 0){
			float joystickMoveX = Input.GetAxisRaw ("Horizontal");
			float joystickMoveY = Input.GetAxisRaw ("Vertical");
			if (Mathf.Abs(joystickMoveX) > 0.5f)
			{
				_inputX =1.0f * joystickMoveX;
			}
			if (Mathf.Abs(joystickMoveY) > 0.5f)
			{
				_inputY =1.0f * joystickMoveY;
			}
		}
		if(Input.GetKey(KeyCode.R))
			transform.position= new Vector3(_pathPos.x, _pathPos.y, 5.0f);
	}
	
	protected void CalcVelocityWithModifier()
	{
		if(_speedModifier != null)
		{
			// Example: speed 4 with a modifier at 1.5 gives 6.
			_currentVelocityWithModifier = _currentVelocity * _speedModifier.currAmount;
		}else
		{
			_currentVelocityWithModifier = _currentVelocity;
		}
	}
	
	// check if got stuck
	public virtual void ReportCollision(CollidableObject obj)
	{
		Util.Assert(obj != null, "obj != null");
		_lastCollisionObject = obj;
	}

	/// <summary>
	/// Stuck means an obstacle is recorded and z advanced no more than 1 unit per second since the
	/// last call, so under 0.02 at delta 0.02; moving on again clears the flag and forgets the
	/// obstacle.
	/// </summary>
	private void CheckIfStuck(float delta)
	{
		float velTolerance = 1.0f;
		float min = velTolerance * delta;
		if(_lastCollisionObject != null && transform.position.z <= _lastPosition.z + min)
		{
			if(!_isStuck)
			{
				_isStuck = true;
				Util.Assert(_lastCollisionObject != null, "_lastCollisionObject != null");
			}
		}else
		{
			if(_isStuck)
			{
				_isStuck = false;
				_lastCollisionObject	 = null;
			}
		}
		_lastPosition = transform.position;
	}
	
	protected void Iterate(float delta)
	{
		// Stuck detection runs first, and the modifier updates before the speed is recomputed so
		// the path point moves by this step's value; left moves it toward -x, right toward +x.
		CheckIfStuck(delta);
		if(_speedModifier != null)
		{
			_speedModifier.Update(delta);
		}
		CalcVelocityWithModifier();
		if(Player.direction == Player.MOVE_DIRECTION.FORWARD)
		{
			_pathPos.z += _currentVelocityWithModifier * delta;
		}
		else if (Player.direction == Player.MOVE_DIRECTION.LEFT)
		{
			_pathPos.x -= _currentVelocityWithModifier * delta;
		}
		else if (Player.direction == Player.MOVE_DIRECTION.RIGHT)
		{
			_pathPos.x += _currentVelocityWithModifier * delta;
		}
		_timeSinceTransitionStart += delta;
		// Example: 1.5 s after SetState with _timeForTransition 3 gives 0.5, clamped at 1.
		_transitionAmount = Mathf.Clamp01(_timeSinceTransitionStart / _timeForTransition);
	}

	#endregion
}
