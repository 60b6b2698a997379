/*
 * Runs the checkpoint the player must reach before a countdown ends. Start places it 100 units
 * ahead of the plane in z and starts a 22-second timer. While the game-state messages say the game
 * is running, Update counts the timer down and shows the z distance to whichever of plane or ball
 * is active. When the Player enters the trigger, the count rises, the timer is reset by count, the
 * player is repaired and progress and score go to DB. After 0.3 seconds the marker jumps further
 * ahead, and running out of time opens the game-over panel.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
[RequireComponent (typeof (LODGroup))]
public class Marker : MonoBehaviour {

	//---------------------------------------------------------------------------------------------------------------//
	//	Inspector
	//---------------------------------------------------------------------------------------------------------------//
	#region Inspector
	[SerializeField] GameObject[] displayObjects = new GameObject[DisplayObjectCount];
	#endregion
	
	//---------------------------------------------------------------------------------------------------------------//
	//	Public
	//---------------------------------------------------------------------------------------------------------------//
	#region Public
	[SerializeField] Mesh[] countMeshes = new Mesh[10];

	/// <summary>
	/// Played on each activation; Start asserts that it is set.
	/// </summary>
	[SerializeField] AudioClip notificationSound;
	#endregion

	[SerializeField]
	string reachedMessage = "Marker %c !";
	[SerializeField]
	string timeOutMessage = "Out of time";
	//---------------------------------------------------------------------------------------------------------------//
	//	Private
	//---------------------------------------------------------------------------------------------------------------//
	#region Private
	int activationCount = 0;
	/// <summary>
	/// Set to spawnDistance.z, which is 100, on each activation rather than to any distance
	/// travelled; the score formula multiplies by it.
	/// </summary>
	int distance = 0;
	private float timeRemaining = 0.0f;
	private bool updateTime = true;
	// Position - does not change z, z set to plane or ball z value
	/// <summary>
	/// The spawn distance.
	/// DO NOT REMOVE 100 UNITS IN Z, This is to ensure deadlock doesn't occur
	/// </summary>
	private Vector3 spawnDistance = new Vector3(0.0f, 0.0f, 100.0f);
	private PlaneController planeController;
	/// <summary>
	/// Countdown for each of the first six markers, and the base that CalculateRemainingTime adds
	/// to for later markers.
	/// </summary>
	private float timeToReachMarker = 22f; // wait for what time before timeout
	private BallController ballController;
	/// <summary>
	/// Last rounded distance, kept so the HUD is updated only when the whole-unit value changes.
	/// </summary>
	private int prevDistance;
	#endregion
	
	/// <summary>
	/// True only after GAME_STARTED or GAME_RESUMED until a pausing, ending or tutorial state
	/// arrives (see StateChanged); while it is false, Update does nothing.
	/// </summary>
	bool update;
	GameObject playerObject;
	Player player;

	//---------------------------------------------------------------------------------------------------------------//
	//	Accessors
	//---------------------------------------------------------------------------------------------------------------//
	#region Accessors
	public int Distance{
		get{return distance;}
	}
	
	public int ActivationCount{
		get{return activationCount;}
	}

	public bool NewMarkerAchieved{
		get{return newMarkerAchieved;}
	}
	#endregion
	
	//---------------------------------------------------------------------------------------------------------------//
	//	MonoBehaviour methods
	//---------------------------------------------------------------------------------------------------------------//
	#region MonoBehaviour
	void Awake ()
	{
		Messenger.AddListener<string>("GameMessage.GAME_STARTED", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_PAUSED", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_RESUMED", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_OVER", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_ENDED", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_TUTORIAL", new Callback<string>(StateChanged));
		Messenger.AddListener<string>("GameMessage.GAME_KAMISCREEN", new Callback<string>(StateChanged));
		Messenger.AddListener<bool> ("PlayerMessage.KAMI_GEM_USED", new Callback<bool> (KamiGemUsed));

		// Both keys are cleared on every Awake, so each run starts with no new-marker flag and a
		// zero score until OnTriggerEnter writes them.
		DB.setIntForKey(0, "KEY_FOR_NEW_MARKER_ACHIEVED");
		DB.setIntForKey(0, "KEY_FOR_CURRENT_SCORE");
    }
	bool newMarkerAchieved;
    int highestMarkerReached = 0;
	// Use this for initialization
	void Start () {
		Util.Assert(notificationSound != null, "Marker sound not set");
		// Position = above plane or ball
		playerObject = GameObject.Find("Player");
		player = playerObject.GetComponent<Player>();
		Util.Assert(playerObject != null, "Marker could not retrieve player");
		// The true argument includes inactive children, which UpdateDistance needs because it
		// picks plane or ball by whichever one is active.
		planeController = playerObject.GetComponentsInChildren<PlaneController>(true)[0];
		ballController = playerObject.GetComponentsInChildren<BallController>(true)[0];
		Util.Assert(planeController != null, "Marker could not retrieve PlaneController from player");
		Util.Assert(ballController != null, "Marker could not retrieve BallController from player");
		
		Vector3 planeZ = new Vector3(0.0f, 0.0f, planeController.transform.position.z);
		// The marker starts 100 units ahead of the plane in z, with x and y at zero.
		PlaceMarker(spawnDistance + planeZ);

		// Initial time process
		timeRemaining = timeToReachMarker;
		DisplayTime(Mathf.CeilToInt(timeRemaining)); // Ceil so that player sees 22-21-...-1-0

		// Activate displayed objects
		foreach(GameObject obj in displayObjects)
		{
			obj.SetActive(true);
		}

		// With the first-launch flag at 1, the countdown stays frozen until the first activation,
		// where CalculateRemainingTime sets updateTime back to true.
		if(DB.getIntForKey("KEY_FOR_LAUNCH_FIRST_TIME") == 1)
		{
			updateTime = false;
		}

        highestMarkerReached = DB.getIntForKey("KEY_FOR_NO_OF_MARKER");
        UiManager.Instance._panelLogicHUD.UpdateHighestMarkerCount(highestMarkerReached);
		UiManager.Instance._panelLogicHUD.UpdateCurrentMarkerCount(0);
		UpdateDistance();
	}
	
    // Update is called once per frame
    void Update()
    {
        if (update)
        {
			if(updateTime)
			{
            	UpdateTime();
			}
            UpdateDistance();
        }
    }
    void OnDestroy()
	{
		Messenger.RemoveListener<bool> ("PlayerMessage.KAMI_GEM_USED", new Callback<bool> (KamiGemUsed));
	}
    void KamiGemUsed(bool revived)
    {
		// Adds 10 seconds to whatever time remains, unlike an activation, which sets the time
		// outright.
		timeRemaining += gemIncreaseInSec;
       	DisplayTime(Mathf.CeilToInt(timeRemaining));
    }

	void UpdateTime()
	{
		// The countdown continues until the time drops below -1, so 0 stays on screen for about a
		// second. For example, 0.2 shows 1, -0.5 shows 0 (the ceiling), and only a value below -1
		// ends the run.
		if(timeRemaining > -1)
		{
			// Comparing the ceiling before and after the step limits HUD calls to one per whole
			// second crossed.
			float previous = Mathf.CeilToInt(timeRemaining);
			timeRemaining -= Time.deltaTime;
			int current = Mathf.CeilToInt(timeRemaining);
			if(previous != current)
			{	
				DisplayTime(current);
			}
		}
		else
		{
			// Clearing update stops both the timer and the distance refresh, so game over is
			// triggered once.
			update = false;
			GameOverHandler _panelGameOverCtrl = GameOverHandler.GetInstance();
			_panelGameOverCtrl.gameObject.SetActive(true);
			_panelGameOverCtrl.show(GameOverCause.OUTOFTIME);
			UiManager.Instance.DeathMessage.DisplayDeathMessage(timeOutMessage);
		}
	}

	void TimeOut()
	{
		GameLogic logic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
		logic.GameOver(GameState.OUTOFTIME);
	}

	void UpdateDistance()
	{
		// Update distance
		float change = 0.0f;
		if(planeController.gameObject.activeSelf)
		{
			// Only the z gap is measured; it is positive while the marker is still ahead.
			change = this.gameObject.transform.position.z - planeController.transform.position.z;
		}
		else if (ballController.gameObject.activeSelf)
		{
			change = this.gameObject.transform.position.z - ballController.transform.position.z;
		}
		// Rounding is upward, so a gap of 3.2 shows 4. Negative gaps, with the marker behind, are
		// not shown, but prevDistance still records them.
		int roundedChange = Mathf.CeilToInt(change);
		if (prevDistance != roundedChange && roundedChange >= 0)
				DisplayDistance(roundedChange);
		prevDistance = roundedChange;

	}

	public void StateChanged(string state)
	{
		// State strings not listed leave update unchanged.
		switch(state)
		{
		case "GameMessage.GAME_STARTED":
		case "GameMessage.GAME_RESUMED":
			update = true;
			break;
		case "GameMessage.GAME_PAUSED":
		case "GameMessage.GAME_OVER":
		case "GameMessage.GAME_ENDED":
		case "GameMessage.GAME_TUTORIAL":
		case "GameMessage.GAME_KAMISCREEN":
			update = false;
			break;
		}
	}

	/// <summary>
	/// Raises the trigger enter event.
	/// Responsible for the marker activation
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other)
	{
		// IsInvoking covers the 0.3 seconds before the marker moves away, so staying in or
		// re-entering the trigger during that time counts only once.
		if(other.tag == "Player" && !IsInvoking("OffsetMarker"))
		{
			activationCount++;

			// Always 100, because spawnDistance is never changed.
			distance = (int)spawnDistance.z;

			CalculateRemainingTime(activationCount);
			DisplayTime(Mathf.CeilToInt(timeRemaining));

			string str = reachedMessage.Replace("%c",activationCount.ToString());
			UiManager.Instance._panelLogicHUD.DisplayMarkerMessage(str, 1.5f);

			// Play
			SoundManager.Instance.PlaySound(notificationSound, null, 0.0f);

			RepairPlayer();

			DB.setIntForKey(playerObject.GetComponent<Player>().numTokens, "KEY_FOR_NO_OF_TOKEN_COINS");
			
			if(activationCount > highestMarkerReached)
			{
				DB.setIntForKey(activationCount, "KEY_FOR_NO_OF_MARKER");
				newMarkerAchieved = true;
				DB.setIntForKey(1, "KEY_FOR_NEW_MARKER_ACHIEVED");
			}

			// Update Number count
			UiManager.Instance._panelLogicHUD.UpdateCurrentMarkerCount(activationCount);
			// Example: the third marker with 5 tokens collected this run gives 3 * 100 + 5 * 10 =
			// 350.
			int score = ActivationCount * Distance + player.numTokensInOnePlay*10;
			DB.setIntForKey(score, "KEY_FOR_CURRENT_SCORE");
			// The delay keeps the marker in place briefly; the overload without parameters is
			// called by its name string.
			Invoke("OffsetMarker", 0.3f);
		}
	}
	
	void RepairPlayer()
	{
		player.RepairPlayer();
	}
	
	void PlaceMarker(Vector3 position)
	{
		transform.position = position;
		CheckPosition();
		// Shows the number of the next marker to reach, which is one more than the activations so
		// far.
		UpdateDisplayCount(activationCount + 1);
	}
	
	void OffsetMarker()
	{
		Vector3 offset = GetPositionOffset(activationCount);
		OffsetMarker(offset);
	}
	
	void OffsetMarker(Vector3 offset)
	{
		// x and y are reset to zero on every move, so the sideways shift from CheckPosition never
		// builds up.
		Vector3 position = new Vector3(0.0f, 0.0f, this.transform.position.z);
		transform.position = position + offset ;
		CheckPosition();
		UpdateDisplayCount(activationCount + 1);
	}
	
	void CheckPosition()
	{
		RaycastHit info = new RaycastHit();
		Ray ray = new Ray(transform.position, Vector3.up);
		// Casts 1 unit upward from the new position. On a hit whose collider's parent is not
		// tagged Vehicle, the marker moves 1 unit toward -x. The hit collider must have a parent,
		// because its tag is read.
		bool hit = Physics.Raycast(ray, out info, 1.0f);
		if(hit)
		{
			// If vehicle, don't offset z
			Transform parent = info.collider.transform.parent;
			if(parent.tag != "Vehicle")
			{
				transform.position += new Vector3(-1.0f, 0.0f, 0.0f); // Offset x so player won't hit
			}
		}
	}

	void UpdateDisplayCount(int activationCount)
	{
		int limit = displayObjects.Length;
		// Writes digits with the least significant first, so displayObjects[0] holds the units.
		// For example, 27 sets object 0 to mesh 7 and object 1 to mesh 2. Digits beyond the array
		// length are dropped, and objects for higher digits are left as they were.
		for(int i = 0; activationCount > 0 && i < limit; ++i, activationCount/=10)
		{
			// Get number
			int number = activationCount % 10;
			// Activate the object
			displayObjects[i].SetActive(true);
			MeshFilter filter = displayObjects[i].GetComponent<MeshFilter>();
			if(filter != null)
			{
				filter.mesh = countMeshes[number]; // change the model
			}

		}
	}

	void CalculateRemainingTime(int activationCount)
	{
		// Up to the sixth marker the time is 22 seconds, and the timer is switched back on. Up to
		// the 65th it rises by 2 seconds per marker, so the tenth gets 22 + 4 * 2 = 30. From the
		// 66th it is fixed at 144.
		if(activationCount <= 6 )
		{
			updateTime = true;
			timeRemaining = timeToReachMarker;
		}
		else if(activationCount>6 && activationCount < 66)
		{
			timeRemaining = timeToReachMarker + (activationCount-6)*2;
		}
		else
		{
			timeRemaining = 144f;
		}
		
		// Don't add to previous time, this is to make sure its within boundaries on endless mode.
	}
	
	void DisplayTime(int displayTime)
	{
		UiManager.Instance._panelLogicHUD.UpdateTimeDisplay(displayTime);
	}
	
	void DisplayDistance(int distance)
	{
		UiManager.Instance._panelLogicHUD.UpdateDistanceDisplay(distance);
	}
	
	Vector3 GetPositionOffset(int activationCount)
	{
		Vector3 distance = new Vector3();

		// Do not let player be too far.
		if (activationCount <= 6) {
			distance.z = 200.0f;
		} else if (activationCount > 6 && activationCount < 66) {
			// The next marker is 200 units ahead through the sixth activation, then 20 more per
			// activation, so the tenth gives 200 + 4 * 20 = 280. From the 66th the gap stays at
			// 1400, which continues the linear rule.
			distance.z = 200 + (activationCount-6) * 20;
		} else {
			distance.z = 1400.0f;
		}
		
		return distance;
	}

	/// <summary>
	/// Seconds added by each KamiGemUsed message.
	/// </summary>
	private const int gemIncreaseInSec = 10;
	/// <summary>
	/// Sets the default length of displayObjects, so up to four digits of the marker number are
	/// shown.
	/// </summary>
	[SerializeField]
	private const int DisplayObjectCount = 4;

	#endregion
}
