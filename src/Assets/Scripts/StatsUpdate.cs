/*
 * Shows the coin and gem counts from DB on child labels, refreshing on enable and on each
 * update-stats message received while enabled.
 */
using UnityEngine;
using System;


public class StatsUpdate : MonoBehaviour {
	UILabel coin;
	UILabel gem;
	void Awake()
	{  
		// Awake runs before OnEnable, so an object active at startup refreshes twice.
		UpdateStats();
	}
	void UpdateStats()
	{
	  // A missing named child throws here; the checks below only cover a missing UILabel
	  // component.
	  coin = gameObject.transform.FindChild("Coins").transform.FindChild("CoinLabel").GetComponent<UILabel>();
	  gem = gameObject.transform.FindChild("Gems").transform.FindChild("GemLabel").GetComponent<UILabel>();

			if(coin) 
			{
				coin.text = DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS").ToString();
			}
			if(gem) 
			{
				gem.text = DB.getIntForKey("KEY_NO_OF_KAMIGEM").ToString();
			}
	
	}

	void OnEnable()
	{
		Messenger.AddListener<string>("GameMessage.UPDATE_STATS",HandleMessages);
		UpdateStats ();
	}
	void  OnDisable()
	{
		// Removing the listener stops a disabled panel from receiving updates.
		Messenger.RemoveListener<string>("GameMessage.UPDATE_STATS",HandleMessages);
	}
	public void HandleMessages(string type)
	{
		
		switch(type){
		case "GameMessage.UPDATE_STATS":
			UpdateStats();
			break;
		default:
			// Any other message type throws.
			throw new Exception("Unsupported message type!");
		}
	}
}
