using UnityEngine;

public class StorePanelController : MonoBehaviour
{
	//! popup that shows the purchase progress ("Button/Label")
	public GameObject _waitingPopUp;
}
