/*
 * A row in the notice list. setNoticeData fills the title, the date as yyyy/MM/dd, and the new
 * icon from the unread flag. A click marks the notice read, parses mainText as NewsData, and opens
 * the detail page with that data and the date text.
 */
using UnityEngine;

public class NoticeButton : MonoBehaviour
{
	public NoticeData nData;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel timeLabel;
	[SerializeField]
	private GameObject newIconObj;

	public string timeText;
	
	public NewsData news;
	

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	public void setNoticeData(NoticeData _nData)
	{
		nData = _nData;
		titleLabel.text = nData.titleName;
		timeText = nData.date.ToString("yyyy/MM/dd");
		timeLabel.text = timeText;
		newIconObj.SetActive(nData.isUnread);
	}

	public void OnClickedInedxButton()
	{
		nData.isUnread = false;
		newIconObj.SetActive(false);
		news = APIBase.ToObject<NewsData>(nData.mainText);
		NoticeMenu.OpenDetailePage(news,timeText);
	}
}
