/*
 * Reports a score to the leaderboard under userName, which defaults to "You".
 */
using UnityEngine;

public class StatSubmit : MonoBehaviour
{
	public string userName = "You";

	public void SubmitStats(int score)
	{
		Leaderboard.ReportScore(userName, score);
	}
}
