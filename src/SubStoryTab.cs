/*
 * Handles the side story tab buttons. The four OnClick*Button methods set a 1-based button state
 * and grey out the matching title sprite. OnClick, on a tab object named Costume, Expedition or
 * ImperialArmy, centers the menu's tab strip on itself and asks SubStoryListMenu to rebuild the
 * list for tab 2, 3 or 4.
 */
using UnityEngine;

public class SubStoryTab : MonoBehaviour {
	
	int buttonState = 0;

	[SerializeField] private SubStoryListMenu subStoryListMenu;

	[SerializeField] private UISprite[] buttonTitles;

	public int ButtonState
	{
		get { return buttonState; }
		set { buttonState = value; }
	}

	void Start()
	{

	}

	void Update()
	{
		
	}

	/// <summary>
	/// nowState must run from 1 to buttonTitles.Length, because entry nowState - 1 is dimmed after
	/// every entry has been reset to white.
	/// </summary>
	public void SetTitleLabel(int nowState)
	{
		for (int i = 0; i < buttonTitles.Length; i++)
		{
			buttonTitles[i].color = new Color(1f, 1f, 1f, 1f);
		}

		buttonTitles[nowState - 1].color = new Color(0.5f, 0.5f, 0.5f, 1f);

		ButtonState = nowState;
	}

	public void OnClickEventButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);

		ButtonState = 1;

		SetTitleLabel(1);
	}

	public void OnClickCostumeButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);

		ButtonState = 2;

		SetTitleLabel(2);
	}

	public void OnClickImperialArmyButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);

		ButtonState = 4;

		SetTitleLabel(4);
	}

	public void OnClickExpeditionButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);

		ButtonState = 3;

		SetTitleLabel(3);
	}

	public void OnClick()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
        
        // Needs prevCenterObject to be set. Setting it before centering means the menu's Update
        // sees no change of tab and does not build the list again; clicking the tab already shown
        // returns early after the swap.
        subStoryListMenu.prevCenterObject.GetComponent<TweenScale>().PlayReverse();
        
        subStoryListMenu.prevCenterObject = gameObject;
        
        subStoryListMenu.prevCenterObject.GetComponent<TweenScale>().PlayForward();
        
        subStoryListMenu.MoveCenter(subStoryListMenu.prevCenterObject.transform);
        
        if (gameObject.name == "Costume")
        {
            if (SubStoryListMenu.prevTabNum == 2)
            {
                return;
            }
            
			subStoryListMenu.tabBarrier.SetActive(true);

            subStoryListMenu.CreateSubStoryList(2);
        
        	SubStoryListMenu.prevTabNum = 2;
        }
        else if (gameObject.name == "Expedition")
        {
            if (SubStoryListMenu.prevTabNum == 3)
            {
                return;
            }

			subStoryListMenu.tabBarrier.SetActive(true);

            subStoryListMenu.CreateSubStoryList(3);
        
        	SubStoryListMenu.prevTabNum = 3;
        }
        else if (gameObject.name == "ImperialArmy")
        {
            if (SubStoryListMenu.prevTabNum == 4)
            {
                return;
            }

			subStoryListMenu.tabBarrier.SetActive(true);

            subStoryListMenu.CreateSubStoryList(4);
        
        	SubStoryListMenu.prevTabNum = 4;
        }
	}
}
