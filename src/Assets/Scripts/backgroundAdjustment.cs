using UnityEngine;

public class backgroundAdjustment : MonoBehaviour {

    public UISprite PauseBackground;
    
	
	// Use this for initialization
	void Start () {
      

	}
	
	// Update is called once per frame
	void Update () {



        // A destroyed Unity object converts to false, so this skips the call once the sprite's
        // object is gone.
        if (PauseBackground.gameObject)
        {
            UIRoot.GetPixelSizeAdjustment(PauseBackground.gameObject);
        }
	}
}
