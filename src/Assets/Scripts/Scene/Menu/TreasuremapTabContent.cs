/*
 * Handles a click on one tab: it swaps which tab is enlarged, centers it through TreasuremapMenu,
 * and builds the list matching its name unless that list is already shown.
 */
using UnityEngine;

public class TreasuremapTabContent : MonoBehaviour {

	[SerializeField]
	private TreasuremapMenu treasuremapMenu;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		// Recording this tab as previous means TreasuremapMenu.Update sees an unchanged tab when
		// centering settles and does not build the list a second time.
		var prevObject = treasuremapMenu.prevCenterObject;
		prevObject.GetComponent<TweenScale>().PlayReverse();
		treasuremapMenu.prevCenterObject = gameObject;
		treasuremapMenu.prevCenterObject.GetComponent<TweenScale>().PlayForward();

		treasuremapMenu.MoveCenter(treasuremapMenu.prevCenterObject.transform);

		var nextCenterObject = name;
		// The list builders set prevSelectTabName, so clicking the tab already shown does nothing
		// further.
		if (TreasuremapMenu.prevSelectTabName == nextCenterObject) return;

		treasuremapMenu.tabBarrier.SetActive(true);
		
		if (nextCenterObject == TreasuremapMenu.TreasureTab_MyMap)
		{
			treasuremapMenu.CreateMyMapList();
		}
		else if (nextCenterObject == TreasuremapMenu.TreasureTab_Open)
		{
			treasuremapMenu.CreateNowOpenMapList();
		}
		else if (nextCenterObject == TreasuremapMenu.TreasureTab_Friend)
		{
			treasuremapMenu.CreateFriendMapList();
		}
	}
}
