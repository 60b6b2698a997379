/*
 * Fills the game-over panel with the run's score, token coins and gem count read from DB. It
 * stores a new high score and submits it through the scene's StatsSubmit object. The play-again
 * and main-menu handlers start an asynchronous scene load and set _loadingStarted, after which
 * Update copies the load progress to the progress bar and percentage label every frame.
 * StorePressed hands control to the store panel and hides this one.
 */
using UnityEngine;
using System.Collections;

public class PanelGameOver : MonoBehaviour {

	public GameObject _scoreCountLabel;
	public GameObject coinsLabel;
	public GameObject MarkerLabel;
	public GameObject kamiGemlabel;

	public UILabel _loadingPercentage;
	AsyncOperation async;
	public GameObject _loadingPanel;
    public Player _player;
    [HideInInspector] public StorePanelController _storePanel;
    UIProgressBar Progressbar;
    bool _loadingStarted;
    
	void OnEnable()
	{
		BaseController._savePathPos = Vector3.zero;
        _player = GameObject.Find("Player").GetComponent<Player>();
        int score = DB.getIntForKey("KEY_FOR_CURRENT_SCORE");

        Progressbar = _loadingPercentage.transform.parent.FindChild("Progress Bar").GetComponent<UIProgressBar>();

        _scoreCountLabel.GetComponent<UILabel>().text = "score  " + score.ToString();
		coinsLabel.GetComponent<UILabel>().text = DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS").ToString();
		kamiGemlabel.GetComponent<UILabel>().text = DB.getIntForKey("KEY_NO_OF_KAMIGEM").ToString();

		// Only a strictly higher score is stored and submitted; an equal score changes nothing.
		if(DB.getIntForKey("KEY_FOR_HIGHEST_SCORE_TILL_NOW") < score)
		{
			DB.setIntForKey(score,"KEY_FOR_HIGHEST_SCORE_TILL_NOW");

            StatSubmit statSubmit = GameObject.Find("StatsSubmit").GetComponent<StatSubmit> ();
            statSubmit.SubmitStats(score);
		}

		// The marker count is filled in only when this object is named
		// PanelGameOverAwesome(Clone), so other panel variants skip the Label_Marker lookup.
		if(this.gameObject.name == "PanelGameOverAwesome(Clone)" )
		{
			UILabel markerLabel = gameObject.transform.FindChild("Label_Marker").GetComponent<UILabel>();
			markerLabel.text = "marker " + DB.getIntForKey("KEY_FOR_NO_OF_MARKER");
		}
	}

	void Update()
	{
         if(_loadingStarted)
         {
             Progressbar.value = async.progress;
             // The cast truncates rather than rounds, so a progress of 0.899 shows as loading 89%.
             _loadingPercentage.text = "loading " + (int)(async.progress * 100) + "%";
         }
	}

	void PlayAgainPressed()
	{
		_loadingPanel.transform.localPosition = new Vector3(0,30,0);
        _loadingStarted = true;
		// StartCoroutine runs load up to its first yield straight away, so async is already
		// assigned when the next Update reads its progress.
		StartCoroutine(load(Application.loadedLevelName));	
	}

	void MainMenuPressed()
	{
		_loadingPanel.transform.localPosition = new Vector3(0,30,0);
        _loadingStarted = true;
		StartCoroutine(load("0_NewUI"));	
	}
    void StorePressed()
    {
        // The store panel is given this object before it is hidden, so it knows which panel it was
        // opened from.
        _storePanel.lastObject = gameObject;
        _storePanel.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
    }
	IEnumerator load(string levelName)
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync(levelName);
		yield return async;
	}
}
