/*
 * Pause panel that either resumes play through GameLogic or loads a scene asynchronously,
 * restarting the current one or going to the scene named 0_NewUI. During a load, Update copies
 * progress to a label and a progress bar. Awake finds a sibling named LoadingPanel, its LoadingPer
 * label and a Progress Bar beside that label, so the hierarchy must use those names.
 */
using UnityEngine;
using System.Collections;

public class PanelLogicPause : GenericPanelHandler
{
	private GameLogic _gameLogic;
	public GameObject _deathPanel;
	public GameObject _loadingPanel;
	public UILabel _loadingPercentage;
	bool LoadLevel;
	AsyncOperation async;
	UIProgressBar Progressbar;
	
	void Awake()
	{
       
        _gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
		LoadLevel = false;
		_loadingPanel = gameObject.transform.parent.transform.FindChild("LoadingPanel").gameObject;
		_loadingPercentage = _loadingPanel.transform.FindChild("LoadingPer").GetComponent<UILabel>();
		Progressbar = _loadingPercentage.transform.parent.FindChild("Progress Bar").GetComponent<UIProgressBar>();

		Init("PanelLogicPause");
	}

	void Update()
	{
        if (!_isBlocked)
        {
		}

		// LoadLevel is set only after StartCoroutine has assigned async, so Update always reads a
		// started operation.
		if(LoadLevel)
		{
			_loadingPercentage.text = "loading " + ((int)(async.progress * 100)).ToString() + "%";
			Progressbar.value = async.progress;
		}
	}

	private void OnResumePressed(GameObject Sender)
	{
		_gameLogic.ResumeGame();
	}

	private void OnRestartPressed(GameObject Sender)
	{
		// Restart and exit both clear the saved path position before loading.
		BaseController._savePathPos = Vector3.zero;
		StartCoroutine(load(Application.loadedLevelName));
		_loadingPanel.SetActive(true);
		// Restart also moves the loading panel to (0,30,0); exit leaves it where it is.
		_loadingPanel.transform.localPosition = new Vector3(0,30,0);
		LoadLevel = true;
	}

	private void OnExitPressed(GameObject Sender)
	{
		BaseController._savePathPos = Vector3.zero;
		_loadingPanel.SetActive(true);
		StartCoroutine(load("0_NewUI"));
		LoadLevel = true;
	}

	IEnumerator load(string levelName)
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync(levelName);
		Debug.Log("Async NotLoaded");
		async.allowSceneActivation = true;
		yield return async;
	}
	
}
