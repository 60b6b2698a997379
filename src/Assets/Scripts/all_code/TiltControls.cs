using UnityEngine;

public class TiltControls : MonoBehaviour
{
		//! tilt that gives the full amount, before Global.Senstivity
		public float _sensitivity = 3.0f;
		
		private float _amountYExp = 1.0f;
		
		public float getAmountX()
		{
				return Mathf.Clamp(Input.acceleration.x * Scale(), -1.0f, 1.0f);
		}
		
		public float getAmountY()
		{
				float y = Mathf.Clamp(Input.acceleration.y * Scale(), -1.0f, 1.0f);
				if (_amountYExp <= 0.0f)
						return y;
				float shaped = (float)System.Math.Pow(Mathf.Abs(y), _amountYExp);
				return y < 0.0f ? -shaped : shaped;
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
