/*
 * Help-query overlay whose back button swaps it for the help response menu.
 */
using System.Collections;
using UnityEngine;

public class QueryMenu : UIBase
{
	public override IEnumerator OnOpenUI()
	{
		this.Initialized = true;
		base.GetComponent<UIPanel>().depth = 91;
		return base.OnOpenUI();
	}

	protected override void Awake()
	{
	}

	protected override void Update()
	{
	}

	public void OnClickBackButton()
	{
		UIManager.CloseOverlay("Overlay");
		// The replacement menu is initialized as Help with a depth one above its own panel.
		UIManager.LoadOverlay("ResponseMenuBase", "Overlay", delegate(GameObject menu)
		{
			menu.GetComponent<ResponseMenuBase>().InitializeMenu(ResponseMenuBase.ResponseUIType.Help, menu.GetComponent<UIPanel>().depth + 1);
		}, false);
	}

	public void OnClickAddress()
	{
	}
}
