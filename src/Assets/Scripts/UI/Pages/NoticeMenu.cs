/*
 * Builds the notice list from the user's news and shows one notice's text on a detail page. A
 * notice is marked unread when its ID is missing from a dictionary saved under a fixed file name.
 * OnOpenUI stores the open menu in a static field, the static OpenDetailePage relies on it, and
 * OnDestroy clears it. Read state is merged into the saved dictionary each time a detail page
 * opens, and getNewNewsNum counts news IDs missing from that same dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// お知らせ一覧（ユーザー情報の news）と本文ページ
/// </summary>
public class NoticeMenu : UIBase
{
	/// <summary>
	/// Vertical gap between notice buttons; the button for index i sits at y = -100 * i, so the
	/// third is at -200.
	/// </summary>
	private const int NOTICE_BUTTON_HEIGHT = 100;
	// 既読にしたお知らせIDの保存名
	private const string NoticeReadSaveFileName = "UserNoticeReadData";

	private static NoticeMenu instance;

	[SerializeField]
	private GameObject noticeButtonPre;
	[SerializeField]
	private GameObject listPage;
	[SerializeField]
	private GameObject detailPage;
	[SerializeField]
	private UILabel detailTitleLabel;
	[SerializeField]
	private UILabel detailTimeLabel;
	[SerializeField]
	private UILabel detailTextLabel;

	private List<NoticeData> noticeList = new List<NoticeData>();

	/// <summary>
	/// 未読のお知らせ数
	/// </summary>
	public static int getNewNewsNum()
	{
		// Reads the saved data on every call, so the count reflects whatever was last saved.
		Dictionary<string, bool> readDic = LoadReadData();
		int cnt = 0;
		foreach (NewsParam news in ModelManager.UserDataModel.uParam.news)
		{
			if (!readDic.ContainsKey(news.id.ToString()))
			{
				cnt++;
			}
		}
		return cnt;
	}

	/// <summary>
	/// 本文ページを開く
	/// </summary>
	public static void OpenDetailePage(NewsData news, string timeText)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		instance.listPage.SetActive(false);
		instance.detailPage.SetActive(true);
		instance.detailTitleLabel.text = news.title;
		instance.detailTimeLabel.text = timeText;
		// Each non-empty label text is followed by a newline and empty ones add nothing, so labels
		// A and an empty one give A plus one newline.
		string text = string.Empty;
		foreach (NewsLabel label in news.label)
		{
			if (!string.IsNullOrEmpty(label.text))
			{
				text += label.text + "\n";
			}
		}
		instance.detailTextLabel.text = text;
		// Saving runs after the page is filled and merges the current read flags from noticeList
		// into the stored data.
		instance.SaveReadData();
	}

	private static Dictionary<string, bool> LoadReadData()
	{
		Dictionary<string, bool> readDic = new Dictionary<string, bool>();
		MenuDataModel.Instance.LoadData(NoticeReadSaveFileName, ref readDic);
		return readDic;
	}

	private void SaveReadData()
	{
		// Starts from the stored dictionary, so IDs saved earlier stay marked even when they are
		// not in this list; only entries whose isUnread is false are added.
		Dictionary<string, bool> readDic = LoadReadData();
		foreach (NoticeData nData in noticeList)
		{
			if (!nData.isUnread)
			{
				readDic[nData.uniqueID] = true;
			}
		}
		MenuDataModel.Instance.SaveData(NoticeReadSaveFileName, ref readDic);
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		instance = this;

		listPage.SetActive(true);
		detailPage.SetActive(false);
		// The template button stays hidden and only serves as the source for copies.
		noticeButtonPre.SetActive(false);

		Dictionary<string, bool> readDic = LoadReadData();
		NewsParam[] newsArray = ModelManager.UserDataModel.uParam.news;
		for (int i = 0; i < newsArray.Length; i++)
		{
			NewsParam news = newsArray[i];
			NoticeData nData = new NoticeData(news.id, news.title, news.content, news.date.HasValue ? news.date.Value : DateTime.MinValue, news.bannerParam);
			// An ID found in the saved dictionary means the notice was read before.
			nData.isUnread = !readDic.ContainsKey(nData.uniqueID);
			noticeList.Add(nData);

			GameObject obj = Instantiate(noticeButtonPre) as GameObject;
			obj.SetActive(true);
			// Copies share the template's parent, so they appear in the same list container.
			obj.transform.parent = noticeButtonPre.transform.parent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0, -NOTICE_BUTTON_HEIGHT * i, 0);
			obj.GetComponent<NoticeButton>().setNoticeData(nData);
		}

		Initialized = true;
		yield break;
	}

	/// <summary>
	/// 本文ページなら一覧へ、一覧なら閉じる
	/// </summary>
	public void OnClickedBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		if (detailPage.activeSelf)
		{
			detailPage.SetActive(false);
			listPage.SetActive(true);
			return;
		}
		UIManager.CloseOverlay("Overlay");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		instance = null;
		HomeMenu.updateHome();
	}
}
