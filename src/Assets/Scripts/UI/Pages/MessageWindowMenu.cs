/*
 * Overlay message window: opening it marks it initialized, and its close button logs and closes
 * the "Overlay" layer.
 */
using UnityEngine;
using System.Collections;

public class MessageWindowMenu : UIBase
{
	public override IEnumerator OnOpenUI()
	{
        base.OnOpenUI ();

        InitMenu();
        this.Initialized = true;

		// The coroutine finishes on its first step without yielding a value.
		yield break;
	}

	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update()
	{	
	}
	
	private void InitMenu()
	{
	
	}
	

	public void OnClickedCloseButton()
	{
		Debug.Log("閉じます");
		UIManager.CloseOverlay("Overlay");
	}
}
