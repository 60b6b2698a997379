// Stand-in for NGUI (UI widgets and TweenAlpha): a plain stand-in written from the game's calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour { }

public class UIPanel : MonoBehaviour { }

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>The nearest UIRoot (on go or an ancestor) gives manualHeight / Screen.height; 1 without one.</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			UIRoot root = t.GetComponent<UIRoot>();
			if (root != null)
				return Screen.height > 0 ? (float)root.manualHeight / Screen.height : 1f;
		}
		return 1f;
	}
}

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float elapsed;

	/// <summary>Moves the widget's alpha on go from its current value to alpha over duration seconds.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = go.GetComponent<TweenAlpha>();
		if (tw == null) tw = go.AddComponent<TweenAlpha>();
		UIWidget w = go.GetComponent<UIWidget>();
		tw.from = w != null ? w.alpha : 1f;
		tw.to = alpha;
		tw.duration = duration;
		tw.elapsed = 0f;
		tw.enabled = true;
		if (duration <= 0f) tw.Step(0f);
		return tw;
	}

	void Update()
	{
		Step(Time.deltaTime);
	}

	void Step(float dt)
	{
		elapsed += dt;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, t);
		if (t >= 1f) enabled = false;
	}
}
