using UnityEngine;
using Prime31;

public class StorePanelController : MonoBehaviour
{
	//! popup that shows the purchase progress ("Button/Label")
	public GameObject _waitingPopUp;
	//! the panel the store was opened from in a level, shown again by back()
	public GameObject lastObject;

	//! a buy button, named after its product: waits for GoogleIABEventListener's answer
	void BuyPressed(GameObject button)
	{
		_waitingPopUp.SetActive(true);
		GoogleIAB.purchaseProduct(button.name);
	}

	void back()
	{
		lastObject.SetActive(true);
		gameObject.SetActive(false);
	}
}
