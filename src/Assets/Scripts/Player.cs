/*
 * Controls the player object by keeping one of a plane, ball or optional boat controller active,
 * switching between them and reacting to the pickups and collisions passed in through
 * SetItemPickedUp and SetCollided. Awake gives every controller the same SpeedModifier, looks up
 * the plane meshes and then calls Reset, which activates the controller named by _firstController
 * and hides the others. Update advances the ball-mode, chase-mode speed-up and token-drain timers
 * and handles the debug keys, and it skips everything after the ball-mode timer while Freeze is in
 * effect. A first plane collision crumples the plane and a second one turns it into a ball, which
 * can show the revive button. RevivePressed or a kami gem message then turns the ball back into a
 * plane. Token, magnet and boost counts are read from DB and shown through the HUD panel.
 */
using UnityEngine;
using System;
using System.Collections;

public class Player : MonoBehaviour
{
    #region ENUMS
    public enum PlayerMode
    {
        PLAYER_MODE_PLANE,
        PLAYER_MODE_BALL,
        PLAYER_MODE_BOAT,
    }
    public enum MOVE_DIRECTION
    {
        FORWARD,
        LEFT,
        RIGHT,
        WARDASH,
    }
    /// <summary>
    /// Numbering starts at 3, so IDEAL_STATE is 4, but the code only compares these values by name.
    /// </summary>
    private enum PlaneMode
    {
        CRUMPLED_STATE = 3,
        IDEAL_STATE,
    }
    #endregion

    /// <summary>
    /// Set to true on each collision that SetCollided accepts; nothing in this class sets it back
    /// to false.
    /// </summary>
    public bool _CollisionDetected = false;
    public PlaneController _planeController;
    public BallController _ballController;
    /// <summary>
    /// Optional: most uses check it for null, but Reset with _firstController set to BOAT and
    /// SwitchMode to BOAT both call it directly and need it assigned.
    /// </summary>
    public BallController _boatController;
    /// <summary>
    /// Reset starts in _firstController, and the Space debug key toggles between this mode and
    /// _secondController.
    /// </summary>
    public PlayerMode _firstController = PlayerMode.PLAYER_MODE_PLANE;
    public PlayerMode _secondController = PlayerMode.PLAYER_MODE_BALL;

    public AudioClip _sfxEnterBallMode;
    public AudioClip _sfxEnterPlaneMode;
    public AudioClip _sfxPickupBoost;
    public AudioClip _sfxPickupToken;
    public AudioClip _sfxPlaneCollide;
    public AudioClip _sfxBallCollide;
    public AudioClip _sfxPickupMagnet;
    public AudioClip _sfxPickupWrapDash;

    //Cached in-scene particle systems
    public ParticleSystem _particleEnterBallMode;
    public ParticleSystem _particleEnterPlaneMode;
    /// <summary>
    /// Every element of this array is restarted at the same shifted position when a fold token is
    /// picked up.
    /// </summary>
    public ParticleSystem[] _particlePickupToken;
    public ParticleSystem _particlePickupBoost;
    [SerializeField]
    ParticleSystem[] _particleMagnet;
    [SerializeField]
    ParticleSystem[] _particleKamiGem;
    [SerializeField]
    ParticleSystem[] _particleBoost;
    public ParticleSystem _particlePlaneCollide;
    public ParticleSystem _particleBallCollide;


    /// <summary>
    /// Seconds spent in ball mode while the game is not paused. It is zeroed on every frame the
    /// player is a plane or boat.
    /// </summary>
    float ballModeDuration = 0.0f;
    public PanelLogicHUD _panelLogicHud;
    public GameObject PanelPause = null;
    /// <summary>
    /// Time.time of the previous fold token, compared against a three second window to choose the
    /// score multiplier.
    /// </summary>
    private float _timeWhenLastTokenCollected = 0.0f;

    PlayerMode _playerMode;
    BaseController _activeController;
    /// <summary>
    /// IDEAL until the first plane collision and CRUMPLED after it. Only SwitchMode to plane sets
    /// it back to IDEAL.
    /// </summary>
    private PlaneMode _planeMode = PlaneMode.IDEAL_STATE;

