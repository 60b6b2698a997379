/*
 * Drives the in-game HUD. Each frame it shows the player's token count as the score, drains
 * PlayerPower over time, tweens a coloured power bar toward it and formats the timer for the
 * current mode. Once the player's BallModeDuration passes half of gameovertime, it sets GameLogic
 * to LIFEISABOUTTOEND and shows a shrinking overlay. Awake resolves every label by fixed scene
 * path and subscribes to Messenger events. Other code pushes marker, distance, time and item
 * counts in through the public Update and Set methods.
 */
using UnityEngine;

public class PanelLogicHUD : GenericPanelHandler
{
    private const int SCORE_UPDATE_SPEED = 200;
    private const float TOKEN_BAR_UPDATE_SPEED = 1f;
    private const float TOKEN_BAR_FULL_WIDTH = 1f;

    /// <summary>
    /// Seconds at or below which UpdateTimeDisplay turns the marker timer red; with the default of
    /// 5, a value of 5 is red and 6 is white.
    /// </summary>
    [SerializeField]
    private int timeWarningThreshold = 5;
    [SerializeField]
    private UnityEngine.GameObject _deathEffect;
    public UnityEngine.GameObject _GameOverhandler;
    public UnityEngine.GameObject _reviveButton;

    /// <summary>
    /// Latches true when the death overlay starts, so the start block runs only once;
    /// DisableDeathEffect clears it.
    /// </summary>
    private bool BlackAndWhiteFlashStart = false;

    private GameLogic _gameLogic;
    private UILabel _lblTimer;
    private UILabel _lblScore;
    private UILabel _LifeLabel;
    private UILabel _boostLabel;
    private UILabel _magnetLabel;
    private UILabel _lblMarkerMessage;
    private UILabel _lblMarkerDistance;
    private UILabel _lblMarkerTime;
    private UILabel _lblMarkerCurr;
    private UILabel _lblMarkerHigh;
    private UILabel _lblReviveCost;
    private UISprite _imgTokenBarFill;
    private UISprite _imgVignette;
    private UIButton _pauseButton;
    private UILabel _lblDeathMessage;

    /// <summary>
    /// The bar starts full at 1 and is then tweened toward the current power each frame.
    /// </summary>
    private float _currentTokenBarFill = TOKEN_BAR_FULL_WIDTH;
    private int _currentScore = 0;
    public Player _player;
    public AudioClip _sfxkamiGem;
    /// <summary>
    /// Time base for both drains: power falls by deltaTime / 12 per frame, and the overlay starts
    /// once BallModeDuration exceeds 6.
    /// </summary>
    float gameovertime = 12f;
    /// <summary>
    /// Time.time of the last gem effect restart; 0 means the effect has not been started yet.
    /// </summary>
    float lasttime;
    [SerializeField]
    private Color fullHealth = Color.green;
    [SerializeField]
    private Color mediumHealth = Color.magenta;
    [SerializeField]
    private Color lowHealth = Color.red;

