/*
 * On the first frame the game state is RUNNING, starts a one-time iTween move along the path named
 * batpath1 lasting time seconds, with sine easing and the object facing along the path.
 */
using System;
using UnityEngine;

public class batItween : MonoBehaviour {
	
	private bool activate = false;
	
	private GameObject gameLogic;
	
	public int time = 15;

	void Start ()
	{
		gameLogic = GameObject.Find("GameLogic");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(gameLogic.GetComponent<GameLogic>().gameState.Equals(GameState.RUNNING))
		{
			if(activate == false)
			{
				iTween.MoveTo(gameObject,
				              iTween.Hash(
					"path", iTweenPath.GetPath("batpath1"),
					"time",time,
					"orientToPath",true,
					"easetype", iTween.EaseType.easeInOutSine
				));
				activate = true;
			}
		}
	}
}
