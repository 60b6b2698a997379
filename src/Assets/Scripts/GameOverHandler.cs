/*
 * Turns running out of power or time into GameLogic's game over. The object is deactivated in
 * Start, so Update checks the player's power only after something switches it on again.
 */
using UnityEngine;

public enum GameOverCause
{
	OUTOFTIME,
	LIFEEND,
}

public class GameOverHandler : MonoBehaviour
{
	private static GameOverHandler _instance;
	private GameLogic _gameLogic;

	void Awake()
	{
		_instance = this;
		_gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
	}

	void Start()
	{
		// switched on by the player when the plane becomes a ball
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (_gameLogic.player.PlayerPower <= 0.0f)
		{
			show(GameOverCause.LIFEEND);
		}
	}

	/// <summary>
	/// Returns the handler whose Awake ran last, or null before any has run.
	/// </summary>
	public static GameOverHandler GetInstance()
	{
		return _instance;
	}

	public void show(GameOverCause cause)
	{
		_gameLogic.GameOver(cause == GameOverCause.OUTOFTIME ? GameState.OUTOFTIME : GameState.LIFEEND);
	}
}
