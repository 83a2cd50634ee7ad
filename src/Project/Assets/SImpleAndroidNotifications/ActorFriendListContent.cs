/*
 * Drives one row of a friend list built with NGUI: callers fill in the name, character icon, a
 * status line and button layout through the setters, and the row's click handlers forward to a
 * receiver object. The status line is one of two kinds: the dungeon the friend is in, drawn on a
 * black frame, or the time since they last played, drawn on a grey-brown frame. The two action
 * buttons share the row and resize each other when either is shown or hidden. A table of icon
 * sprite names, shared by every row, is built once by the static constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorFriendListContent : MonoBehaviour {

	//プレイヤーアイコンスプライトデータテーブル
	static Dictionary<ActorName,string> SpriteNameList;

	//id定義
	[SerializeField]
	private UILabel _friendNameLabel;
	private UILabel FriendNameLabel { get { return _friendNameLabel; } }
	[SerializeField]
	private UISprite _topFrameSprite;
	private UISprite TopFrameSprite { get { return _topFrameSprite; } }
	[SerializeField]
	private UISprite _topFrameTipSprite;
	private UISprite TopFrameTipSprite { get { return	_topFrameTipSprite; } }
	[SerializeField]
	private UILabel _friendStatusLabel;
	private UILabel FriendStatusLabel { get { return _friendStatusLabel; } }
	[SerializeField]
	private GameObject _friendStatusButton;
	private GameObject FriendStatusButton { get { return _friendStatusButton; } }
	[SerializeField]
	private UILabel _friendStatusButtonLabel;
	private UILabel FriendStatusButtonLabel { get { return _friendStatusButtonLabel; } }
	[SerializeField]
	private GameObject _friendCancelButton;
	private GameObject FriendCancelButton { get { return _friendCancelButton; } }
	[SerializeField]
	private UILabel _friendCancelButtonLabel;
	private UILabel FriendCancelButtonLabel { get { return _friendCancelButtonLabel; } }
	[SerializeField]
	private UISprite _friendCancelButtonSprite;
	private UISprite FriendCancelButtonSprite { get { return _friendCancelButtonSprite; } }
	[SerializeField]
	private GameObject _jumpInButton;
	private GameObject JumpInButton { get { return _jumpInButton; } }
	[SerializeField]
	private UILabel _jumpInButtonLabel;
	private UILabel JumpInButtonLabel { get { return _jumpInButtonLabel; } }
	[SerializeField]
	private UISprite _jumpInButtonFrame;
	private UISprite JumpInButtonFrame { get { return _jumpInButtonFrame; } }
	[SerializeField]
	private UIDragScrollView [] _buttonScrollView;
	private UIDragScrollView [] ButtonScrollView { get { return _buttonScrollView; } }
	[SerializeField]
	private GameObject _newIcon;
	private GameObject NewIcon { get { return _newIcon; } }
	[SerializeField]
	private UISprite _charaSprite;
	private UISprite CharaSprite { get { return _charaSprite;	} }

	public void SetNewIcon(bool _sw)
	{
		NewIcon.SetActive(_sw);
	}

	/// <summary>
	/// Call this after the row is placed in a list. Otherwise drags that begin on the buttons are
	/// not linked to that list's scroll view.
	/// </summary>
	public void SetScrollView(UIScrollView _scrollView)
	{
		for (int i = 0; i < ButtonScrollView.Length; ++i)
		{
			ButtonScrollView[i].scrollView = _scrollView;
		}
	}

	//キャラアイコンセット
	public void SetEquipCharaIcon( ActorName _name )
	{
		// A character missing from the table clears the sprite name instead of keeping the
		// previous icon. The sprite is resized to its native size only when a name was found.
		if( true == SpriteNameList.ContainsKey(_name) )
		{
			CharaSprite.spriteName = SpriteNameList[_name];
			CharaSprite.MakePixelPerfect();
		}
		else
		{
			CharaSprite.spriteName = string.Empty;
		}
	}

	//名前セット
	public void SetName( string _name )
	{
		FriendNameLabel.text = _name;
	}

	public void SetJumpInButtonLabel( string _text )
	{
		JumpInButtonLabel.text = _text;
	}

	public void SetCancelButtonLabel( string _text )
	{
		FriendCancelButtonLabel.text = _text;
	}

	//ダンジョン情報セット
	public void SetStatus( int _dungeonID )
	{
		//マスタデータ読み込み
		int questPrefix = _dungeonID / 10000000;
		// Integer division keeps the digits above the seventh place. For example, 90000012 /
		// 10000000 = 9 takes the map branch, while 12345678 / 10000000 = 1 looks the ID up as a
		// quest.
		if( questPrefix == 9 )
		{
			MstMap mstMap = MasterDataModel.Instance.GetMstMap(_dungeonID);
			if( null != mstMap )
			{
				FriendStatusLabel.text = "宝の地図開放中！ " + mstMap.name;
			}
			else
			{
				FriendStatusLabel.text = "宝の地図開放中！ ";
			}
		}
		else
		{
			MstQuest mstQuest = MasterDataModel.Instance.GetMstQuest(_dungeonID);
			if( null != mstQuest )
			{
				// The last three digits of section give the episode number, and 999 marks an EX
				// episode. A section of 2005 shows episode 5 followed by the subsection, while
				// 1999 shows "EX" and the subsection.
				int value = mstQuest.section % 1000;
				if (value != 999)
				{
					FriendStatusLabel.text = "ガーデン調査中！ " + mstQuest.chapter.ToString() + "章" + value.ToString () + "話" + mstQuest.subsection.ToString();
				}
				else
				{
					FriendStatusLabel.text = "ガーデン調査中！ " + mstQuest.chapter.ToString() + "章EX" + mstQuest.subsection.ToString();
				}
			}
			else
			{
				FriendStatusLabel.text = "ガーデン調査中！ ";
			}
		}
		
		// A black frame marks a friend who is currently in a dungeon. The last-played overload
		// sets a grey-brown frame instead.
		TopFrameSprite.color = Color.black;
		TopFrameTipSprite.color = Color.black;
	}

	public void SetStatus( System.DateTime? _time )
	{
		// _time must have a value, because reading .Value of an empty nullable throws. Days are
		// checked before hours. For example, 1 day 3 hours shows 1 day, 2 hours 30 minutes shows 2
		// hours, and anything under an hour shows minutes, which can be 0.
		System.TimeSpan ts = System.DateTime.Now.Subtract(_time.Value);
		if( ts.Days > 0 )
		{
			FriendStatusLabel.text = "最終プレイ：" + ts.Days.ToString() + "日前";
		}
		else if( ts.Hours > 0 )
		{
			FriendStatusLabel.text = "最終プレイ：" + ts.Hours.ToString() + "時間前";
		}
		else
		{
			FriendStatusLabel.text = "最終プレイ：" + ts.Minutes.ToString() + "分前";
		}

		// 170/255, 155/255 and 150/255 convert 0–255 channel values to Unity's 0–1 range.
		TopFrameSprite.color = new Color(170.0f/255.0f,155.0f/255.0f,150.0f/255.0f);
		TopFrameTipSprite.color = new Color(170.0f/255.0f,155.0f/255.0f,150.0f/255.0f);
	}

	public void SetStatusTextColor( Color col )
	{
		FriendStatusLabel.color = col;
	}

	/// <summary>
	/// When jump-in is shown, cancel narrows to 170 and moves to x = -40, beside jump-in at x =
	/// 160. When jump-in is hidden, cancel widens to 200 at x = 60. The BoxCollider is resized
	/// along with the sprite so the tap area matches what is drawn.
	/// </summary>
	public void SetDispJumpInButton( bool sw )
	{
		JumpInButton.SetActive(sw);

		if (sw == true)
		{
			FriendCancelButton.transform.localPosition = new Vector3(-40, -60, 0);
			FriendCancelButtonSprite.width = 170;

			BoxCollider col = FriendCancelButton.collider as BoxCollider;
			col.size = new Vector3(170,50);
		}
		else
		{
			FriendCancelButton.transform.localPosition = new Vector3(60, -60, 0);
			FriendCancelButtonSprite.width = 200;

			BoxCollider col = FriendCancelButton.collider as BoxCollider;
			col.size = new Vector3(200,50);
		}
	}

	/// <summary>
	/// Mirrors SetDispJumpInButton, resizing and moving jump-in to fit cancel's visibility.
	/// </summary>
	public void SetDispFriendCancelButton( bool sw )
	{
		FriendCancelButton.SetActive(sw);

		if (sw == true)
		{
			JumpInButton.transform.localPosition = new Vector3(160, -60, 0);
			JumpInButtonFrame.width = 170;

			BoxCollider col = JumpInButton.collider as BoxCollider;
			col.size = new Vector3(170,50);
		}
		else
		{
			JumpInButton.transform.localPosition = new Vector3(60, -60, 0);
			JumpInButtonFrame.width = 200;

			BoxCollider col = JumpInButton.collider as BoxCollider;
			col.size = new Vector3(200,50);
		}
	}

	/// <summary>
	/// Disabling leaves the button visible but not clickable.
	/// </summary>
	public void SetEnableJumpInButton( bool sw )
	{
		JumpInButton.GetComponent<UIButton>().isEnabled = sw;
	}

	public void SetEnableFriendCancelButton( bool sw )
	{
		FriendCancelButton.GetComponent<UIButton>().isEnabled = sw;
	}

	public GameObject SendMessageObject
	{
		get{ return _sendMessageObject; }
		set{ _sendMessageObject = value; }
	}
	GameObject _sendMessageObject;

	/// <summary>
	/// Passed with every forwarded click, so the receiver can tell which row was pressed.
	/// </summary>
	public int ButtonIndex
	{
		get{ return _buttonIndex; }
		set{ _buttonIndex = value; }
	}
	int _buttonIndex;

	/// <summary>
	/// If no receiver is set, the click is dropped silently.
	/// </summary>
	public void OnClickJumpInButton()
	{
		if (SendMessageObject != null)
		{
			SendMessageObject.SendMessage("OnClickJumpInButton", ButtonIndex);
		}
	}
	public void OnClickStatusButton()
	{
		if (SendMessageObject != null)
		{
			SendMessageObject.SendMessage("OnClickStatusButton", ButtonIndex);
		}
	}
	public void OnClickCancelButton()
	{
		if (SendMessageObject != null)
		{
			SendMessageObject.SendMessage("OnClickCancelButton", ButtonIndex);
		}
	}

	/// <summary>
	/// Runs once, before the first use of the class. Add throws if a key appears twice.
	/// </summary>
	static ActorFriendListContent()
	{
		Dictionary<ActorName, string> dic = new Dictionary<ActorName, string>();
		
		dic.Add(ActorName.LILY, "chara_icon1");
		dic.Add(ActorName.DASENKA, "chara_icon2");
		dic.Add(ActorName.RANATE, "chara_icon3");
		dic.Add(ActorName.SINGH, "chara_icon4");
		dic.Add(ActorName.ROWE, "chara_icon5");
		dic.Add(ActorName.ALBERT, "chara_icon6");

		SpriteNameList = dic;
	}
}
