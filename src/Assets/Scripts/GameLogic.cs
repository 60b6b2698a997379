/*
 * Runs a round. A GameState gates Update, which counts levelTime down in normal mode or counts
 * time up in chase mode. EndGame ends a round only once: it freezes the player, shows the
 * game-over panel and broadcasts a message. Start freezes the player and broadcasts GAME_PREPARED.
 * PlayZoomInAndStartGame switches to RUNNING and unfreezes, while Pause and ResumeGame switch back
 * and forth. LateUpdate moves the main camera after the player, keeping the offset measured in
 * Start.
 */
using UnityEngine;

public enum GameState
{
	PREPARED,
	RUNNING,
	PAUSED,
	COMPLETE,
	OUTOFTIME,
	OUTOFTOKENS,
	HITSOMETHING,
	LIFEEND,
	LIFEISABOUTTOEND,
}

public enum GameMode
{
	NormalMode,
	ChaseMode,
}

public enum ChaseModeGoals
{
	None,
	Tokens,
	Obstacles,
}

public class GameLogic : MonoBehaviour
{
	public GameMode gameMode = GameMode.NormalMode;
	public ChaseModeGoals chaseModeGoals = ChaseModeGoals.None;
	//! normal mode: seconds to survive
	public float levelTime = 60.0f;
	public float cameraFollowSpeed = 5.0f;
	public PanelLogicGameOver _panelLogicGameOver;
	public bool _kamigemEnabled = false;

	private GameState _gameState = GameState.PREPARED;
	private Player _player;
	private float _timeLeft;
	private float _timeElapsed;
	private bool _playerFrozen;
	private bool _ended;
	private Vector3 _cameraOffset;

	void Awake()
	{
		// Needs an object named "Player" with a Player component, or this throws.
		_player = GameObject.Find("Player").GetComponent<Player>();
		_timeLeft = levelTime;
	}

	void Start()
	{
		FreezePlayer(true);
		_cameraOffset = Camera.main.transform.position - _player.position;
		if (gameMode == GameMode.ChaseMode)
		{
			ChaseTrackManager.Instance.ResetTracks();
		}
		Broadcast("GameMessage.GAME_PREPARED");
	}

	void Update()
	{
		// Time moves only in RUNNING and LIFEISABOUTTOEND, so pausing stops the countdown.
		if (_gameState != GameState.RUNNING && _gameState != GameState.LIFEISABOUTTOEND)
			return;

		if (gameMode == GameMode.NormalMode)
		{
			_timeLeft -= Time.deltaTime;
			// With levelTime 60, after 60 seconds of running frames _timeLeft reaches 0 or less,
			// is clamped to 0, and the round ends as COMPLETE.
			if (_timeLeft <= 0.0f)
			{
				_timeLeft = 0.0f;
				EndGame(GameState.COMPLETE);
			}
		}
		else
		{
			_timeElapsed += Time.deltaTime;
			// Update ends a chase round only for the Tokens goal; other goals end through GameOver
			// or EndGame.
			if (chaseModeGoals == ChaseModeGoals.Tokens && _player.numTokens <= 0)
			{
				EndGame(GameState.OUTOFTOKENS);
			}
		}
	}

	// the camera keeps up along the track and eases sideways and in height
	void LateUpdate()
	{
		Transform cam = Camera.main.transform;
		Vector3 target = _player.position + _cameraOffset;
		// The factor is cameraFollowSpeed * deltaTime, for example 5 * 0.02 = 0.1, so x and y
		// close 10% of the gap each frame. z is set straight to the target, so the camera never
		// trails along the track.
		Vector3 eased = Vector3.Lerp(cam.position, target, cameraFollowSpeed * Time.deltaTime);
		cam.position = new Vector3(eased.x, eased.y, target.z);
	}

	public void PlayZoomInAndStartGame()
	{
		UiManager.Instance.HideIntro();
		UiManager.Instance.ShowInGameHud();
		_gameState = GameState.RUNNING;
		FreezePlayer(false);
		Broadcast("GameMessage.GAME_STARTED");
	}

	public void PauseGame()
	{
		Pause("GameMessage.GAME_PAUSED");
	}

	public void PauseGameForTutorial()
	{
		Pause("GameMessage.GAME_TUTORIAL");
	}

	public void ResumeGame()
	{
		_gameState = GameState.RUNNING;
		FreezePlayer(false);
		Broadcast("GameMessage.GAME_RESUMED");
	}

	public void GameOver(GameState state)
	{
		EndGame(state);
	}

	public void EndGame(GameState state)
	{
		// Later calls do nothing, even with another state.
		if (_ended)
			return;
		_ended = true;
		_gameState = state;
		FreezePlayer(true);
		if (_panelLogicGameOver != null)
		{
			_panelLogicGameOver.Show();
		}
		// COMPLETE broadcasts GAME_ENDED; any other state broadcasts GAME_OVER.
		Broadcast(state == GameState.COMPLETE ? "GameMessage.GAME_ENDED" : "GameMessage.GAME_OVER");
	}

	public void ForcePlayerCameraPositionUpdate()
	{
		Camera.main.transform.position = _player.position + _cameraOffset;
	}

	public void setGameState(GameState state)
	{
		// Writes the state without freezing the player or broadcasting, as the gameState setter
		// does.
		_gameState = state;
	}

	void Pause(string message)
	{
		_gameState = GameState.PAUSED;
		FreezePlayer(true);
		Broadcast(message);
	}

	// Player.Freeze / Unfreeze assert that they alternate
	void FreezePlayer(bool freeze)
	{
		// A repeated request is dropped. For example, Start freezes the player, and an EndGame
		// before the round starts does not freeze it again.
		if (_playerFrozen == freeze)
			return;
		_playerFrozen = freeze;
		if (freeze)
			_player.Freeze();
		else
			_player.Unfreeze();
	}

	void Broadcast(string message)
	{
		// The message is both the event name and its argument.
		Messenger.Broadcast<string>(message, message);
	}

	public GameState gameState
	{
		get { return _gameState; }
		set { _gameState = value; }
	}

	public Player player { get { return _player; } }
	public float timeLeft { get { return _timeLeft; } }
	public float timeElapsed { get { return _timeElapsed; } }
}