    /// <summary>
    /// Loaded from DB by Reset and written back only when a revive spends tokens.
    /// </summary>
    int _numTokens = 0;
    int _numTokensInOnePlay = 0;
    /// <summary>
    /// Starts at MAX_TOKENS and is refilled to it on each switch to plane. Each plane or boat
    /// collision outside chase-token mode removes one, and the value is clamped at 0.
    /// </summary>
    float _PlayerPower = 0;
    int _numMagnetCoinColected = 0;
    int _numBoostCoinColected = 0;
    int MAX_TOKENS = 3;
    int _score;

    bool _frozen;

    float _timeSinceLastCollided;
    /// <summary>
    /// This single instance is handed to every controller in Awake, so Set calls made here affect
    /// whichever controller is active.
    /// </summary>
    SpeedModifier _speedModifier = new SpeedModifier();

    float _timerToIncreaseBaseSpeed = 0;
    /// <summary>
    /// Number of chase-mode speed-ups still allowed. Reset sets it back to 10.
    /// </summary>
    int maxSpeedUp = 10;
    float _timerToDecreaseTokens = 0;

    public bool _activateMagnetEffect = false;

    GameLogic _gameLogic;

    public GameObject _revivebutton;

    /// <summary>
    /// Time.time of the last collision SetCollided accepted, used to ignore hits less than half a
    /// second apart.
    /// </summary>
    float _CollisionTime = 0;

    /// <summary>
    /// Set by KamiGemUsed, read by the next SwitchMode into plane mode, and cleared at the end of
    /// every SwitchMode that does not throw.
    /// </summary>
    bool revive = false;

    /// <summary>
    /// Static, so it is shared by every Player instance and kept between instances. Awake sets it
    /// back to FORWARD.
    /// </summary>
    public static MOVE_DIRECTION _direction = MOVE_DIRECTION.FORWARD;

    

    void Awake()
    {
        Application.targetFrameRate = 300;
        _direction = MOVE_DIRECTION.FORWARD;
        // DB is set up before Start reads the stored magnet and boost counts and before Reset
        // reads the stored token count.
        DB.SetDB();
        // Sends ChangePlayerMode with BALL to handlers on this GameObject, whatever
        // _firstController is; handlers are optional.
        SendMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_BALL, SendMessageOptions.DontRequireReceiver);
        // GameObject.Find returns null if no object has this name, so the GetComponent call would
        // throw; later code assumes _gameLogic is set.
        _gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();

        Util.Assert(_planeController != null, "_planeController != null");
        Util.Assert(_ballController != null, "_ballController != null");
        Util.Assert(_sfxEnterBallMode != null, "_sfxEnterBallMode != null");
        Util.Assert(_sfxEnterPlaneMode != null, "_sfxEnterPlaneMode != null");
        Util.Assert(_sfxPickupBoost != null, "_sfxPickupBoost != null");
        Util.Assert(_sfxPickupToken != null, "_sfxPickupToken != null");
        Util.Assert(_sfxPlaneCollide != null, "_sfxPlaneCollide != null");
        Util.Assert(_sfxBallCollide != null, "_sfxBallCollide != null");
        Util.Assert(_sfxPickupMagnet != null, "_sfxPickupMagnet != null");
        Util.Assert(_sfxPickupWrapDash != null, "_sfxPickupWrapDash != null");
        Util.Assert(_particleEnterBallMode != null, "_particleEnterBallMode != null");
        Util.Assert(_particleEnterPlaneMode != null, "_particleEnterPlaneMode != null");
        Util.Assert(_particlePickupBoost != null, "_particlePickupBoost != null");
        Util.Assert(_particlePickupToken != null, "_particlePickupToken != null");
        Util.Assert(_particlePlaneCollide != null, "_particlePlaneCollide != null");
        Util.Assert(_particleBallCollide != null, "_particleBallCollide != null");

        // All controllers get the same modifier before Reset calls its Reset, so that reset covers
        // every controller.
        _planeController.SetSpeedModifier(_speedModifier);
        _ballController.SetSpeedModifier(_speedModifier);
        if (_boatController != null)
        {
            _boatController.SetSpeedModifier(_speedModifier);
        }
        _planeController._SonicBoom.SetActive(false);

        // The plane parts are found by their scene paths and assigned before GetAllPlanemesh,
        // which runs right after.
        _planeController._planeObject = GameObject.Find("PlaneController/plane");
        _planeController._crumbledPlaneObject = GameObject.Find("PlaneController/CPlane");
        _planeController._planeGlowObject = GameObject.Find("PlaneController/Paper_Plane_01_Glow");

        _planeController.GetAllPlanemesh();

