/*
 * Game-over panel that picks a message and a sound from GameLogic's current state when it is
 * shown. While it is not blocked, it reloads the current scene on the next tap or mouse release.
 * Awake finds its label and vignette by fixed scene paths, so those objects must exist when it
 * wakes, and then registers with the base handler through Init.
 */
using UnityEngine;

public class PanelLogicGameOver : GenericPanelHandler 
{
	public AudioClip _sfxTimeOut;
	public AudioClip _sfxLevelComplete;
	
	
	private GameLogic _gameLogic;
	private UILabel _lblMessage;
	private UISprite _imgVignette;	

	void Awake()
	{
		Util.Assert(_sfxTimeOut != null, "_sfxTimeOut != null");
		Util.Assert(_sfxLevelComplete != null, "_sfxLevelComplete != null");
		
		_gameLogic = GameObject.Find( "GameLogic" ).GetComponent<GameLogic>();

		_lblMessage = GameObject.Find( "PanelGameOver/LblMessage" ).GetComponent<UILabel>();
		_imgVignette = GameObject.Find( "PanelGameOver/ImgVignette" ).GetComponent<UISprite>();
		// The vignette width is screen width scaled to a height of 768, plus 40. For example,
		// 1024x768 gives 1064, and 1920x1080 gives about 1365.3 + 40 = 1405.3.
		_imgVignette.transform.localScale = new Vector3( ( ScreenUtil.getWidth() * ( 768.0f / ScreenUtil.getHeight() ) ) + 40.0f, 808.0f, _imgVignette.transform.localScale.z );
		
		Init( "PanelLogicGameOver" );
	}
	
	protected override void OnShowBegin()
	{
		// A state not listed here leaves the label text and sound unchanged. Every listed failure
		// state reuses the time-out clip.
		if ( _gameLogic.gameState == GameState.COMPLETE )
		{
			_lblMessage.text = "Level Complete!";
			SoundManager.Instance.PlaySound( _sfxLevelComplete );
		}
		else if ( _gameLogic.gameState == GameState.OUTOFTIME )
		{
			_lblMessage.text = "Time Out!";
			SoundManager.Instance.PlaySound( _sfxTimeOut );
		}
        else if (_gameLogic.gameState == GameState.OUTOFTOKENS)
		{
			_lblMessage.text = "You are out of Tokens!";
			SoundManager.Instance.PlaySound( _sfxTimeOut );
		}
        else if (_gameLogic.gameState == GameState.HITSOMETHING)
        {
            _lblMessage.text = "You hit an obstacle!";
            SoundManager.Instance.PlaySound(_sfxTimeOut);
        }
        else if (_gameLogic.gameState == GameState.LIFEEND)
        {
            _lblMessage.text = "Game Over ";
            SoundManager.Instance.PlaySound(_sfxTimeOut);
        }
    }

	private void PlayAgainPressed()
	{
		// These handlers load synchronously with Application.LoadLevel, with no loading panel.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	private void MainMenuPressed()
	{
		Application.LoadLevel("0_NewUI");
	}
	
	void Update()
	{    
		if(!base._isBlocked)
		{
			// A touch beginning or a left mouse release both count as the restart input.
			if(( Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began ) || Input.GetMouseButtonUp(0) )
			{
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}

}
