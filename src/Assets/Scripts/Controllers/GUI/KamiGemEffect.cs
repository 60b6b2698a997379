using UnityEngine;

//! pulses the marker-time label that shows the time a gem added, then removes itself
public class KamiGemEffect : MonoBehaviour
{
	public float duration = 1.0f;
	public float pulseScale = 1.5f;

	private Vector3 _initialScale;
	private float _time = 0.0f;

	void Awake()
	{
		_initialScale = transform.localScale;
	}

	void Update()
	{
		_time += Time.deltaTime;
		float t = Mathf.Clamp01(_time / duration);
		// 0 -> 1 -> 0 over the duration
		float pulse = 1.0f - Mathf.Abs(2.0f * t - 1.0f);
		transform.localScale = _initialScale * (1.0f + (pulseScale - 1.0f) * pulse);
		if (_time >= duration)
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		transform.localScale = _initialScale;
	}
}
