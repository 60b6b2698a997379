/*
 * Moves and orients the player's plane along the track. SetState takes a world position and speed
 * and turns the offset from _pathPos into _localPosX and _localPosY, each in [-1, 1]. FixedUpdate
 * eases these toward the input targets, faster when the gap is large, and derives roll and pitch
 * from them. ApplyPlanePosition then maps the values back to a position around _pathPos for the
 * current direction. Update turns the yaw toward -90, 0 or 90 degrees. Trigger colliders change
 * direction, move the path anchor, raise swipe events and start the sonic boom, while collisions,
 * the war dash, landing and manual swipes temporarily override this loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

    
/// <summary>
/// 			Plane controller. Controls the movement of the player plane mesh. 
///     		Handles the turning input and also has functions for finding the input and plane
///         	positions on the gui in the top right of the screen
/// </summary>
public class PlaneController : BaseController
{
		public AudioClip _sfxPlaneSwing;
		public GameObject _magneticGlowMesh;
		public GameObject _SonicBoom;
		/// <summary>
		/// Easing speed is _minPosUpdateAmount + _maxPosUpdateAmount × abruptness, so with the
		/// defaults it ranges from 0.01 to 0.06.
		/// </summary>
		public float _minPosUpdateAmount = 0.01f;
		public float _maxPosUpdateAmount = 0.05f;
		public float _maxCurrentTargetDiff = 0.4f;
		public float _dipLeftRightAngle = 15.0f;
		public float _dipUpDownAngle = 10.0f;
		/// <summary>
		/// Roll added in proportion to lateral position: at _localPosX = 1 the plane banks an extra
		/// 40 degrees.
		/// </summary>
		public float _outsideRollAngle = 40.0f;
		
		private bool _canSwipe = true;
		
		/// <summary>
		/// Normalized lateral offset: -1 and 1 are half of _movementWidth on either side of the
		/// path.
		/// </summary>
		public float _localPosX = 0.0f;
		private float _localPosY = 0.0f;
		private float _posUpdateAmountX = 0.0f;
		private float _posUpdateAmountY = 0.0f;
    	private float _movementAbruptnessX = 0.0f;
		private float _movementAbruptnessY = 0.0f;

		[HideInInspector]
		public float _zVelocity = 50.0f;
		
		private float _dipAmountX = 0.0f;
		private float _dipAmountY = 0.0f;
		
		private float _timeSinceSwingAudioStarted = 0.0f;
		
		/// <summary>
		/// Cleared by Land; both FixedUpdate and Update then stop driving the plane.
		/// </summary>
		private bool updatePosition = true;
		private bool _isSwipping = false;
		
		//  tilting along x and z axis when player moves left/right
		private float currRollZ, currRollX,currPitch;
		public float _angle = 0;
		/// <summary>
		/// A copy of the static Player.direction taken at the end of SetState, so the FORWARD check
		/// at the start of SetState sees the previous call's direction.
		/// </summary>
		Player.MOVE_DIRECTION Mdirection;
	
	
		/// <summary>
		/// Zero means no dash is running. For 1.5 s after WarDash, FixedUpdate skips
		/// ApplyPlanePosition so that the tween moves the plane.
		/// </summary>
		private float _timeAtWardash = 0.0f;
		private List<Vector3> nodes;
		
		[HideInInspector]
		public GameObject _planeObject;
		[HideInInspector]
		public GameObject _planeGlowObject;
		[HideInInspector]
		public GameObject _crumbledPlaneObject;
		
		/// <summary>
		/// Raised when the plane enters a swipe-tagged trigger, with the matching direction.
		/// </summary>
		public event EventHandler CollisionDetected;
		
		/// <summary>
		/// 				Start this instance. Make sure various assets are defined here
		/// </summary>
		private void Start()
		{
				Util.Assert( _sfxPlaneSwing != null, "_sfxPlaneSwing != null" );
		}
		
		/// <summary>
		/// 				When disabled, reset velocity
		/// </summary>
		private void OnDisable()
		{
				// Stops any leftover physics motion, so the plane does not drift when it is
				// enabled again.
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
		}
		
		/// <summary>
		/// 				Primarily used by child planes. This sets the local plane position
		/// </summary>
		/// <param name="pos">
		/// A <see cref="Vector3"/>
		/// </param>
		public void SetPlanePosition( Vector3 pos )
		{
				transform.localPosition = pos;
		}
		
		/// <summary>
		/// 				Sets the current state of the plane. Essentially moves it around left/right and
		///     			fwd/back.
		/// </summary>
		/// <param name="position">
		/// A <see cref="Vector3"/>
		/// </param>
		/// <param name="currentVelocity">
		/// A <see cref="System.Single"/>
		/// </param>
		public override void SetState( Vector3 position, float currentVelocity)
		{
				base.SetState( position, currentVelocity );
				
				float addition = 0.2f;
				
				if (Mdirection == Player.MOVE_DIRECTION.FORWARD) 
				{
						// Recomputed only when moving forward, because after a turn the lateral
						// axis is z. Example: an offset of 1.5 with _movementWidth 6 gives 1.5 / 3
						// = 0.5.
						_localPosX = Mathf.Clamp((position.x - _pathPos.x) / (0.5f * _movementWidth), -1.0f, 1.0f);
				}
				
				// The 0.2 raises the computed height. For example, y 0.8 above the path with
				// _movementHeight 4 gives (0.8 + 0.2) / 2 = 0.5.
				_localPosY = Mathf.Clamp((position.y - _pathPos.y + addition) / (0.5f * _movementHeight), -1.0f, 1.0f);
		
				Mdirection = Player.direction;
				ApplyPlanePosition();
		}
		
		//
		// Assumes that the _localPosX and _localPosY variables are set and just applies
		// a new position to the plane based on that
		//
		private void ApplyPlanePosition()
		{
				if (Mdirection == Player.MOVE_DIRECTION.FORWARD) 
				{
						
					   // This is the inverse of the mapping in SetState, so _localPosX 0.5 with
					   // width 6 places the plane 1.5 units from _pathPos.x.
					   Vector3 newPos = new Vector3((this._pathPos.x + (this._localPosX * 0.5f * _movementWidth)),
						(this._pathPos.y + (this._localPosY * 0.5f * _movementHeight)),transform.position.z);
					   transform.localPosition = newPos;
			
				       // Forward speed is set to twice the modified velocity; planeCollided
				       // negates that value, which sends the plane backward briefly.
				       rigidbody.velocity = new Vector3(0.0f,0.0f, 2.0f * _currentVelocityWithModifier);
				}
				
				
				//if player moving left
				if (Mdirection ==  Player.MOVE_DIRECTION.LEFT) 
				{
						// After a 90-degree yaw, x is pinned to the path and the lateral offset
						// moves to z. The sign is opposite for RIGHT, so positive _localPosX stays
						// on the plane's right-hand side.
						transform.localPosition = new Vector3( this._pathPos.x,
															 (this._pathPos.y + (this._localPosY * 0.5f * this._movementHeight)),
															   this._pathPos.z + (this._localPosX * 0.5f * this._movementWidth));
				}
				//if player moving right
				else if (Mdirection == Player.MOVE_DIRECTION.RIGHT) 
				{
						transform.localPosition = new Vector3( this._pathPos.x,
															  (this._pathPos.y + (this._localPosY * 0.5f * this._movementHeight)),
															  this._pathPos.z - (this._localPosX * 0.5f * this._movementWidth));	
				}
		}
		
		
		public void planeCollided(string moveTowards)
		{
				// Recording the time makes FixedUpdate stop easing toward input for 0.6 s, so the
				// bounce offsets set below hold.
				_planeCollisionTime = Time.time;
				
				_zVelocity = -5.0f;
				this._currentVelocityWithModifier *= -1.0f;
				
				Invoke("PutPlaneNormalstate", 0.5f);
				// "left" sends the plane to the top-left edge, "right" to the top-right edge, and
				// any other value to the top center.
				if (moveTowards == "left") 
				{
				   
						this._localPosY = 1.0f;
						this._localPosX = -1.0f;
				} 
				else if (moveTowards == "right") 
				{					 
						this._localPosY = 1.0f;
						this._localPosX = 1.0f;
				}
				else 
				{
						this._localPosY = 1.0f;
						this._localPosX = 0.0f;				
				}
		}
		
		private void PutPlaneNormalstate()
		{
				// Negating again restores the velocity sign flipped in planeCollided, so each
				// collision must be paired with this call.
				_zVelocity = 10.0f;
				this._currentVelocityWithModifier *= -1.0f;
		}
		
		
		private float _planeCollisionTime;
    	
		/// <summary>
		/// 				Just query input, iterate the state, and apply position
		/// </summary>
		private void FixedUpdate()
		{
				if ( updatePosition )
				{
						QueryInput();
						Iterate( Time.deltaTime );
				
						//
						//  dxdt = 0 => abruptnessX = 0
						//  abs(dxdt) >= 0.1 => abruptness = 1
						//
						_movementAbruptnessX = Mathf.Lerp(_movementAbruptnessX,
								Mathf.Min(Mathf.Abs(_localPosX - _inputX) / _maxCurrentTargetDiff, 1.0f), Time.deltaTime * 10.0f );
						// Abruptness is the gap between position and target divided by
						// _maxCurrentTargetDiff, capped at 1 and then smoothed. For example, a gap
						// of 0.2 over 0.4 gives a target of 0.5.
						_movementAbruptnessY = Mathf.Lerp(_movementAbruptnessY, 
								Mathf.Min(Mathf.Abs(_localPosY - _inputY) / _maxCurrentTargetDiff, 1.0f), Time.deltaTime * 10.0f );	
				
						// With the defaults, an abruptness of 0.5 gives 0.01 + 0.05 × 0.5 = 0.035.
						_posUpdateAmountX = _minPosUpdateAmount + (_maxPosUpdateAmount * _movementAbruptnessX);
						_posUpdateAmountY = _minPosUpdateAmount + (_maxPosUpdateAmount * _movementAbruptnessY);
				
						// Inside the 0.6 s after a collision, the position is not eased toward
						// input.
						if (Time.time - _planeCollisionTime > 0.6f) 
						{
							_localPosX = Mathf.Lerp(_localPosX,_inputX,_transitionAmount * _posUpdateAmountX);
							_localPosY = Mathf.Lerp(_localPosY,_inputY,_transitionAmount * _posUpdateAmountY);
						}
					
						//
						//  If _inputX > _localPosX then dip the plane by abruptnessX, else
						// 	dip the plane by -abruptnessX
						//
						float dipModX = _inputX > _localPosX ? _movementAbruptnessX : -1.0f * _movementAbruptnessX;
						// The dip leans toward the side the target is on, with a strength equal to
						// the abruptness.
						float dipModY = _inputY > _localPosY ? _movementAbruptnessY : -1.0f * _movementAbruptnessY;
			
						_timeSinceSwingAudioStarted += Time.deltaTime;
						// Plays the swing sound at most once per second, and only during sharp
						// moves where abruptness is above 0.7.
						if (_movementAbruptnessX > 0.7f || _movementAbruptnessY > 0.7f)
						{
								if (_timeSinceSwingAudioStarted > 1.0f)
								{
										SoundManager.Instance.PlaySound( _sfxPlaneSwing, null, 0.0f);
										_timeSinceSwingAudioStarted = 0.0f;
								}
						}
			
						// A fixed 0.2 factor per physics step, so the dip closes 20% of the
						// remaining gap on each step.
						_dipAmountX = Mathf.Lerp( _dipAmountX, dipModX, 0.2f );
						_dipAmountY = Mathf.Lerp( _dipAmountY, dipModY, 0.2f );
				
						// While a swipe coroutine runs, it owns the roll values, so they are not
						// overwritten here.
						if ( !_isSwipping )
						{
								// Example: _dipAmountX 0.5 and _localPosX 0.5 give 15 × 0.5 + 40 ×
								// 0.5 = 27.5 degrees of roll.
								currRollZ = (_dipLeftRightAngle * _dipAmountX) + (_outsideRollAngle * _localPosX);
								currPitch = (_dipUpDownAngle * -1) * _dipAmountY;
						}
				
						
						// Skipped during the 1.5 s war-dash tween, whose duration matches this
						// window. Once the window has passed, the marker is cleared so normal
						// positioning resumes.
						if ((_timeAtWardash + 1.5 < Time.time) || _timeAtWardash == 0.0f)
						{
								ApplyPlanePosition();
								_timeAtWardash = 0.0f;
						}
				
				}
		}
				
		public void WarDash() 
		{
				// Starts the 1.5 s window in which FixedUpdate leaves positioning to the tween.
				_timeAtWardash = Time.time;
				
				nodes = this.gameObject.transform.GetComponent<iTweenPath>().nodes;
				
				// Delete all path nodes that are behind the player. Also delete all nodes that are more than 100 meters in front of the player.
				for (int i = nodes.Count-1; i > 0; i--) {
						Vector3 node = nodes[i];
						// The loop stops at i = 1, so node 0 is kept and set to the plane's
						// current position as the path start.
						nodes[0] = this.transform.position;
						if (node.z < this.transform.position.z || node.z > this.transform.position.z + 100.0f) {
								nodes.RemoveAt(i);
						}
				}
				
				
				// The last node is moved to the plane's current lateral and vertical offset, so
				// the dash ends on the same line it began on.
				Vector3 nodeData1 = nodes[nodes.Count - 1];
				nodeData1.x = (this._pathPos.x + (this._localPosX * 0.5f * _movementWidth));
				nodeData1.y = (this._pathPos.y + (this._localPosY * 0.5f * _movementHeight));
				nodes[nodes.Count - 1] = nodeData1;
				iTween.MoveTo(this.gameObject, iTween.Hash(
						"path", iTweenPath.GetPath("wardashpath"), 
						"time", 1.5,"easetype", iTween.EaseType.linear));

		}
		
		public void Land()
		{
				
				// Disables the input-driven movement and rotation in FixedUpdate and Update.
				updatePosition = false;
				
				// Two-point path at height 0.5, running from 8 to 13 units ahead in z.
				// orienttopath turns the plane along it as it eases out over 2.2 s, and the
				// collider is disabled so nothing else is hit.
				var start = new Vector3(transform.position.x, 0.5f, transform.position.z + 8);
				var path = new Vector3[] {start, start};
				path[1].z += 5;
				iTween.MoveTo(gameObject, iTween.Hash("time", 2.2f, "path", path, "orienttopath", true, "easetype", iTween.EaseType.easeOutCirc));
				collider.enabled = false;
		}
		
		private void Update() 
		{
			if (updatePosition)
				{
						// Pressing L lands the plane immediately.
						if (Input.GetKeyUp(KeyCode.L)) Land();
				
						if (Mdirection == Player.MOVE_DIRECTION.LEFT) 
						{
								
								if (_angle > -90) 
								{
					 					// Yaw turns at 500 degrees per second, so a turn from 0 to
					 					// -90 takes about 0.18 s before the clamp holds it.
					 					_angle -=  Time.deltaTime * 500;
								}
								if (_angle < -90)
								{
										_angle = -90;
								}
								// Pitch minus currRollX combines the dip pitch from FixedUpdate
								// with the vertical swipe tilt.
								transform.eulerAngles = new Vector3(currPitch - currRollX, _angle, currRollZ);
						}
						else if (Mdirection == Player.MOVE_DIRECTION.FORWARD)
						{
								//if player moving back to center: rotate back to '0'
								if (_angle > 0) 
								{
										_angle -=  Time.deltaTime * 500;
								}
								if (_angle < 0)
								{
										// Catches an overshoot in the same frame. Example: from 5
										// with a step of 10, the first check gives -5 and this one
										// gives min(5, 0) = 0.
										_angle = Mathf.Min(_angle + Time.deltaTime * 500, 0);
								}
								transform.eulerAngles = new Vector3(currPitch - currRollX, _angle, currRollZ);	
						}
						else if (Mdirection == Player.MOVE_DIRECTION.RIGHT) 
						{			
								if (_angle < 90)
								{
									_angle += Time.deltaTime * 500;
								}
							
								if (_angle > 90) 
								{
					 						_angle = 90;
								}
								transform.eulerAngles = new Vector3(currPitch  - currRollX, _angle, currRollZ);
						}
				}
		}
		
		/// <summary>
		/// 				Renders debugging positions on the GUI
		/// </summary>
		private void OnGUI()
		{
				if ( _showInfo )
				{					
						// Debug bars show each axis's target, position, easing amount, abruptness
						// and dip.
						VisualDebug.RenderPosNegBar( 20.0f, 10.0f, 300.0f, 20.0f, -1.0f, 1.0f, _inputX, "Plane: targetX");
						VisualDebug.RenderPosNegBar( 20.0f, 40.0f, 300.0f, 20.0f, -1.0f, 1.0f, _localPosX, "Plane: posX" );
						VisualDebug.RenderPosNegBar( 20.0f, 80.0f, 300.0f, 20.0f, -1.0f, 1.0f, _inputY, "Plane: targetY" );
						VisualDebug.RenderPosNegBar( 20.0f, 110.0f, 300.0f, 20.0f, -1.0f, 1.0f, _localPosY, "Plane: posY" );
						
						VisualDebug.RenderBar( 20.0f, 200.0f, 300.0f, 20.0f, 0.0f, 1.0f, _posUpdateAmountX, "posUpdateAmountX");
						VisualDebug.RenderBar( 20.0f, 230.0f, 300.0f, 20.0f, 0.0f, 1.0f, _posUpdateAmountY, "posUpdateAmountY");
						
						VisualDebug.RenderBar( 20.0f, 270.0f, 300.0f, 20.0f, 0.0f, 1.0f, _movementAbruptnessX, "movementAbruptnessX");
						VisualDebug.RenderBar( 20.0f, 300.0f, 300.0f, 20.0f, 0.0f, 1.0f, _movementAbruptnessY, "movementAbruptnessY");
						
						VisualDebug.RenderPosNegBar( 20.0f, 330.0f, 300.0f, 20.0f, -1.0f, 1.0f, _dipAmountX, "_dipAmountX");
						VisualDebug.RenderPosNegBar( 20.0f, 360.0f, 300.0f, 20.0f, -1.0f, 1.0f, _dipAmountY, "_dipAmountY");
				}
		}
		
		/// <summary>
		/// 				Manual swipe. This takes a direction and applies a roll in
		///     			that direction for a set amount of time. 
		/// </summary>
		/// <param name="direction">
		/// The direction to swipe.
		/// A <see cref="SwipeController.Direction"/>
		/// </param>
		public IEnumerator ApplyManualSwipeHorizontal( SwipeController.Direction direction )
		{
				
				// Keeps the roll to return to; _isSwipping stops FixedUpdate from writing
				// currRollZ while this runs.
				float previousRoll = currRollZ;
				_isSwipping = true;
				
				float startTime = Time.time;
				float timer = 0.0f;
				
				float newRoll = 0.0f;
				
				// LEFT rolls to +60 and RIGHT to -60; any other direction rolls toward 0.
				if( direction == SwipeController.Direction.LEFT )
				{
						newRoll = 60.0f;
				}
				
				else if(direction == SwipeController.Direction.RIGHT)
				{
						newRoll = -60.0f;
				}
				
				//
				//  Lerp to new roll
				//
				while ( timer < 0.25f )
				{
						// The lerp factor grows with elapsed time: 0.3 at 0.1 s and 0.75 at 0.25
						// s, so the roll approaches but may not reach the target.
						currRollZ = Mathf.Lerp( currRollZ, newRoll, 3.0f * (Time.time - startTime) );
						timer += Time.deltaTime;
						yield return null;
				}
				
				//
				//  Lerp back to original roll
				//
				timer = 0.0f;
				startTime = Time.time;
				
				while ( timer < 0.3f )
				{
						// The return factor reaches 0.6 by the end of the 0.3 s phase.
						currRollZ = Mathf.Lerp( currRollZ, previousRoll, 2.0f * (Time.time - startTime));
						timer += Time.deltaTime;
						yield return null;
				}
				
				_isSwipping = false;
		}
		
		
		public IEnumerator ApplyManualSwipeVertical( SwipeController.Direction direction )
		{
				
				// Same two-phase pattern as the horizontal swipe, applied to currRollX, which
				// Update subtracts from the pitch.
				float previousRoll = currRollX;
				_isSwipping = true;
				
				float startTime = Time.time;
				float timer = 0.0f;
				
				float newRoll = 0.0f;
				
				// UP tilts to 15 and DOWN to -15; other directions tilt toward 0.
				if( direction == SwipeController.Direction.UP )
				{
						newRoll = 15.0f;
				}
				
				else if(direction == SwipeController.Direction.DOWN)
				{
						newRoll = -15.0f;
				}
				
				//
				//  Lerp to new roll
				//
				while ( timer < 0.25f )
				{
						currRollX = Mathf.Lerp( currRollX, newRoll, 3.0f * (Time.time - startTime) );
						timer += Time.deltaTime;
						yield return null;
				}
				
				//
				//  Lerp back to original roll
				//
				timer = 0.0f;
				startTime = Time.time;
				
				while ( timer < 0.3f )
				{
						currRollX = Mathf.Lerp( currRollX, previousRoll, 2.0f * (Time.time - startTime));
						timer += Time.deltaTime;
						yield return null;
				}
				
				_isSwipping = false;
		}
		
		public void ChangePlayerMode(Player.PlayerMode mode)
		{
				// The mode argument is ignored; any mode change ends swipe state.
				_isSwipping = false;
		}
		
		void OnTriggerEnter(Collider collider) 
		{
				if (collider.tag == "SwipeLeft")
				{
						// Each of the four swipe tags raises the event with its direction.
						CollisionDetected.Invoke(SwipeController.Direction.LEFT);
				}
				else if (collider.tag == "SwipeRight")
				{
						CollisionDetected.Invoke(SwipeController.Direction.RIGHT);
				}
				else if (collider.tag == "swipeup")
				{
						CollisionDetected.Invoke(SwipeController.Direction.UP);
				}
				else if (collider.tag == "swipedown")
				{
						CollisionDetected.Invoke(SwipeController.Direction.DOWN);
				}
				
				if (collider.tag == "Swipe")
				{
					  // A "Swipe" trigger sets whether swiping is allowed from its
					  // SectorParameters.
					  _canSwipe = collider.GetComponent<SectorParameters>().canSwipe;
				}
				else  if(collider.tag == "rightturn")
				{
						// A right turn changes the shared direction and moves the path anchor's z,
						// along with the saved copy, to the trigger, so lateral offsets are
						// measured from there.
						Player.direction = Player.MOVE_DIRECTION.RIGHT;
					   Mdirection = Player.direction;
						BaseController._savePathPos.z = collider.transform.position.z;
						pathPos = new Vector3(pathPos.x,pathPos.y,collider.transform.position.z);
				}
				
				else if(collider.tag == "leftturn")
				{
					 Player.direction = Player.MOVE_DIRECTION.LEFT;
					 Mdirection = Player.direction;
				}
				//move straight
				else if(collider.tag == "movestraight")
				{
					 Player.direction = Player.MOVE_DIRECTION.FORWARD;
					 Mdirection = Player.direction;
					 // Returning to forward moves the path anchor's x to the trigger, making it
					 // the new center line.
					 BaseController._savePathPos.x = collider.transform.position.x;
					 pathPos = new Vector3(collider.transform.position.x,pathPos.y,pathPos.z);
				}
				
				else if(collider.tag == "sonicboom")
				{
					    // The sonic boom object stays visible for 2 s before endSonicBoom hides
					    // it.
					    _SonicBoom.SetActive(true);
						Messenger.Broadcast<string>(PlayerEffects.SONIC_BOOM_ACTIVATED, PlayerEffects.SONIC_BOOM_ACTIVATED);
						StartCoroutine(endSonicBoom());
				}
		}
		
		
		public void GetAllPlanemesh()
		{
			
			//traversing all child objects
			int childCount = 0;	
			// The stored selected-plane index decides which child survives in each container.
			int counter  = DB.getIntForKey("KEY_FOR_INDEX_OF_SELECTED_PLANE");
			foreach (Transform child in _planeObject.transform) 
			{
							
				if(childCount != counter)
				{
					// Destroy takes effect at the end of the frame, so the loop still visits every
					// child and childCount keeps matching the sibling index.
					Destroy(child.gameObject);	
				}
				
				childCount++;
			}
			
			//traversing all child objects
			childCount = 0;	
			foreach (Transform child in _crumbledPlaneObject.transform) 
			{
				
				if(childCount != counter)
				{
					Destroy(child.gameObject);	
				}
				
				childCount++;
			}
			
			//traversing all child objects
			childCount = 0;	
			foreach (Transform child in _planeGlowObject.transform) 
			{
				string planename = null;
				
				// Indexes 0 to 6 map to glow child names; any other index leaves planename null,
				// and every glow child is destroyed.
				if( counter == 0 )
				{
						
						planename = "Beast";
				}
				else if( counter == 1 )
				{
						
						planename = "Fire";
				}
				else if( counter == 2 )
				{
						
						planename = "Kami";
				}
				
				else if( counter == 3 )
				{
						
						planename = "Leaf";
				}
				
				else if( counter == 4 )
				{
						
						planename = "Lightning";
				}
				
				else if( counter == 5 )
				{
						
						planename = "Simple";
				}
				
				else if( counter == 6 )
				{
						
						planename = "Water";
				}
				
				if(planename != child.name)
				{
					Destroy(child.gameObject);	
				}
				else
				{
					// The kept glow becomes the mesh that MagnetEffect hides when the magnet runs
					// out.
					_magneticGlowMesh = child.gameObject;
				}
				childCount++;
		    }	
			
		}
		
		public void ActivePurchsedPlaneMeshAtIndex(int index)
		{
				// Shows the intact plane container and hides the crumbled one;
				// ActiveCrumbledPlaneMeshAtIndex does the reverse.
				_planeObject.SetActive(true);
				_crumbledPlaneObject.SetActive(false);
		}
		
		public void ActiveCrumbledPlaneMeshAtIndex(int index)
		{
				   _crumbledPlaneObject.SetActive(true);
				  _planeObject.SetActive(false);
		}
		
		IEnumerator endSonicBoom()
		{
				yield return new WaitForSeconds(2);
				_SonicBoom.SetActive(false);
		}
	
		public bool isSwipping
		{
				get { return _isSwipping; }
		}
	
		public float movementHeight
		{
				// PlaneHeightModifier writes this every frame to raise or lower the plane's
				// vertical range.
				get { return _movementHeight; }
				set { _movementHeight = value; }
		}
	
		public bool canSwipe
		{
				get { return _canSwipe; }
		}

		/// <summary>
		/// The signature used by CollisionDetected, carrying the swipe direction of the trigger.
		/// </summary>
		public delegate void EventHandler(SwipeController.Direction direction);

}
