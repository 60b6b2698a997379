// Stand-in for the leaderboard service (Game Center / Facebook scores): a plain stand-in that keeps the scores submitted to it and answers them back.
using System.Collections.Generic;
using System.Linq;

public class LeaderboardScore
{
	public string userName;
	public int value;
	public int rank;
}

public static class Leaderboard
{
	static readonly List<LeaderboardScore> scores = new List<LeaderboardScore>();

	/// <summary>Keeps the score: one, the best, per user name. Scores survive level loads.</summary>
	public static void ReportScore(string userName, int score)
	{
		userName = userName ?? "";
		LeaderboardScore s = scores.Find(x => x.userName == userName);
		if (s == null) scores.Add(new LeaderboardScore { userName = userName, value = score });
		else if (score > s.value) s.value = score;
	}

	/// <summary>Copies of the kept scores, best first (ties in the order first reported), ranked 1..n.</summary>
	public static List<LeaderboardScore> LoadScores()
	{
		List<LeaderboardScore> list = scores.OrderByDescending(x => x.value)
			.Select(x => new LeaderboardScore { userName = x.userName, value = x.value }).ToList();
		for (int i = 0; i < list.Count; i++) list[i].rank = i + 1;
		return list;
	}

	/// <summary>Forgets every score (the host's or a test's fresh start).</summary>
	public static void Clear()
	{
		scores.Clear();
	}
}
