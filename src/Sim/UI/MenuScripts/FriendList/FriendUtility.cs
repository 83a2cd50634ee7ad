/*
 * Builds the friend requests to the server, keeps the newest friend-list and user-search replies,
 * shows a popup for friend-specific error codes, and opens the matching confirm or result message.
 * Every request body starts from CreateParam and runs as a coroutine on the caller's
 * MonoBehaviour. Each leaves its status in MenuDataModel, where DispErrorMessage reads it once
 * IsConnect is false. Confirm messages use PopupUtitlity's yes/no popup, so the caller waits on
 * IsOpeningMessage and then reads ConfirmResult.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンド関係の通信とメッセージ表示
/// 通信は呼び出し元のコルーチンで走らせ、呼び出し元は IsConnect が false になるのを待って結果を読む。
/// </summary>
public static class FriendUtility
{
	public enum MessageKind
	{
		RequestConfirm,
		RequestSuccess,
		ApproveConfirm,
		ApproveSuccess,
		RejectConfirm,
		RejectSuccess,
		CancelConfirm,
		CancelSuccess,
	}

	public enum MessageKindMulti
	{
		RequestConfirmMulti,
		RequestSuccessMulti,
		RejectConfirmMulti,
		RejectSuccessMulti,
	}

	// 確認メッセージの結果（どの名前で読んでも「はい」）
	public static class ConfirmResultKind
	{
		public const PopupSystem.ButtonType Ok = PopupSystem.ButtonType.OK;
	}

	public static class ConfirmButtonType
	{
		public const PopupSystem.ButtonType OK = PopupSystem.ButtonType.OK;
	}

	public static class ConfirmMessageResult
	{
		public const PopupSystem.ButtonType YES = PopupSystem.ButtonType.OK;
	}

	// MessageKind の順
	private static readonly string[] messages =
	{
		"{0}さんに\nフレンド申請しますか？",
		"{0}さんに\nフレンド申請しました",
		"{0}さんの\nフレンド申請を承認しますか？",
		"{0}さんと\nフレンドになりました",
		"{0}さんの\nフレンド申請を拒否しますか？",
		"{0}さんの\nフレンド申請を拒否しました",
		"{0}さんを\nフレンドから解除しますか？",
		"{0}さんを\nフレンドから解除しました",
	};

	// MessageKindMulti の順
	private static readonly string[] messagesMulti =
	{
		"{0}人に\nフレンド申請しますか？",
		"{0}人に\nフレンド申請しました",
		"{0}件のフレンド申請を\nすべて拒否しますか？",
		"{0}件のフレンド申請を\n拒否しました",
	};

	/// <summary>
	/// This is replaced by an empty reply when a request starts and by the server reply in its
	/// callback. Until a reply arrives it reads as an empty list, not the previous one.
	/// </summary>
	private static GetFriendsResponseParam getFriendsResult = new GetFriendsResponseParam();
	private static SearchUserResponseParam searchUserResult = new SearchUserResponseParam();

	public static GetFriendsResponseParam GetFriendsResult { get { return getFriendsResult; } }
	public static SearchUserResponseParam SearchUserResult { get { return searchUserResult; } }

	/// <summary>
	/// 通信中か
	/// </summary>
	public static bool IsConnect { get { return MenuDataModel.Instance.IsConnect(); } }

	/// <summary>
	/// メッセージを開いているか
	/// </summary>
	public static bool IsOpeningMessage { get { return PopupUtitlity.IsOpening; } }

	/// <summary>
	/// 最後に閉じた確認メッセージの結果
	/// </summary>
	public static PopupSystem.ButtonType ConfirmResult
	{
		// Only a yes maps to OK. A one-button close (CHECK_OK) or a popup that is still open
		// (NONE) also reads as CANCEL.
		get { return PopupUtitlity.Result == PopupMessageResult.CHECK_YES ? PopupSystem.ButtonType.OK : PopupSystem.ButtonType.CANCEL; }
	}

	#region 通信

	/// <summary>
	/// Each request body carries the current user's id and token, and callers add their own keys
	/// after.
	/// </summary>
	private static Dictionary<string, object> CreateParam()
	{
		UserParam uParam = ModelManager.UserDataModel.uParam;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["user_id"] = uParam.id;
		data["token"] = uParam.token;
		return data;
	}

	public static Coroutine GetFriendsAPI(MonoBehaviour owner, params FriendStatus[] status)
	{
		getFriendsResult = new GetFriendsResponseParam();
		getFriendsResult.friends = new OtherUserParam[0];
		return owner.StartCoroutine(MenuDataModel.Instance.GetFriends(status, (GetFriendsResponseParam res) => {
			getFriendsResult = res;
		}));
	}

	/// <summary>
	/// 名前か招待IDでユーザーを探す（使わない方は null）
	/// </summary>
	public static Coroutine SearchUserAPI(MonoBehaviour owner, string name, string inviteCode)
	{
		searchUserResult = new SearchUserResponseParam();
		searchUserResult.user = new OtherUserParam[0];
		Dictionary<string, object> data = CreateParam();
		// A null name or code is sent as an empty string, so a search by invite code alone passes
		// name as null.
		data["name"] = name ?? string.Empty;
		data["invite_code"] = inviteCode ?? string.Empty;
		return owner.StartCoroutine(MenuDataModel.Instance.Query<SearchUserResponseParam>("friend", "search_user", data, (SearchUserResponseParam res) => {
			searchUserResult = res;
		}));
	}

	public static Coroutine RequestFriendAPI(MonoBehaviour owner, params string[] friendUserIds)
	{
		Dictionary<string, object> data = CreateParam();
		// All ids are sent as one array in a single request.
		data["friend_user_ids"] = friendUserIds;
		return owner.StartCoroutine(MenuDataModel.Instance.Query<RequestFriendResponseParam>("friend", "request_friend", data));
	}

	public static Coroutine ApproveFriendAPI(MonoBehaviour owner, string friendUserId)
	{
		Dictionary<string, object> data = CreateParam();
		data["friend_user_id"] = friendUserId;
		return owner.StartCoroutine(MenuDataModel.Instance.Query<ResponseApproveFriendRequestParam>("friend", "approve_friend", data));
	}

	public static Coroutine RejectFriendAPI(MonoBehaviour owner, string[] friendUserIds)
	{
		Dictionary<string, object> data = CreateParam();
		data["friend_user_ids"] = friendUserIds;
		return owner.StartCoroutine(MenuDataModel.Instance.Query<ResponseRejectFriendRequestParam>("friend", "reject_friend", data));
	}

	public static Coroutine CancelFriendAPI(MonoBehaviour owner, string friendUserId)
	{
		Dictionary<string, object> data = CreateParam();
		data["friend_user_id"] = friendUserId;
		return owner.StartCoroutine(MenuDataModel.Instance.Query<CancelFriendResponseParam>("friend", "cancel_friend", data));
	}

	/// <summary>
	/// 直前の通信が失敗していたら true
	/// APIBase がダイアログを出さないフレンド系のエラー（6xxxxx, 7xxxxx）はここでサーバーのメッセージを出す
	/// </summary>
	public static bool DispErrorMessage()
	{
		if (!MenuDataModel.Instance.IsError())
		{
			return false;
		}
		int status = MenuDataModel.Instance.getResponseStatus();
		// Only codes 600000 to 799999 get a popup here. Other failures still return true but show
		// nothing from this method.
		if (status >= 600000 && status < 800000)
		{
			object message;
			// Falls back to a generic text when APIBase has no status dictionary, or has no
			// non-null message in it.
			if (APIBase.statusDic == null || !APIBase.statusDic.TryGetValue("message", out message) || message == null)
			{
				message = "通信に失敗しました。";
			}
			PopupUtitlity.OpenPopup(message.ToString());
			APIBase.IsCommunicationErrorWaiting = false;
		}
		return true;
	}

	#endregion

	#region メッセージ

	public static void OpenMessage(MessageKind kind, string name)
	{
		// The yes/no popup is chosen when the enum name ends in Confirm. The text is picked by the
		// enum's position in messages, so a new kind needs its text at the same index.
		Open(string.Format(messages[(int)kind], name), kind.ToString().EndsWith("Confirm"));
	}

	public static void OpenMessageMulti(MessageKindMulti kind, int count)
	{
		// For example, RejectConfirmMulti with count 3 asks in a yes/no popup whether to reject
		// all 3 requests.
		Open(string.Format(messagesMulti[(int)kind], count), kind.ToString().EndsWith("ConfirmMulti"));
	}

	private static void Open(string message, bool isConfirm)
	{
		if (isConfirm)
		{
			PopupUtitlity.OpenPopupSelect(message);
		}
		else
		{
			PopupUtitlity.OpenPopup(message);
		}
	}

	#endregion
}
