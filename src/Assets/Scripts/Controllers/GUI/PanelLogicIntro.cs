/*
 * Intro panel that clears the saved path position on wake and sizes its vignette the same way as
 * the other panels. On the first tap or mouse release while it is unblocked, it clears that
 * position again and asks GameLogic to zoom in and start play.
 */
using UnityEngine;

public class PanelLogicIntro : GenericPanelHandler 
{
    private GameLogic _gameLogic;
    private UISprite _imgVignette;  
	
    void Awake()
    {
        _gameLogic = GameObject.Find( "GameLogic" ).GetComponent<GameLogic>();
        
        BaseController._savePathPos = Vector3.zero;
        
        _imgVignette = GameObject.Find( "PanelIntro/ImgVignette" ).GetComponent<UISprite>();
        _imgVignette.transform.localScale = new Vector3( ( ScreenUtil.getWidth() * ( 768.0f / ScreenUtil.getHeight() ) ) + 40.0f, 808.0f, _imgVignette.transform.localScale.z );
        
        Init( "PanelLogicIntro" );
    }
	
    void Update()
    {
        if ( !_isBlocked )
        {
            if ( ( Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began ) || Input.GetMouseButtonUp(0) )
            {			    
                BaseController._savePathPos = Vector3.zero;
                _gameLogic.PlayZoomInAndStartGame();
            }
        }
    }
}
