/*
 * A speed multiplier that the caller steps with Update; currAmount stays 1 while inactive, and Set
 * takes effect on the next Update.
 */
using UnityEngine;

public class SpeedModifier
{
		private bool _active = false;
		private float _amount = 1.0f;
		private float _attack;
		private float _sustain;
		private float _release;
		private float _timeSinceActive;
		private float _currAmount = 1.0f;
		
		//! currAmount goes 1 -> amount over attack, holds for sustain, back to 1 over release
		public void Set(float amount, float attack, float sustain, float release)
		{
				_active = true;
				_amount = amount;
				_attack = attack;
				_sustain = sustain;
				_release = release;
				_timeSinceActive = 0.0f;
		}
		
		public void Reset()
		{
				_active = false;
				_currAmount = 1.0f;
		}
		
		public void Update(float delta)
		{
				if (_active)
				{
						_timeSinceActive += delta;
						CalcCurrentAmount();
				}
		}
		
		private void CalcCurrentAmount()
		{
				float t = _timeSinceActive;
				if (t < _attack)
				{
						// With a zero attack, t < 0 is never true, so this division is skipped.
						_currAmount = Mathf.Lerp(1.0f, _amount, t / _attack);
				}
				else if (t < _attack + _sustain)
				{
						_currAmount = _amount;
				}
				else if (t < _attack + _sustain + _release)
				{
						// For example, with amount 2, attack 0.5, sustain 1, release 0.5 and t
						// 1.75, this gives Lerp(2, 1, 0.5) = 1.5.
						_currAmount = Mathf.Lerp(_amount, 1.0f, (t - _attack - _sustain) / _release);
				}
				else
				{
						// Past the release, this puts the value back at exactly 1 and stops the
						// updates.
						Reset();
				}
		}
		
		public float currAmount
		{
				get { return _currAmount; }
		}
}
