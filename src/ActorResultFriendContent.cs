/*
 * One row of a result friend list. SetParam writes name and level, spawns a menu actor under
 * ModelParent for the user's last-used character and sets the friend button from the user's
 * status. Click handlers forward to SendMessageObject by SendMessage with ButtonIndex, so the list
 * owner sets both. SetScrollView points every drag scroll view at the list's scroll view so
 * dragging a row scrolls the list.
 */
using UnityEngine;

public class ActorResultFriendContent : MonoBehaviour {

	//id定義
	[SerializeField]
	private UILabel _playerNameLabel;
	private UILabel PlayerNameLabel { get { return _playerNameLabel; } }
	[SerializeField]
	private UILabel _LVNumberLabel;
	private UILabel LVNumberLabel { get { return _LVNumberLabel;	} }
	[SerializeField]
	private UIButton _friendButton;
	private UIButton FriendButton { get { return _friendButton; } }
	[SerializeField]
	private UILabel _friendButtonLabel;
	private UILabel FriendButtonLabel { get { return _friendButtonLabel; } }
	[SerializeField]
	private GameObject _viewModeButton;
	private GameObject ViewModeButton { get { return _viewModeButton; } }
	[SerializeField]
	private GameObject _underLine;
	private GameObject UnderLine { get { return _underLine; } }

	[SerializeField]
	private Transform _modelParent;
	public Transform ModelParent { get { return _modelParent; } }
	
	[SerializeField]
	UIDragScrollView [] _dragScrollView;
	public UIDragScrollView [] DragScrollView { get { return _dragScrollView; } }

	ActorMenuPlayer player;
	public ActorMenuPlayer PlayerActor{ get{ return player; } }

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	//表示設定
	public void SetParam( OtherUserParam param )
	{
		// With no user data the row gets a fixed name, level 30 and a SINGH body, and the friend
		// button is left as it is.
		if( param == null )
		{
			_playerNameLabel.text = "たこやきさんた";
			_LVNumberLabel.text = (30).ToString();

			player = ActorManager.CreateActorForMenu(ActorName.SINGH, ModelParent);
			player.PartsChange.CreateBody(ActorName.SINGH, true);
			return;
		}

		_playerNameLabel.text = param.name;

		OtherUserCharacterParam characterParam = null;
		// No break, so if several entries share the last character id the last one is used.
		for( int i = 0; i < param.characters.Length; i ++ )
		{
			if( param.characters[i].character_id == param.last_character )
			{
				characterParam = param.characters[i];
			}
		}

		_LVNumberLabel.text = characterParam.level.ToString();

		// character_id is cast straight to ActorName, so ids must match that enum's values.
		player = ActorManager.CreateActorForMenu((ActorName)characterParam.character_id, ModelParent);
		player.PartsChange.CreateBody( characterParam, true );

		//友達申請状態表示
		SetFriendStatus( param.status );
	}

	public void SetScrollView( UIScrollView _scrollView )
	{
		foreach( UIDragScrollView value in DragScrollView )
		{
			value.scrollView = _scrollView;
		}
	}

	//友達申請ステータス設定
	public void SetFriendStatus( FriendStatus stat )
	{
		// FRIEND and REQUEST disable the button; NONE and WAIT_APPROVAL enable it with the request
		// label; any other value leaves the button unchanged.
		switch( stat )
		{
		case FriendStatus.FRIEND:		//すでに友達
			FriendButtonLabel.text = "フレンド";
			FriendButton.isEnabled = false;
			break;

		case FriendStatus.REQUEST:		//申請中
			FriendButtonLabel.text = "申請済み";
			FriendButton.isEnabled= false;
			break;

		case FriendStatus.NONE:
		case FriendStatus.WAIT_APPROVAL:
			FriendButtonLabel.text = "フレンド申請";
			FriendButton.isEnabled = true;
			break;

		}
	}

	//アンダーライン表示非表示
	public void SetDispUnderLine( bool sw )
	{
		UnderLine.SetActive( sw );
	}

	/// <summary>
	/// Receiver of the click messages; while null, every click handler does nothing.
	/// </summary>
	public GameObject SendMessageObject
	{
		get{ return _sendMessageObject; }
		set{ _sendMessageObject = value; }
	}
	GameObject _sendMessageObject;
	
	public int ButtonIndex
	{
		get{ return _buttonIndex; }
		set{ _buttonIndex = value; }
	}
	int _buttonIndex;

	//フレンド申請へのコールバック
	public void OnClickFriendRequestButton()
	{
		if (SendMessageObject != null)
		{
			// Unity's SendMessage with default options logs an error if no component on the target
			// has a method with this name.
			SendMessageObject.SendMessage("OnClickFriendRequestButton", ButtonIndex);
		}
	}

	public void OnClickStatus()
	{
		if (SendMessageObject != null)
		{
			// Forwarded under the name OnClickStatusButton, which differs from this handler's own
			// name.
			SendMessageObject.SendMessage("OnClickStatusButton", ButtonIndex);
		}
	}

	//顔の表示用のカメラモードへのコールバック
	public void OnClickViewModeButton()
	{
		if (SendMessageObject != null)
		{
			SendMessageObject.SendMessage("OnClickViewModeButton", ButtonIndex);
		}
	}
}
