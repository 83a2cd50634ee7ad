/*
 * Overlay page whose buttons close the "Overlay" layer; the item-box button then reuses that layer
 * to load PresentMenu.
 */
using UnityEngine;
using System.Collections;

public class MissionRewardAllMenu:UIBase
{
	public override IEnumerator OnOpenUI()
	{
		Initialized = true;
		return base.OnOpenUI ();
	}
	
	/// <summary>
	/// Empty overrides replace the base Awake and Update behavior.
	/// </summary>
	protected override void Awake(){}

	protected override void Update(){}

	public void OnClickReceiveButton()
	{
		UIManager.CloseOverlay("Overlay");
	}

	public void OnClickedItemBoxButton()
	{
		UIManager.CloseOverlay("Overlay");
		UIManager.LoadOverlay("PresentMenu","Overlay");
	}
}
