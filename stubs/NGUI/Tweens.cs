// Stand-in for NGUI: the tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor). They run on the
// engine's clock unscaled by Time.timeScale, as NGUI's interface tweens do.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;
	float mFactor;
	float mDirection = 1f;
	float mLastTime = -1f;
	float mStartTime = -1f;
	int mRuns;

	void OnEnable() { mLastTime = Time.realtimeSinceStartup; }

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : now - mLastTime;
		mLastTime = now;
		if (mStartTime < 0f) mStartTime = now + delay;
		if (now < mStartTime) return;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;

		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			Finish();
		}
		else Sample(mFactor, false);
	}

	void Finish()
	{
		int run = ++mRuns;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		// A callback may have started it again.
		if (run == mRuns) enabled = false;
	}

	void Sample(float factor, bool isFinished)
	{
		float t = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: t = 1f - Mathf.Cos(t * Mathf.PI * 0.5f); break;
			case Method.EaseOut: t = Mathf.Sin(t * Mathf.PI * 0.5f); break;
			case Method.EaseInOut: t = t - Mathf.Sin(t * Mathf.PI * 2f) / (Mathf.PI * 2f); break;
			case Method.BounceIn: t = 1f - Bounce(1f - t); break;
			case Method.BounceOut: t = Bounce(t); break;
		}
		OnUpdate(t, isFinished);
	}

	// Falls to 1 and bounces three times, each bounce a quarter as high.
	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	// Runs towards 'to' (forward) or back towards 'from', from where it stands now.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mStartTime = -1f;
		++mRuns;
		mLastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	// Goes back to the start of its current direction, waiting its delay again.
	public void Reset()
	{
		mFactor = mDirection > 0f ? 0f : 1f;
		mStartTime = -1f;
		++mRuns;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mStartTime = -1f;
		++comp.mRuns;
		comp.mLastTime = Time.realtimeSinceStartup;
		comp.enabled = true;
		return comp;
	}

	// A zero duration lands at once.
	protected void FinishIfInstant()
	{
		if (duration > 0f || delay > 0f) return;
		mFactor = 1f;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The alpha of the object's widget, or else of its panel.
	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) { return Begin(go, duration, alpha, -1f, -1f); }

	// A negative from starts at the current alpha; a negative delay keeps the one it has.
	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float from, float delay)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = from >= 0f ? from : comp.alpha;
		comp.to = alpha;
		if (delay >= 0f) comp.delay = delay;
		comp.FinishIfInstant();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.FinishIfInstant();
		return comp;
	}
}
