/*
 * Holds one notice and its banner action. The numeric id is stored as a string, and every new
 * notice starts unread.
 */
using UnityEngine;
using System;

public class NoticeData
{
	public string uniqueID;
	public string titleName;
	public string mainText;
	public DateTime date;
	public bool isUnread = true;
	
	public BannerParam bParam { get; private set; }

	public NoticeData (int _uniqueID, string _title, string _mainText, DateTime _date, BannerParam _bParam)
	{
		uniqueID = _uniqueID.ToString();
		titleName = _title;
		mainText = _mainText;
		date = _date;
		bParam = _bParam;
	}
	
	/// <summary>
	/// Marks the notice read, closes the overlay, then loads bParam.sceneName. Only EVENT_QUEST
	/// does extra work first, passing bParam.argument to DungeonDifficultyMenu; the other listed
	/// cases do nothing.
	/// </summary>
	public void OnClickEvent()
	{
		isUnread = false;
		UIManager.CloseOverlay("Overlay");
		switch ((BannerActionType)bParam.action)
		{
			case BannerActionType.EVENT_QUEST:
				// 特定のイベントダンジョンがあるときはここで値をセット
				DungeonDifficultyMenu.SetEventDataFromHome(bParam.argument);
				break;
			case BannerActionType.FACTORY:
				break;
			case BannerActionType.GACHA:
				break;
			case BannerActionType.SHOP:
				break;
		}
		UIManager.NextScene(bParam.sceneName);
	}
}
