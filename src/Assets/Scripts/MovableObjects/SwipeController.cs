using UnityEngine;
using System.Collections;

public class SwipeController : MonoBehaviour
{
	public enum Direction
	{
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}

	//! set while the ball is in a swipe zone on that side
	public static bool leftDetectorHit = false;
	public static bool rightDetectorHit = false;
	//! how long a swipe zone keeps its side's detector on
	public float detectorTime = 1.0f;
	public float lerpSpeed = 10.0f;
	//! zones on each side whose detector time has not run out
	int _leftHits = 0;
	int _rightHits = 0;

	void Awake()
	{
		// Static flags outlive any instance, so they are reset whenever a controller awakes.
		leftDetectorHit = false;
		rightDetectorHit = false;
		foreach (BallController ball in GetComponentsInChildren<BallController>(true))
		{
			// Each closure needs its own copy of the loop variable, so every handler drives the
			// controller that raised the event.
			BallController b = ball;
			b.CollisionDetected += delegate(Direction direction)
			{
				b.StartCoroutine(b.ApplyManualSwipe(direction));
			};
			b.CollisionDetectLeftRight += delegate(Direction direction)
			{
				StartCoroutine(DetectorHit(direction));
				b.StartCoroutine(b.ApplyAutoSwipe(direction));
			};
		}
		foreach (PlaneController plane in GetComponentsInChildren<PlaneController>(true))
		{
			PlaneController p = plane;
			p.CollisionDetected += delegate(Direction direction)
			{
				// Swipes are ignored while the last "Swipe" zone entered disabled swiping.
				if (!p.canSwipe)
					return;
				if (direction == Direction.LEFT || direction == Direction.RIGHT)
					p.StartCoroutine(p.ApplyManualSwipeHorizontal(direction));
				else
					p.StartCoroutine(p.ApplyManualSwipeVertical(direction));
			};
		}
	}

	/// <summary>
	/// Counts overlapping zones, so a side's flag stays true until the last zone's time runs out.
	/// For example, two hits 0.5 s apart with detectorTime 1 keep it true for 1.5 s.
	/// </summary>
	IEnumerator DetectorHit(Direction direction)
	{
		if (direction == Direction.LEFT)
			leftDetectorHit = ++_leftHits > 0;
		else
			rightDetectorHit = ++_rightHits > 0;
		yield return new WaitForSeconds(detectorTime);
		if (direction == Direction.LEFT)
			leftDetectorHit = --_leftHits > 0;
		else
			rightDetectorHit = --_rightHits > 0;
	}
}
