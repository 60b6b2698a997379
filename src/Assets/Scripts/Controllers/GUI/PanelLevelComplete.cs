/*
 * Shows the level-complete panel with the player's token count and three active stars. Its buttons
 * load the next, previous or same scene asynchronously, and Update then writes the load percentage
 * to a label. Next and previous find the current scene in the Level array and clamp the neighbour
 * index to the array bounds.
 */
using UnityEngine;
using System.Collections;

public class PanelLevelComplete : GenericPanelHandler 
{
	public GameObject _COINSVAL;
	public GameObject _TIMEVAL;
	public int _NO_OF_STARS = 0;
	public GameObject[] Stars;
	public Player _player;
	public StarRating _RATE;
	public string[] Level;
	public UILabel _loadingPercentage;
	bool LoadLevel;
	AsyncOperation async;
	public GameObject _loadingPanel;
	string _currentLevel;

	void Start()
	{
	}

	void OnEnable()
	{
		_currentLevel = Application.loadedLevelName;

		_COINSVAL.GetComponent<UILabel>().text = _player.numTokens.ToString();
		_TIMEVAL.GetComponent<UILabel>().text = "0";
        // The star objects must be handed to the rating before ActivateStars can act on them.
        _RATE.SetStars(Stars);
        _RATE.ActivateStars(3);
        BaseController._savePathPos = Vector3.zero;
	}

	void Update()
	{    
		if(!base._isBlocked)
		{
		}
		if(LoadLevel)
		{
			// Progress 0.5 shows as 50%; the cast truncates.
			_loadingPercentage.text = ((int)(async.progress * 100)).ToString() + "%";
		}

	}

	void OnNextPressed(GameObject sender)
	{			
		int index = _getcurrentLevelIndex (_currentLevel);

		// Example with three levels: from index 2 the clamp keeps 2, so Next reloads the last
		// level. A scene missing from Level counts as index 0, so Next then goes to Level[1].
		StartCoroutine(load(Level[Mathf.Clamp(index + 1, 0, Level.Length - 1)]));
		_loadingPanel.SetActive(true);
		LoadLevel = true;
	}
	
	void OnRetryPressed(GameObject sender)
	{
		StartCoroutine(load(Application.loadedLevelName));
		_loadingPanel.SetActive(true);
		LoadLevel = true;
	}
	
	void OnPrevPressed(GameObject sender)
	{
		int index = _getcurrentLevelIndex (_currentLevel);

		// From index 0 the clamp keeps 0, so Previous on the first level reloads it.
		StartCoroutine(load(Level[Mathf.Clamp(index - 1, 0, Level.Length - 1)]));
		_loadingPanel.SetActive(true);
		LoadLevel = true;
	}

	/// <summary>
	/// Linear search that returns the first matching index and returns 0 when the name is not
	/// found.
	/// </summary>
	int _getcurrentLevelIndex(string _levelName)
	{
		int _levelIndex = 0;
		for(int i = 0; i<Level.Length; i++)
		{
			if(_levelName == Level[i])
			{
				_levelIndex = i;
				break;
			}
		}
		return _levelIndex;
	}

	IEnumerator load(string levelName)
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = Application.LoadLevelAsync(levelName);
		async.allowSceneActivation = true;
		yield return async;
	}


}
