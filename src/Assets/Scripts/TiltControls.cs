using UnityEngine;

public class TiltControls : MonoBehaviour
{
		//! tilt that gives the full amount, before Global.Senstivity
		public float _sensitivity = 3.0f;
		
		//! the expo, in percent, that softens small Y tilts (0: linear, 100: cubic)
		private float _amountYExp = 1.0f;
		
		public float getAmountX()
		{
				return Mathf.Clamp(Input.acceleration.x * Scale(), -1.0f, 1.0f);
		}
		
		public float getAmountY()
		{
				float y = Mathf.Clamp(Input.acceleration.y * Scale(), -1.0f, 1.0f);
				float expo = _amountYExp / 100.0f;
				// Blends linear and cubic, and ±1 stays ±1 for any expo. Example: y=0.5 at 20
				// percent gives 0.8*0.5 + 0.2*0.125 = 0.425.
				return (1.0f - expo) * y + expo * y * y * y;
		}
		
		public void setAmountYExp(float exp)
		{
				_amountYExp = exp;
		}
		
		private float Scale()
		{
				return _sensitivity * (1.0f + Global.Senstivity);
		}
}