    void Awake()
    {
        Util.Assert(_sfxkamiGem != null, "_sfxkamiGem != null");

        _GameOverhandler = GameObject.Find("GameOverhandler");
        _player = GameObject.Find("Player").GetComponent<Player>();
        _gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        _lblScore = GameObject.Find("PanelHUD/Bottomleft/LblScore").GetComponent<UILabel>();
        _reviveButton = GameObject.Find("PanelHUD/Bottomleft/ReviveButton");
        _lblReviveCost = GameObject.Find("PanelHUD/Bottomleft/ReviveButton/LblReviveCost").GetComponent<UILabel>();
        _lblTimer = GameObject.Find("PanelHUD/BottomRight/LblTimer").GetComponent<UILabel>();

        _LifeLabel = GameObject.Find("PanelHUD/BottomRight/Life/LifeCountLabel").GetComponent<UILabel>();
        _boostLabel = GameObject.Find("PanelHUD/BottomRight/Boost/BoostCountLabel").GetComponent<UILabel>();
        _magnetLabel = GameObject.Find("PanelHUD/BottomRight/Magnet/MagnetCountLabel").GetComponent<UILabel>();

        _imgTokenBarFill = GameObject.Find("PanelHUD/TopLeft/ImgTokenBarFill").GetComponent<UISprite>();
        _imgVignette = GameObject.Find("PanelHUD/ImgVignette").GetComponent<UISprite>();
        _pauseButton = GameObject.Find("PanelHUD/TopRight/PauseButton").GetComponent<UIButton>();
        _imgVignette.transform.localScale = new Vector3((ScreenUtil.getWidth() * (768f / ScreenUtil.getHeight())) + 40f, 808f, _imgVignette.transform.localScale.z);

        _lblMarkerMessage = GameObject.Find("PanelHUD/Center/LblMessage").GetComponent<UILabel>();
        _lblMarkerDistance = GameObject.Find("PanelHUD/TopLeft/MarkerSpacer/LblMarkerDistance").GetComponent<UILabel>();
        _lblMarkerTime = GameObject.Find("PanelHUD/Center/LblMarkerTime").GetComponent<UILabel>();
        _lblMarkerCurr = GameObject.Find("PanelHUD/TopLeft/MarkerSpacer/LblMarkerCurrReached").GetComponent<UILabel>();
        _lblMarkerHigh = GameObject.Find("PanelHUD/TopRight/MarkerSpacer/LblMarkerHighReached").GetComponent<UILabel>();

        Messenger.AddListener<string>("PlayerMessage.TOKENS_REDUCED", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_OVER", HandleMessages);
        Messenger.AddListener<string>("GameMessage.GAME_PREPARED", HandleMessages);
        Messenger.AddListener("PlayerMessage.KAMI_GEM_COLLECTED", UpdateKamiGemCount);

        // The revive cost label is set to the fixed value 75.
        _lblReviveCost.text = 75.ToString();
        // Called once here so the gem count shows before any gem-collected message arrives.
        UpdateKamiGemCount();

        Init("PanelLogicHUD");
        // The overlay starts hidden; Update shows it when the ball-mode threshold is passed.
        _deathEffect.SetActive(false);
    }

    /// <summary>
    /// Receives each interpolated colour from the iTween started in HandleMessages, which names
    /// this method as its onupdate callback.
    /// </summary>
    public void OnUpdateVignetteColor(Color col)
    {
        _imgVignette.color = col;
    }

    public void HandleMessages(string type)
    {
        switch (type)
        {
            case "GameMessage.GAME_PREPARED":
                _currentScore = 0;
                break;

            case "GameMessage.GAME_OVER":
                _deathEffect.SetActive(false);
                break;

            case "PlayerMessage.TOKENS_REDUCED":
                // Use iTween to fade the vignette back out
                iTween.ValueTo(this.gameObject, iTween.Hash("onupdate", "OnUpdateVignetteColor", "from", Color.red, "to", Color.black, "time", 0.5f));
                break;

            // Any type other than the three subscribed ones throws, so every new subscription to
            // this handler needs a matching case.
            default:
                throw new System.Exception("Unsupported message type!");
        }
    }



    void Update()
    {

        // Example with gameovertime 12: this fires on the first frame BallModeDuration exceeds 6,
        // and the flag stops it from firing again until DisableDeathEffect clears it.
        if (_player.BallModeDuration > (gameovertime / 2f) && BlackAndWhiteFlashStart == false)
        {
            BlackAndWhiteFlashStart = true;
            // The overlay starts at triple scale, and startAnimation then eases it toward 1.5.
            _deathEffect.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
            _gameLogic.setGameState(GameState.LIFEISABOUTTOEND);
            _deathEffect.SetActive(true);
        }
        
        if(BlackAndWhiteFlashStart)
        {
            // While the flag is set, every frame schedules another startAnimation one second
            // ahead, so after the first second the shrink step runs about once per frame.
            Invoke("startAnimation", 1f);
        }

        if (!_isBlocked)
        {
            // A tap or click while unblocked skips the rest of this frame, including the score,
            // power and timer updates.
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonUp(0))
            {
                return;
            }
        }

        // SCORE
        _currentScore = _gameLogic.player.numTokens;
        _lblScore.text = _currentScore.ToString(string.Empty);

        //Game level Update.
        if (_gameLogic.player.PlayerPower < 2f && _gameLogic.player.PlayerPower > 0f)
        {
            _gameLogic.player.PlayerPower -= Time.deltaTime / gameovertime;
        }
        // The bar maps power 0 to 3 onto a fill of 0 to 1. For example, power 1.5 gives a target
        // of 0.5, and the fill moves toward it through LinearTweenTo instead of jumping.
        _currentTokenBarFill = TweenUtil.LinearTweenTo(_currentTokenBarFill, _gameLogic.player.PlayerPower / 3f, TOKEN_BAR_UPDATE_SPEED, Time.deltaTime);
        _imgTokenBarFill.fillAmount = _currentTokenBarFill;
        // Colour bands: above 0.7 is full, 0.33 and below is low, anything between is medium. For
        // example, a fill of 0.5 is medium.
        if (_currentTokenBarFill > 0.7f)
        {
            _imgTokenBarFill.color = fullHealth;
        }
        else if (_currentTokenBarFill <= 0.33f)
        {
            _imgTokenBarFill.color = lowHealth;
        }
        else
        {
            _imgTokenBarFill.color = mediumHealth;
        }

        // TIME
        int seconds = 0;
        // Normal mode counts timeLeft down, chase mode counts timeElapsed up, and any other mode
        // shows 0:00.
        if (_gameLogic.gameMode.Equals(GameMode.NormalMode))
        {
            seconds = Mathf.RoundToInt(_gameLogic.timeLeft);
        }
        else if (_gameLogic.gameMode.Equals(GameMode.ChaseMode))
        {
            seconds = Mathf.RoundToInt(_gameLogic.timeElapsed);
        }
        if (seconds < 0) { seconds = 0; }
        // Example: 125 s gives 2 minutes and 5 seconds, shown as 2:05; negative times are shown as
        // 0:00.
        int minutes = Mathf.FloorToInt(seconds / 60f);
        seconds -= minutes * 60;
        _lblTimer.text = minutes.ToString() + ":" + (seconds < 10 ? "0" : string.Empty) + seconds.ToString();
    }

