// Stand-in for the NGUI asset's TweenAlpha: tweens the alpha of the object's widget or panel.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	// ウィジェットもパネルも無ければ、値だけ持つ
	float value
	{
		get { UIRect rect = Rect(); return rect != null ? rect.alpha : mAlpha; }
		set { UIRect rect = Rect(); if (rect != null) rect.alpha = value; else mAlpha = value; }
	}

	UIRect Rect() { return GetComponent<UIRect>(); }

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndAtOnce();
		return comp;
	}
}
