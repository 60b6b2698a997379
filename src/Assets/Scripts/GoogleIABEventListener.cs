/*
 * Handles the Google Play billing events raised by GoogleIABManager. It subscribes while the
 * component is enabled and unsubscribes when it is disabled. Most handlers only log what they
 * receive. A successful purchase is consumed straight away, and its product id is kept in
 * ConsumeID so that a failed consume can be requested again for the listed coin and gem products.
 * A failed purchase changes the text on the store panel's waiting pop-up, then hides the pop-up
 * two seconds later and restores its text.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class GoogleIABEventListener : MonoBehaviour
{
	/// <summary>
	/// Product id of the latest successful purchase. It is overwritten by each new purchase, and
	/// consumePurchaseFailedEvent reads it to choose which product to consume again.
	/// </summary>
	public string ConsumeID ;
	public string SuccessID ;
	/// <summary>
	/// Reached only through the waiting pop-up in hideWaiting and purchaseFailedEvent.
	/// </summary>
	StorePanelController storePanel;
	void Start ()
	{
		// Looked up by object name once; the scene must contain an object named StorePanel that
		// carries a StorePanelController before either pop-up handler runs.
		storePanel = GameObject.Find("StorePanel").GetComponent<StorePanelController>() ;
	}


	/// <summary>
	/// The same nine handlers are added here and removed in OnDisable, so a disabled listener
	/// receives nothing and re-enabling registers each handler only once.
	/// </summary>
	void OnEnable()
	{
		// Listen to all billing-related events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}


	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}


	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
	}

	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}

	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
	}

	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Stored before the consume request so that, if consuming fails, the failure handler knows
		// which product to ask for again.
		ConsumeID = purchase.productId;
		GoogleIAB.consumeProduct( purchase.productId );
		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}

	void hideWaiting()
	{
		UILabel _label = storePanel._waitingPopUp.transform.FindChild("Button/Label").GetComponent<UILabel>();
		// Restores the default text that purchaseFailedEvent replaced, so the pop-up reads as
		// waiting the next time it is shown.
		_label.text = "please wait...";
		storePanel._waitingPopUp.SetActive(false);	
	}

	void purchaseFailedEvent( string error )
	{
		UILabel _label = storePanel._waitingPopUp.transform.FindChild("Button/Label").GetComponent<UILabel>();
		_label.text = "purchase failed";
		// Leaves the failure text on screen for two seconds before hideWaiting resets and hides
		// the pop-up. Invoke finds the method by its name string, so renaming hideWaiting must be
		// matched here.
		Invoke("hideWaiting", 2);
		Debug.Log( "purchaseFailedEvent: " + error );
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
	}

	void consumePurchaseFailedEvent( string error )
	{
		// A new consume is requested only when the last purchased id is one of the six listed
		// products. Any other id, including null before any purchase, falls to default and is only
		// logged.
		switch (ConsumeID)
		{
		case "bag.coins":
			GoogleIAB.consumeProduct( "bag.coins" );
			break;
		case "box.coins":
			GoogleIAB.consumeProduct( "box.coins" );
			break;
		case "chest.coins":
			GoogleIAB.consumeProduct( "chest.coins" );
			break;
		case "vault.coins":
			GoogleIAB.consumeProduct( "vault.coins" );
			break;
		case "bucket.gems.com":
			GoogleIAB.consumeProduct( "bucket.gems.com" );
			break;
		case "pile.gems":
			GoogleIAB.consumeProduct( "pile.gems" );
			break;	
		default:
			break;
		}
		
		Debug.Log( "consumePurchaseFailedEvent: " + error );
	}
}
