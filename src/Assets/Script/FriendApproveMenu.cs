/*
 * Lists pending friend requests and lets the user approve one, reject one or reject them all.
 * Update runs a mode state machine. It asks FriendUtility for friends and users waiting for
 * approval, polls until the call ends, splits the result into friendList and requestList, and
 * fills a fixed pool of rows. Row and button callbacks open a confirmation message and change the
 * mode. An OK answer calls the approve or reject API, and once that call ends the list is fetched
 * again. Request ids are saved to a file so that requests not in the saved set get a "new" icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendApproveMenu : UIBase {

	/// <summary>
	/// Last raw response from FriendUtility, kept by UpdateFriendsList.
	/// </summary>
	private GetFriendsResponseParam friendParam;
	private List<OtherUserParam> friendList = new List<OtherUserParam>();
	private List<OtherUserParam> requestList = new List<OtherUserParam>();
	public static readonly string FriendRequestSaveFileName = "UserFriendRequestData";

	[SerializeField] private GameObject _listContentPrefab;
	private GameObject ListContentPrefab          { get { return _listContentPrefab; } }

	[SerializeField] private UIScrollView _scrollView;
	private UIScrollView ScrollView	{ get { return _scrollView; } }

	[SerializeField] private UILabel _friendNumberLabel;
	[SerializeField] private UILabel _requestNumberLabel;
	[SerializeField] private UIButton _allCancelButton;
	private UILabel FriendNumberLabel		{ get { return _friendNumberLabel; } }
	private UILabel RequestNumberLabel		{ get { return _requestNumberLabel; } }
	private UIButton AllCancelButton		{ get { return _allCancelButton; } }
	/// <summary>
	/// Index into requestList of the row last clicked; ConfirmApprove and ConfirmReject read it, so
	/// it must stay valid until the list is fetched again.
	/// </summary>
	private int friendIndex = -1;
	private string friendName;
	
	/// <summary>
	/// Size of the row pool, so only the first 50 requests get a row; InitMenu also uses it as the
	/// friend limit.
	/// </summary>
	private const int MaxRequestNum = 50;
	private ActorFriendListContent[] listContents;
	/// <summary>
	/// Parallel to requestList: true where that request's user id was not in the saved set.
	/// </summary>
	private bool[] isNewRequest;

	
	/// <summary>
	/// Starts at Mode.Start (the enum's zero value), so the first Update builds the rows and begins
	/// the first fetch.
	/// </summary>
	private FriendApproveMenu.Mode nowMode;
	private enum Mode : int
	{
		Start,
		WaitGetFriendsFirst,
		WaitGetFriends,
		WaitApproveFriend,
		WaitRejectFriend,
		WaitAllRejectFriend,
		ApproveMenu,
		GetFriends,
		ConfirmApprove,
		ConfirmReject,
		ConfirmAllReject,
	}

	private void PlayDecideSE(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
	}	
	private void PlaySelectSE(){
		SoundManager.PlaySEWithSeNo(SeNo.Select);
	}
	private void PlayCancelSE(){
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
	}
	
	public override IEnumerator OnOpenUI ()
	{
		base.OnOpenUI();
		
		SoundManager.PlayBGM(BgmNo.HOME);
		UIManager.FooterController(false,FooterBase.FooterState.Home_Back_delete);
		
		requestSaveDic = new Dictionary<string, bool>();
		// LoadData fills the dictionary by ref; on failure isLoadedSaveData stays false and
		// InitMenu marks every request as new.
		if (MenuDataModel.Instance.LoadData(FriendRequestSaveFileName, ref requestSaveDic))
		{
			isLoadedSaveData = true;
		}
		else
		{
			isLoadedSaveData = false;
		}
		
		Initialized = true;
		yield break;
	}
	
	private Dictionary<string, bool> requestSaveDic;
	private bool isLoadedSaveData;
	
	/// <summary>
	/// Replaces the saved set with the ids of the current requests and writes it to
	/// FriendRequestSaveFileName.
	/// </summary>
	private void DataSave()
	{
		if (requestSaveDic == null)
		{
			requestSaveDic = new Dictionary<string, bool>();
		}
		else
		{
			requestSaveDic.Clear();
		}
		
		foreach (OtherUserParam data in requestList)
		{
			requestSaveDic.Add(data.user_id, true);
		}
		
		MenuDataModel.Instance.SaveData(FriendRequestSaveFileName, ref requestSaveDic);
	}
	
	//--------------------------------------------------------
	// UI OnClose.
	//--------------------------------------------------------
	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		yield break;
	}
	
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Saving here means requests shown in this session are not marked new the next time the
		// menu opens.
		DataSave();
	}
	
	protected override void Update()
	{
		switch (nowMode)
		{
		case Mode.Start:
			// The row pool must exist before InitMenu runs, so it is built once, before the first
			// fetch.
			InitFirst();
			UIManager.ConnectingMask(true);
			FriendUtility.GetFriendsAPI(this, new FriendStatus[] { FriendStatus.FRIEND, FriendStatus.WAIT_APPROVAL });
			
			nowMode = Mode.WaitGetFriendsFirst;
			break;
			
		case Mode.WaitGetFriendsFirst:
		case Mode.WaitGetFriends:
			// Polled every frame; the connecting mask blocks input until the call ends.
			if (! FriendUtility.IsConnect) { 
				UIManager.ConnectingMask(false);
				UpdateFriendsList();
				// The first fetch skips saving so InitMenu compares against the file loaded in
				// OnOpenUI. Later fetches save first, which overwrites requestSaveDic, so after a
				// refresh every listed request counts as already seen.
				if (nowMode != Mode.WaitGetFriendsFirst) 
				{ 
					DataSave(); 
				}
				InitMenu();
				nowMode = Mode.ApproveMenu;
			}
			break;
			
		// Idle; only the click handlers move the state machine on from here.
		case Mode.ApproveMenu:
			
			break;
			
		case Mode.WaitApproveFriend:
			if (! FriendUtility.IsConnect) {
				UIManager.ConnectingMask(false);
				// DispErrorMessage is checked for an error either way, and the list is refetched
				// on both paths.
				if (FriendUtility.DispErrorMessage()) {
					// 失敗
				}else{
					FriendUtility.OpenMessage(FriendUtility.MessageKind.ApproveSuccess, friendName);
				}
				nowMode = Mode.GetFriends;
			}
			break;
			
		case Mode.WaitRejectFriend:
			if (! FriendUtility.IsConnect) {
				UIManager.ConnectingMask(false);
				if (FriendUtility.DispErrorMessage()) {
					// 失敗
				}else{
					FriendUtility.OpenMessage(FriendUtility.MessageKind.RejectSuccess, friendName);
				}
				nowMode = Mode.GetFriends;
			}
			break;
			
		case Mode.WaitAllRejectFriend:
			if (! FriendUtility.IsConnect) {
				UIManager.ConnectingMask(false);
				if (FriendUtility.DispErrorMessage()) {
					// 失敗
				}else{
					// requestList has not been refreshed yet, so its count is the number of
					// requests just rejected.
					FriendUtility.OpenMessageMulti(FriendUtility.MessageKindMulti.RejectSuccessMulti, requestList.Count);
				}
				nowMode = Mode.GetFriends;
			}
			break;
			
		case Mode.GetFriends:
			UIManager.ConnectingMask(true);
			FriendUtility.GetFriendsAPI(this, new FriendStatus[] { FriendStatus.FRIEND, FriendStatus.WAIT_APPROVAL });
			
			nowMode = Mode.WaitGetFriends;
			break;
			
		case Mode.ConfirmApprove:
			// Waits until the confirmation message closes, then acts on the button chosen.
			if (! FriendUtility.IsOpeningMessage) {
				if (FriendUtility.ConfirmResult == FriendUtility.ConfirmResultKind.Ok) {
					FriendUtility.ApproveFriendAPI(this, requestList[friendIndex].user_id);
					nowMode = Mode.WaitApproveFriend;
				}else{
					nowMode = Mode.ApproveMenu;
				}
			}
			break;
			
		case Mode.ConfirmReject:
			if (! FriendUtility.IsOpeningMessage) {
				if (FriendUtility.ConfirmResult == FriendUtility.ConfirmResultKind.Ok) {
					// Reject takes an array of ids, so a single reject sends an array of one.
					string[] ids = { requestList[friendIndex].user_id };
					FriendUtility.RejectFriendAPI(this, ids);
					nowMode = Mode.WaitRejectFriend;
				}else{
					nowMode = Mode.ApproveMenu;
				}
			}
			break;
			
		case Mode.ConfirmAllReject:
			if (! FriendUtility.IsOpeningMessage) {
				if (FriendUtility.ConfirmResult == FriendUtility.ConfirmResultKind.Ok) {
					string[] ids = new string[requestList.Count];
					for(int i = 0; i < requestList.Count; i++)
					   ids[i] = requestList[i].user_id;
					
					FriendUtility.RejectFriendAPI(this, ids);
					nowMode = Mode.WaitAllRejectFriend;
				}else{
					nowMode = Mode.ApproveMenu;
				}
			}
			break;
		}
		
	}
	
	private void InitFirst()
	{
		FriendNumberLabel.text = string.Empty;
		RequestNumberLabel.text = string.Empty;
		
		listContents = new ActorFriendListContent[MaxRequestNum];
		for(int i = 0; i < MaxRequestNum; i++)
		{
			GameObject new_content = (GameObject) Instantiate(ListContentPrefab);
			new_content.name = "content_" + i;
			new_content.transform.parent = ScrollView.transform;
			new_content.transform.localScale = new Vector3(1, 1, 1);
			// Rows are stacked 190 units apart from y = 210: row 0 at 210, row 1 at 20, row 2 at
			// -170.
			new_content.transform.localPosition = new Vector3(0, 210 - 190 * i, 0);
			new_content.SetActive(false);
			
			listContents[i] = new_content.GetComponent<ActorFriendListContent>();
			// Each row gets its index and this game object; the OnClick handlers below take that
			// index into requestList.
			listContents[i].ButtonIndex = i;
			listContents[i].SendMessageObject = this.gameObject;
			listContents[i].SetNewIcon(false);
		}
	}
	
	private void InitMenu()
	{
		// Publishes the friend count through a static on FriendTopMenu.
		FriendTopMenu.NowFriendNum = friendList.Count;
		
		FriendNumberLabel.text = friendList.Count.ToString();
		// Turns the count red when friends reach the limit, for example 50 or more.
		if (friendList.Count >= MaxRequestNum) FriendNumberLabel.color = Color.red; else FriendNumberLabel.color = Color.black;
		RequestNumberLabel.text = requestList.Count.ToString();
		
		if (requestList.Count > 0) {
			isNewRequest = new bool[requestList.Count];
			// Saved set {a, b} with requests [a, c] gives [false, true]; with no save file every
			// entry is true.
			if (isLoadedSaveData)
			{
				for(int i = 0; i < requestList.Count; i++){
					if (requestSaveDic.ContainsKey(requestList[i].user_id))
					{
						isNewRequest[i] = false;
					}
					else
					{
						isNewRequest[i] = true;
					}
				}
			}
			else
			{
				for(int i = 0; i < requestList.Count; i++){
					isNewRequest[i] = true;
				}
			}
			
			AllCancelButton.isEnabled = true;
		} else {
			isNewRequest = null;
			AllCancelButton.isEnabled = false;
		}
		
		for(int i = 0; i < MaxRequestNum; i++)
		{
			if (i < requestList.Count)
			{
				// Pool rows are reused across refreshes, so the icon is cleared before it is set
				// again below.
				listContents[i].SetNewIcon(false);

				listContents[i].SetName(requestList[i].name);	
				listContents[i].SetEquipCharaIcon((ActorName)requestList[i].last_character);	
				// A nonzero quest_id shows the quest; otherwise the last play time is shown.
				if(requestList[i].quest_id != 0){
					listContents[i].SetStatus(requestList[i].quest_id);
				}else{
					listContents[i].SetStatus(requestList[i].last_play_time);
				}
				listContents[i].SetNewIcon(isNewRequest[i]);
				// At the friend limit the approve button of each shown row is disabled.
				if (FriendTopMenu.NowFriendNum >= MaxRequestNum)
				{
					listContents[i].SetEnableJumpInButton(false);
				}
				listContents[i].gameObject.SetActive(true);
			}
			else
			{
				listContents[i].gameObject.SetActive(false);
			}
		}
		
		// Scrolling is turned off when there are fewer than 4 requests.
		if ( requestList.Count < 4 ) {
			ScrollView.enabled = false;
		} else {
			ScrollView.enabled = true;
		}
	}

	private void UpdateFriendsList()
	{
		friendParam = FriendUtility.GetFriendsResult;
		
		friendList.Clear();
		requestList.Clear();
		// Entries with any status other than FRIEND or WAIT_APPROVAL are dropped.
		foreach (var friend in friendParam.friends)
		{
			if (friend.status == FriendStatus.FRIEND) {
				friendList.Add(friend);
			} else if (friend.status == FriendStatus.WAIT_APPROVAL) {
				requestList.Add(friend);
			}
		}
		// Rows are filled in this sorted order, so a row index is the same as a requestList index.
		requestList.Sort(FriendListMenu.CompareByLastPlayTime);
	}

	private void OnClickJumpInButton(int index)
	{
		PlayDecideSE();
		
		friendIndex = index;
		// Kept for the success message shown after the API call ends.
		friendName = requestList[index].name;
		FriendUtility.OpenMessage(FriendUtility.MessageKind.ApproveConfirm, friendName);
		nowMode = Mode.ConfirmApprove;
	}

	private void OnClickStatusButton(int index)
	{		
		// The chosen user is passed to the overlay through a static field.
		FriendStatusMenu.DispFriendParam = requestList[index];
		UIManager.LoadOverlay("FriendStatusMenu", "Overlay");

		PlayDecideSE();
	}

	private void OnClickCancelButton(int index)
	{
		PlayDecideSE();
		
		friendIndex = index;
		friendName = requestList[index].name;
		FriendUtility.OpenMessage(FriendUtility.MessageKind.RejectConfirm, friendName);
		nowMode = Mode.ConfirmReject;
	}

	public void OnClickAllCancelButton()
	{
		PlayDecideSE();

		FriendUtility.OpenMessageMulti(FriendUtility.MessageKindMulti.RejectConfirmMulti, requestList.Count);
		nowMode = Mode.ConfirmAllReject;
	}

	public void OnClickCloseButton()
	{
		PlayCancelSE();
		
		UIManager.PrevScene(1);
	}
}
