/*
 * Drives the result screen that lists other players from the finished session. It builds one row
 * per player, up to ten, and lets the user send a friend request to one row or to every eligible
 * row. It can also zoom one row's 3D model into a full-screen view that the user rotates by
 * dragging. Update runs a mode state machine: row and button callbacks only record the target
 * index and switch the mode, and later frames poll FriendUtility for the confirm dialog and
 * network results. otherUserArray and contents are parallel arrays that share the row index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// リザルト：リザルトデータ前４名
/// </summary>
public class FourthResult : MonoBehaviour
{
	private const int MaxUserNum = 10;				// 表示可能な他のユーザ最大数
	private const float CameraSize = 0.56f;
	private const float ViewCameraSize = 1.0f;
	/// <summary>
	/// Each transition between list and view mode takes this many seconds, because modeChangeParam
	/// moves by Time.deltaTime divided by this value every frame.
	/// </summary>
	public const float ViewModeChangeTime = 0.2f;			// ビューモードになる時間

	/// <summary>
	/// These are captured when view mode opens and are the endpoints the transitions interpolate
	/// from and back to.
	/// </summary>
	private Vector3 resultPlayerPos;						// プレイヤーActorが定位置にいる場所
	private Vector3 resultPlayerScale;						// プレイヤーActorが定位置にいる場合のスケール

	[SerializeField]
	private GameObject _friendContet;
	[SerializeField]
	private GameObject _underContent;
	[SerializeField]
	private Transform _contentsParent;			// リストをぶら下げる親オブジェクト

	[SerializeField]
	private Camera _modelCamera;						// モデルを表示するカメラ

	[SerializeField]
	private UITexture _viewModeBG;						// ビューモード時のアルファBG
	[SerializeField]
	private GameObject _resultModeButton;				// リザルトモードへ戻るボタン

	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UIButton _allRequestButton;
	/// <summary>
	/// Built by InitMenu; it stays null when there are no other players, and then contents is never
	/// created.
	/// </summary>
	private OtherUserParam[] otherUserArray;			// 他ユーザ情報配列
	private ActorResultFriendContent[] contents;		// 他ユーザ表示用

	private Mode nowMode;								// 画面モード
	private Quaternion modelRotStart;
	private float modeChangeParam;						// モード切り替わり値(0.0f～1.0f)
	/// <summary>
	/// Row index shared by the transition, rotation and single-request steps; each row callback
	/// sets it.
	/// </summary>
	private int targetIndex;
	private string friendName;
	/// <summary>
	/// Number of rows eligible for a bulk request, counted when the bulk button is tapped and used
	/// both for the messages and to size the id array.
	/// </summary>
	private int requestCnt;

	private readonly Vector3 AdjustViewPos = new Vector3( 0f,-0.6f,-1f );			// ビューモード時のオフセット
	private readonly Vector3 AdjustViewScale = new Vector3(0.7f,0.7f,0.7f);					// ビューモード時のスケール
	private const float ListStartYpos = -100f;					// リスト開始位置
	private const float ListYposInterval = 200f;					// フレンド格納表示リストの感覚

	/// <summary>
	/// Smoothstep easing, t²(3−2t) scaled into the range from _start to _end: t=0.5 gives 0.5 and
	/// t=0.25 gives 0.15625, so motion starts and ends slowly.
	/// </summary>
	private float MoveFunc( float _start , float _end , float _t )
	{
		float len = _end - _start;
		return ( _t * _t * ( 3.0f - 2.0f * _t ) ) * len + _start;
	}

	/// <summary>
	/// モデルを回転
	/// </summary>
	private bool onPress = false;
	private Vector3 mousePos;
	private Vector3 startMousePos;
	private const float DragSpeedCoefficient = 360f;
	/// <summary>
	/// Runs each frame in View mode while the model is pressed. Horizontal movement since the last
	/// frame turns the target actor about the world up axis, and a drag across the full screen
	/// width gives 360 degrees (540 px on a 1080 px wide screen gives 180).
	/// </summary>
	private void ModelRotation()
	{
		if ( onPress == true )
		{
			Vector3 delta = Input.mousePosition - this.mousePos;
			float len = delta.magnitude;

			if ( len > 0 )
			{
				delta.x = delta.x / Screen.width * DragSpeedCoefficient;
				delta.y = delta.y / Screen.width * DragSpeedCoefficient;
				
				Quaternion q = this.contents[targetIndex].PlayerActor.MyTransform.localRotation;
				q = Quaternion.AngleAxis( -delta.x , Vector3.up ) * q;
				this.contents[targetIndex].PlayerActor.MyTransform.localRotation = q;
				
			}
			// Stored even when nothing moved, so the next delta is always measured from this
			// frame.
			this.mousePos = Input.mousePosition;
			
		}
	}

	/// <summary>
	/// 画面モード
	/// </summary>
	private enum Mode
	{
		Start,
		In,
		Result,
		ToView,
		ToResult,			// リザルトへ戻る
		View,
		WaitRequest,
		ConfirmRequest,
		WaitAllRequest,							// フレンド申請順次送信中
		ConfirmAllRequest,				// フレンド申請確認中
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update ()
	{
		// Start runs InitMenu once and then passes through In to Result, which idles until a
		// callback changes the mode.
		switch( nowMode )
		{
		case Mode.Start:
			InitMenu();
			nowMode = Mode.In;
			break;
		case Mode.In:
			nowMode = Mode.Result;
			break;
		case Mode.Result:
			break;
		case Mode.ToView:
			modeChangeParam += Time.deltaTime / ViewModeChangeTime;
			// The value is clamped at 1 and the mode switches to View, but the rest of this case
			// still runs this frame, so the final pose is exactly the view pose.
			if( modeChangeParam >= 1f )
			{
				modeChangeParam = 1f;
				_resultModeButton.SetActive( true );
				nowMode = Mode.View;
			}

			float slv = MoveFunc( 0f , 1f , modeChangeParam );
			Vector3 vpos = resultPlayerPos * (1f-slv) + AdjustViewPos * slv;
			Vector3 vsca = resultPlayerScale * (1f-slv) + AdjustViewScale * slv;
			
			this.contents[targetIndex].ModelParent.position = vpos;
			this.contents[targetIndex].ModelParent.localScale = vsca;

			// The camera viewport eases from a strip at y 0.27 with height 0.56 to the full
			// screen, and the orthographic size eases from 0.56 to 1. The background alpha follows
			// the linear value, not the eased one.
			Rect r = new Rect( 	0 * (1f-slv) + 0f * slv , 
								0.27f * (1f-slv) + 0f * slv , 
								1f , 
								CameraSize * (1f-slv) + 1f * slv );
			_modelCamera.rect = r;
			_modelCamera.orthographicSize = CameraSize * (1f-slv) + 1f * slv;

			this._viewModeBG.alpha = modeChangeParam * 1f;
			break;
		case Mode.ToResult:
			this.modeChangeParam -= Time.deltaTime / ViewModeChangeTime;
			if( this.modeChangeParam <= 0f )
			{
				this.modeChangeParam = 0f;
				// Actors come back only after the reverse transition has finished, because they
				// were hidden when view mode opened.
				for( int i=0; i<this.contents.Length; i++ )
				{
					this.contents[i].PlayerActor.MyGameObject.SetActive( true );
				}
				nowMode = Mode.Result;
			}
			float slv2 = this.MoveFunc( 0f , 1f , this.modeChangeParam );
			Vector3 vpos2 = this.resultPlayerPos * (1f-slv2) + AdjustViewPos * slv2;
			Vector3 vsca2 = this.resultPlayerScale * (1f-slv2) + AdjustViewScale * slv2;
			this.contents[this.targetIndex].ModelParent.position = vpos2;
			this.contents[this.targetIndex].ModelParent.localScale = vsca2;
			
			// The rotation slerps from the angle left by dragging back to identity as
			// modeChangeParam falls from 1 to 0.
			this.contents[this.targetIndex].PlayerActor.MyTransform.localRotation = 
				Quaternion.Slerp( this.modelRotStart , Quaternion.Euler(0,0,0) , ( 1.0f - this.modeChangeParam ) );
			
			Rect r2 = new Rect( 	0 * (1f-slv2) + 0f * slv2 , 
								0.27f * (1f-slv2) + 0f * slv2 , 
								1f , 
								CameraSize * (1f-slv2) + 1f * slv2 );
			this._modelCamera.rect = r2;
			this._modelCamera.orthographicSize = CameraSize * (1f-slv2) + 1f * slv2;
			
			this._viewModeBG.alpha = this.modeChangeParam * 1f;
			
			break;
		case Mode.View:
			this.ModelRotation();		// モデルを回転
			break;
		case Mode.WaitRequest:
			// フレンド申請通信中
			if( !FriendUtility.IsConnect )
			{
				UIManager.ConnectingMask( false );
				if( FriendUtility.DispErrorMessage() )
				{
					// エラーメッセージ表示成功
				}
				else
				{
					// フレンド申請に成功しました
					FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestSuccess , this.friendName );
					this.contents[targetIndex].SetFriendStatus( FriendStatus.REQUEST );
					this.otherUserArray[targetIndex].status = FriendStatus.REQUEST;
				}
				nowMode = Mode.Result;
				UpdateAllRequestButton();
			}
			break;
		case Mode.ConfirmRequest:
			if( !FriendUtility.IsOpeningMessage )
			{
				// Acts only after the confirm dialog closes; any answer other than OK returns to
				// Result without sending a request.
				if( FriendUtility.ConfirmResult == FriendUtility.ConfirmButtonType.OK )
				{
					// フレンド申請中
					FriendUtility.RequestFriendAPI( this , this.otherUserArray[this.targetIndex].user_id );
					nowMode = Mode.WaitRequest;
				}
				else
				{
					nowMode = Mode.Result;
				}
			}
			break;
		case Mode.WaitAllRequest:
			// フレンド申請通信中
			if( !FriendUtility.IsConnect )
			{
				UIManager.ConnectingMask( false );
				if( FriendUtility.DispErrorMessage() )
				{
					// エラーメッセージ表示成功
				}
				else
				{
					// フレンド申請に成功しました
					FriendUtility.OpenMessageMulti( FriendUtility.MessageKindMulti.RequestSuccessMulti , this.requestCnt );
					for( int i=0; i<this.contents.Length; i++ )
					{
						// Uses the same NONE or WAIT_APPROVAL filter as the count, so exactly the
						// rows that were sent are marked.
						if( this.otherUserArray[i].status == FriendStatus.NONE ||
						    this.otherUserArray[i].status == FriendStatus.WAIT_APPROVAL )
						{
							this.contents[i].SetFriendStatus( FriendStatus.REQUEST );
							this.otherUserArray[i].status = FriendStatus.REQUEST;
						}
					}
				}
				UpdateAllRequestButton();
				nowMode = Mode.Result;
			}
			break;
		case Mode.ConfirmAllRequest:
			if( !FriendUtility.IsOpeningMessage )
			{
				if( FriendUtility.ConfirmResult == FriendUtility.ConfirmButtonType.OK )
				{
					// フレンド申請中
					string[] userIdArray = new string[this.requestCnt];
					int indx = 0;
					for (int i = 0; i < this.otherUserArray.Length; i++)
					{
						if (otherUserArray[i].status == FriendStatus.NONE ||
						    otherUserArray[i].status == FriendStatus.WAIT_APPROVAL)
						{
							userIdArray[indx] = otherUserArray[i].user_id;
							indx++;
						}
					}
					FriendUtility.RequestFriendAPI( this , userIdArray );
					nowMode = Mode.WaitAllRequest;
				}
				else
				{
					nowMode = Mode.Result;
				}
			}
			break;
		}
	}

	/// <summary>
	/// 画面初期化
	/// </summary>
	private void InitMenu()
	{
		// リストの他ユーザリストを取得
		int userNum = GameManager.CoopPlayerParamDic.Count;
		// The list holds at most MaxUserNum players; with none, no rows are built and the bulk
		// button ends up disabled.
		if( userNum >= MaxUserNum )
		{
			userNum = MaxUserNum;
		}

		if( userNum == 0 )
		{
			this.otherUserArray = null;
			
			UpdateAllRequestButton();
			
			return;
		}

		otherUserArray = new OtherUserParam[userNum];
		int otherIndx = 0;
		// 協力中のプレイヤーからリストを作る
		Dictionary<string,OtherUserParam>.Enumerator e = GameManager.CoopPlayerParamDic.GetEnumerator();
		// The first pass copies, in dictionary order, the players whose id is also in
		// CoopPlayerList, so they take the top rows.
		while( e.MoveNext() )
		{
			for( int c=0; c<GameManager.CoopPlayerList.Count; c++ )
			{
				if( e.Current.Value.user_id == GameManager.CoopPlayerList[c].UserID )
				{
					otherUserArray[otherIndx] = e.Current.Value;
					otherIndx++;
					break;
				}
			}
		}
		// The second pass appends the remaining players until userNum rows are filled.
		e = GameManager.CoopPlayerParamDic.GetEnumerator();
		while( e.MoveNext() )
		{
			bool hit = false;
			for( int c=0; c<GameManager.CoopPlayerList.Count; c++ )
			{
				if( e.Current.Value.user_id == GameManager.CoopPlayerList[c].UserID )
				{
					hit = true;
				}
			}
			if( hit )
			{
				continue;
			}

			otherUserArray[otherIndx] = e.Current.Value;
			otherIndx++;
			
			if( otherIndx >= userNum )
			{
				break;
			}
		}
		
		// リストを生成する
		this.contents = new ActorResultFriendContent[userNum];
		// Row i sits at y = −100 − 200·i, so the third row sits at −500.
		float startYpos = ListStartYpos;
		for( int i=0; i<userNum; i++ )
		{
			GameObject obj = Instantiate( this._friendContet ) as GameObject;
			ActorResultFriendContent content = obj.GetComponent<ActorResultFriendContent>();

			obj.transform.parent = this._contentsParent;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3( 0 , startYpos , 0 );

			this.contents[i] = obj.GetComponent<ActorResultFriendContent>();
			// Each row gets this object and index i, the same position it holds in contents and
			// otherUserArray.
			this.contents[i].SendMessageObject = this.gameObject;
			this.contents[i].ButtonIndex = i;
			this.contents[i].SetParam( this.otherUserArray[i] );
			this.contents[i].SetScrollView( this._scrollView );

			startYpos -= ListYposInterval;
		}

		if( userNum < 4 )
		{
			// コンテント４位以下はスクロールさせない
			this._scrollView.enabled = false;
		}

		// With a single row, the lower content is hidden.
		if( userNum < 2 )
		{
			this._underContent.SetActive( false );
		}
		
		UpdateAllRequestButton();
	}

	/// <summary>
	/// 一括フレンド申請ボタン更新
	/// </summary>
	private void UpdateAllRequestButton()
	{
		int reqNum = 0;
		// Counts rows still eligible for a request (NONE or WAIT_APPROVAL). The bulk button is
		// enabled only if at least one exists, and a null list counts as zero.
		if( this.otherUserArray != null )
		{
			for( int i=0; i<otherUserArray.Length; i++ )
			{
				if( this.otherUserArray[i].status == FriendStatus.NONE ||
				    this.otherUserArray[i].status == FriendStatus.WAIT_APPROVAL )
				{
					reqNum++;
				}
			}
		}

		if( reqNum >= 1 )
		{
			this._allRequestButton.isEnabled = true;;
		}
		else
		{
			this._allRequestButton.isEnabled = false;;
		}
	}
	/// <summary>
	/// 一括申請ボタンタップ時コールバック
	/// </summary>
	public void OnClickAllRequestButton()
	{
		// At 50 or more friends only a popup is shown, and the mode stays unchanged.
		if( FriendTopMenu.NowFriendNum >= 50 )
		{
			PopupUtitlity.OpenPopup("フレンド数が上限に達しているため\n申請できません" , null );
		}
		else
		{
			this.requestCnt = 0;
			// Counts eligible rows for the confirm message and for sizing the id array once OK is
			// chosen.
			for( int i=0; i<this.otherUserArray.Length; i++ )
			{
				if( this.otherUserArray[i].status == FriendStatus.NONE ||
				    this.otherUserArray[i].status == FriendStatus.WAIT_APPROVAL )
				{
					this.requestCnt++;
				}
			}
			FriendUtility.OpenMessageMulti( FriendUtility.MessageKindMulti.RequestConfirmMulti , this.requestCnt );
			nowMode = Mode.ConfirmAllRequest;
		}
	}

	/// <summary>
	/// リストの申請ボタンタップ時コールバック
	/// </summary>
	private void OnClickFriendRequestButton( int indx )
	{
		if( FriendTopMenu.NowFriendNum >= 50 )
		{
			PopupUtitlity.OpenPopup("フレンド数が上限に達しているため\n申請できません" , null );
		}
		else
		{
			// The index and name are kept for the ConfirmRequest and WaitRequest steps, which send
			// the request to this row and show its name.
			this.targetIndex = indx;

			if( this.otherUserArray != null )
			{
				this.friendName = this.otherUserArray[targetIndex].name;
			}
			else
			{
				this.friendName = string.Empty;
			}

			FriendUtility.OpenMessage( FriendUtility.MessageKind.RequestConfirm , this.friendName );
			nowMode = Mode.ConfirmRequest;
		}
	}

	/// <summary>
	/// リストのステータスボタンタップ時コールバック
	/// </summary>
	private void OnClickStatusButton( int indx )
	{
		this.targetIndex = indx;

		if( this.otherUserArray != null )
		{
			// Hands the row's data to the status overlay and hides the model camera while the
			// overlay is open; StatusDestroyCallback shows the camera again.
			FriendStatusMenu.DispFriendParam = this.otherUserArray[targetIndex];
		}
		
		UIManager.LoadOverlay( "FriendStatusMenu" , "Overlay" , new Action<GameObject>( this.StatusCreateCallback ) , false );
		this._modelCamera.gameObject.SetActive( false );
	}

	/// <summary>
	/// モデルビューモードボタン
	/// </summary>
	private void OnClickViewModeButton( int indx )
	{
		this.targetIndex = indx;
		// The row's current position and scale become the start of the ToView transition and the
		// end of ToResult.
		this.resultPlayerPos = this.contents[indx].ModelParent.position;
		this.resultPlayerScale = this.contents[indx].ModelParent.localScale;

		// プレイヤーActor以外を非表示にする
		for( int i=0; i<this.contents.Length; i++ )
		{
			if( this.targetIndex != i )
			{
				this.contents[i].PlayerActor.MyGameObject.SetActive( false );
			}
		}


		// Starting from 0, the transition takes ViewModeChangeTime to reach view mode.
		this.nowMode = Mode.ToView;
		this.modeChangeParam = 0f;
	}
	
	/// <summary>
	/// リザルトモードボタン
	/// </summary>
	public void OnClickResultModeButton()
	{
		this._resultModeButton.SetActive( false );
		this.nowMode = Mode.ToResult;

		// The dragged rotation is saved so ToResult can slerp it back to identity; the parameter
		// starts at 1 and counts down.
		this.modelRotStart = this.contents[targetIndex].PlayerActor.MyTransform.localRotation;
		this.modeChangeParam = 1f;
	}

	/// <summary>
	/// ステータス画面生成コールバック
	/// </summary>
	private void StatusCreateCallback( GameObject obj )
	{
		FriendStatusMenu menu = obj.GetComponent<FriendStatusMenu>();
		// Registers this object and the method name as a string, so renaming StatusDestroyCallback
		// means updating this text too.
		menu.SetDestroyCallback( this.gameObject , "StatusDestroyCallback" );
	}
	
	/// <summary>
	/// ステータス画面破棄コールバック
	/// </summary>
	private void StatusDestroyCallback()
	{
		this._modelCamera.gameObject.SetActive( true );
	}

	/// <summary>
	/// モデルPress
	/// </summary>
	public void OnPressModel()
	{
		// Resetting mousePos on press makes the first rotation delta measure from the press point
		// rather than from an old position.
		this.onPress = true;
		this.mousePos = Input.mousePosition;
	}

	/// <summary>
	/// モデルRelease
	/// </summary>
	public void OnReleaseModel()
	{
		this.onPress = false;
	}
}
