/*
 * Moves a car along its local right axis once the player comes near, through a small drive-state
 * machine, and restores its start position from world or local coordinates depending on the game
 * mode. Movement runs only while the game is running or a life is about to end, never for cars
 * flagged standsStill, and never once the player has passed the car or _kamigemEnabled is set. A
 * sonic boom message hides cars close ahead of the player.
 */
using UnityEngine;

public class CarController : ExtendedMonoBehaviour
{
	const float HALF_CAR_LENGTH = 4.0f;

	// params
	public float acceleration = 3.0f;
	public float deceleration = 6.0f;
	public float maxSpeed = 6.0f;

	public float activationDistance = 50.0f;
	public float distanceTillStop = 60.0f;

	public bool _printLogs = false;
	public bool standsStill = false;

	Player _player = null;
	bool _frozen = false;

	/// <summary>
	/// Runs NOT_STARTED, ACCELERATING, DRIVING, DECELERATING, COMPLETE in order; COMPLETE leaves
	/// the car where it stopped.
	/// </summary>
	private enum DriveState
	{
		NOT_STARTED,
		ACCELERATING,
		DRIVING,
		DECELERATING,
		COMPLETE
	}

	//! definition for the starting postion used for reset
	public Vector3 _initialPos  = new Vector3();

	// temporary variables
	DriveState _driveState = DriveState.NOT_STARTED;
	float _distanceDriven = 0.0f;
	float _currSpeed = 0.0f;
	//! Gamelogic
	private GameObject gameLogic;
	
	#region UNITY FUNCTIONS
	void Awake()
	{
		_player = GameObject.Find("Player").GetComponent<Player>();
		Util.Assert(_player != null, "_player != null");

		gameLogic = GameObject.Find("GameLogic");

		if (gameLogic.GetComponent<GameLogic>().gameMode.Equals(GameMode.NormalMode))
		{
			_initialPos = transform.position;
		}
		else
		{
			_initialPos = transform.localPosition;
		}
		Reset();
		Messenger.AddListener<string>(PlayerEffects.SONIC_BOOM_ACTIVATED,HandleMessages);
	}

	void OnEnable()
	{
		_driveState = DriveState.NOT_STARTED;
		_distanceDriven = 0.0f;
		_currSpeed = 0.0f;

		transform.localPosition = _initialPos;
	}
	
	/// <summary>
	/// Start captures the start position again, after OnEnable has already placed the car.
	/// </summary>
	void Start()
	{

		if (gameLogic.GetComponent<GameLogic>().gameMode.Equals(GameMode.NormalMode))
		{
			_initialPos = transform.position;
		}
		else
		{
			_initialPos = transform.localPosition;
		}

	}

	public void Reset()
	{
		gameLogic = GameObject.Find("GameLogic");
		_driveState = DriveState.NOT_STARTED;
		_distanceDriven = 0.0f;
		_currSpeed = 0.0f;
		if (gameLogic.GetComponent<GameLogic>().gameMode.Equals(GameMode.NormalMode))
		{
			transform.position = _initialPos;
		}
		else
		{
			transform.localPosition = _initialPos;
		}
	}
	
	/// <summary>
	/// Freeze and Unfreeze must alternate; they toggle this component so Update stops or resumes.
	/// </summary>
	public void Freeze()
	{
		Util.Assert(!_frozen, "_frozen == false");
		_frozen = true;
		this.enabled = false;
	}

	public void Unfreeze()
	{
		Util.Assert(_frozen, "_frozen == true");
		_frozen = false;
		this.enabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		// The player counts as past once its z exceeds the car's z plus half a car length.
		if (transform.position.z + HALF_CAR_LENGTH < _player.position.z || gameLogic.GetComponent<GameLogic>()._kamigemEnabled)
			return;
		else{
			if (gameLogic.GetComponent<GameLogic>().gameState.Equals(GameState.RUNNING) ||
			  	gameLogic.GetComponent<GameLogic>().gameState.Equals(GameState.LIFEISABOUTTOEND))
			{
				if (!standsStill)
				{
					switch (_driveState)
					{
					case DriveState.NOT_STARTED:
						// Example: a car at z 100 with activation distance 50 starts when the
						// player passes z 50.
						if (_player.position.z > transform.position.z - activationDistance)
						{
							_driveState = DriveState.ACCELERATING;
							ActivateObjectAndChildren(true);
						}
						break;
					case DriveState.ACCELERATING:
						// With the defaults the car reaches 6 after 2 s, having covered about 6
						// units.
						_currSpeed += acceleration * Time.deltaTime;
						if (_currSpeed >= maxSpeed)
						{
							_currSpeed = maxSpeed;
							_driveState = DriveState.DRIVING;
						}
						break;
					case DriveState.DECELERATING:
						_currSpeed -= deceleration * Time.deltaTime;
						if (_currSpeed <= 0.0f)
						{
							_currSpeed = 0.0f;
							_driveState = DriveState.COMPLETE;
						}
						break;
					}
			
			
					if (_driveState == DriveState.ACCELERATING || _driveState == DriveState.DRIVING ||
				    	_driveState == DriveState.DECELERATING)
					{
						float deltaDriven = Time.deltaTime * _currSpeed;
				
						Vector3 updatedPos = transform.position + transform.right * deltaDriven;
				
						_distanceDriven += deltaDriven;
				
						transform.position = updatedPos;

						// Distance includes the acceleration phase; with the defaults,
						// deceleration at 6 stops the car in about 1 s and 3 more units.
						if (_driveState == DriveState.DRIVING && _distanceDriven > distanceTillStop)
						{
							_driveState = DriveState.DECELERATING;
						}
					}
				}
			}
		}
	}
	
	public void HandleMessages(string type){
		switch(type)
		{
		case PlayerEffects.SONIC_BOOM_ACTIVATED:
			// Any car whose front is less than 60 ahead of the player, including ones already
			// behind it, is deactivated; every other message type throws.
			float distance = (transform.position.z + HALF_CAR_LENGTH) - _player.position.z;
			if (distance < 60f)
				gameObject.SetActive(false);
			break;
		default:
			throw new System.Exception("Unsupported message type!");
		}
	}
	
	#endregion
}
