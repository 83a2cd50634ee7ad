// Stand-in for the NGUI asset's TweenRotation: tweens the object's local rotation (as Euler angles).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor); }

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.transform.localEulerAngles;
		comp.to = rot.eulerAngles;
		comp.EndAtOnce();
		return comp;
	}
}
