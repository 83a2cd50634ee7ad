/*
 * Drives the friend top screen as a per-frame state machine. Update first requests version info,
 * then lays out the panels and fetches pending and accepted friends, then idles waiting for input.
 * The version status decides whether the layout offers invitation-ID search beside name search or
 * only a second name field. The input handlers enable the search button from label text, and
 * OnClickSearchButton sends a search and switches to a waiting mode. Update resolves that mode
 * either with a not-found popup or by passing filtered results to the search scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FriendTopMenu : UIBase
{
	[SerializeField] private GameObject _menuParent;
	[SerializeField] private ActorExpansionCounter _expansionCounter;
	[SerializeField] private UIButton _searchButton;
	[SerializeField] private UILabel _invitationIDLabel;
	[SerializeField] private UILabel _nameLabel;
	[SerializeField] private UILabel _nameLabel2;
	[SerializeField] private UIInput _invitationIDInput;
	[SerializeField] private UIInput _nameInput;
	[SerializeField] private UIInput _nameInput2;
	[SerializeField] private GameObject NameOnlyPanel;
	[SerializeField] private GameObject NameAndIDPanel;
	[SerializeField] private GameObject InviteFrame;
	[SerializeField] private GameObject InviteChain;


	/// <summary>
	/// Each Wait mode is polled in Update until its request's connection flag clears; FriendTopMenu
	/// is the idle state.
	/// </summary>
	private enum Mode
	{
		Start,
		WaitGetVersion,
		WaitGetFriends,
		WaitSearchUser,
		FriendTopMenu,
		WaitNoResultPopup
	}

	private readonly string NotFoundMessage = "見つかりませんでした";
	/// <summary>
	/// Chooses between the ID-plus-name layout and the name-only layout; set to true only when the
	/// version status is 1.
	/// </summary>
	private bool isDispInvite = false;
	/// <summary>
	/// Written by GetVersionCallback. Only the value 1 enables the invite layout, so the initial
	/// value keeps it hidden if no callback sets it before the connection ends.
	/// </summary>
	private int versionStatus = 2;
	private Mode nowMode = Mode.Start;
	private GetFriendsResponseParam friendParam = null;
	/// <summary>
	/// Users whose status is WAIT_APPROVAL, rebuilt on each UpdateFriendsState call.
	/// </summary>
	private List<OtherUserParam> requestList = new List<OtherUserParam>();
	/// <summary>
	/// Search hits without the current user, capped at 50. The same list instance is assigned to
	/// FriendSearchMenu.ResultList, so the next UpdateSearchUser clear also empties it there.
	/// </summary>
	private List<OtherUserParam> searchResultList = new List<OtherUserParam>();

	private GameObject MenuParent
	{
		get
		{
			return _menuParent;
		}
	}

	private ActorExpansionCounter ExpansionCounter
	{
		get
		{
			return _expansionCounter;
		}
	}

	private UIButton SearchButton
	{
		get
		{
			return _searchButton;
		}
	}
	private UILabel InvitationIDLabel
	{
		get
		{
			return _invitationIDLabel;
		}
	}
	private UILabel NameLabel
	{
		get
		{
			return _nameLabel;
		}
	}
	private UILabel NameLabel2
	{
		get
		{
			return _nameLabel2;
		}
	}

	private UIInput InvitationIDInput
	{
		get
		{
			return _invitationIDInput;
		}
	}
	private UIInput NameInput
	{
		get
		{
			return _nameInput;
		}
	}

	private UIInput NameInput2
	{
		get
		{
			return _nameInput2;
		}
	}

	/// <summary>
	/// Static, so the count outlives this screen and other code can read it; it is reset and
	/// recounted in UpdateFriendsState.
	/// </summary>
	static private int nowFriendNum = 0;
	static public int NowFriendNum
	{
		get
		{
			return nowFriendNum;
		}
		set
		{
			nowFriendNum = value;
		}
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		Initialized = true;

		SoundManager.PlayBGM(BgmNo.HOME);

		// The handler is given by the string "prevScene", so renaming that method requires
		// changing this string too.
		UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "prevScene");

		yield break;
	}
	public void prevScene()
	{
		UIManager.PrevScene(1, true, (obj) =>
		{
		});
	}

	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		yield break;
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		// Stays hidden until InitFirst runs, after the version request finishes.
		MenuParent.SetActive(false);

		SearchButton.isEnabled = false;
	}

	/// <summary>
	/// Must run only after isDispInvite is settled, otherwise the wrong panels would be shown.
	/// </summary>
	protected void InitFirst()
	{
		if (this.isDispInvite)
		{
			NameOnlyPanel.SetActive(false);
			NameAndIDPanel.SetActive(true);
			InviteFrame.SetActive(true);
			InviteChain.SetActive(true);
		}
		else
		{
			NameOnlyPanel.SetActive(true);
			NameAndIDPanel.SetActive(false);
			InviteFrame.SetActive(false);
			InviteChain.SetActive(false);
		}

		MenuParent.SetActive(true);
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		switch (this.nowMode) 
		{
		case Mode.Start:
			// The mask stays up through both the version and the friends requests and is lowered
			// in WaitGetFriends.
			UIManager.ConnectingMask(true);
			this.GetVersionInfoAPI();
			this.nowMode = Mode.WaitGetVersion;
			break;
		case Mode.WaitGetVersion:
			// Polled every frame; once the connection ends, versionStatus holds whatever the
			// callback wrote.
			if (MenuDataModel.Instance.IsConnect() == false)
			{
				if (this.versionStatus == 1) 
				{
					//バージョンが上がっていたら、抑制していた招待関連の表示を復活させる
					this.isDispInvite = true;
				}
				this.InitFirst();


				// Pending and accepted friends are fetched in one call; UpdateFriendsState reads
				// the result.
				FriendUtility.GetFriendsAPI(this, new FriendStatus[]{FriendStatus.WAIT_APPROVAL, FriendStatus.FRIEND});	//フレンド情報を取得する
				this.nowMode = Mode.WaitGetFriends;
			}
			break;

		case Mode.WaitGetFriends:
			if (FriendUtility.IsConnect == false) 
			{
				UIManager.ConnectingMask(false);
				this.UpdateFriendsState();

				Dictionary<string, bool> saveFiles = new Dictionary<string, bool>();
				bool isLoad = MenuDataModel.Instance.LoadData(FriendApproveMenu.FriendRequestSaveFileName, ref saveFiles);
				if (isLoad == true)
				{
					// The badge shows the pending request count; for example, three WAIT_APPROVAL
					// entries show 3.
					this.ExpansionCounter.SetNumber(this.requestList.Count);
				}
				else
				{
					this.ExpansionCounter.SetNumber(this.requestList.Count);
				}

				this.nowMode = Mode.FriendTopMenu;
			}
			break;

		case Mode.WaitSearchUser:
			if (FriendUtility.IsConnect == false)
			{
				UIManager.ConnectingMask(false);
				this.UpdateSearchUser();

				// Also true when the only hit was the current user, because UpdateSearchUser drops
				// that entry.
				if (this.searchResultList.Count <= 0)
				{
					//見つからなかった場合はポップアップを出す
					PopupUtitlity.OpenPopup(this.NotFoundMessage);

					this.nowMode = Mode.WaitNoResultPopup;
				}
				else
				{
					FriendSearchMenu.ResultList = this.searchResultList;
					UIManager.NextScene("FriendSearchMenu", true, false);
					this.nowMode = Mode.FriendTopMenu;
				}
			}
			break;

		case Mode.FriendTopMenu:
			break;

		case Mode.WaitNoResultPopup:
			if (PopupUtitlity.IsOpening == false)
			{
				this.nowMode = Mode.FriendTopMenu;
			}
			break;
		}
	}

	/// <summary>
	/// Typing an ID clears the name so only one criterion is sent; in the name-only layout this
	/// does nothing.
	/// </summary>
	public void OnChangeID()
	{
		if (this.isDispInvite == true)
		{
			this.NameLabel.text = String.Empty;
			this.NameInput.value = string.Empty;
			if (this.InvitationIDLabel.text == String.Empty)
			{
				SearchButton.isEnabled = false;
			}
			else
			{
				SearchButton.isEnabled = true;
			}
		}
	}

	/// <summary>
	/// Unlike OnChangeID, this clears the name and rechecks the button whatever the layout.
	/// </summary>
	public void OnSubmitID()
	{
		this.NameLabel.text = String.Empty;
		this.NameInput.value = string.Empty;
		if (this.InvitationIDLabel.text == String.Empty)
		{
			SearchButton.isEnabled = false;
		}
		else
		{
			SearchButton.isEnabled = true;
		}
	}

	/// <summary>
	/// In the invite layout, editing the name clears the ID; the name-only layout reads NameLabel2
	/// instead.
	/// </summary>
	public void OnChangeName()
	{
		if (this.isDispInvite == true)
		{
			this.InvitationIDLabel.text = String.Empty;
			this.InvitationIDInput.value = string.Empty;

			if (this.NameLabel.text == String.Empty)
			{
				SearchButton.isEnabled = false;
			}
			else
			{
				SearchButton.isEnabled = true;
			}
		}
		else
		{
			if (this.NameLabel2.text == String.Empty)
			{
				SearchButton.isEnabled = false;
			}
			else
			{
				SearchButton.isEnabled = true;
			}
		}
	}

	public void OnSubmitName()
	{
		if (this.isDispInvite == true)
		{
			this.InvitationIDLabel.text = String.Empty;
			this.InvitationIDInput.value = string.Empty;

			if (this.NameLabel.text == String.Empty)
			{
				SearchButton.isEnabled = false;
			}
			else
			{
				SearchButton.isEnabled = true;
			}
		}
		else
		{
			if (this.NameLabel2.text == String.Empty)
			{
				SearchButton.isEnabled = false;
			}
			else
			{
				SearchButton.isEnabled = true;
			}
		}
	}

	public void OnClickSearchButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		if (this.isDispInvite == true)
		{
			// The ID takes priority when both are filled; if neither is filled, no request is sent
			// and the mode stays unchanged.
			if (this.InvitationIDLabel.text != null && this.InvitationIDLabel.text != String.Empty)
			{
				FriendUtility.SearchUserAPI(this, null, this.InvitationIDLabel.text);
				this.nowMode = Mode.WaitSearchUser;
			}
			else if (this.NameLabel.text != null && this.NameLabel.text != String.Empty)
			{
				FriendUtility.SearchUserAPI(this, this.NameLabel.text, null);
				this.nowMode = Mode.WaitSearchUser;
			}
		}
		else
		{
			if (this.NameLabel2.text != null && this.NameLabel2.text != String.Empty)
			{
				FriendUtility.SearchUserAPI(this, this.NameLabel2.text, null);
				this.nowMode = Mode.WaitSearchUser;
			}
		}
	}

	public void OnClickFriendList()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.NextScene("FriendListMenu", true, false);
	}

	public void OnClickFriendApprove()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.NextScene("FriendApproveMenu", true, false);
	}

	public void OnClickInvitationButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.LoadOverlay("InvitationMenu", "Overlay");
	}


	private void UpdateFriendsState()
	{
		this.friendParam = FriendUtility.GetFriendsResult;

		nowFriendNum = 0;

		//申請されているユーザーを保存しておく
		this.requestList.Clear();
		// For example, statuses WAIT_APPROVAL, FRIEND, FRIEND give a requestList of 1 and
		// nowFriendNum of 2.
		foreach (OtherUserParam param in this.friendParam.friends)
		{
			if (param.status == FriendStatus.WAIT_APPROVAL)
			{
				this.requestList.Add(param);
			}

			if (param.status == FriendStatus.FRIEND)
			{
				++nowFriendNum;
			}
		}

		//自分の持っているユーザー情報に申請者数を更新
		ModelManager.UserDataModel.uParam.wait_approvals = this.requestList.Count;
	}

	private void UpdateSearchUser()
	{
		SearchUserResponseParam param = FriendUtility.SearchUserResult;

		this.searchResultList.Clear();
		int cnt = 0;
		// Skips the current user's id and stops once 50 others are added; for example, 60 results
		// including self keep the first 50 others.
		for(int i = 0; i < param.user.Length; ++i)
		{
			if(param.user[i].user_id == UserDataModel.Instance.uParam.id)
			{
				//ユーザー自身はスルー
				continue;
			}
			this.searchResultList.Add(param.user[i]);
			++cnt;
			if(cnt >= 50)
			{
				//50件以上返ってきたら抜ける
				break;
			}
		}
	}

	private void GetVersionCallback(VersionInfoParam param)
	{
		this.versionStatus = param.status;
	}

	private void GetVersionInfoAPI()
	{
		// The callback writes versionStatus asynchronously, and Update reads it only after
		// IsConnect turns false.
		StartCoroutine(MenuDataModel.Instance.GetVersionInfo("2.0.0", GetVersionCallback));
	}
}
