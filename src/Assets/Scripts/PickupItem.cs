/*
 * Drives one collectible on the track. The item stays hidden until the player comes within 70
 * units along z, then scales up over about a second while its mesh spins. On player contact it
 * reports its _type to the Player once. Tutorial-named items also broadcast a TUTORIAL_COIN
 * message and disable themselves. In chase mode the children are hidden and the item is reset and
 * shown again after three seconds; otherwise the object and its children are deactivated. Items of
 * type "fold_token" are pulled toward the player while their own MagnetEffect runs, and they start
 * that effect from the player's magnet flag.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 		Pickup item: lives on track sections to provide tokens, boost, etc. 
///   				 Make sure the pickup items are children of an object with tag "PickupItem"
/// </summary>
public class PickupItem : ExtendedMonoBehaviour 
{
		/// <summary>
		/// Passed to the player on pickup; only "fold_token" items get the magnet pull in Update.
		/// </summary>
		public string _type = "generic";
		
		/// <summary>
		/// Full scale is reached when _fadeInAmount hits 1; Reset shrinks the item to 0 and Update
		/// grows it back to this.
		/// </summary>
		private const float TARGET_SCALE = 0.7f;
		
		private Player _player;
		private GameLogic _gameLogic;
		private bool _shouldBeShown = false;
		private float _fadeInAmount = 0.0f;
		private Vector3 _initialPosition = Vector3.zero;
		private bool _wasPickedUp = false;
		
		private GameObject _mesh;
		private GameObject _glow;
		
		public GameMode gameMode;

		
		/// <summary>
		/// Each item owns its own magnet timer, so tokens start and end their pull independently.
		/// </summary>
		private MagnetEffect _magnetEffect = new MagnetEffect();
		
		/// <summary>
		/// 			Awake this instance. Check for the existence of the various components
		/// </summary>
		private void Awake()
		{
				// Requires scene objects named "Player" and "GameLogic" with these components, and
				// child objects named "Mesh" and "GlowPlane".
				_player = GameObject.Find("Player").GetComponent<Player>();
			    _gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
				Util.Assert(_player != null, "_player != null");
				
				_mesh = transform.FindChild("Mesh").gameObject;
				Util.Assert(_mesh != null, "_mesh != null");
				
				_glow = transform.FindChild("GlowPlane").gameObject;
				Util.Assert(_glow != null, "_glow != null");
				
				//game mode chase mode..... then token should reactive after few seconds...
				gameMode = GameObject.Find("GameLogic").GetComponent<GameLogic>().gameMode;
				
				// Stored so Reset can return the item to its place after the magnet has dragged it
				// toward the player.
				_initialPosition = transform.localPosition;
		}
		
		
		public static bool IsPickupItem( GameObject obj )
		{
				return obj.tag == "PickupItem";
		}
		
		public static bool BelongsToPickupItem( GameObject obj )
		{
				// Expects obj to have a parent and checks the parent's tag, matching the rule that
				// pickups sit under a "PickupItem"-tagged object.
				return obj.transform.parent.tag == "PickupItem";
		}
		
		public void Reset()
		{
				_wasPickedUp = false;
				
				_shouldBeShown = false;
				_fadeInAmount = 0.0f;
				
				Util.Assert(_mesh != null, "_mesh != null");
				Util.Assert(_glow != null, "_glow != null");
				
				// Zero scale together with _shouldBeShown false keeps the item invisible until
				// Update finds the player in range and fades it in again.
				transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
				
				transform.localPosition = _initialPosition;
				
		}
		
		/// <summary>
		/// 				React to the player colliding with the pickup
		/// </summary>
		/// <param name="other">
		/// A <see cref="Collider"/>
		/// </param>
		private void OnTriggerEnter( Collider other )
		{
				if (other.tag != "Player")
						return;
				// Tutorial items announce which tutorial step was collected and disable
				// themselves. They still fall through to report the pickup below and then return
				// early.
				if (gameObject.name == "BoostMagnet_tutorial")
		        {
			            Messenger.Broadcast<string>("TUTORIAL_COIN","MagnetTutorial");
						gameObject.SetActive(false);
		        }
				else if (gameObject.name == "BoostToken_token")
				{
							Messenger.Broadcast<string>("TUTORIAL_COIN","BoostTutorial");
							gameObject.SetActive(false);
				}
				
				else if (gameObject.name == "GoldToken_tutorial")
		        {
			            Messenger.Broadcast<string>("TUTORIAL_COIN","GoldTutorial");
						gameObject.SetActive(false);
		        }
		
				if ( other.tag == "Player" )
				{
						// Stops a second trigger from the same item from crediting the player
						// again before the item is deactivated or reset.
						if ( _wasPickedUp )
						{
								return;
						}
						
						_wasPickedUp = true;
						
		                _player.SetItemPickedUp( _type, transform.position );
		                if (gameObject.name == "BoostMagnet_tutorial" ||
							gameObject.name == "BoostToken_token" | gameObject.name == "GoldToken_tutorial")
		                {
		                    return;
		                }
						
		                // In chase mode the item object itself stays active, because Unity stops
		                // coroutines on inactive objects; only its children are hidden. Three
		                // seconds later it is reset and reactivated.
		                if (gameMode.Equals(GameMode.ChaseMode))
						{
								
								StartCoroutine(reactiveToken(3f));
								for(int childCount =0;childCount < this.gameObject.transform.childCount;childCount++)
								{
									this.gameObject.transform.GetChild(childCount).gameObject.SetActive(false);
								}
						}
						else
						{
		                	DeactivateObjectAndChildren(true);
						}
				}
		}
		
		/// <summary>
		/// auto re - reactive the token  after certaion amount of time
		/// for the Chase Mode
		/// </summary>
		private IEnumerator reactiveToken(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Reset();
			ActivateObjectAndChildren(true);
		}
					
		/// <summary>
		/// 				Simply rotate, show item, animate in etc.
		/// </summary>
		private void Update()
		{
				if ( !_shouldBeShown )
				{
						// For example, an item at z=200 appears once the player passes z=130.
						if ( _player.position.z > (transform.position.z - 70.0f) )
						{
								_shouldBeShown = true;
								
								_mesh.renderer.enabled = true;
								_glow.renderer.enabled = true;
						}
				}
				else
				{
						if ( _fadeInAmount < 1.0f )
						{
								// The fade takes about one second: after 0.5 s the scale is 0.7 ×
								// 0.5 = 0.35, and the clamp keeps it from passing 1.
								_fadeInAmount += 1.0f * Time.deltaTime;
								if ( _fadeInAmount > 1.0f ) { _fadeInAmount = 1.0f; }
		            			
								transform.localScale = new Vector3(TARGET_SCALE * _fadeInAmount, 
										TARGET_SCALE * _fadeInAmount, 
										TARGET_SCALE * _fadeInAmount);
						}
						
						// Only the mesh child spins, at 60 degrees per second, so the parent's
						// scale and position stay under the fade and magnet code.
						_mesh.transform.Rotate( 0.0f, 60.0f * Time.deltaTime, 0.0f );
						
						if ( _type != "fold_token" )
						{
								//Only fold tokens can be magneted
								return;
						}
						
						//
						//  do magnet code
						//
						if ( _player.position.z > (transform.position.z - 15.0f) &&
								_magnetEffect.active &&
								_gameLogic.gameState == GameState.RUNNING )
						{
								// Moves the token 10 units per second toward the player. This
								// happens only while the player is within 15 units in z, the
								// magnet timer is running and the game is RUNNING.
								float speed = 10.0f * Time.deltaTime;
								transform.position = Vector3.MoveTowards(transform.position, _player.position, speed);
						}
						
						// The player's flag starts this token's six-second timer. When any token's
						// timer expires, it clears the flag and hides the glow mesh.
						if ( _player._activateMagnetEffect && !_magnetEffect.active )
						{
								_magnetEffect.Set(6.0f, _player);
						}
						
						if ( _magnetEffect.active )
						{
								_magnetEffect.Update(Time.deltaTime);
						}
				}
		}
		
		public bool wasPickedUp { get { return _wasPickedUp; } }
		public MagnetEffect magnetEffect { get { return _magnetEffect; } }
}
