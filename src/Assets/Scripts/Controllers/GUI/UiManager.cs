/*
 * Drives the game's UI panels from string game-state messages sent through Messenger while this
 * component is enabled. HandleMessages shows the intro on the first preparation, swaps the HUD and
 * pause panels on pause and resume, shows level-complete on end, and spawns a game-over panel on
 * game over. Awake publishes the singleton and finds the scene's Marker before OnEnable
 * subscribes, and the game-over branch reads that Marker to pick its prefab.
 */
using System;
using UnityEngine;

public class UiManager : MonoBehaviour {

    /// <summary>
    /// Cleared after the first GAME_PREPARED, so the intro panel appears only once per lifetime of
    /// this component.
    /// </summary>
    private bool _firstGame = true;

    public PanelLogicIntro _panelLogicIntro;
    public PanelLogicHUD _panelLogicHUD;
    public PanelLogicPause _panelLogicPause;
    public PanelGameOver _gameOverpanelAwesome;
    public PanelGameOver _gameOverpanelSorry;
    public GameObject Anchor;
    public PanelLevelComplete _panelLevelComplete;
   
    public UIPanel _loadingPanel;
    public StorePanelController _storePanel;

    private DeathMessage _deathMessage;

    public static UiManager Instance;

    public GameObject TutorialPanel;

    public UILabel per;

    private Marker _marker;



    void Start()
    {
        Util.Assert(_panelLogicIntro != null, "_panelLogicIntro != null");
        Util.Assert(_panelLogicHUD != null, "_panelLogicHUD != null");
        Util.Assert(_panelLogicPause != null, "_panelLogicPause != null");
    }

    void Awake()
    {
        Instance = this;

        // GameObject.Find only finds active objects, so without an active object named "Marker"
        // GetComponent is called on null and Awake throws.
        _marker = GameObject.Find("Marker").GetComponent<Marker>();
      
    }


    void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled manager receives
        // no messages.
        Messenger.AddListener<string>("GameMessage.GAME_PREPARED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_STARTED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_PAUSED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_RESUMED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_ENDED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_OVER", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_TUTORIAL", HandleMessages);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<string>("GameMessage.GAME_PREPARED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_STARTED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_PAUSED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_RESUMED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_ENDED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_OVER", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_TUTORIAL", HandleMessages);
    }




    public void HandleMessages(string type)
    {
        Debug.Log("MESSAGE RECEIVED"+type);
        switch (type)
        {
            case "GameMessage.GAME_PREPARED":
                if (_firstGame)
                {
                    _panelLogicIntro.Show();
                    _firstGame = false;
                }
                break;

            // Listed with no action so it does not fall to the default branch, which throws;
            // GAME_TUTORIAL below is handled the same way.
            case "GameMessage.GAME_STARTED":
                break;

            case "GameMessage.GAME_PAUSED":
                // Resume reverses both panels and then has the player check its revive status.
                _panelLogicHUD.HideImmidiate();
                _panelLogicPause.Show();
                break;

            case "GameMessage.GAME_RESUMED":
                _panelLogicHUD.Show();
                _panelLogicPause.Hide();
                _panelLogicHUD._player.CheckReviveStatus();
                break;

            case "GameMessage.GAME_ENDED":
                _panelLogicHUD.Hide();
                _panelLevelComplete.Show();
                break;

            case "GameMessage.GAME_OVER":

                _panelLogicHUD.Hide();
               

                PanelGameOver _spawned = null;
                // A new game-over panel is instantiated on every GAME_OVER: the "awesome" prefab
                // when the Marker reports a new marker achieved, otherwise the "sorry" one.
                if (_marker.NewMarkerAchieved)
                {
                    _spawned = (PanelGameOver)GameObject.Instantiate(_gameOverpanelAwesome, new Vector3(0, 0, 0), Quaternion.identity);
                }
                else
                {
                    _spawned = (PanelGameOver)GameObject.Instantiate(_gameOverpanelSorry, new Vector3(0, 0, 0), Quaternion.identity);
                }

                // Setting transform.parent keeps the world transform, so scale and local position
                // are set after parenting to put the panel at the Anchor's origin at 2.2 times the
                // Anchor's scale.
                _spawned.transform.parent = Anchor.transform;
                _spawned._loadingPanel = _loadingPanel.gameObject;
                _spawned._loadingPercentage = per;
                _spawned._storePanel = _storePanel;
               
                _spawned.gameObject.transform.localScale = new Vector3(2.2f,2.2f,2.2f);
                _spawned.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                
                 
                _spawned.gameObject.SetActive(true);
              
                break;
                case "GameMessage.GAME_TUTORIAL":                
               
                break;

             default:
              
                // Any string other than the seven listed names, including one passed directly to
                // this public method, throws.
                throw new Exception("Unsupported message type!");
        }
    }

    public void HideIntro()
    {
        // Guarded so Hide runs only while the intro is showing.
        if (_panelLogicIntro.isShown)
        {
            _panelLogicIntro.Hide();
        }
    }

    public void ShowInGameHud()
    { 
        _panelLogicHUD.Show();
    }

    void LogCallback(FBResult result)
    {
        if (result.Error == null)
        {
            Debug.Log("result " + result.Text.ToString());
        }
        else 
        { 
            Debug.Log("error " + result.Error.ToString());
        }
    }
    

    public DeathMessage DeathMessage { get { return _deathMessage; } set { _deathMessage = value; } }
    

  
  
}
