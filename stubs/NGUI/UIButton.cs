// Stand-in for the NGUI asset's UIButton: on a click (OnClick from UICamera) it runs its onClick list,
// if it is enabled. A disabled button takes no touch at all (its collider is off).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	// onClick を実行中のボタン
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color disabledColor = Color.grey;

	// コライダーが有効か（false ならタッチが届かない）
	[SerializeField] internal bool takesTouch = true;

	public bool isEnabled
	{
		get { return enabled && takesTouch; }
		set
		{
			takesTouch = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	/// <summary>
	/// A nested click runs here, while NGUI skips it.
	/// </summary>
	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = prev;
		}
	}
}
