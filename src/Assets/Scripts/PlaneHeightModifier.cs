/*
 * While the plane is inside a trigger tagged HeightCheckpoint, its movement height eases toward
 * modified and the tilt Y exponent is set to modifiedTiltAmount. Leaving the trigger or
 * re-enabling the component restores the normal values.
 */
using UnityEngine;

/// <summary>
/// 		Plane height modifier.  pass through height objects that raise the plane more
///     		than usual
/// </summary>
public class PlaneHeightModifier : MonoBehaviour 
{			
		public float normalHeight = 2.0f;
		public float modified = 1.0f;
		public float normalTiltAmount = 20.0f;
		public float modifiedTiltAmount = 10.0f;
		
		public float lerpSpeed = 1.0f;
		
		private TiltControls tiltControls;
		
		private float newHeight = 0.0f;
		private float newTiltAmountExp = 0.0f;
		
		private void Start()
		{
				tiltControls = (TiltControls)FindObjectOfType(typeof(TiltControls));
		}
		
		private void OnEnable()
		{
				newHeight = normalHeight;
				newTiltAmountExp = normalTiltAmount;
		}
		
		private void OnTriggerEnter( Collider other )
		{
				if ( other.tag == "HeightCheckpoint" )
				{
						newHeight = modified;
						newTiltAmountExp = modifiedTiltAmount;
				}
		}
		
		private void OnTriggerExit( Collider other )
		{
				if ( other.tag == "HeightCheckpoint" )
				{
						newHeight = normalHeight;
						newTiltAmountExp = normalTiltAmount;
				}
		}
		
		/// <summary>
		/// 			Update height values and set them.
		/// </summary>
		private void Update()
		{
				// lerpSpeed is a fraction per frame, not scaled by time: 1.0 jumps to the target
				// at once, while 0.1 closes 10% of the gap each frame.
				this.GetComponent<PlaneController>().movementHeight = Mathf.Lerp( this.GetComponent<PlaneController>().movementHeight, newHeight, lerpSpeed );
				tiltControls.setAmountYExp(newTiltAmountExp);
		}
}
