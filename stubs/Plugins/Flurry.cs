// Stand-in for Flurry analytics (FlurryAgent): a plain stand-in written from the game's calls; it logs what it is told and sends nothing.
using UnityEngine;

public class FlurryAgent
{
	static readonly FlurryAgent instance = new FlurryAgent();
	public static FlurryAgent Instance { get { return instance; } }

	/// <summary>
	/// Only logs; Flurry sends sessions and events.
	/// </summary>
	public void onStartSession(string apiKey) { Debug.Log("Flurry: session started"); }
	public void logEvent(string name) { Debug.Log("Flurry: event " + name); }
	public void onEndSession() { Debug.Log("Flurry: session ended"); }
}
