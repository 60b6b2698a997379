/*
 * Times a magnet power-up. Set starts a countdown of sustainTime seconds and Update adds each
 * frame's delta while active. When the countdown runs out, the effect switches itself off, clears
 * the player's magnet flag and hides the plane's magnetic glow mesh.
 */
using UnityEngine;

public class MagnetEffect
{
		private bool _active = false;
		private float _timeSinceActive;
		private float _sustainTime;
		private Player _player;
		
		public void Set(float sustainTime, Player player)
		{
				_active = true;
				_timeSinceActive = 0.0f;
				_player = player;
				_sustainTime = sustainTime;
		}
		
		public void Reset()
		{
				_active = false;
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
				// For example, with sustainTime 6 and deltas of 0.02, this fires on the 300th
				// Update.
				if (_timeSinceActive >= _sustainTime)
				{
						_active = false;
						
						_player._activateMagnetEffect = false;
						_player._planeController._magneticGlowMesh.SetActive(false );
				}	
		}
		
		public bool active
		{
				get { return _active; }
		}
}
