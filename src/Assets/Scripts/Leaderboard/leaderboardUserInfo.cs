/*
 * Holds the image object and the name, score and rank strings for one leaderboard entry.
 */
using UnityEngine;

public class leaderboardUserInfo : MonoBehaviour {
	public GameObject Image { set; get; }
	public string name { set; get;}
	public string score { set; get;}
	public string rank { set; get;}
}
