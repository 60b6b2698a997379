/*
 * Shows in-game tutorial pop-ups while the DB first-launch flag is set. Awake removes the
 * component when the flag is 0. Each TUTORIAL_COIN message names one tutorial: StateChanged
 * disables four HUD button colliders, pauses the game, shows TutorialPanel with only the matching
 * child, then clears the flag. press resumes the game and re-enables the buttons, and skip does
 * the same and removes the component. next steps through a fixed order of child panels tracked by
 * _tutorialType and lastTutorial, and ends by calling skip.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Time when GAME_STARTED arrived; Update1 measures its 5-second wait from it.
    /// </summary>
    float lastTime;
    
    public GameObject TutorialPanel;
    /// <summary>
    /// Starts at LIFEBAR, the enum default of 0, and each call to next moves it one step along the
    /// sequence.
    /// </summary>
    private CurrentTutorialType _tutorialType;
    /// <summary>
    /// The child that next hides before showing the following one, so it must be set before next is
    /// first called.
    /// </summary>
    private GameObject lastTutorial;
    /// <summary>
    /// True at creation, set false by GAME_STARTED and set true again by every tutorial that is
    /// shown.
    /// </summary>
    private bool TutorialOn = true;

    void Awake()
    {
        Messenger.AddListener<string>("GameMessage.GAME_STARTED", new Callback<string>(Gamestatus));
        Messenger.AddListener<string>("TUTORIAL_COIN", new Callback<string>(StateChanged));

        
        // A value of 0 means the flag has already been cleared, as StateChanged does after any
        // message, so a later scene load gets no tutorial component.
        if (DB.getIntForKey("KEY_FOR_LAUNCH_FIRST_TIME") == 0)
        {
            Destroy(GetComponent<Tutorial>());
        }
    }
    void OnDestroy()
    {
        Messenger.RemoveListener<string>("TUTORIAL_COIN", new Callback<string>(StateChanged));
    }

    public void Gamestatus(string state)
    {
        switch (state)
        {
            case "GameMessage.GAME_STARTED":
                TutorialOn = false;
                lastTime = Time.time;
                break;
        }
    }

    public void StateChanged(string state)
    {
        
        // The four buttons are found by name and must exist in the scene. Their colliders stay off
        // until press or skip turns them on, and this happens for any state string, even one that
        // matches no case below.
        GameObject.Find("BoostButton").collider.enabled = false;
        GameObject.Find("KamiButton").collider.enabled = false;
        GameObject.Find("PauseButton").collider.enabled = false;

        GameObject.Find("MagnetButton").collider.enabled = false;


        // Each case pauses the game and shows one child. MagnetTutorial maps to BottomRightMag,
        // BoostTutorial to BottomRightBoost, GoldTutorial to BottomLeft, KamigemTutorial to
        // BottomRightGem, RepairTutorial to UpLeft and MarkerTutorial to markerTutorial; the other
        // children are hidden.
        switch (state)
        {
            case "MagnetTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(true);
                lastTutorial = TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject;
                break;
            case "BoostTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
                break;
            case "GoldTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
                break;
            case "KamigemTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
                break;
            case "RepairTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
                break;
            case "MarkerTutorial":
                GetComponent<GameLogic>().PauseGameForTutorial();
                TutorialOn = true;
                TutorialPanel.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("markerTutorial").gameObject.SetActive(true);
                TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
                TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
                break;
        }
        // Cleared after every message, whether or not it matched a case, so the next Awake
        // destroys the component.
        DB.setIntForKey(0, "KEY_FOR_LAUNCH_FIRST_TIME");
    }

    private void Update1()
    {
        // Fires once GAME_STARTED was seen more than 5 seconds ago and no tutorial is showing.
        // Setting TutorialOn keeps it from firing again on the following frames.
        if (Time.time - lastTime > 5f && !TutorialOn)
        {
            DB.setIntForKey(0, "KEY_FOR_LAUNCH_FIRST_TIME");
            GetComponent<GameLogic>().PauseGameForTutorial();
            TutorialOn = true;
            TutorialPanel.SetActive(true);
            GameObject.Find("BoostButton").collider.enabled = false;
            GameObject.Find("KamiButton").collider.enabled = false;
            GameObject.Find("PauseButton").collider.enabled = false;

            GameObject.Find("MagnetButton").collider.enabled = false;

            TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject.SetActive(false);
            TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject.SetActive(false);
            TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject.SetActive(false);
            TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject.SetActive(false);
            lastTutorial = TutorialPanel.gameObject.transform.FindChild("UpLeft").gameObject;
        }
    }

    void skip()
    {
        // Turns back on the same four colliders that StateChanged disabled and resumes the game,
        // then removes this component.
        GameObject.Find("BoostButton").collider.enabled = true;
        GameObject.Find("MagnetButton").collider.enabled = true;
        GameObject.Find("KamiButton").collider.enabled = true;
        GameObject.Find("PauseButton").collider.enabled = true;
        TutorialPanel.SetActive(false);
        GetComponent<GameLogic>().ResumeGame();
        Destroy(this.GetComponent<Tutorial>());
    }

    void next()
    {
        // The current child is hidden first. Each case then shows the next child in the order
        // BottomLeft, BottomRightMag, BottomRightBoost, BottomRightGem, and the step after the gem
        // panel calls skip.
        lastTutorial.SetActive(false);

        switch (_tutorialType)
        {
            // For example, from LIFEBAR this shows BottomLeft and moves to COINTOKEN, so the
            // following call shows BottomRightMag.
            case CurrentTutorialType.LIFEBAR:

                lastTutorial.SetActive(false);
                lastTutorial = TutorialPanel.gameObject.transform.FindChild("BottomLeft").gameObject;
                lastTutorial.SetActive(true);
                _tutorialType = CurrentTutorialType.COINTOKEN;
                break;
            case CurrentTutorialType.COINTOKEN:

                lastTutorial.SetActive(false);
                lastTutorial = TutorialPanel.gameObject.transform.FindChild("BottomRightMag").gameObject;
                lastTutorial.SetActive(true);
                _tutorialType = CurrentTutorialType.POWERUP_MAGNET;
                break;
            case CurrentTutorialType.POWERUP_MAGNET:

                lastTutorial.SetActive(false);
                lastTutorial = TutorialPanel.gameObject.transform.FindChild("BottomRightBoost").gameObject;
                lastTutorial.SetActive(true);
                _tutorialType = CurrentTutorialType.POWERUP_BOOST;
                break;
            case CurrentTutorialType.POWERUP_BOOST:

                lastTutorial.SetActive(false);
                lastTutorial = TutorialPanel.gameObject.transform.FindChild("BottomRightGem").gameObject;
                lastTutorial.SetActive(true);
                _tutorialType = CurrentTutorialType.POWERUP_KAMIGEM;
                break;
            case CurrentTutorialType.POWERUP_KAMIGEM:

                skip();
                break;
        }
    }

    void press()
    {
        // Same restore as skip, but the component stays, so later TUTORIAL_COIN messages can still
        // show other tutorials.
        GameObject.Find("BoostButton").collider.enabled = true;
        GameObject.Find("MagnetButton").collider.enabled = true;
        GameObject.Find("KamiButton").collider.enabled = true;
        GameObject.Find("PauseButton").collider.enabled = true;
        TutorialPanel.SetActive(false);
        GetComponent<GameLogic>().ResumeGame();
    }

    /// <summary>
    /// Ordered as next walks through it; the value after POWERUP_KAMIGEM is never set, because that
    /// step calls skip.
    /// </summary>
    private enum CurrentTutorialType
    {
        LIFEBAR = 0,
        COINTOKEN = 1,
        POWERUP_MAGNET = 2,
        POWERUP_BOOST = 3,
        POWERUP_KAMIGEM = 4,
    }
}