    void startAnimation()
    {
       // Each call lerps by deltaTime, so the scale approaches 1.5 without landing on it exactly.
       _deathEffect.transform.localScale = Vector3.Lerp(_deathEffect.transform.localScale, new Vector3(1.5f, 1.5f, 1f), Time.deltaTime);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<string>("PlayerMessage.TOKENS_REDUCED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_PREPARED", HandleMessages);
        Messenger.RemoveListener<string>("GameMessage.GAME_OVER", HandleMessages);
    }

    #region GUI Event Handlers

    private void PausePressed(GameObject sender)
    {
        _gameLogic.PauseGame();
        // The flag is not cleared here, so Update does not switch the overlay back on after this.
        _deathEffect.SetActive(false);
    }

    void MagnetPressed()
    {
        _player.ActivateMagnate();
    }

    void BoostPressed()
    {
        _player.ActivateSpeedBoost();
    }

    void KamiGemPressed()
    {
        // A gem can be used only when the stored count is above zero.
        int no = DB.getIntForKey("KEY_NO_OF_KAMIGEM");

        if (no > 0)
        {
            // The visual effect restarts at most once per second, or on first use, by replacing
            // the KamiGemEffect component. The sound, the broadcast and the decrement happen on
            // every accepted press.
            if (Time.time - lasttime > 1f || lasttime == 0)
            {
                Destroy(_lblMarkerTime.gameObject.GetComponent<KamiGemEffect>());
                _lblMarkerTime.gameObject.AddComponent<KamiGemEffect>();
                lasttime = Time.time;
            }

            SoundManager.Instance.PlaySound(_sfxkamiGem);
            Messenger.Broadcast<bool>("PlayerMessage.KAMI_GEM_USED", false);
            no--;
            // Stores the decremented count, then refreshes the label from DB so the label shows
            // the stored value.
            DB.setIntForKey(no, "KEY_NO_OF_KAMIGEM");
            UpdateKamiGemCount();
        }
    }

    public void SetBoostCount(int boost)
    {
        // The label and the stored DB value are updated together, so they stay in step.
        _boostLabel.text = boost.ToString();
        DB.setIntForKey(boost, "KEY_FOR_NO_OF_BOOST_COINS");
    }

    public void SetMagnetCount(int num)
    {
        _magnetLabel.text = num.ToString();
        DB.setIntForKey(num, "KEY_FOR_NO_OF_MAGNET_COINS");
    }

    /// <summary>
    /// Hides both the revive and pause buttons; EnablePauseButton brings back only the pause
    /// button.
    /// </summary>
    public void DisableButton()
    {
        _reviveButton.SetActive(false);
        _pauseButton.gameObject.SetActive(false);
    }
    public void EnablePauseButton()
    {
        _pauseButton.gameObject.SetActive(true);
    }
    #endregion GUI Event Handlers

    #region Public Methods

    /// <summary>
    /// Shows the message at full opacity, then fades it to transparent over duration seconds.
    /// </summary>
    public void DisplayMarkerMessage(string message, float duration = 1.5f)
    {
        _lblMarkerMessage.text = message;
        _lblMarkerMessage.alpha = 1f;
        TweenAlpha.Begin(_lblMarkerMessage.gameObject, duration, 0);
    }

    public void UpdateKamiGemCount()
    {
        // The label found under Life shows the stored gem count.
        _LifeLabel.text = DB.getIntForKey("KEY_NO_OF_KAMIGEM").ToString();
    }

    public void UpdateTimeDisplay(int timeRemaining)
    {
        // Negative times are ignored, which leaves the previous text and colour in place.
        if (timeRemaining < 0) { return; }
        _lblMarkerTime.text = timeRemaining.ToString();
        if (timeRemaining > timeWarningThreshold)
        {
            _lblMarkerTime.color = Color.white;
        }
        else
        {
            _lblMarkerTime.color = Color.red;
        }
    }

    public void UpdateDistanceDisplay(int distance)
    {
        _lblMarkerDistance.text = distance.ToString();
    }

    public void UpdateCurrentMarkerCount(int value)
    {
        _lblMarkerCurr.text = value.ToString();
    }

    public void UpdateHighestMarkerCount(int value)
    {
        _lblMarkerHigh.text = value.ToString();
    }

    #endregion Public Methods
    /// <summary>
    /// Hides the overlay and clears the flag so the half-time check can fire again.
    /// BallModeDuration is zeroed so the check does not fire again at once.
    /// </summary>
    public void DisableDeathEffect()
    {
        _deathEffect.SetActive(false);
        BlackAndWhiteFlashStart = false;
        _player.BallModeDuration = 0f;
    }
}
