// Stand-in for the NGUI asset's SpringPanel: moves a scroll view's panel to a target position, a part
// of the way each frame, shifting the panel's clip offset the other way so the view stays in place.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	[SerializeField] float mStrength = 10f;

	/// <summary>
	/// No onFinished callback runs here, unlike NGUI's SpringPanel.
	/// </summary>
	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(mStrength * RealTime.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();
		Vector3 moved = after - before;
		panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.mStrength = strength;
		sp.enabled = true;
		return sp;
	}
}
