/*
 * Lists friend search results from the static ResultList, which is filled before the menu opens,
 * and lets the player send friend requests from it. Update runs a small state machine. On the
 * first frame it builds 50 reusable rows, sorts the results and fills the rows. A request button
 * click records the chosen row and opens a confirmation. A YES answer calls the request API, and
 * the menu then polls until the connection ends. After that it redraws the rows from the possibly
 * changed statuses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendSearchMenu : UIBase
{
	[SerializeField]
	private GameObject _listContentPrefab = null;
	private GameObject ListContentPrefab { get { return _listContentPrefab; } }

	[SerializeField]
	private UIScrollView _scrollView = null;
	private UIScrollView ScrollView { get { return _scrollView; } }
	
	[SerializeField]
	private UILabel _resultNumberLabel = null;
	private UILabel ResultNumberLabel { get { return _resultNumberLabel; } }
	
	private enum Mode
	{
		Start,
		WaitGetFriends,
		WaitRequestFriends,
		ResultList,
		GetFriends,
		ConfirmRequest,
	}
	/// <summary>
	/// Starts at Mode.Start, the enum's first value, so the first Update call does the one-time
	/// setup.
	/// </summary>
	private Mode nowMode;
	
	/// <summary>
	/// Static, so it must be assigned before the menu's first Update, or the sort in InitFirst has
	/// no list to work on.
	/// </summary>
	private static List<OtherUserParam> resultList = null;
	public static List<OtherUserParam> ResultList		{ get { return resultList; } set { resultList = value; } }
	private ActorFriendListContent[] listContents;
	public const int DispResultMax = 50;
	
	private string friendName;

	/// <summary>
	/// Set by OnClickJumpInButton and read later by Update, so it stays valid only while the list
	/// is not replaced between the click and the reply.
	/// </summary>
	private int friendIndex = -1;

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
		UIManager.FooterController(false, FooterBase.FooterState.Home_Back_delete);
		Initialized = true;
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
			InitMenu();
			nowMode = Mode.ResultList;
			break;
		case Mode.WaitRequestFriends:
			// Waits until the request call has finished, then removes the connecting mask.
			if( FriendUtility.IsConnect == false )
			{
				UIManager.ConnectingMask( false );
				if( FriendUtility.DispErrorMessage() )
				{
					// 「3人まで」と申請済みは該当結果を元にリスト更新するのでここでリターンしない
				}
				else
				{
					FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestSuccess, friendName );
					// Marks the row as requested locally only on success, so the redraw shows
					// "フレンド申請中" without fetching the list again.
					resultList[friendIndex].status = FriendStatus.REQUEST;
				}
				
				nowMode = Mode.ResultList;
				InitMenu();
			}
			break;
		case Mode.ResultList:
			break;
		case Mode.ConfirmRequest:
			// The confirmation must be closed before its result is read, so this waits one or more
			// frames.
			if( FriendUtility.IsOpeningMessage == false )
			{
				if( FriendUtility.ConfirmResult == FriendUtility.ConfirmMessageResult.YES )
				{
					FriendUtility.RequestFriendAPI( this, resultList[friendIndex].user_id );
					nowMode = Mode.WaitRequestFriends;
				}
				else
				{
					nowMode = Mode.ResultList;
				}
			}
			break;
		}
	}
	
	private void InitFirst()
	{
		ResultNumberLabel.text = string.Empty;
		
		// Rows are made once and reused, so InitMenu only has to show, hide and relabel them.
		listContents = new ActorFriendListContent[DispResultMax];
		
		for( int i = 0 ; i < DispResultMax ; i++ )
		{
			GameObject contentObj = Instantiate( ListContentPrefab ) as GameObject;
			contentObj.name = "content_" + i.ToString();
			contentObj.transform.parent = ScrollView.transform;
			contentObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			// Rows sit 190 units apart, going down from 260: row 0 at 260, row 1 at 70, row 2 at
			// -120.
			contentObj.transform.localPosition = new Vector3( 0.0f, 260 - 190 * i, 0.0f );
			contentObj.SetActive( false );
			listContents[i] = contentObj.GetComponent<ActorFriendListContent>();
			listContents[i].ButtonIndex = i;
			listContents[i].SendMessageObject = gameObject;
			listContents[i].SetNewIcon( false );
		}
		
		ResultList.Sort( FriendListMenu.CompareByLastPlayTime );
	}
	
	private void InitMenu()
	{
		// Shows the full result count, even though only the first 50 results get rows.
		ResultNumberLabel.text = resultList.Count.ToString();
		
		for( int i = 0 ; i < DispResultMax ; i++ )
		{
			if( i < resultList.Count )
			{
				listContents[i].SetNewIcon( false );
				// Status NONE or WAIT_APPROVAL gives an enabled request button. REQUEST gives a
				// disabled "pending" button, and any other status gives a disabled "フレンド" label.
				// Every button is then disabled if FriendTopMenu.NowFriendNum is 50 or more.
				listContents[i].SetName( resultList[i].name );

				//フレンド申請ボタン
				if( resultList[i].status == FriendStatus.NONE ||
					resultList[i].status == FriendStatus.WAIT_APPROVAL )
				{
					listContents[i].SetJumpInButtonLabel( "フレンド申請" );
					listContents[i].SetEnableJumpInButton( true );
				}
				else if( resultList[i].status == FriendStatus.REQUEST )
				{
					listContents[i].SetJumpInButtonLabel( "フレンド申請中" );
					listContents[i].SetEnableJumpInButton( false );
				}
				else
				{
					listContents[i].SetJumpInButtonLabel( "フレンド" );
					listContents[i].SetEnableJumpInButton( false );
				}
				//フレンド登録数が限界を超えているのなら
				if(FriendTopMenu.NowFriendNum >= DispResultMax)
					listContents[i].SetEnableJumpInButton( false );


				listContents[i].SetEquipCharaIcon( (ActorName)resultList[i].last_character );
				// A nonzero quest_id is shown in place of the last play time.
				if( resultList[i].quest_id != 0 )
				{
					listContents[i].SetStatus( resultList[i].quest_id );
					listContents[i].SetDispFriendCancelButton( false );
				}
				else
				{
					listContents[i].SetStatus( resultList[i].last_play_time );
					listContents[i].SetDispFriendCancelButton( false );
				}
				listContents[i].gameObject.SetActive( true );
			}
			else
			{
				listContents[i].gameObject.SetActive( false );
			}
		}
		
		// With fewer than 4 results, scrolling is turned off.
		if( resultList.Count < 4 )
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
		FriendStatusMenu.DispFriendParam = resultList[index];
		UIManager.LoadOverlay( "FriendStatusMenu", "Overlay" );
		PlayDecideSE();
	}	
	
	/// <summary>
	/// The dialog result is handled in Update's ConfirmRequest case, not here.
	/// </summary>
	public void OnClickJumpInButton( int index )
	{
		PlayDecideSE();
		friendIndex = index;
		friendName = resultList[index].name;
		FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestConfirm, friendName );
		nowMode = Mode.ConfirmRequest;
	}
	
	public void OnClickCancelButton( int index )
	{
		OnClickJumpInButton( index );	// 今回はサーバーから受け取ったステータスに準じて処理を分けているので都度ステータスチェックしているのでこの汎用的な処理で問題ない
	}

	private void BackButtonCallback()
	{
		UIManager.CloseOverlay( "Overlay" );
		UIManager.ClearButtonCallback( FooterBase.FooterButtonEnum.Back );
		UIManager.FooterController( false, FooterBase.FooterState.BackDelete );
	}
 
	/// <summary>
	/// Registers BackButtonCallback by its method name, so renaming that method breaks the Back
	/// button.
	/// </summary>
	void FriendStatusInitialize( GameObject menu )
	{
		UIManager.SetButtonCallback( FooterBase.FooterButtonEnum.Back, gameObject, "BackButtonCallback" );
		UIManager.FooterController( true, FooterBase.FooterState.BackDelete );
	}
}
