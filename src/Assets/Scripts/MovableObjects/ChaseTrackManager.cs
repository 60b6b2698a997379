/*
 * Manages this object's child tracks: it caches their ChaseTtack components, moves random movable
 * tracks while a requested count is pending, lines all tracks up behind the first block on
 * ResetTracks, and leapfrogs the default track elements forward as the camera passes them.
 * Instance points at the last awakened manager.
 */
using UnityEngine;
using System.Collections;

public class ChaseTrackManager : MonoBehaviour {

	private float _totalTrackLength;
	
	private ChaseTtack[] tracks;
	
	private int tracksNumber;

	public int trackToMove;
	
	public static ChaseTrackManager Instance;

	private int _numberOfTracksToRandomize = 0;
	//! MainCamera
	public Camera playerCamera;
	

	private GameObject trackDefaultElements;

	private Vector3 trackDefaultElementsOriginalPos;

	private float desloc;

	private int firstBlockIndex;

	void Awake()
	{
		Instance = this;
		// Start is called here so the track array exists before other scripts use Instance; Unity
		// still calls Start again later, rebuilding it.
		Start();
	}


	// Use this for initialization
	void Start () {


		trackDefaultElements = GameObject.Find("TrackDefaultElements");
		trackDefaultElementsOriginalPos = trackDefaultElements.transform.position;
		
		tracksNumber = gameObject.transform.childCount;
		tracks = new ChaseTtack[tracksNumber];
		
		for (int i = 0; i < tracksNumber; i++)
		{
			tracks[i] = gameObject.transform.GetChild(i).GetComponent<ChaseTtack>();
		}
		
		for (int i = 0; i < tracksNumber; i++)
		{
			if(tracks[i].firstBlock)
			{
				firstBlockIndex = i;
			}
		}
		desloc = GameObject.Find("GroundPlaneCollision").transform.localScale.z/2;
	}

	public void Reset()
	{
		trackDefaultElements.transform.position = trackDefaultElementsOriginalPos;
	}
	
	void Update () {

		// One random movable track moves per frame while the count exceeds tracksNumber - 2: with
		// 6 tracks and a count of 6, two tracks move. At least one movable, non-first track must
		// exist.
		if (_numberOfTracksToRandomize > tracksNumber - 2)
		{
			_numberOfTracksToRandomize--;
			
			ArrayList movableTrack = new ArrayList();
			for (int i = 0; i < tracksNumber; i++)
			{
				if(!tracks[i].firstBlock && tracks[i].canMove)
					movableTrack.Add(tracks[i]);
			}
			
			((ChaseTtack)movableTrack[Random.Range(0, movableTrack.Count)]).moveChaseTrack();
		}



		// Each frame the camera is past them, the default elements jump forward by half the ground
		// plane's z scale.
		if(playerCamera.transform.position.z > trackDefaultElements.transform.position.z)
		{
			trackDefaultElements.transform.position = new Vector3(trackDefaultElements.transform.position.x,trackDefaultElements.transform.position.y,trackDefaultElements.transform.position.z + desloc);
		}
	}
	
	
	public void ResetTracks()
	{
		// Set total track length : this is determined from the length of first block
		_totalTrackLength = tracks[firstBlockIndex].gameObject.GetComponent<ModularBox>().zScale;

		// Every other track is set directly behind the first block: its z becomes the first
		// block's z minus the track's own zScale.
		for ( int i = 0; i < tracksNumber; i ++)
		{
			if(i != firstBlockIndex)
				tracks[i].transform.position = new Vector3(tracks[i].transform.position.x, tracks[i].transform.position.y, tracks[firstBlockIndex].transform.position.z - tracks[i].gameObject.GetComponent<ModularBox>().zScale);
		}

	}
	
	
	public float totalTrackLength{ get { return _totalTrackLength; } set { _totalTrackLength = value; } }
	public int numberOfTracksToRandomize{ get { return _numberOfTracksToRandomize;} set { _numberOfTracksToRandomize = value;} }
}
