/*
 * Sets up one plane entry in a purchase list. Unless the object is named " 5Sprite_originalPlane",
 * including the leading space, it hides the unlock image. When the DB value under Key is 0, it
 * shows that image again, sets the purchase button background to btn-purchased and hides the
 * button label. ShowUnlockImage lets other code reveal the image later.
 */
using UnityEngine;

public class PlaneLockManager : MonoBehaviour {

	public string Key;
	public GameObject ActiveSprite;
	public UIButton PurchaseButton;

	// Use this for initialization
	void Start () 
	{
		if(transform.name == " 5Sprite_originalPlane")
			return;
		GameObject _unlockImage = gameObject.transform.FindChild("UnlockImage").gameObject;
    	UISprite _background = PurchaseButton.gameObject.transform.FindChild("Background").GetComponent<UISprite>();
    	UILabel _label = PurchaseButton.gameObject.transform.FindChild("Label").GetComponent<UILabel>();
		_unlockImage.SetActive(false);
		if(DB.getIntForKey(Key) == 0)
		{
			_unlockImage.SetActive(true);
			_background.spriteName = "btn-purchased";
			_label.gameObject.SetActive(false);
		}
	}

	public void ShowUnlockImage()
	{
		GameObject _unlockImage = gameObject.transform.FindChild("UnlockImage").gameObject;
		_unlockImage.SetActive(true);
	}
}