        Reset();
    }

    void Start()
    {
        // Start runs after Awake, so these stored counts overwrite nothing that Reset set; Reset
        // does not touch the magnet or boost counts.
        _numMagnetCoinColected = DB.getIntForKey("KEY_FOR_NO_OF_MAGNET_COINS");
        _panelLogicHud.SetMagnetCount(_numMagnetCoinColected);

        _numBoostCoinColected = DB.getIntForKey("KEY_FOR_NO_OF_BOOST_COINS");
        _panelLogicHud.SetBoostCount(_numBoostCoinColected);

        // Paired with the RemoveListener in OnDestroy so that a destroyed Player receives no more
        // broadcasts.
        Messenger.AddListener<bool>("PlayerMessage.KAMI_GEM_USED", KamiGemUsed);
        // At this point _playerMode is _firstController, so the button shows only if the player
        // starts as a ball with at least 75 tokens.
        CheckReviveStatus();
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<bool>("PlayerMessage.KAMI_GEM_USED", KamiGemUsed);
    }

    /// <summary>
    /// Puts the player back in _firstController mode: it picks the active controller, resets it,
    /// shows only its objects and reloads the token count. The ball-mode duration, token-drain
    /// timer, magnet, boost and revive state are left unchanged.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Resetting player to initial state...");

        _frozen = false;
        _playerMode = _firstController;
        _planeMode = PlaneMode.IDEAL_STATE;

        switch (_playerMode)
        {
            case PlayerMode.PLAYER_MODE_PLANE: _activeController = _planeController; break;
            case PlayerMode.PLAYER_MODE_BALL: _activeController = _ballController; break;
            case PlayerMode.PLAYER_MODE_BOAT: _activeController = _boatController; break;
        }

        _activeController.gameObject.active = true;

        // Clears any boost or slow-down still running from the previous play before the controller
        // resets.
        _speedModifier.Reset();

        switch (_playerMode)
        {
            case PlayerMode.PLAYER_MODE_PLANE:
                _planeController.Reset();

                _planeController.ActivateObjectAndChildren(true);
                _planeController.ActivePurchsedPlaneMeshAtIndex(0);
                _planeController._magneticGlowMesh.SetActive(false);
                _planeController._SonicBoom.SetActive(false);

                _ballController.DeactivateObjectAndChildren(true);

                if (_boatController != null) _boatController.DeactivateObjectAndChildren(true);
                break;

            case PlayerMode.PLAYER_MODE_BALL:
                _ballController.Reset();

                _planeController.DeactivateObjectAndChildren(true);
                _ballController.ActivateObjectAndChildren(true);

                if (_boatController != null) _boatController.DeactivateObjectAndChildren(true);
                break;

            case PlayerMode.PLAYER_MODE_BOAT:
                _boatController.Reset();

                _planeController.DeactivateObjectAndChildren(true);
                _ballController.DeactivateObjectAndChildren(true);
                _boatController.ActivateObjectAndChildren(true);
                break;
        }

        // Any drain or pickups from the last play that were not saved are discarded here, because
        // only RevivePressed writes this key.
        _numTokens = DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS");
        _PlayerPower = MAX_TOKENS;
        _score = 0;
        _timeSinceLastCollided = 0.0f;   
        _timerToIncreaseBaseSpeed = 0;
        maxSpeedUp = 10;
    }

    public void Freeze()
    {
        // Freeze and Unfreeze must alternate; calling either one twice in a row fails its assert.
        Util.Assert(_frozen == false, "_frozen == false");
        _frozen = true;

        _ballController.enabled = false;
        _planeController.enabled = false;
        if (_boatController != null) _boatController.enabled = false;
    }

    public void Unfreeze()
    {
        Util.Assert(_frozen == true, "_frozen == true");
        _frozen = false;

        _ballController.enabled = true;
        _planeController.enabled = true;
        if (_boatController != null) _boatController.enabled = true;
    }

    void Update()
    {
        if (this.playerMode == PlayerMode.PLAYER_MODE_PLANE
            || this.playerMode == PlayerMode.PLAYER_MODE_BOAT)
            ballModeDuration = 0.0f;
        else if (this.playerMode == PlayerMode.PLAYER_MODE_BALL && _gameLogic.gameState != GameState.PAUSED)
            ballModeDuration += Time.deltaTime;
        // NOTE: RESPONDING TO USER INPUT NEEDS TO BE IGNORED WHEN PLAYER STATE IS FROZEN E.G. GAME OVER

        if (_frozen)
            return;

        // In chase mode the speed grows with time and, for the token goal, the token count drains.
        if (_gameLogic.gameMode.Equals(GameMode.ChaseMode))
        {
            _timerToIncreaseBaseSpeed += Time.deltaTime;

            // Every 10 seconds, at most 10 times, the base velocity is multiplied by 1.25. For
            // example 8 becomes 10 and then 12.5, and after all 10 steps it is about 9.31 times
            // the start value.
            if (_timerToIncreaseBaseSpeed >= 10.0f && maxSpeedUp > 0)
            {
                _timerToIncreaseBaseSpeed = 0;
                _activeController._baseVelocity = _activeController._baseVelocity + (_activeController._baseVelocity * 0.25f);
                _activeController.SetState(_activeController.transform.localPosition, _activeController._baseVelocity);
                maxSpeedUp -= 1;
            }

            if (_gameLogic.chaseModeGoals.Equals(ChaseModeGoals.Tokens))
            {
                // At most one token is removed per frame, and each removal drops any time above
                // 0.1 s. The drain is therefore about ten tokens per second at high frame rates
                // and slower at low ones.
                _timerToDecreaseTokens += Time.deltaTime;
                if (_timerToDecreaseTokens > 0.1f)
                {
                    _timerToDecreaseTokens = 0;
                    _numTokens--;
                }
            }
        }

        // SetCollided reads this timer to ignore repeated ball hits within one second.
        _timeSinceLastCollided += Time.deltaTime;

        //debug keys

        if (Input.GetKeyUp(KeyCode.B))
        {
            ActivateSpeedBoost();
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            // If the current mode is anything other than _firstController, Space switches to
            // _firstController.
            if (_playerMode == _firstController)
                SwitchMode(_secondController);
            else
                SwitchMode(_firstController);
        }
    }

    public PlayerMode playerMode
    {
        get { return _playerMode; }
    }

    public BaseController activeController
    {
        get { return _activeController; }
    }

    public SpeedModifier speedModifier
    {
        get { return _speedModifier; }
    }

    public int numTokens
    {
        get { return _numTokens; }
    }

    public float PlayerPower
    {
        get { return _PlayerPower; }
        set { _PlayerPower = value; }
    }

    public int score
    {
        get { return _score; }
    }

    /// <summary>
    /// Handles a pickup named by a string. Unknown names throw, and close_pass adds 10 points and
    /// returns before the ITEM_PICKED_UP broadcast that every other type triggers.
    /// </summary>
    public void SetItemPickedUp(string type, Vector3 position)
    {
        if (type == "fold_token" || type == "boost_token"
            || type == "boost_magnet" || type == "wardash" || type == "kami_gem")
        {
            if (type == "fold_token")
            {
                int multiplier = 1;
                // Example: tokens taken at 10 s and 12 s give 100 and then 800 points. A third
                // token at 16 s gives 100 again because the gap is four seconds.
                if (Time.time - _timeWhenLastTokenCollected < 3.0f) // Player must collect at least 1 token every three seconds to stay hyped
                    multiplier = 8;
                _timeWhenLastTokenCollected = Time.time;
                
                _numTokens += 1;
                // Goes through the property, so it updates _numTokensInOnePlay.
                numTokensInOnePlay += 1;
                // enable revive option in gameover pannel
                if (_numTokens >= 75 && _playerMode == PlayerMode.PLAYER_MODE_BALL)
                {
                    _revivebutton.SetActive(true);
                }

                _score += 100 * multiplier;
     
                SoundManager.Instance.PlaySound(_sfxPickupToken);

                // position is a Vector3 struct parameter, so this shift only changes the local
                // copy and not the caller's value.
                position.z += 2;
                foreach (ParticleSystem ps in _particlePickupToken)
                {
                    PlayEffect(ps, position);
                }
            }
            else if (type == "boost_token")
            {
                SoundManager.Instance.PlaySound(_sfxPickupWrapDash);

                _numBoostCoinColected++;
                _panelLogicHud.SetBoostCount(_numBoostCoinColected);
                _score += 250;

                position.z += 2;
                foreach (ParticleSystem ps in _particleBoost)
                {
                    PlayEffect(ps, position);
                }
            }
            else if (type == "wardash")
            {
                // A wardash pickup does nothing unless the player is a plane, but it still
                // triggers the ITEM_PICKED_UP broadcast.
                if (_playerMode == PlayerMode.PLAYER_MODE_PLANE)
                {
                    _planeController.WarDash();
                }
            }
            else if (type == "kami_gem")
            {
                // The kami gem count is kept only in DB and is increased by one with a read
                // followed by a write. It adds no score.
                DB.setIntForKey(DB.getIntForKey("KEY_NO_OF_KAMIGEM") + 1, "KEY_NO_OF_KAMIGEM");
                Messenger.Broadcast("PlayerMessage.KAMI_GEM_COLLECTED");
                position.z += 2;
                foreach (ParticleSystem ps in _particleKamiGem)
                {
                    PlayEffect(ps, position);
                }
            }
            else //boost_magnet case
            {
                // Only boost_magnet reaches this branch, because the outer test allows just these
                // five names.
                SoundManager.Instance.PlaySound(_sfxPickupMagnet);

                _numMagnetCoinColected++;
                _panelLogicHud.SetMagnetCount(_numMagnetCoinColected);
                _score += 250;

                position.z += 2;
                foreach (ParticleSystem ps in _particleMagnet)
                {
                    PlayEffect(ps, position);
                }
            }
        }
        else if (type == "close_pass")
        {
            _score += 10;
            Messenger.Broadcast<string>(PlayerEffects.GOT_A_CLOSE_PASS, PlayerEffects.GOT_A_CLOSE_PASS);
            return;
        }
        else
        {
            throw new UnityException("Unknown item type!");
        }
        Messenger.Broadcast<string>("PlayerMessage.ITEM_PICKED_UP", "PlayerMessage.ITEM_PICKED_UP");
    }
    /// <summary>
    /// Handles a reported hit. Hits within 0.5 s of the last accepted one are dropped completely. A
    /// chase game with the obstacle goal ends at once; a plane or boat loses power and crumples or
    /// becomes a ball; a ball may be slowed. The active controller is then told about the hit.
    /// </summary>
    public void SetCollided(string type, CollidableObject obj)
    {
        if (Time.time - _CollisionTime < 0.5)
            return;
        _CollisionTime = Time.time;

        var pos = this.position;
        pos.z += 2;
        // This effect plays for every accepted hit in every mode, before any branch is chosen.
        PlayEffect(_particlePlaneCollide, pos);



        _CollisionDetected = true;
        if (_gameLogic.gameMode.Equals(GameMode.ChaseMode)
            && _gameLogic.chaseModeGoals.Equals(ChaseModeGoals.Obstacles))
        {
            // Returns before ReportCollision and before the collision timer is reset, because the
            // game is over.
            _gameLogic.gameState = GameState.HITSOMETHING;
            _gameLogic.EndGame(GameState.HITSOMETHING);
            return;
        }
        if (_playerMode == PlayerMode.PLAYER_MODE_PLANE
            || _playerMode == PlayerMode.PLAYER_MODE_BOAT)
        {
            SoundManager.Instance.PlaySound(_sfxPlaneCollide);
            PlayEffect(_particlePlaneCollide, pos);
            if( _gameLogic.gameMode.Equals(GameMode.ChaseMode) 
                && _gameLogic.chaseModeGoals.Equals(ChaseModeGoals.Tokens))
            {
                // do nothing
            }
            else
            {
                // Power only decreases when the chase goal is not tokens; the decrease is clamped
                // so it never goes below zero.
                _PlayerPower -= 1;
                if (_PlayerPower < 0)
                    _PlayerPower = 0;
            }
            Messenger.Broadcast<string>("PlayerMessage.TOKENS_REDUCED", "PlayerMessage.TOKENS_REDUCED");
            // The first hit crumples the plane and the next hit while crumpled turns it into a
            // ball. A boat follows the same path because this branch also covers boat mode.
            if (_planeMode == PlaneMode.IDEAL_STATE)
            {
                SwitchToCrumpledMode(PlaneMode.CRUMPLED_STATE, obj.MoveTowards);
            }
            else if (_planeMode == PlaneMode.CRUMPLED_STATE)
            {
                SwitchMode(PlayerMode.PLAYER_MODE_BALL);
            }
        }
        else if (_timeSinceLastCollided > 1.0f && type != "wall")  // If we hit something while ball/rolling
        {
            SoundManager.Instance.PlaySound(_sfxBallCollide);
            PlayEffect(_particleBallCollide, pos);

            Messenger.Broadcast<string>("PlayerMessage.TOKENS_REDUCED", "PlayerMessage.TOKENS_REDUCED");
            
            _speedModifier.Set(0.25f, 0.1f, 0.0f, 3.0f);
        }
        // Runs for every accepted hit that did not end a chase game, including ball hits that the
        // branch above ignored.
        _activeController.ReportCollision(obj);
        _timeSinceLastCollided = 0.0f;
    }

    public void resetDeathScreen()
    {
        _panelLogicHud.DisableDeathEffect();

    }
    /// <summary>
    /// Activates the controller for the given mode and moves it to the previous controller's
    /// position, direction and speed. It also sends ChangePlayerMode and updates the revive UI.
    /// Plane mode also clears the crumpled state.
    /// </summary>
    public void SwitchMode(PlayerMode mode)
    {
        // Asking for the current mode does nothing only when the plane is not crumpled, so
        // SwitchMode to plane also repairs a crumpled plane.
        if (_playerMode == mode && _planeMode == PlaneMode.IDEAL_STATE)
            return;

        var previousMode = _playerMode;
        _playerMode = mode;

        var pos = this.position;
        pos.z += 2;

        switch (mode)
        {
            case PlayerMode.PLAYER_MODE_PLANE:
                _planeMode = PlaneMode.IDEAL_STATE;

                // Remove rigidbody constrainst because we're becoming a paper plane again.
                _ballController.rigidbody.constraints &= ~RigidbodyConstraints.FreezeRotationX;

                SendMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_PLANE, SendMessageOptions.DontRequireReceiver);
                // BroadcastMessage also reaches components on this GameObject, so handlers here
                // get ChangePlayerMode twice: once from SendMessage and once from this call.
                BroadcastMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_PLANE, SendMessageOptions.DontRequireReceiver);

                SoundManager.Instance.PlaySound(_sfxEnterPlaneMode);
                PlayEffect(_particleEnterPlaneMode, pos);

                _activeController = _planeController;
                //rotate planeController here!
                 if (direction == Player.MOVE_DIRECTION.LEFT)
                 {
                     _planeController.transform.eulerAngles = new Vector3(0f, 270f, 0f);
                 }
                 else if (direction == Player.MOVE_DIRECTION.RIGHT)
                {
                    _planeController.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                    _planeController.pathPos = new Vector3(_planeController.pathPos.x, _planeController.pathPos.y, BaseController._savePathPos.z);
                }
                else if (direction == Player.MOVE_DIRECTION.FORWARD)
                {
                    _planeController.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    // For the plane, only a positive saved x is copied; the ball branch copies any
                    // non-zero x.
                    if (BaseController._savePathPos.x > 0)
                        _planeController.pathPos = new Vector3(BaseController._savePathPos.x, _planeController.pathPos.y, _planeController.pathPos.z);
                }

                _planeController.ActivateObjectAndChildren(true);
                _planeController.ActivePurchsedPlaneMeshAtIndex(0);

                // Coming from a ball, the plane is placed where the ball is. After a kami gem
                // revive it skips SetState and does not take on the ball's velocity.
                if (previousMode == PlayerMode.PLAYER_MODE_BALL)
                {
                    if (revive)
                    {
                        _planeController.SetPlanePosition(_ballController.transform.localPosition);
                    }
                    else
                    {
                        _planeController.SetPlanePosition(_ballController.transform.localPosition); // SetState keeps the plane's z
                        _planeController.SetState(_ballController.transform.localPosition, _ballController.currentVelocity);
                    }
                    _ballController.DeactivateObjectAndChildren(true);


                    // reset death screen inactive, so the next time when player dead the death is normal
                    resetDeathScreen();
                    // reset revive button inactive 
                    _revivebutton.SetActive(false);


                }

                _planeController._magneticGlowMesh.SetActive(false);
                 _PlayerPower = MAX_TOKENS;
                break;

            case PlayerMode.PLAYER_MODE_BALL:

                //rotate ballController here!
                if (direction == Player.MOVE_DIRECTION.LEFT)
                {
                    _ballController.transform.eulerAngles = new Vector3(0f, 270f, 0f);
                }
                else if (direction == Player.MOVE_DIRECTION.RIGHT)
                {
                    _ballController.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                }
                else if (direction == Player.MOVE_DIRECTION.FORWARD)
                {
                    _ballController.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                }
                SendMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_BALL, SendMessageOptions.DontRequireReceiver);
                BroadcastMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_BALL, SendMessageOptions.DontRequireReceiver);

                SoundManager.Instance.PlaySound(_sfxEnterBallMode);
                PlayEffect(_particleEnterBallMode, pos);

                if (direction == Player.MOVE_DIRECTION.RIGHT)
                {
                    _ballController.pathPos = new Vector3(_ballController.pathPos.x, _ballController.pathPos.y, BaseController._savePathPos.z);
                }
                if (direction == Player.MOVE_DIRECTION.FORWARD && BaseController._savePathPos.x != 0)
                {
                    _ballController.pathPos = new Vector3(BaseController._savePathPos.x, _ballController.pathPos.y, _ballController.pathPos.z);
                }

                _ballController.ActivateObjectAndChildren(true);
                // _activeController still holds the previous controller here, so the ball takes
                // its path position, position and velocity before that controller is deactivated
                // and replaced.
                _ballController.setPathPos(_activeController.pathPos);
                _ballController.SetState(_activeController.transform.localPosition, _activeController.currentVelocity);

                _activeController.DeactivateObjectAndChildren(true);
                _activeController = _ballController;
                _activeController.enabled = true;
                // 75 tokens needed to enable the revive button, always enabled in the editor
                if (_numTokens >= 75 || Application.isEditor)
                {
                    _revivebutton.SetActive(true);
                }
                _panelLogicHud._GameOverhandler.SetActive(true);
                break;

                

            case PlayerMode.PLAYER_MODE_BOAT:
                // The game state is set to RUNNING before the boat takes over the previous
                // controller's position and velocity.
                _gameLogic.setGameState(GameState.RUNNING);

                SendMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_BOAT, SendMessageOptions.DontRequireReceiver);
                BroadcastMessage("ChangePlayerMode", PlayerMode.PLAYER_MODE_BOAT, SendMessageOptions.DontRequireReceiver);

                SoundManager.Instance.PlaySound(_sfxEnterBallMode);
                PlayEffect(_particleEnterBallMode, pos);

                _boatController.ActivateObjectAndChildren(true);
                _boatController.SetState(_activeController.transform.localPosition, _activeController.currentVelocity);

                _activeController.DeactivateObjectAndChildren(true);
                _activeController = _boatController;

                resetDeathScreen();
                break;

            default: throw new UnityException("Must not happen!");
        }

        // Any pending kami gem revive is used up by this switch, whichever mode was chosen.
        revive = false;
    }

    /// <summary>
    /// Only CRUMPLED_STATE is handled; asking for IDEAL_STATE throws unless the plane is already in
    /// that state. The call returns early if the plane is already crumpled, so a second hit goes
    /// through SwitchMode instead.
    /// </summary>
    private void SwitchToCrumpledMode(PlaneMode mode, string moveTowards)
    {
        if (_planeMode == mode)
            return;

        _planeMode = mode;

        var pos = this.position;
        pos.z += 2;
        switch (mode)
        {
            case PlaneMode.CRUMPLED_STATE:
                _gameLogic.setGameState(GameState.RUNNING);

                SoundManager.Instance.PlaySound(_sfxEnterPlaneMode);
                PlayEffect(_particleEnterPlaneMode, pos);

                // The plane controller becomes active even when the player was a boat, but the
                // boat's objects are not deactivated here.
                _activeController = _planeController;
                //rotate planeController here!
                if (direction == Player.MOVE_DIRECTION.LEFT)
                {
                    _planeController.transform.eulerAngles = new Vector3(0f, 270f, 0f);
                }
                else if (direction == Player.MOVE_DIRECTION.RIGHT)
                {
                    _planeController.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                    _planeController.pathPos = new Vector3(_planeController.pathPos.x, _planeController.pathPos.y, BaseController._savePathPos.z);
                }
                else if (direction == Player.MOVE_DIRECTION.FORWARD)
                {
                    _planeController.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    if (BaseController._savePathPos.x > 0)
                        _planeController.pathPos = new Vector3(BaseController._savePathPos.x, _planeController.pathPos.y, _planeController.pathPos.z);
                }
                 _planeController.ActiveCrumbledPlaneMeshAtIndex(0);
                 // moveTowards comes from the CollidableObject that was hit and is passed on to
                 // the plane controller's collision handling.
                 _planeController.planeCollided(moveTowards);
                 _planeController._magneticGlowMesh.SetActive(false);
                 break;

            default: throw new UnityException("Must not happen!");
        }
    }

    /// <summary>
    /// Uses one stored boost if any are left. The effect plays where it already is because
    /// updatePosition is false.
    /// </summary>
    public void ActivateSpeedBoost()
    {
        if (_numBoostCoinColected <= 0)
            return;

        _speedModifier.Set(3.0f, 0.1f, 1.0f, 2.0f);
        SoundManager.Instance.PlaySound(_sfxPickupBoost);
        PlayEffect(_particlePickupBoost, this.position, false);

        _numBoostCoinColected -= 1;
        _panelLogicHud.SetBoostCount(_numBoostCoinColected);
    }

    void ActivateMagnetBoost()
    {
        // Only plays the boost sound; it changes no counters and no magnet state.
        SoundManager.Instance.PlaySound(_sfxPickupBoost);
    }    

    /// <summary>
    /// Hides the sonic boom two seconds after it starts; it runs only when started as a coroutine.
    /// </summary>
    IEnumerator endSonicBoom()
    {
        yield return new WaitForSeconds(2.0f);
        _planeController._SonicBoom.SetActive(false);
    }

    void PlayEffect(ParticleSystem effect, Vector3 position, bool updatePosition = true)
    {
        Util.Assert(effect != null, "effect != null");

        // Stopping before Play restarts an effect that is already playing, so each pickup or hit
        // starts it fresh.
        effect.Stop();

        if (updatePosition)
            effect.transform.position = position;

        effect.Play();
    }

    public Vector3 position
    {
        // Always follows the active controller, so the result changes after each mode switch.
        get { return _activeController.transform.position; }
    }

    private void RevivePressed()
    {
        // Spends 75 tokens and saves the new total at once, so a Reset keeps the spent amount. It
        // then hides the game-over handler and turns the ball back into a plane.
        if (_playerMode == PlayerMode.PLAYER_MODE_BALL && numTokens >= 75)
        {
            _numTokens -= 75;
            DB.setIntForKey(_numTokens, "KEY_FOR_NO_OF_TOKEN_COINS");

            // if player exit to menu from this end screen then just treat as normal exit
            _panelLogicHud._GameOverhandler.SetActive(false);
            // switch player back to 'fold' mode
            SwitchMode(PlayerMode.PLAYER_MODE_PLANE);
            _revivebutton.gameObject.SetActive(false);
        }

    }

    public void CheckReviveStatus()
    {
        // Shows the revive button only for a ball holding at least 75 tokens; unlike SwitchMode,
        // it makes no exception for the editor.
        if (_playerMode == PlayerMode.PLAYER_MODE_BALL && numTokens >= 75)
        {
            
            _revivebutton.gameObject.SetActive(true);
        }
        else
        {
            _revivebutton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses one stored magnet if any are left. The glow mesh appears only in plane mode, while the
    /// flag below is set in every mode and is not cleared in this class.
    /// </summary>
    public void ActivateMagnate()
    {
        if (_numMagnetCoinColected <= 0)
            return;

        if (_playerMode == PlayerMode.PLAYER_MODE_PLANE)
        {
            _planeController._magneticGlowMesh.SetActive(true);
        }

        _activateMagnetEffect = true;
        _numMagnetCoinColected -= 1;
        _panelLogicHud.SetMagnetCount(_numMagnetCoinColected);
    }

    public static MOVE_DIRECTION direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    /// <summary>
    /// The revive flag must be set before RepairPlayer because SwitchMode reads it when turning the
    /// ball into a plane. After the switch, the camera is moved to the new position.
    /// </summary>
    public void KamiGemUsed(bool revived)
    {
        revive = revived;
        RepairPlayer();        
        _gameLogic.ForcePlayerCameraPositionUpdate();        
    }

    public void RepairPlayer()
    {
        SwitchMode(PlayerMode.PLAYER_MODE_PLANE);
    }


    /// <summary>
    /// Raised by one with every fold token; nothing in this class sets it back to zero.
    /// </summary>
    public int numTokensInOnePlay
    {
        get { return _numTokensInOnePlay; }
        set { _numTokensInOnePlay = value; }
    }

    public float BallModeDuration
    {
        get { return ballModeDuration; }
        set { ballModeDuration = value; }
    }
}
