/*
 * Fills the two leaderboard panels under the menu anchor with rows built from LeaderboardScore
 * lists. Showing a board hides MainScreenPanel, activates the panel and adds one row per score;
 * back destroys those rows. Awake caches the anchor and main screen, so the menu hierarchy must
 * already exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHandler : MonoBehaviour
{
	public float rowHeight = 60.0f;
	public float columnWidth = 200.0f;

	private Transform _anchor;
	private GameObject _mainScreen;

	void Awake()
	{
		_anchor = GameObject.Find("UI Root/Camera/Anchor").transform;
		_mainScreen = _anchor.FindChild("MainScreenPanel").gameObject;
	}

	public void LeaderBoardSelected()
	{
		ShowBoard("Leaderboard", Leaderboard.LoadScores());
	}

	//! friends' scores: nobody's while no one is logged in to Facebook
	public void LeaderBoardSelectedFB()
	{
		ShowBoard("LeaderboardFB", FB.IsLoggedIn ? Leaderboard.LoadScores() : new List<LeaderboardScore>());
	}

	//! clears that panel's rows
	public void back(string panelName)
	{
		// Finds rows by their leaderboardUserInfo, inactive ones included.
		foreach (leaderboardUserInfo row in _anchor.FindChild(panelName).gameObject.GetComponentsInChildren<leaderboardUserInfo>(true))
		{
			Destroy(row.gameObject);
		}
	}

	void ShowBoard(string panelName, List<LeaderboardScore> scores)
	{
		_mainScreen.SetActive(false);
		Transform panel = _anchor.FindChild(panelName);
		panel.gameObject.SetActive(true);
		// Rows are added on every show, so without back in between they pile up.
		for (int i = 0; i < scores.Count; i++)
		{
			AddRow(panel, scores[i], i);
		}
	}

	void AddRow(Transform panel, LeaderboardScore score, int index)
	{
		GameObject row = new GameObject("Row" + score.rank);
		row.transform.parent = panel;
		// Row i sits at y = -rowHeight * i: 0, -60, -120 with the default 60.
		row.transform.localPosition = new Vector3(0.0f, -rowHeight * index, 0.0f);
		leaderboardUserInfo info = row.AddComponent<leaderboardUserInfo>();
		info.name = score.userName;
		info.score = score.value.ToString();
		info.rank = score.rank.ToString();
		// Columns sit at x = -200, 0 and 200 with the default width.
		AddLabel(row, "Rank", info.rank, -columnWidth);
		AddLabel(row, "Name", info.name, 0.0f);
		AddLabel(row, "Score", info.score, columnWidth);
	}

	void AddLabel(GameObject row, string labelName, string text, float x)
	{
		GameObject label = new GameObject(labelName);
		label.transform.parent = row.transform;
		label.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
		label.AddComponent<UILabel>().text = text;
	}
}
