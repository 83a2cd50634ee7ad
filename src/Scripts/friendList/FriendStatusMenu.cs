/*
 * Shows a party status menu with a 3D model per character, for the local user when DispFriendParam
 * is null and for another user otherwise. Update runs a mode machine: Start calls InitMenu, which
 * builds one status content and one menu actor per character, and WaitLoad holds until no actor is
 * still changing parts. FriendStatus then handles swipe, flick and button paging through
 * CharaChange, and ToView, View and ToFriendStatus animate into and out of a rotatable model view.
 * A friend request passes from RequestConfirm to RequestWait through FriendUtility. The static
 * DispFriendParam, DispFriendChara and FriendRequestEnable are read at startup and reset in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Models;
using Boomlagoon.JSON;

using MenuUtility;

public class FriendStatusMenu : UIBase {
	/// <summary>
	/// MyStatus is chosen when DispFriendParam is null at InitMenu and FriendStatus otherwise; it
	/// decides whether character data comes from UserDataModel or DispFriendParam.
	/// </summary>
	private enum DispMode
	{
		MyStatus,
		FriendStatus,
	}
	//ひとまずの読み替え定数
	private const float ViewModeChangeTime = 0.2f;			//見た目モード切り替え時間
	/// <summary>
	/// Degrees of yaw per full screen width of drag in ModelRotation, so a drag of a quarter of
	/// Screen.width turns the model 90 degrees.
	/// </summary>
	private const float DragSpeedCoefficient = 360.0f;		//ドラッグ速度係数
	/// <summary>
	/// Seconds for a page slide; moveParam accumulates deltaTime and is divided by this value.
	/// </summary>
	private const float PageChangeTime = 0.15f;				//ページ切り替え時間
	/// <summary>
	/// The dragged panel offset is clamped to plus or minus this value.
	/// </summary>
	private const float PageDragPosMax = 200.0f;			//ページドラッグの限界
	/// <summary>
	/// After a press longer than the flick time, releasing with the offset beyond plus or minus
	/// this value changes the page.
	/// </summary>
	private const float PageChangePosThreshold = 150.0f;	//ページ切り替えを切り替えと判断する閾値
	private const float PanelSpringPower = 10.0f;			//パネル戻りの反発力
	/// <summary>
	/// A release counts as a flick only if the press lasted under this many seconds and the
	/// horizontal travel exceeded FlickMoveShreshold times Screen.width.
	/// </summary>
	private const float FlickTimeThreshold = 0.2f;			//フリックと判定する時間
	private const float FlickMoveShreshold = 0.15f;			//フリックと判定する移動幅(界面解像度基準)

	//表示モード
	private enum Mode
	{
		/// <summary>
		/// nowMode is never initialised, so it starts at Start, the first member, and the first
		/// Update runs InitMenu.
		/// </summary>
		Start,
		NowLoading,
		WaitLoad,
		FriendStatus,
		RequestConfirm,
		RequestWait,
		View,
		ToView,
		ToFriendStatus,
	}

	/// <summary>
	/// Character ids already shown, added without duplicates by SetCharacter; in friend mode
	/// OnDestroy sends one hint request per entry.
	/// </summary>
	private System.Collections.Generic.List<int> seeCharacterList;	//表示した仲間リスト

	//フリーメンバー編成前の仲間順
	private ActorName[] PartyActor =	{
		 ActorName.LILY
		,ActorName.DASENKA
		,ActorName.RANATE
		,ActorName.SINGH
		,ActorName.ROWE
		,ActorName.ALBERT
	};
	[SerializeField]
	private Transform _Menu3DTrans;	//ウインドウモデル
	private Transform Menu3DTrans { get { return _Menu3DTrans; } }
	[SerializeField]
	private UILabel _FriendName;	//フレンド名
	private UILabel FriendName { get { return _FriendName; } }
	[SerializeField]
	private GameObject _charaStatusContent;	//仲間
	private GameObject CharaStatusContent { get { return _charaStatusContent; } }
	[SerializeField]
	private UITexture _viewModeBG;	//見た目モードの背景(ぼかし)
	public UITexture ViewModeBG { get { return _viewModeBG; } }
	[SerializeField]
	private UISprite _viewModeButton;	//見た目モード変更ボタン
	public UISprite ViewModeButton { get { return _viewModeButton; } }
	[SerializeField]
	private UISprite _statusModeButton;	//見た目モード戻るボタン
	private UISprite StatusModeButton { get { return _statusModeButton; } }
	[SerializeField]
	private Transform _statusContentsParent;	//インスタンスの親
	private Transform StatusContentsParent { get { return _statusContentsParent; } }
	[SerializeField]
	private GameObject _charaChangeButton;	//ページ変更ボタン
	private GameObject CharaChangeButton { get { return _charaChangeButton; } }
	[SerializeField]
	private GameObject _charaListButton;	//リスト表示ボタン
	private GameObject CharaListButton { get { return _charaListButton; } }
	[SerializeField]
	private GameObject _friendApproveButton;	//フレンド承認ボタン
	private GameObject FriendApproveButton { get { return _friendApproveButton; } }
	[SerializeField]
	private UISprite _friendApproveButtonIcon;	//フレンド承認ボタンのアイコン
	private UISprite FriendApproveButtonIcon { get { return _friendApproveButtonIcon; } }
	[SerializeField]
	private GameObject _friendIcon;	//フレンドアイコン
	private GameObject FriendIcon { get { return _friendIcon; } }

	/// <summary>
	/// Found by name in InitMenu, where its culling mask is saved to CullingMaskBackup and set to
	/// layer 9; OnDestroy restores it.
	/// </summary>
	private GameObject HUDCamera;	//HUDカメラ
	private int CullingMaskBackup;	//カメラのカリングマスクバックアップ

	private DispMode nowDispMode;		// 表示モード
	private Mode nowMode;		//ウインドウ表示モード
	/// <summary>
	/// Runs from 0 (status layout) to 1 (view layout) during the ToView and ToFriendStatus
	/// transitions.
	/// </summary>
	private float modeChangeParam;		//見た目モード切り替え中のパーセンテージ
	/// <summary>
	/// Static, so it must be set before the menu opens; null selects the user's own status.
	/// </summary>
	private static OtherUserParam _dispFriendParam = null;		//表示するフレンドのパラメータ
	public static OtherUserParam DispFriendParam
	{
		get { return _dispFriendParam; }
		set { _dispFriendParam = value; }
	}
	/// <summary>
	/// NONE makes InitMenu start on the friend's last_character; any other value starts on that
	/// character if the friend has it.
	/// </summary>
	public static ActorName _dispFriendChara;
	public static ActorName DispFriendChara
	{
		get { return _dispFriendChara; }
		set { _dispFriendChara = value; }
	}
	/// <summary>
	/// When false, the approve button is always hidden in friend mode.
	/// </summary>
	public static bool _friendRequestEnable;
	public static bool FriendRequestEnable
	{
		get { return _friendRequestEnable; }
		set { _friendRequestEnable = value; }
	}
	/// <summary>
	/// Shared index into actorArray, charaStatusContents and PartyActor, which CreateAllPlayer
	/// gives equal lengths.
	/// </summary>
	private int nowActorIndex;			//現在表示中の仲間
	private ActorMenuPlayer[] actorArray;		//プレイヤー格納先
	/// <summary>
	/// Set by OnPressModel and OnReleaseModel and read by both ModelRotation and CharaChange.
	/// </summary>
	private bool onPress;				//長押し中かどうか
	private Vector3 mousePos;			//前回のマウス座標
	private Vector3 startMousePos;		//長押し開始時のマウス座標
	private float onPressTimer;			//長押し持続時間
	/// <summary>
	/// moveStartX, moveTargetX and moveParam describe the running page slide of
	/// StatusContentsParent; moveParam is elapsed seconds.
	/// </summary>
	private float moveTargetX;				//移動の目標
	private float moveStartX;				//移動開始位置
	private float moveParam;				//移動中のパーセンテージ

	//仲間画面切り替えボタンに関する定数群
	private readonly Vector3 AdjustNormalPos = new Vector3(0.3f,0,-1.0f);
	/// <summary>
	/// ModelAdjuster's local position and scale are blended between the Normal values (status
	/// layout) and the View values (model view layout) by the eased modeChangeParam.
	/// </summary>
	private readonly Vector3 AdjustViewPos = new Vector3(0,-0.6f,-1.0f);
	private readonly Vector3 AdjustNormalScale = new Vector3(0.25f,0.25f,0.25f);
	private readonly Vector3 AdjustViewScale = new Vector3(0.7f,0.7f,0.7f);
	/// <summary>
	/// Cleared when the party has one character or fewer, which makes CharaChange return at once.
	/// </summary>
	private bool statusContentParentMoveFlg = true;		//ステータスコンテンツの親オブジェクトを移動させるフラグ

	/// <summary>
	/// Entry 0 is the CharaStatusContent object placed in the scene; later entries are clones of
	/// it.
	/// </summary>
	private ActorCharacterStatusContent[] charaStatusContents;	//仲間格納先
	/// <summary>
	/// In OnDestroy, SendMessage is called on this object with this method name.
	/// </summary>
	private GameObject destroyCallbackObject;			//Destroyコールバック対象
	private string destroyCallbackFuncName;				//Destroyコールバックメソッド名
	/// <summary>
	/// Rotation captured when leaving view mode so ToFriendStatus can slerp it back to the
	/// front-facing pose.
	/// </summary>
	private Quaternion modelRotStart;		//モデル開始ポーズ
	/// <summary>
	/// A release is detected as oldPress true while onPress is false.
	/// </summary>
	private bool oldPress;				//前フレーム長押し中かどうか
	private bool charaChanging;			//ページを切り替えようとしているかどうか
	/// <summary>
	/// True moves the panel toward +1024 and decrements nowActorIndex; false moves toward -1024 and
	/// increments it.
	/// </summary>
	private bool charaChangeMinus;		//ページを戻す方かどうか
	/// <summary>
	/// 0 to 2, chosen by the tapped genie icon's name; it selects majin1, majin2 or majin3.
	/// </summary>
	private int majinIndex;				//魔神の配列

	/// <summary>
	/// Toggled by OnClickChangeViewButton and passed to every content's SetDispLabel.
	/// </summary>
	private bool isDispAttack = true;

	//初期化
	public override IEnumerator OnOpenUI ()
	{
		GetComponent<UIPanel>().depth = 91;
		
		yield break;
	}

	// 再生SE
	private void PlayDecideSE(){
		SoundManager.PlaySEWithSeNo( SeNo.Decide );	// 決定SE
	}
	private void PlaySelectSE(){
		SoundManager.PlaySEWithSeNo( SeNo.Select );	// 選択SE
	}
	private void PlayCancelSE(){
		SoundManager.PlaySEWithSeNo( SeNo.Cancel );	// キャンセルSE
	}

	/// <summary>
	/// クリエイト
	/// </summary>
	private void CreateAllPlayer()
	{
		// PartyActor is rebuilt from the shown user's character ids, replacing its default six
		// entries, so paging and the list menu follow the real party order.
		if( nowDispMode == DispMode.MyStatus ) {
			charaStatusContents = new ActorCharacterStatusContent[UserDataModel.Instance.uParam.characters.Length];
			actorArray = new ActorMenuPlayer[UserDataModel.Instance.uParam.characters.Length];

			PartyActor = new ActorName[actorArray.Length];

			for (int i = 0; i < actorArray.Length; i++)
			{
				PartyActor[i] = (ActorName)UserDataModel.Instance.uParam.characters[i].character_id;

				if (i == 0)
				{
					// The first character reuses the scene content; the others are parented under
					// StatusContentsParent at zero offset and unit scale, and SetCharacter
					// positions them later.
					charaStatusContents[i] = CharaStatusContent.GetComponent<ActorCharacterStatusContent>();
				}
				else
				{
					GameObject content = Instantiate(CharaStatusContent) as GameObject;
					content.transform.parent = StatusContentsParent;
					content.transform.localPosition = Vector3.zero;
					content.transform.localScale = Vector3.one;
					charaStatusContents[i] = content.GetComponent<ActorCharacterStatusContent>();
				}
				// The actor is created under the content's ModelAdjuster, turned 180 degrees about
				// Y, and placed on layer 9, the only layer the HUD camera renders while this menu
				// is open.
				actorArray[i] = ActorManager.CreateActorForMenu((ActorName)UserDataModel.Instance.uParam.characters[i].character_id, charaStatusContents[i].ModelAdjuster, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0));
				actorArray[i].MyGameObject.layer = 9;

				if (actorArray[i] != null)
				{
					actorArray[i].PartsChange.CreateBody((ActorName)UserDataModel.Instance.uParam.characters[i].character_id, true);
				}
			}
		} else {
			charaStatusContents = new ActorCharacterStatusContent[DispFriendParam.characters.Length];
			actorArray = new ActorMenuPlayer[DispFriendParam.characters.Length];
			
			PartyActor = new ActorName[actorArray.Length];
			
			for (int i = 0; i < actorArray.Length; i++)
			{
				PartyActor[i] = (ActorName)DispFriendParam.characters[i].character_id;
				
				if (i == 0)
				{
					charaStatusContents[i] = CharaStatusContent.GetComponent<ActorCharacterStatusContent>();
				}
				else
				{
					GameObject content = Instantiate(CharaStatusContent) as GameObject;
					content.transform.parent = StatusContentsParent;
					content.transform.localPosition = Vector3.zero;
					content.transform.localScale = Vector3.one;
					charaStatusContents[i] = content.GetComponent<ActorCharacterStatusContent>();
				}
				actorArray[i] = ActorManager.CreateActorForMenu((ActorName)DispFriendParam.characters[i].character_id, charaStatusContents[i].ModelAdjuster, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0));
				actorArray[i].MyGameObject.layer = 9;

				if (actorArray[i] != null)
				{
					// Friend bodies are built from the friend's character record, whereas own
					// bodies are built from the id alone.
					actorArray[i].PartsChange.CreateBody(_dispFriendParam.characters[i], true);
				}
			}
		}
	}

	// Update
	protected override void Update ()
	{
		switch( nowMode )
		{
		case Mode.Start:
			InitMenu();
			nowMode = Mode.WaitLoad;
			break;
		case Mode.WaitLoad:
			{
				// The loop breaks at the first actor still changing parts; only reaching the last
				// index with none changing advances the mode. For example, with three actors and
				// actor 1 still loading, it breaks at i = 1 and checks again next frame. An empty
				// actorArray never advances.
				for (int i = 0; i < actorArray.Length; i++)
				{
					if (actorArray[i].PartsChange.IsChanging())
					{
						break;
					}
					else if (i == actorArray.Length - 1)
					{
						nowMode = Mode.FriendStatus;
					}
				}
			}
			break;
		case Mode.FriendStatus:
			CharaChange();
			break;
		case Mode.RequestConfirm:
			// Waits for the confirm popup to close; OK sends the request behind the connecting
			// mask, and any other choice returns to FriendStatus.
			if( !FriendUtility.IsOpeningMessage ) {
				if( FriendUtility.ConfirmResult == PopupSystem.ButtonType.OK ) {
					UIManager.ConnectingMask( true );
					FriendUtility.RequestFriendAPI( this, DispFriendParam.user_id );
					nowMode = Mode.RequestWait;
				} else {
					nowMode = Mode.FriendStatus;	
				}
			}
			break;
		case Mode.RequestWait:
			// When the connection ends, the mask is removed. If DispErrorMessage returns true, the
			// status is left unchanged; otherwise the friend is marked REQUEST and the button is
			// disabled as InitMenu does for that status. Both paths return to FriendStatus.
			if( !FriendUtility.IsConnect ) {
				UIManager.ConnectingMask( false );
				if( FriendUtility.DispErrorMessage() ) {
				} else {
					DispFriendParam.status = FriendStatus.REQUEST;
					FriendApproveButtonIcon.spriteName = "friend_status_04";
					FriendApproveButtonIcon.MakePixelPerfect();
					FriendApproveButton.GetComponent<UIButton>().isEnabled = false;
					FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestSuccess, DispFriendParam.name );
				}
				nowMode = Mode.FriendStatus;
			}
			break;
		case Mode.View:
			ModelRotation();
			break;
		case Mode.ToView:
			// modeChangeParam climbs from 0 to 1 over 0.2 seconds, and the layout follows its
			// smoothstep. For example, at 0.1 seconds the eased value is 0.5, giving position
			// (0.15, -0.3, -1) and scale 0.475, while the background alpha rises linearly.
			modeChangeParam += UnityEngine.Time.deltaTime / ViewModeChangeTime;
			if( modeChangeParam >= 1.0f ) {
				modeChangeParam = 1.0f;
				StatusModeButton.gameObject.SetActive(true);
				nowMode = Mode.View;
			}
			float ToViewParam = MoveFunc (0, 1, modeChangeParam);
			Vector3 ToViewModelPos = AdjustNormalPos * (1-ToViewParam) + AdjustViewPos * ToViewParam;
			Vector3 ToViewModelScale = AdjustNormalScale * (1-ToViewParam) + AdjustViewScale * ToViewParam;
			charaStatusContents[nowActorIndex].ModelAdjuster.localPosition = ToViewModelPos;
			charaStatusContents[nowActorIndex].ModelAdjuster.localScale = ToViewModelScale;
			ViewModeBG.alpha = modeChangeParam * 1.0f;
			break;
		case Mode.ToFriendStatus:
			// The reverse transition also slerps the model from modelRotStart back to Euler(0,
			// 180, 0) as modeChangeParam falls to 0.
			modeChangeParam -= UnityEngine.Time.deltaTime / ViewModeChangeTime;
			if( modeChangeParam <= 0 ) {
				modeChangeParam = 0;
				ViewModeButton.gameObject.SetActive(true);
				nowMode = Mode.FriendStatus;
			}
			float ToFriendParam = MoveFunc (0, 1, modeChangeParam);
			Vector3 ToFriendModelPos = AdjustNormalPos * (1-ToFriendParam) + AdjustViewPos * ToFriendParam;
			Vector3 ToFriendModelScale = AdjustNormalScale * (1-ToFriendParam) + AdjustViewScale * ToFriendParam;
			charaStatusContents[nowActorIndex].ModelAdjuster.localPosition = ToFriendModelPos;
			charaStatusContents[nowActorIndex].ModelAdjuster.localScale = ToFriendModelScale;
			actorArray[nowActorIndex].MyTransform.localRotation = Quaternion.Slerp( modelRotStart, Quaternion.Euler( 0, 180, 0 ), 1 - modeChangeParam );
			ViewModeBG.alpha = modeChangeParam * 1.0f;
			break;
		}
	}

	// OnDestroy
	protected override void OnDestroy ()
	{
		if( HUDCamera ) {
			// The culling mask is restored only if InitMenu found the camera; fallThrough is
			// cleared because InitMenu pointed it at this object.
			HUDCamera.camera.cullingMask = CullingMaskBackup;
		}
		
		UICamera.fallThrough = null;

		if (destroyCallbackObject != null)
		{
			destroyCallbackObject.SendMessage(destroyCallbackFuncName);
		}

		AvatarPartsManager.ReqReleaseUnusedAssets();
		GenieTextureManager.UnLoadAsset();	// 魔神アイコンアセット解放

		// Hint requests are sent only for friends, using the ids collected by SetCharacter.
		if( nowDispMode == DispMode.FriendStatus ) {
			HintRecipeAPI( DispFriendParam.user_id, seeCharacterList );
		}

		// The statics are reset so the next opening defaults to the user's own status unless they
		// are set again.
		DispFriendParam = null;
		DispFriendChara = ActorName.NONE;
		FriendRequestEnable = false;
	}

	//メニューの初期化
	private void InitMenu()
	{
		// Asks the DefaultFooter, if present, to move out of the way.
		if( UIManager.Footer ) {
			DefaultFooter myFooter = UIManager.Footer as DefaultFooter;
			if( myFooter ) {
				myFooter.MoveFooterReq( false );
			}
		}

		if( DispFriendParam == null ) {
			nowDispMode = DispMode.MyStatus;
			FriendApproveButton.SetActive( false );
			FriendIcon.SetActive( false );
		} else {
			nowDispMode = DispMode.FriendStatus;
			// With requests enabled, a friend shows the icon; NOT_FRIEND and WAIT_APPROVAL show an
			// active approve button; REQUEST shows the button disabled with the requested sprite.
			// With requests disabled, the button is hidden and the icon appears only for friends.
			if( FriendRequestEnable ) {
				if( DispFriendParam.status == FriendStatus.FRIEND ) {
					FriendIcon.SetActive( true );
					FriendApproveButton.SetActive( false );
				} else if( (DispFriendParam.status == FriendStatus.NOT_FRIEND) 
				        || (DispFriendParam.status == FriendStatus.WAIT_APPROVAL) ) {
					FriendIcon.SetActive( false );
					FriendApproveButton.SetActive( true );
				} else if( DispFriendParam.status == FriendStatus.REQUEST ) {
					FriendIcon.SetActive( false );
					FriendApproveButton.SetActive( true );
					FriendApproveButtonIcon.spriteName = "friend_status_04";
					FriendApproveButtonIcon.MakePixelPerfect();
					FriendApproveButton.GetComponent<UIButton>().isEnabled = false;
				}
			} else {
				FriendApproveButton.SetActive( false );
				if( DispFriendParam.status == FriendStatus.FRIEND ) {
					FriendIcon.SetActive( true );
				} else {
					FriendIcon.SetActive( false );
				}
			}
		}

		// Input not caught by a widget falls through to this object, so OnClick below receives
		// taps on empty space.
		UICamera.fallThrough = this.gameObject;
		
		HUDCamera = GameObject.Find("HUDCamera");
		if( HUDCamera ) {
			CullingMaskBackup = HUDCamera.camera.cullingMask;
			HUDCamera.camera.cullingMask = 1 << 9;
		}
		
		seeCharacterList = new List<int>();
		nowActorIndex = 0;

		CreateAllPlayer();
		// With one character, the list and change buttons are hidden and swipe paging is disabled.
		if( PartyActor.Length <= 1 ) {
			CharaListButton.SetActive( false );
			CharaChangeButton.SetActive( false );
			statusContentParentMoveFlg = false;
		}

		if( nowDispMode == DispMode.MyStatus ) {
			_FriendName.text = UserDataModel.Instance.uParam.name;
			for( int i = 0; i < charaStatusContents.Length; ++i ) {
				charaStatusContents[i].SetCharacterParam( UserDataModel.Instance.uParam.characters[i] );
			}
		} else {
			// If no character matches, nowActorIndex stays 0.
			if( DispFriendChara == ActorName.NONE ) {
				for( int i = 0; i < DispFriendParam.characters.Length; ++i ) {
					if( DispFriendParam.characters[i].character_id == DispFriendParam.last_character ) {
						nowActorIndex = i;
						break;
					}
				}
			} else {
				for( int i = 0; i < DispFriendParam.characters.Length; ++i ) {
					if( DispFriendParam.characters[i].character_id == (int)DispFriendChara ) {
						nowActorIndex = i;
						break;
					}
				}
			}
			_FriendName.text = DispFriendParam.name;
			for( int i = 0; i < charaStatusContents.Length; ++i ) {
				charaStatusContents[i].SetCharacterParam( DispFriendParam.characters[i] );
			}
		}
		
		SetCharacter();
	}

	/// <summary>
	/// 仲間を設置しにいく
	/// </summary>
	private void SetCharacter()
	{
		// Neighbours wrap around. For example, with four characters and index 0, index 3 sits at
		// -1024, index 1 at +1024, and index 2 is parked at 4096. With two characters, both
		// neighbours are the same index; the minus branch is checked first, so it goes to -1024.
		if (!seeCharacterList.Contains ((int)PartyActor [nowActorIndex])) {
			seeCharacterList.Add ((int)PartyActor [nowActorIndex]);
		}
		int minus = nowActorIndex - 1;
		if (minus < 0) {
			minus = actorArray.Length - 1;
		}
		
		int plus = nowActorIndex + 1;
		if (plus >= actorArray.Length) {
			plus = 0;
		}
		for (int i = 0; i < charaStatusContents.Length; ++i) {
			if (i == nowActorIndex) {
				charaStatusContents[i].transform.localPosition = Vector3.zero;
			} else if (i == minus) {
				charaStatusContents[i].transform.localPosition = new Vector3(-1024,0,0);
			} else if (i == plus) {
				charaStatusContents[i].transform.localPosition = new Vector3(1024,0,0);
			} else {
				charaStatusContents[i].transform.localPosition = new Vector3(4096,0,0);
			}
		}
	}

	//モデルのローテーション(見た目モード中)
	private void ModelRotation()
	{
		// Each frame of a press turns the model about the world up axis by the horizontal pointer
		// movement; dragging right one eighth of Screen.width applies -45 degrees.
		if (onPress) {
			Vector3 diff = Input.mousePosition - mousePos;
			float magnitude = diff.magnitude;
			if(magnitude > 0)
			{
				diff.x = diff.x / Screen.width * DragSpeedCoefficient;
				diff.y = diff.y / Screen.width * DragSpeedCoefficient;
				Quaternion rote = actorArray[nowActorIndex].MyTransform.rotation;
				rote = Quaternion.AngleAxis(-diff.x, Vector3.up) * rote;
				actorArray[nowActorIndex].MyTransform.rotation = rote;
			}
			mousePos = Input.mousePosition;
		}
	}

	//三次曲線計算
	private float MoveFunc(float _start, float _end, float _t) 
	{
		// Smoothstep easing, 3t² - 2t³, scaled from _start to _end. For example, MoveFunc(200,
		// 1024, 0.5) gives 612. _t is not clamped, so callers stop at or overwrite values past 1.
		float val = _end - _start;
		return _t * _t * (3.0f - 2.0f * _t) * val + _start;
	}

	/// <summary>
	/// 仲間の交代
	/// </summary>
	private void CharaChange()
	{
		if (!statusContentParentMoveFlg) {
			return;
		}
		
		//フリックかどうかの判定
		if (oldPress 
			&& !onPress 
			&& !charaChanging) {

			// On the release frame with no slide running, a short press is judged by its total
			// travel and a longer one by the panel offset. For example, on a 1080-wide screen a
			// 200 px rightward flick in 0.1 seconds gives a rate of 0.185, which exceeds 0.15 and
			// goes to the previous character. Releases that trigger neither are pulled back by the
			// spring in later frames.
			float ax = StatusContentsParent.localPosition.x;

			if( PartyActor.Length > 1 ) {
				if (onPressTimer < FlickTimeThreshold) {
					Vector3 dir = Input.mousePosition - startMousePos;
					float rate = dir.x / Screen.width;
					if (rate > FlickMoveShreshold) {
						PlaySelectSE();
						charaChanging = true;
						charaChangeMinus = true;
						moveTargetX = 1024;
						moveStartX = ax;
						moveParam = 0;
					} else if (rate < -FlickMoveShreshold) {
						PlaySelectSE();
						charaChanging = true;
						charaChangeMinus = false;
						moveTargetX = -1024;
						moveStartX = ax;
						moveParam = 0;
					}
				} else if (ax> PageChangePosThreshold) {
					PlaySelectSE();
					charaChanging = true;
					charaChangeMinus = true;
					moveTargetX = 1024;
					moveStartX = ax;
					moveParam = 0;
				} else if(ax< -PageChangePosThreshold) {
					PlaySelectSE();
					charaChanging = true;
					charaChangeMinus = false;
					moveTargetX = -1024;
					moveStartX = ax;
					moveParam = 0;
				}
			}
			
		} else if (onPress) {
			if (oldPress) {
				onPressTimer += UnityEngine.Time.deltaTime;
				
				// After a 0.05-second hold, the panel follows the pointer at 768 units per screen
				// width; 54 px on a 1080-wide screen moves it 38.4 units, clamped to plus or minus
				// 200.
				if (onPressTimer > 0.05f) {
					float rate = Input.mousePosition.x - mousePos.x;
					rate /= Screen.width;
					rate *= 768.0f;

					Vector3 lpos = StatusContentsParent.localPosition;
					lpos.x += rate;
					if (lpos.x >= PageDragPosMax) {
						lpos.x = PageDragPosMax;
					} else if (lpos.x <= -PageDragPosMax) {
						lpos.x = -PageDragPosMax;
					}
					StatusContentsParent.localPosition = lpos;
				}
			} else {
				// The first frame of a press only records the start point and resets the timer
				// used by the flick test.
				onPressTimer = 0;
				startMousePos = Input.mousePosition;
			}
			mousePos = Input.mousePosition;
		} else if (!charaChanging) {
			Vector3 lpos = StatusContentsParent.localPosition;
			// The spring multiplies the offset by 1 - deltaTime * 10 each frame, about 0.83 at 60
			// fps; a frame of 0.1 seconds or longer snaps it to 0.
			float rate = 1.0f - UnityEngine.Time.deltaTime * PanelSpringPower;
			if (rate < 0) {
				rate = 0;
			}
			lpos.x *= rate;
			StatusContentsParent.localPosition  = lpos;
		}
		// Updated here so the next frame can detect a release.
		oldPress = onPress;
		
		// When the slide completes, the parent returns to 0 and SetCharacter moves the new current
		// content to 0. The content that was at plus or minus 1024 under a parent shifted the
		// opposite way stays visually in place, so nothing jumps.
		if (charaChanging) {
			
			moveParam += UnityEngine.Time.deltaTime;
			
			float p = moveParam/PageChangeTime;
			Vector3 lpos = StatusContentsParent.localPosition;
			lpos.x = MoveFunc(moveStartX, moveTargetX, p); 
			if (p >= 1.0f) {
				lpos.x = 0;
				charaChanging = false;
				
				if (charaChangeMinus) {
					nowActorIndex--;
					if (nowActorIndex < 0) {
						nowActorIndex = actorArray.Length - 1;
					}
				} else {
					nowActorIndex++;
					if (nowActorIndex >= actorArray.Length) {
						nowActorIndex = 0;
					}
				}
				SetCharacter();
			}
			StatusContentsParent.localPosition = lpos;
		}
	}

	// まるボタン
	public void OnClickCloseButton()
	{
		// In view mode, closing returns to the status layout instead of closing the overlay.
		if( nowMode == Mode.View ) {
			OnClickStatusModeButton();
		} else {
			PlayCancelSE();
			UIManager.CloseOverlay("Overlay");
		}
	}

	//見た目モード変更ボタン
	public void OnClickViewModeButton()
	{
		// Accepted only in FriendStatus, so it cannot start during loading, a request or a
		// transition.
		if (nowMode == Mode.FriendStatus) {
			PlayDecideSE();
			ViewModeButton.gameObject.SetActive(false);
			nowMode = Mode.ToView;
			modeChangeParam = 0;
		}
	}

	//ステータスに切り替えるボタン
	public void OnClickStatusModeButton()
	{
		if( nowMode == Mode.View ) {
			PlayCancelSE();
			modelRotStart = actorArray[nowActorIndex].MyTransform.rotation;
			StatusModeButton.gameObject.SetActive(false);
			nowMode = Mode.ToFriendStatus;
			modeChangeParam = 1;
		}
	}

	//左にキャラ切り替え
	public void OnClickCharaChangeL()
	{
		// The button slide always starts from offset 0, and it advances only while Update is in
		// FriendStatus mode, because only that mode calls CharaChange.
		if (!charaChanging) {
			PlaySelectSE();
			charaChangeMinus = false;
			charaChanging = true;
			moveTargetX = -1024;
			moveStartX = 0;
			moveParam = 0;
		}
	}

	//右にキャラ切り替え
	public void OnClickCharaChangeR()
	{
		if (!charaChanging) {
			PlaySelectSE();
			charaChangeMinus = true;
			charaChanging = true;
			moveTargetX = 1024;
			moveStartX = 0;
			moveParam = 0;
		}
	}
	
	// キャラクター一覧を開く
	public void OnClickCharaListButton()
	{
		PlayDecideSE();
		// CharacterListMenuInit hands the list this object, PartyActor and the current character.
		UIManager.LoadOverlay("CharacterListMenu","Overlay",CharacterListMenuInit);
	}
	
	// とりこむボタン
	public void OnClickFriendApproveButton()
	{
		PlayDecideSE();
		// Requests are refused when the user already has 50 or more friends.
		if( UserDataModel.Instance.uParam.friends.Length >= 50 ) {
			PopupUtitlity.OpenPopup( "フレンド数が上限に達しているため\n申請できません" );
		} else {
			FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestConfirm, DispFriendParam.name );
			nowMode = Mode.RequestConfirm;
		}
	}

	// 一覧からキャラを選択
	public void OnClickCharacterListMenu(ActorName _actor)
	{//押したキャラクターの表示階層を上げる
		// An actor not found in PartyActor falls back to index 0.
		if (_actor != ActorName.NONE) {
			int updateIndex = 0;
			for (int i = 0; i < PartyActor.Length; i++) {
				if (PartyActor [i] == _actor) {
					updateIndex = i;
					break;
				}
			}
			nowActorIndex = updateIndex;
			SetCharacter ();
		}
	}

	// モデル長押し(見た目モードで)
	public void OnPressModel()
	{
		onPress = true;
		// The press position is recorded so the first rotation delta is measured from where the
		// press began.
		mousePos = Input.mousePosition;
	}
	
	// モデル長押し解除
	public void OnReleaseModel()
	{
		onPress = false;
	}
	
	// 魔神アイコン
	public void OnLongClickGenie(GameObject obj)
	{		
		// The model and view button are hidden while the genie details overlay is open and
		// restored by GenieDetailsDestroyCallback. An unrecognised icon name keeps the previous
		// majinIndex.
		actorArray[nowActorIndex].MyGameObject.SetActive(false);
		ViewModeButton.gameObject.SetActive(false);
		switch(obj.name)
		{
			case "GenieIcon00":
				majinIndex = 0;
				break;
			case "GenieIcon01":
				majinIndex = 1;
				break;
			case "GenieIcon02":
				majinIndex = 2;
				break;
		}
		UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
	}

	private void SetGenieDetailData(GameObject obj)
	{
		// The genie is taken from the current character's own or friend data according to
		// majinIndex, and the details menu is told to call GenieDetailsDestroyCallback on this
		// object when it closes.
		if( nowDispMode == DispMode.MyStatus ) {
			UserMajinParam[] majinParams = {
				UserDataModel.Instance.uParam.characters[nowActorIndex].majin1,
				UserDataModel.Instance.uParam.characters[nowActorIndex].majin2,
				UserDataModel.Instance.uParam.characters[nowActorIndex].majin3,
			};
			
			obj.GetComponent<GenieDetailsMenu>().GetGenieDataForMajinParam(majinParams[majinIndex]);
		} else {
			OtherUserMajinParam[] majinParams = {
				DispFriendParam.characters[nowActorIndex].majin1,
				DispFriendParam.characters[nowActorIndex].majin2,
				DispFriendParam.characters[nowActorIndex].majin3
			};
			
			obj.GetComponent<GenieDetailsMenu>().GetGenieParamForOtherUser(majinParams[majinIndex], (int)PartyActor[nowActorIndex]);
		}
		
		obj.GetComponent<GenieDetailsMenu>().SetDestroyCallback( MyGameObject, "GenieDetailsDestroyCallback" );
	}

	// 魔神詳細から帰ってきたとき
	private void GenieDetailsDestroyCallback()
	{
		actorArray[nowActorIndex].MyGameObject.SetActive(true);
		ViewModeButton.gameObject.SetActive(true);
	}
	
	// 表示切り替え
	public void OnClickChangeViewButton()
	{
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		isDispAttack = !isDispAttack;
		foreach( var content in charaStatusContents ) {
			content.SetDispLabel( isDispAttack );
		}
	}
	
	/// <summary>
	/// Reached through fallThrough; tapping empty space in view mode returns to the status layout.
	/// </summary>
	private void OnClick()
	{
		if(nowMode == Mode.View)
		{
			OnClickStatusModeButton();
		}
	}
	
	// キャラクター一覧表示
	private void CharacterListMenuInit(GameObject overlay)
	{
		overlay.GetComponent<CharacterListMenu>().InitMenu(this.gameObject, PartyActor, PartyActor[nowActorIndex]);
	}
	
	//Destroyコールバックをセット
	public void SetDestroyCallback(GameObject _obj, string funcName)
	{
		destroyCallbackObject = _obj;
		destroyCallbackFuncName = funcName;
	}
	
	// 魔法のレシピ発見
	private void HintRecipeAPI( string user_id, System.Collections.Generic.List<int> character_id )
	{
		// Starts one HintRecipe coroutine per character id, and none when
		// ModelManager.UserDataModel.uParam is null.
		if( ModelManager.UserDataModel.uParam != null ) {
			for( int i = 0; i < character_id.Count; i++ ) {
				UIManager.SetCoroutine(MenuDataModel.Instance.HintRecipe( user_id, character_id[i], null ));
			}
		}
	}	
}
