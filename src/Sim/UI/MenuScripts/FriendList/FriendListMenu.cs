/*
 * Shows the player's friends in a fixed pool of 50 prebuilt rows, and runs fetching and removing
 * friends through a small state machine that Update advances once per frame. Opening the UI loads
 * the quest list and then the owned characters. Update builds the rows, asks for friends and polls
 * FriendUtility.IsConnect until the reply arrives. It then keeps only FRIEND entries, sorts them
 * and fills the rows. Row buttons report their index into friendList. A removal first waits in
 * ConfirmCancel for the player's answer, then sends the request, and a successful removal fetches
 * the whole list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListMenu : UIBase
{
	[SerializeField]
	private GameObject _listContentPrefab = null;
	private GameObject ListContentPrefab { get { return _listContentPrefab; } }

	[SerializeField]
	private UIScrollView _scrollView = null;
	private UIScrollView ScrollView { get { return _scrollView; } }
	
	[SerializeField]
	private UILabel _friendNumberLabel = null;
	private UILabel FriendNumberLabel { get { return _friendNumberLabel; } }
	
	private enum Mode
	{
		Start,
		WaitGetFriends,
		WaitCancelFriends,
		FriendList,
		GetFriends,
		ConfirmCancel,
	}
	/// <summary>
	/// Defaults to Start, the first enum member, so the first Update builds the rows and starts the
	/// first fetch.
	/// </summary>
	private Mode nowMode;
	
	private GetFriendsResponseParam friendParam;
	private List<OtherUserParam> friendList = new List<OtherUserParam>();
	private ActorFriendListContent[] listContents;
	
	private string friendName;

	/// <summary>
	/// Stays at -1 until OnClickCancelButton stores the chosen row; ConfirmCancel uses it to pick
	/// the user_id to remove.
	/// </summary>
	private int friendIndex = -1;

	private int dungeonID;
	private string roomName;
	private GetQuestsResponseParam questsParam;
	
	private UserCharacterParam[] characters;

	private void PlayDecideSE()
	{
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
	}
	
	private void PlaySelectSE()
	{
		SoundManager.PlaySEWithSeNo( SeNo.Select );
	}
	
	private void PlayCancelSE()
	{
		SoundManager.PlaySEWithSeNo( SeNo.Cancel );
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		SoundManager.PlayBGM( BgmNo.HOME );
		DefaultHeader.SetHeaderEnable(false);
		UIManager.FooterController(false, FooterBase.FooterState.Home_Back_delete);
		Initialized = true;
		// The two loads run one after the other; their callbacks fill questsParam and characters,
		// which CheckEnableJumpIn reads.
		yield return GetQuestsAPI();
		yield return GetCharactersAPI();
		yield break; 
	}
	
	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		yield break;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		switch( nowMode )
		{
		case Mode.Start:
			InitFirst();
			UIManager.ConnectingMask();
			FriendUtility.GetFriendsAPI( this, FriendStatus.FRIEND );
			nowMode = Mode.WaitGetFriends;
			break;
		case Mode.WaitGetFriends:
			// The request runs asynchronously, so this case runs again each frame until IsConnect
			// turns false.
			if( FriendUtility.IsConnect == false )
			{
				friendParam = FriendUtility.GetFriendsResult;
				friendList.Clear();
				foreach( OtherUserParam param in friendParam.friends )
				{
					if( param.status == FriendStatus.FRIEND )	// フレンド以外は捨てる
						friendList.Add( param );
				}
				// In-quest friends come first, then the others, most recently played first.
				friendList.Sort( CompareByLastPlayTime );
				InitMenu();
				nowMode = Mode.FriendList;
			}
			break;
		case Mode.WaitCancelFriends:
			if( FriendUtility.IsConnect == false )
			{
				UIManager.ConnectingMask( false );
				// A true result goes back to the list without fetching again.
				if( FriendUtility.DispErrorMessage() )
				{
					nowMode = Mode.FriendList;
					break;
				}
				
				FriendUtility.OpenMessage( FriendUtility.MessageKind.CancelSuccess, friendName );
				// Moving to GetFriends makes the next frame fetch again, so the removed friend
				// drops out of the rows.
				nowMode = Mode.GetFriends;
			}
			break;
		case Mode.FriendList:
			break;
		case Mode.GetFriends:
			UIManager.ConnectingMask();
			FriendUtility.GetFriendsAPI( this, FriendStatus.FRIEND );
			nowMode = Mode.WaitGetFriends;
			break;
		case Mode.ConfirmCancel:
			if( FriendUtility.IsOpeningMessage == false )
			{
				if( FriendUtility.ConfirmResult == FriendUtility.ConfirmMessageResult.YES )
				{
					UIManager.ConnectingMask();
					FriendUtility.CancelFriendAPI( this, friendList[friendIndex].user_id );
					nowMode = Mode.WaitCancelFriends;
				}
				else
				{
					nowMode = Mode.FriendList;
				}
			}
			break;
		}
	}
	
	private void InitFirst()
	{
		FriendNumberLabel.text = string.Empty;
		
		// Only 50 rows exist, so InitMenu never shows any friend past index 49.
		listContents = new ActorFriendListContent[50];
		
		for( int i = 0 ; i < 50 ; i++ )
		{
			GameObject contentObj = Instantiate( ListContentPrefab ) as GameObject;
			contentObj.name = "content_" + i.ToString();
			contentObj.transform.parent = ScrollView.transform;
			contentObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			// Each row sits 190 units below the one before it: row 0 at y 260, row 1 at 70, row 2
			// at -120.
			contentObj.transform.localPosition = new Vector3( 0.0f, 260 - 190 * i, 0.0f );
			contentObj.SetActive( false );
			listContents[i] = contentObj.GetComponent<ActorFriendListContent>();
			// Rows are filled in friendList order, so this index can be used directly as a
			// friendList index in the click handlers.
			listContents[i].ButtonIndex = i;
			listContents[i].SendMessageObject = gameObject;
			listContents[i].SetNewIcon( false );
		}
	}
	
	/// <summary>
	/// The checks run in order and the first one that applies decides. There must be a quest id, a
	/// room and a known dungeon. Event dungeons (type 2) always allow joining and raids (type 3)
	/// never do. Any other dungeon needs the quest in the player's own quest list.
	/// </summary>
	private bool CheckEnableJumpIn( int indx )
	{
		if( friendList[indx].quest_id == 0 )
			return false;
		
		if( friendList[indx].room == null || friendList[indx].room == string.Empty )
			return false;
		
		MstDungeon dungeon = MasterDataModel.Instance.GetMstDungeon( friendList[indx].quest_id );
		if( dungeon == null )
			return false;
		
		// イベント
		if( dungeon.type == 2 )
			return true;
		
		// レイド
		if( dungeon.type == 3 )
			return false;

		// サーバーへの問い合わせで受注済みだったか
		bool isAccepted = false;
		// サーバーへの問い合わせでクリア済みだったか
		bool isCleared = false;
		// If questsParam or its quests are null, the loop never runs, so isAccepted stays false
		// and joining is refused.
		for( int i = 0 ; questsParam != null && questsParam.quests != null && i < questsParam.quests.Length ; i++ )
		{
			if( questsParam.quests[i].quest_id == friendList[indx].quest_id )
			{
				isAccepted = true;
				isCleared = questsParam.quests[i].clear_flag;
				break;
			}
		}
		
		//「サーバーに存在」かつ「上記使用制限に掛かる」場合のみ、赤文字
		//上記以外は黒文字
		
		// 受注されていない場合(乱入不可)
		if( isAccepted == false )
			return false;
		
		// A cleared quest allows joining before the single-only and character-limit checks are
		// reached.
		if( isCleared == true )
			return true;

		MstQuest quest = MasterDataModel.Instance.GetMstQuest( friendList[indx].quest_id );

		if( quest.single_only == true )
			return false;
		
		// A null or empty limit allows joining. Otherwise the player must own at least one listed
		// character; if characters is null, the result is false.
		if( ( quest.character_limit != null ) && ( 0 < quest.character_limit.Length ) )
		{
			if( characters != null )
			{
				bool isEnableJumpIn = false;
				foreach( UserCharacterParam characterParam in characters )
				{
					if( quest.character_limit.Contains( characterParam.character_id ) == true )
					{
						isEnableJumpIn = true;
						break;
					}
				}
				if( isEnableJumpIn == true )
					return true;
			}
		}
		else
		{
			return true;
		}

		return false;
	}
	
	private void InitMenu()
	{
		//フレンドをメニュー側で持っておく
		FriendTopMenu.NowFriendNum = friendList.Count;
		FriendNumberLabel.text = friendList.Count.ToString();
		// A count of 50 or more turns red, which matches the row pool size.
		if( 50 <= friendList.Count )
			FriendNumberLabel.color = Color.red;
		else
			FriendNumberLabel.color = Color.black;
		
		for( int i = 0 ; i < 50 ; i++ )
		{
			if( i < friendList.Count )
			{
				listContents[i].SetNewIcon( false );
				listContents[i].SetName( friendList[i].name );
				listContents[i].SetCancelButtonLabel( "フレンド解除" );
				listContents[i].SetJumpInButtonLabel( "乱入" );
				listContents[i].SetEquipCharaIcon( (ActorName)friendList[i].last_character );
				if( friendList[i].quest_id != 0 )
				{
					listContents[i].SetStatus( friendList[i].quest_id );
					if( CheckEnableJumpIn( i ) == true )
					{
						listContents[i].SetDispJumpInButton( true );	// 乱入可能時のみ赤字、以外は黒
						listContents[i].SetStatusTextColor( Color.red );
					}
					else
					{
						listContents[i].SetDispJumpInButton( false );	// 乱入できないので表示しない
						listContents[i].SetStatusTextColor( Color.black );
					}
				}
				else
				{
					listContents[i].SetStatus( friendList[i].last_play_time );
					listContents[i].SetDispJumpInButton( false );	// ステータスがクエストIDのものだけを表示
					listContents[i].SetStatusTextColor( Color.black );
				}
				listContents[i].gameObject.SetActive( true );
			}
			else
			{
				listContents[i].gameObject.SetActive( false );
			}
		}
		
		// With 0 to 3 friends, scrolling is turned off.
		if( friendList.Count < 4 )
		{
			ScrollView.enabled = false;
		}
		else
		{
			ScrollView.enabled = true;
		}
	}
	
	public void OnClickCloseButton()
	{
		PlayCancelSE();
		UIManager.PrevScene();
	}
	
	public void OnClickStatusButton( int index )
	{
		FriendStatusMenu.DispFriendParam = friendList[index];
		UIManager.LoadOverlay( "FriendStatusMenu", "Overlay" );
		PlayDecideSE();
	}	
	
	public void OnClickJumpInButton( int index )
	{
		PlayDecideSE();
		dungeonID = friendList[index].quest_id;
		roomName = friendList[index].room;
		DungeonChallengeMenu.InitMenu( dungeonID, dungeonID, roomName ); 
		DungeonChallengeMenu.SetUseCharacter( dungeonID );
		// NextSceneInitialize runs as the load callback; it sets up the footer Back button and
		// turns the header on.
		UIManager.LoadOverlay( "DungeonChallengeMenu", "Overlay", NextSceneInitialize, true );
	}
	
	public void OnClickCancelButton( int index )
	{
		PlayDecideSE();
		friendIndex = index;
		friendName = friendList[index].name;
		FriendUtility.OpenMessage( FriendUtility.MessageKind.CancelConfirm, friendName );
		nowMode = Mode.ConfirmCancel;
	}
	
	private void BackButtonCallback()
	{
		UIManager.CloseOverlay( "Overlay" );
		UIManager.ClearButtonCallback( FooterBase.FooterButtonEnum.Back );
		UIManager.FooterController( false, FooterBase.FooterState.BackDelete );
		DefaultHeader.SetHeaderEnable(false);
	}
 
	void FriendStatusInitialize( GameObject menu )
	{
		// The callback is registered by its method name as a string, so renaming
		// BackButtonCallback would break the Back button.
		UIManager.SetButtonCallback( FooterBase.FooterButtonEnum.Back, gameObject, "BackButtonCallback" );
		UIManager.FooterController( true, FooterBase.FooterState.BackDelete );
	}
	
	void NextSceneInitialize( GameObject menu )
	{
		UIManager.SetButtonCallback( FooterBase.FooterButtonEnum.Back, gameObject, "BackButtonCallback" );
		UIManager.FooterController( true, FooterBase.FooterState.BackDelete );
		DefaultHeader.SetHeaderEnable(true);
	}
	
	private Coroutine GetQuestsAPI()
	{
		return StartCoroutine( MenuDataModel.Instance.GetQuests( GetQuestsCallback ) );
	}
	
	private void GetQuestsCallback( GetQuestsResponseParam param )
	{
		questsParam = param;
	}
	
	private Coroutine GetCharactersAPI()
	{
		return StartCoroutine( MenuDataModel.Instance.GetCharacters( ModelManager.UserDataModel.uParam.guid, ModelManager.UserDataModel.uParam.token, GetCharactersCallback ) );
	}

	private void GetCharactersCallback( GetCharactersResponseParam param )
	{
		// A null response leaves characters null, so quests with a character limit cannot be
		// joined.
		characters = ( param != null ) ? param.characters : null;
	}

	// フレンドを比較するソート関数
	static public int CompareByLastPlayTime(OtherUserParam left, OtherUserParam right)
	{
		// Two in-quest friends compare as equal. A friend in a quest sorts before one who is not.
		// Otherwise right is compared against left to give newest first: a friend who played
		// yesterday comes before one who played last week.
		if( left.quest_id != 0 && right.quest_id != 0 )
			return 0;
		
		if( left.quest_id != 0 )
			return -1;
		
		if( right.quest_id != 0 )
			return 1;

		return System.DateTime.Compare( (System.DateTime)right.last_play_time, (System.DateTime)left.last_play_time );
	}
}
