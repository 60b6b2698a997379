using UnityEngine;

public static class TweenUtil
{
	//! current moved toward target by speed * delta, never past it
	public static float LinearTweenTo(float current, float target, float speed, float delta)
	{
		float step = speed * delta;
		if (Mathf.Abs(target - current) <= step)
			return target;
		return current < target ? current + step : current - step;
	}
}
