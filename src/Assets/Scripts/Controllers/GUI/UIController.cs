/*
 * Drives the main menu: it finds its panels by hierarchy path on Awake, switches them on and off
 * as buttons fire, and handles plane choice, plane purchase with token coins and the async load of
 * the chase scene. The persistent store DB holds the shared state: the selected plane index (1–6),
 * a lock flag per plane (1 locked, 0 unlocked), the coin balance and the scores shown on the main
 * screen. Buying runs in order: BuyPressed sets SelectedPlane and price, Buyplane either selects
 * an owned plane or opens a pop-up, and yes() spends coins, unlocks and selects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIController : MonoBehaviour {
	/// <summary>
	/// Tracks which plane the last select or buy press was about, even when that plane is still
	/// locked, so the later purchase steps know what to unlock.
	/// </summary>
	private enum selectedPlaneState{DEFAULT_PLANE, BEAST_PLANE, LEAF_PLANE, LIGHTNING_PLANE, FIRE_PLANE, WATER_PLANE, NO_SELECTION};

	private selectedPlaneState SelectedPlane=selectedPlaneState.NO_SELECTION;

	public const string flurry_data_sumitted="flurry_data_sumitted";
	public GameObject _confirmationPopUp;
	public GameObject _waitingPopUp;
	[HideInInspector]public GameObject anchor;
	[HideInInspector]public GameObject _mainScreen;
	public GameObject Plane1;
	public GameObject Plane2;
	public GameObject Plane3;
	public GameObject Plane4;
	public GameObject Plane5;
	public GameObject Plane6;
	public GameObject _storePanel;
	public GameObject LoadingPanel;
	public UILabel _loadingPercentage;

	private UIProgressBar Progressbar;
	/// <summary>
	/// Set true by ChaseModePressed so that Update starts drawing load progress; it is never set
	/// back to false here.
	/// </summary>
	private bool LoadLevel=false;
	private AsyncOperation async;

	string FLURRY_API="YOUR_FLURRY_API_KEY";

	public UILabel _kamiLabel;
	private GameObject _PlaneSelectionScreen;
	public List<UISprite> _spriteList;

	private UIHandler _fbUiManager;
	private GameObject _purchaseButtonSender;
	private mineStats statsPanel;
	/// <summary>
	/// The highlight sprite of the currently selected plane, kept so the next selection can hide it
	/// and only one highlight shows at a time.
	/// </summary>
	private GameObject LastSelectedPlaneActivationImage=null;

	void Start()
	{
		// Creates the flag as 0 when absent, so the check below always finds a key on a first run.
		if(!PlayerPrefs.HasKey(flurry_data_sumitted))
		{
			PlayerPrefs.SetInt(flurry_data_sumitted,0);
		}

		// The analytics session start and the "main menu" event run only while the flag is 0; the
		// flag is then set to 1, so later launches skip them.
		if(PlayerPrefs.HasKey(flurry_data_sumitted) && PlayerPrefs.GetInt(flurry_data_sumitted)==0)
		{
			Debug.Log("flurry first time");
			PlayerPrefs.SetInt(flurry_data_sumitted,1);
			FlurryAgent.Instance.onStartSession(FLURRY_API);
			FlurryAgent.Instance.logEvent("main menu");
		}

		SoundManager.Instance.PlayBackgroundAudio();
	}
	
	void OnDestroy()
	{
		FlurryAgent.Instance.onEndSession();
	}

	GameObject LeaderBoardPanel;
	GameObject LeaderBoardPanelFB;
	UILabel label_score;
	UILabel label_progress;

	/// <summary>
	/// Runs before OnEnable on this object, so the score and progress labels found here are ready
	/// when OnEnable writes to them.
	/// </summary>
	void Awake()
	{
		_fbUiManager=GameObject.Find("FB").GetComponent<UIHandler>();
		_PlaneSelectionScreen=GameObject.Find("UI Root/Camera/Anchor/PlaneSelection");
		_mainScreen=GameObject.Find("UI Root/Camera/Anchor/MainScreenPanel");
		_storePanel=GameObject.Find("UI Root/Camera/Anchor/StorePanel");
		LeaderBoardPanel=GameObject.Find("UI Root/Camera/Anchor/Leaderboard");
		LeaderBoardPanelFB=GameObject.Find("UI Root/Camera/Anchor/LeaderboardFB");
		label_score=_mainScreen.transform.FindChild("label_score/Sprite/Label").GetComponent<UILabel>();
		label_progress=_mainScreen.transform.FindChild("label_progress/Sprite/Label").GetComponent<UILabel>();

		statsPanel=GameObject.Find("UI Root/Camera/Anchor/PanelMine").GetComponent<mineStats>();

		statsPanel.gameObject.SetActive(false);

		Progressbar=_loadingPercentage.transform.parent.FindChild("Progress Bar").GetComponent<UIProgressBar>();
		_storePanel.SetActive(false);
		_PlaneSelectionScreen.SetActive(false);
		LeaderBoardPanel.SetActive(false);
		LeaderBoardPanelFB.SetActive(false);

		// Called before any DB read in this method, including the plane restore below.
		DB.SetDB();

		// Restores the saved plane: stored index minus 1 picks the handler, e.g. stored 3 gives 2
		// and calls PlaneSelected3(Plane3). Values outside 1–6 select nothing.
		if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==0)
		{
			PlaneSelected1(Plane1);
		}
		else if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==1)
		{
			PlaneSelected2(Plane2);
		}
		else if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==2)
		{
			PlaneSelected3(Plane3);
		}
		else if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==3)
		{
			PlaneSelected4(Plane4);
		}
		else if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==4)
		{
			PlaneSelected5(Plane5);
		}
		else if((DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE")-1)==5)
		{
			PlaneSelected6(Plane6);
		}
	}

	void Update()
	{
		if(LoadLevel)
		{
			// Progress 0.45 shows "Loading 45%"; the cast truncates, so 0.999 shows 99%.
			_loadingPercentage.text="Loading "+((int)(async.progress*100)).ToString()+"%";
			Progressbar.value=async.progress;
		}
	}


	/// <summary>
	/// Refreshes the best score and marker count each time the menu object is enabled.
	/// </summary>
	void OnEnable()
	{
		label_score.text=(DB.getIntForKey("KEY_FOR_HIGHEST_SCORE_TILL_NOW")).ToString();
		label_progress.text=(DB.getIntForKey("KEY_FOR_NO_OF_MARKER")).ToString();
	}

	private void PlayAudio()
	{
		SoundManager.Instance.PlayBackgroundAudio();
	}

	private void FriendPressed()
	{
		_fbUiManager.LeaderBoardSelectedFB();
	}

	private void LeaderboardPressed()
	{
		_fbUiManager.LeaderBoardSelected();
	}

	/// <summary>
	/// The sender's parent is the leaderboard panel being closed; its name tells the handler which
	/// board to leave before the panel is hidden.
	/// </summary>
	private void LeaderboardBack(GameObject sender)
	{
		_fbUiManager.back(sender.transform.parent.gameObject.name);
		sender.transform.parent.gameObject.SetActive(false);
		_mainScreen.SetActive(true);
	}

	private void PlanePressed()
	{
		_PlaneSelectionScreen.SetActive(true);
		_mainScreen.SetActive(false);
	}

	private void ChaseModePressed()
	{
		// The coroutine runs up to its first yield inside StartCoroutine, so async is assigned
		// before Update next reads it.
		LoadLevel=true;
		StartCoroutine(load("3.1 EndlessMode"));
		_mainScreen.SetActive(false);
		LoadingPanel.SetActive(true);
	}

	private void StorePressed()
	{
		_storePanel.SetActive(true);
		_mainScreen.SetActive(false);
	}

	private void MineToStore()
	{
		_storePanel.SetActive(true);
		statsPanel.gameObject.SetActive(false);
	}

	private void PlaneSelectionBack()
	{
		_mainScreen.SetActive(true);
		_PlaneSelectionScreen.SetActive(false);
	}

	private void DisableAll()
	{
		foreach(UISprite _sprite in _spriteList)
		{
			_sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Selects the fire plane (index 1). If its lock flag is 1 it only records SelectedPlane and
	/// returns without saving; otherwise it saves the index, shows the unlocked image through the
	/// PlaneLockManager on the sender's parent and moves the highlight to this plane.
	/// PlaneSelected2–6 follow the same steps for their own plane and index.
	/// </summary>
	void PlaneSelected1(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.FIRE_PLANE;
	
		if(DB.getIntForKey("KEY_FOR__PLANE_LOCKED_FIRE_PLANE")==1)
			return ;

		DB.setIntForKey(1,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();

		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();

		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);
	}
	
	void PlaneSelected2(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.BEAST_PLANE;

		if(DB.getIntForKey("KEY_FOR__PLANE_LOCKED_BEAST_PLANE")==1)
			return;

		DB.setIntForKey(2,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();

		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();

		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);
	}
	
	void PlaneSelected3(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.LEAF_PLANE;
		
		if(DB.getIntForKey("KEY_FOR__PLANE_LOCKED_LEAF_PLANE")==1)
			return;

		DB.setIntForKey(3,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();
		
		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();
		
		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);
	}
	
	void PlaneSelected4(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.LIGHTNING_PLANE;
		
		if(DB.getIntForKey("KEY_FOR__PLANE_LOCKED_LIGHTNING_PLANE")==1)
			return;

		DB.setIntForKey(4,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();
		
		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();
		
		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);	
	}
	
	/// <summary>
	/// The default plane has no lock check, so it can always be selected and saved as index 5.
	/// </summary>
	void PlaneSelected5(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.DEFAULT_PLANE;
		
		DB.setIntForKey(5,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();
		
		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();
		
		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);
	}
	
	void PlaneSelected6(GameObject sender)
	{
		SelectedPlane=selectedPlaneState.WATER_PLANE;

		if(DB.getIntForKey("KEY_FOR__PLANE_LOCKED_WATER_PLANE")==1)
			return;

		DB.setIntForKey(6,"KEY_FOR_INDEX_OF_SELECTED_PLANE");
		PlaneLockManager _lockPlaneManager=sender.transform.parent.GetComponent<PlaneLockManager>();
		
		GameObject _activate=_lockPlaneManager.ActiveSprite;
		_lockPlaneManager.ShowUnlockImage();
		
		if(LastSelectedPlaneActivationImage)
		{
			LastSelectedPlaneActivationImage.SetActive(false);
		}
		LastSelectedPlaneActivationImage=_activate;	
		_activate.SetActive(true);
	}

	/// <summary>
	/// Price of the plane chosen by the last BuyPressed; Buyplane and yes() both read it.
	/// </summary>
	int price;

	/// <summary>
	/// Picks plane and price from the name of the button's parent, e.g. "4Sprite_water" gives
	/// WATER_PLANE at 500. A name outside these six leaves SelectedPlane and price as the previous
	/// press set them.
	/// </summary>
	void BuyPressed(GameObject sender)
	{
		string _plane_name=sender.transform.parent.name;

		if(_plane_name=="5Sprite_firePlane")
		{
			SelectedPlane=selectedPlaneState.FIRE_PLANE;
			price=700;
		}

		else if(_plane_name=="1Sprite_originalPlane")
		{
			SelectedPlane=selectedPlaneState.DEFAULT_PLANE;
			price=0;
		}
		else if(_plane_name=="3Sprite_Beast")
		{
			SelectedPlane=selectedPlaneState.BEAST_PLANE;
			price=200;
		}
		else if(_plane_name=="2Sprite_Leaf")
		{
			SelectedPlane=selectedPlaneState.LEAF_PLANE;
			price=150;
		}
		else if(_plane_name=="6Sprite_Lightning")
		{
			SelectedPlane=selectedPlaneState.LIGHTNING_PLANE;
			price=1000;
		}
		else if(_plane_name=="4Sprite_water")
		{
			SelectedPlane=selectedPlaneState.WATER_PLANE;
			price=500;
		}
		// Kept so yes() can restyle this exact buy button after a purchase.
		_purchaseButtonSender=sender;
		Buyplane();
	}

	/// <summary>
	/// An already unlocked plane (flag 0), or the default plane, is simply selected and nothing is
	/// charged. Otherwise a balance at or above price opens the confirmation pop-up, e.g. 500 coins
	/// against the water plane's 500 passes.
	/// </summary>
	void Buyplane()
	{
		if(SelectedPlane==selectedPlaneState.FIRE_PLANE && DB.getIntForKey("KEY_FOR__PLANE_LOCKED_FIRE_PLANE")==0)
		{
			PlaneSelected1(Plane1);
			return;
		}
		else if(SelectedPlane==selectedPlaneState.BEAST_PLANE && DB.getIntForKey("KEY_FOR__PLANE_LOCKED_BEAST_PLANE")==0)
		{
			PlaneSelected2(Plane2);
			return;
		}
		else if(SelectedPlane==selectedPlaneState.LEAF_PLANE && DB.getIntForKey("KEY_FOR__PLANE_LOCKED_LEAF_PLANE")==0)
		{
			PlaneSelected3(Plane3);
			return;
		}
		else if(SelectedPlane==selectedPlaneState.LIGHTNING_PLANE && DB.getIntForKey("KEY_FOR__PLANE_LOCKED_LIGHTNING_PLANE")==0)
		{
			PlaneSelected4(Plane4);
			return;
		}
		else if(SelectedPlane==selectedPlaneState.DEFAULT_PLANE)
		{
			PlaneSelected5(Plane5);
			return;
		}
		else if(SelectedPlane==selectedPlaneState.WATER_PLANE && DB.getIntForKey("KEY_FOR__PLANE_LOCKED_WATER_PLANE")==0)
		{
			Debug.Log("5");
			PlaneSelected6(Plane6);
			return;
		}

		if(DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS")>=price)
		{
			_confirmationPopUp.SetActive(true);
		}
		else 
		{
			_waitingPopUp.SetActive(true);
			// The method is called by name, so renaming HidePopUp breaks this timed hide of the
			// pop-up after 2 seconds.
			Invoke("HidePopUp",2f);
		}
	}

	private void yes()
	{
		// The balance is checked again here, at confirmation time, before anything is spent.
		if(DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS")>=price)
		{	
			//do transaction
			DB.setIntForKey(DB.getIntForKey("KEY_FOR_NO_OF_TOKEN_COINS")-price,"KEY_FOR_NO_OF_TOKEN_COINS");
			//enable correct plane
			//unlock

			UISprite _buy_button=_purchaseButtonSender.gameObject.transform.Find("Background").GetComponent<UISprite>();
			// The buy button is marked as bought by hiding its label and swapping its background
			// to the purchased sprite.
			_purchaseButtonSender.gameObject.transform.Find("Label").gameObject.SetActive(false);
			_buy_button.spriteName="btn-purchased";
			//logic on choosing correct plane

			if(SelectedPlane==selectedPlaneState.FIRE_PLANE)
			{
				// Clearing the lock flag before calling PlaneSelected1 is needed; with the flag
				// still 1 that method would return without selecting.
				DB.setIntForKey(0,"KEY_FOR__PLANE_LOCKED_FIRE_PLANE");
				PlaneSelected1(Plane1);
			}
			else if(SelectedPlane==selectedPlaneState.BEAST_PLANE)
			{
				DB.setIntForKey(0,"KEY_FOR__PLANE_LOCKED_BEAST_PLANE");
				PlaneSelected2(Plane2);
			}
			else if(SelectedPlane==selectedPlaneState.LEAF_PLANE)
			{
				DB.setIntForKey(0,"KEY_FOR__PLANE_LOCKED_LEAF_PLANE");
				PlaneSelected3(Plane3);
			}
			else if(SelectedPlane==selectedPlaneState.LIGHTNING_PLANE)
			{
				DB.setIntForKey(0,"KEY_FOR__PLANE_LOCKED_LIGHTNING_PLANE");
				PlaneSelected4(Plane4);
			}
			else if(SelectedPlane==selectedPlaneState.DEFAULT_PLANE)
			{
				Debug.LogError("cant buy default plane ");
			}
			else if(SelectedPlane==selectedPlaneState.WATER_PLANE)
			{
				DB.setIntForKey(0,"KEY_FOR__PLANE_LOCKED_WATER_PLANE");
				PlaneSelected6(Plane6);
			}
		}
		else
		{
			Debug.LogError("Insufficient funds ");
		}
		// The pop-up closes and the stats refresh is broadcast whether or not the purchase went
		// through.
		_confirmationPopUp.SetActive(false);
		Messenger.Broadcast<string>("GameMessage.UPDATE_STATS", "GameMessage.UPDATE_STATS");
	}
	
	private void HidePopUp(){
		_waitingPopUp.SetActive(false);
	}
	
	private void no()
	{
		_confirmationPopUp.SetActive(false);
	}

	IEnumerator load(string levelName)
	{
		Debug.LogWarning("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async=Application.LoadLevelAsync(levelName);
		// With activation allowed, the new scene replaces this one as soon as loading finishes.
		async.allowSceneActivation = true;
		yield return async;		
	}

	void StatsSelected(GameObject sender)
	{
		// The sender's grandparent is the screen being left; it is stored on the stats panel and
		// hidden while the stats panel shows.
		statsPanel.lastObject=sender.transform.parent.transform.parent.gameObject;
		statsPanel.lastObject.SetActive(false);
		statsPanel.gameObject.SetActive(true);
	}
}
