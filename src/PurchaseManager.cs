/*
 * Drives Google Play in-app purchases of the game's stones through a per-frame state machine.
 * startPurchase saves the product as pending and sets PURCHASE_REQUEST. Update then issues each
 * store call and counts down a timeout while waiting, and the GoogleIABManager event handlers move
 * purchaseState on when the store answers. Each store purchase is queued in purchaseList, its
 * receipt is sent to the server with the saved age id and product index, and the product is
 * consumed and dequeued, looping until the list is empty. Restore runs the same
 * receipt-and-consume loop over purchases returned by queryInventory, and every ending goes
 * through purchaseCallBack.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Outcome codes passed to the menu callback: values below 1000 are normal results, the 1000s are
/// timeouts and the 2000s are errors, paired by their last digit with the step that produced them,
/// so 1002 and 2002 both belong to the purchase request.
/// </summary>
public enum PurchaseResult
{
	OK = 0,					// 成功
	PURCHASE_COMPLETE = 1,	// 購入完了
	RESTORE_GET_COMPELTE = 2,// リストア取得完了
	RESTORE_FINISH = 3,		// リストア完了
	NETWORK_ERROR = 4,		// 通信エラー
	/// <summary>
	/// Takes the implicit value 5, following NETWORK_ERROR.
	/// </summary>
	PURCHASE_REQUEST_CANCEL,// 購入キャンセル
	// Google Critical Error
	SUPPORT_CHECK_TIMEOUT = 1000,
	PRODUCT_CHECK_TIMEOUT = 1001,
	PURCHASE_REQUEST_TIMEOUT = 1002,
	VALIDATE_RECEIPT_TIMEOUT = 1003,
	PURCHASE_CONSUME_TIMEOUT = 1004,

	SUPPORT_CHECK_ERROR = 2000,
	PRODUCT_CHECK_ERROR = 2001,
	PURCHASE_REQUEST_ERROR = 2002,
	VALIDATE_RECEIPT_ERROR = 2003,
	PURCHASE_CONSUME_ERROR = 2004,
}

/// <summary>
/// Steps read by Update; a request state issues its call and moves to its _WAIT state, and the
/// _WAIT states are moved on to the next step only from outside Update, by the store event handlers
/// or the server reply.
/// </summary>
public enum InAppPurchaseState
{
	IDLE = 0,
	SUPPORT_CHECK,
	SUPPORT_CHECK_WAIT,
	PRODUCT_CHECK,
	PRODUCT_CHECK_WAIT,
	PURCHASE_REQUEST,
	PURCHASE_REQUEST_WAIT,
	VALIDATE_RECEIPT,
	VALIDATE_RECEIPT_WAIT,
	VALIDATE_RECEIPT_FINISH,
	PURCHASE_CONSUME_WAIT,
	PURCHASE_FINISH,
	RESTORE_WAIT
}



public class PurchaseManager : MonoBehaviour
{
	/// <summary>
	/// stoneNum is the bought item's number only for PURCHASE_COMPLETE and 0 otherwise; message is
	/// filled only for VALIDATE_RECEIPT_ERROR and is empty otherwise.
	/// </summary>
	public delegate void CallBackFunc( PurchaseResult result, int stoneNum, string message ); 

	// バインドするタイムアウト時間（Google）
	const float DEF_WAITING_PRODUCT_CHECK_TIME = 15.0f;
	/// <summary>
	/// Seconds counted down by Update in a wait state; at 60 frames per second, 15 seconds of
	/// Time.deltaTime is about 900 frames.
	/// </summary>
	const float DEF_WAITING_PURCHASE_REQUEST_TIME = 15.0f;
	const float DEF_WAITING_VALIDATE_CHECK_TIME = 15.0f;
	const float DEF_WAITING_CONSUME_TIME = 15.0f;

	/// <summary>
	/// Key handed to GoogleIAB.init in both Awake and supportCheck.
	/// </summary>
	const string DEF_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Set only by the billing supported and not supported events; startPurchase refuses to start
	/// while it is false.
	/// </summary>
	public bool isSupport{ get; private set; }

	/// <summary>
	/// Seconds left before the current wait state times out, reduced by Time.deltaTime each frame.
	/// </summary>
	private float timeOutTimer;
	/// <summary>
	/// Gate for Update: while false the machine does not move at all, so setting purchaseState has
	/// no effect until StartPurchaseManager, startPurchase or startRestoreRecipt sets it;
	/// purchaseCallBack clears it.
	/// </summary>
	private bool IsRunning;
	/// <summary>
	/// Store purchases waiting for server validation and consumption; entry 0 is the one in
	/// progress and is removed only after its consume succeeds.
	/// </summary>
	private List<GooglePurchase> purchaseList = new List<GooglePurchase>();
	private InAppPurchaseState purchaseState = InAppPurchaseState.IDLE;
	/// <summary>
	/// Decides whether an emptied queue reports RESTORE_FINISH or goes on to PURCHASE_FINISH.
	/// </summary>
	private bool isRestoreFlg;
	/// <summary>
	/// Catalog entry of the purchase started from the menu; purchaseRequest, the cancel handler and
	/// purchaseFinish read it, so startPurchase must set it first.
	/// </summary>
	private MstMagicStone workingTaskData;
	/// <summary>
	/// Purchase being validated and consumed, taken from purchaseList[0] by sendReceipt and read by
	/// the consume step and its success handler.
	/// </summary>
	private GooglePurchase gooPurchase;
	/// <summary>
	/// Set in Awake; every static entry point goes through get, so an instance must have run Awake
	/// before they are called.
	/// </summary>
	private static PurchaseManager instance;
	private CallBackFunc cFunc; // 呼んでもらう元のメニューのコールバック

	/// <summary>
	/// File name under which purchaseAgeDic is saved and loaded through MenuDataModel.
	/// </summary>
	const string fileName = "purchaseSaveData";
	/// <summary>
	/// Pending purchases keyed by product id, holding the age id and product index the server
	/// receipt call needs; saved to file on every add, remove or clear, and static, so it is shared
	/// by all instances.
	/// </summary>
	private static Dictionary<string, PurchaseAgeData> purchaseAgeDic = new Dictionary<string, PurchaseAgeData>();

	public static PurchaseManager get
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Only opens the Update gate; the machine resumes from whatever purchaseState already holds.
	/// </summary>
	public static void StartPurchaseManager()
	{
		get.IsRunning = true;
	}

	/// <summary>
	/// Keeps the object across scene loads and registers it as the static instance before binding
	/// the billing service.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		instance = this;
		GoogleIAB.init ( DEF_PUBLIC_KEY );
	}

	// Onのタイミングで自動バインド，Offで自動で切れる
	void OnEnable()
	{
		// Each handler added here is removed in OnDisable, so the manager receives no store events
		// while it is disabled.
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	// Offでアンバインド
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	/// <summary>
	/// Releases the billing service binding when the application exits.
	/// </summary>
	void OnApplicationQuit()
	{
		GoogleIAB.unbindService();
	}

	/// <summary>
	/// Moves one step per frame; when a wait state's countdown reaches zero, the flow ends through
	/// purchaseCallBack with that step's timeout result.
	/// </summary>
	void Update()
	{
		if( !IsRunning )
		{
			return;
		}

		switch( this.purchaseState )
		{
		case InAppPurchaseState.IDLE:
			break;

		// サポートしてるかのチェック開始
		case InAppPurchaseState.SUPPORT_CHECK:			
			this.purchaseState = InAppPurchaseState.SUPPORT_CHECK_WAIT;
			supportCheck();
			break;

		// サポートしてるかのチェック完了待ち
		case InAppPurchaseState.SUPPORT_CHECK_WAIT:			
			this.timeOutTimer -= Time.deltaTime;
			if(this.timeOutTimer <= 0)
			{
				purchaseCallBack( PurchaseResult.SUPPORT_CHECK_TIMEOUT );
			}
			break;

		// 課金できる対象製品があるかのチェック開始			
		case InAppPurchaseState.PRODUCT_CHECK:
			// Set before productCheck because productCheck itself moves the state on to
			// PURCHASE_REQUEST; in the other order this line would overwrite that and the machine
			// would sit here until the timeout.
			this.purchaseState = InAppPurchaseState.PRODUCT_CHECK_WAIT;
			productCheck();
			this.timeOutTimer = DEF_WAITING_PRODUCT_CHECK_TIME;			
			break;

		// 課金できる対象製品があるかのチェック完了待ち
		case InAppPurchaseState.PRODUCT_CHECK_WAIT:				
			this.timeOutTimer -= Time.deltaTime;
			if(this.timeOutTimer <= 0)
			{
				purchaseCallBack( PurchaseResult.PRODUCT_CHECK_TIMEOUT );
			}
			break;

		// 購入処理開始
		case InAppPurchaseState.PURCHASE_REQUEST:						
			this.purchaseState = InAppPurchaseState.PURCHASE_REQUEST_WAIT;
			purchaseRequest();
			// The 15 seconds start once purchaseProduct has returned.
			this.timeOutTimer = DEF_WAITING_PURCHASE_REQUEST_TIME;
			break;

		// 購入処理待ち
		case InAppPurchaseState.PURCHASE_REQUEST_WAIT:	
			this.timeOutTimer -= Time.deltaTime;
			if(this.timeOutTimer <= 0)
			{
				purchaseCallBack( PurchaseResult.PURCHASE_REQUEST_TIMEOUT );
			}
			break;

		// レシートチェック開始
		case InAppPurchaseState.VALIDATE_RECEIPT:
			this.purchaseState = InAppPurchaseState.VALIDATE_RECEIPT_WAIT;
			sendReceipt();
			this.timeOutTimer = 15.0f;
			break;

		// レシートチェック待ち
		case InAppPurchaseState.VALIDATE_RECEIPT_WAIT:
			// No countdown here; the state changes only when the Payment reply or failedCallBack
			// runs.
			break;

		// レシート確認完了
		case InAppPurchaseState.VALIDATE_RECEIPT_FINISH:
			// Runs once, since sendReceiptFinish moves the state to PURCHASE_CONSUME_WAIT in the
			// same frame.
			sendReceiptFinish();
			break;

		// 開発者トランザクション完了し、PlayStoreに消費完了のリクエスト待ち
		case InAppPurchaseState.PURCHASE_CONSUME_WAIT:
			this.timeOutTimer -= Time.deltaTime;
			if(this.timeOutTimer <= 0)
			{
				purchaseCallBack( PurchaseResult.PURCHASE_CONSUME_TIMEOUT );
			}
			break;

		// 開発者のリストア完了待ち
		case InAppPurchaseState.RESTORE_WAIT:
			// When this wait runs out it reports RESTORE_FINISH rather than an error.
			this.timeOutTimer -= Time.deltaTime;
			if(this.timeOutTimer <= 0)
			{
				purchaseCallBack( PurchaseResult.RESTORE_FINISH );
			}
			break;

		// 購入完了処理
		case InAppPurchaseState.PURCHASE_FINISH:
			// purchaseFinish ends in purchaseCallBack, which resets the state to IDLE, so it runs
			// once.
			purchaseFinish();
			break;

		}
	}

	private void supportCheck()
	{
				// Rebinds the billing service; the supported or not supported event then sets
				// isSupport.
				GoogleIAB.init( DEF_PUBLIC_KEY );
	}

	// production(本番用)の時、課金対象があるかチェック
	private void productCheck()
	{
		// Goes straight on to the purchase request without querying the store.
		purchaseState = InAppPurchaseState.PURCHASE_REQUEST;
	}

	private void purchaseRequest()
	{
		Debug.Log("kounyu kiashi");

		// 購入イベント開始						
		GoogleIAB.purchaseProduct( workingTaskData.product_id );
		Debug.Log( workingTaskData.product_id );
	}

	private void sendReceipt()
	{		
		// Reloads the saved pending dictionary so the queued purchase's age id and product index
		// can be looked up by product id; with an empty queue it skips straight to
		// VALIDATE_RECEIPT_FINISH.
		var uParam = ModelManager.UserDataModel.uParam;

		loadPurchaseData();

		if(purchaseList.Count == 0)
		{
			Debug.Log("recipt list 0");
			purchaseState = InAppPurchaseState.VALIDATE_RECEIPT_FINISH;
			return;
		}

		gooPurchase = purchaseList [ 0 ];
		// The dictionary indexer throws if no entry was saved under this product id.
		PurchaseAgeData savedAgeData = purchaseAgeDic[ gooPurchase.productId ];

		//サーバーにレシートチェック

		ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.Payment(
				uParam.id,
				uParam.token,
				savedAgeData.productIndex,
				gooPurchase.originalJson,
				gooPurchase.signature,
				savedAgeData.ageID,
				(res) => {
				// The server's stone count and monthly charge update the local user data and the
				// shop display before the consume step is allowed to run.
				ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;
					StoneShopMenu.setData( res.monthly_charge, res.magic_stone );
				purchaseState = InAppPurchaseState.VALIDATE_RECEIPT_FINISH;
				},
				failedCallBack // 通信失敗orタイムアウト後のコールバック
			)
		);						
	}

	// 支払い成功以降の通信失敗時のコールバック
	private void failedCallBack( Dictionary<string,object> dic )
	{
		string ret = string.Empty;
		// Appending to an empty string turns the status value into a string for the switch; the
		// indexer throws if there is no status key.
		ret += dic [ "status" ];
		switch( ret )
		{
		// This status is handled like a success, so the purchase is still consumed and dequeued.
		case "502002": // no transaction
			purchaseState = InAppPurchaseState.VALIDATE_RECEIPT_FINISH;
			break;

		default:
			string message = string.Empty;
			// Pairs are joined with no separator, so status 500 and msg x give "status : 500msg :
			// x".
			foreach(string key in dic.Keys)
			{
				message += key + " : " + dic[key];
			}

			purchaseCallBack( PurchaseResult.VALIDATE_RECEIPT_ERROR,0,message );

			break;
		}
	}

	private void sendReceiptFinish()
	{
		// プレイストアの支払い完了処理開始
		this.purchaseState = InAppPurchaseState.PURCHASE_CONSUME_WAIT;
		// Consumes by product id; the answer arrives as consumePurchaseSucceededEvent or
		// consumePurchaseFailedEvent, and Update times the wait using the 15 seconds set below.
		GoogleIAB.consumeProduct( gooPurchase.productId );
		this.timeOutTimer = 15.0f;
	}

	private void purchaseFinish()
	{
		// consumePurchaseSucceededEvent reports restores itself and sets PURCHASE_FINISH only when
		// isRestoreFlg is false.
		if( isRestoreFlg )
		{
			purchaseCallBack( PurchaseResult.RESTORE_FINISH );
		}
		else
		{
			// The menu is notified before the tracking events below are sent.
			purchaseCallBack( PurchaseResult.PURCHASE_COMPLETE, workingTaskData.number );

			// LTVイベントコード
			var tmpArgs = new Dictionary<string,string>();
			// The price string is the only argument attached to each tracking event.
			tmpArgs[ "_price" ] = workingTaskData.price.ToString();

			// ARTチップ
			switch ( workingTaskData.id )
			{
				case 101:
				ArtWrapper.sendLtv( CvPointId.magicStone_i1, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone1, null, null, tmpArgs );
				break;

				case 201:
				ArtWrapper.sendLtv( CvPointId.magicStone_a1, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone1, null, null, tmpArgs );
				break;

				case 102:
				ArtWrapper.sendLtv( CvPointId.magicStone_i2, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone2, null, null, tmpArgs );
				break;

				case 202:
				ArtWrapper.sendLtv( CvPointId.magicStone_a2, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone2, null, null, tmpArgs );
				break;

				case 103:
				ArtWrapper.sendLtv( CvPointId.magicStone_i3, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone3, null, null, tmpArgs );
				break;

				case 203:
				ArtWrapper.sendLtv( CvPointId.magicStone_a3, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone3, null, null, tmpArgs );
				break;

				case 104:
				ArtWrapper.sendLtv( CvPointId.magicStone_i4, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone4, null, null, tmpArgs );
				break;

				case 204:
				ArtWrapper.sendLtv( CvPointId.magicStone_a4, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone4, null, null, tmpArgs );
				break;

				case 105:
				ArtWrapper.sendLtv( CvPointId.magicStone_i5, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone5, null, null, tmpArgs );
				break;

				case 205:
				ArtWrapper.sendLtv( CvPointId.magicStone_a5, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone5, null, null, tmpArgs );
				break;

				case 106:
				ArtWrapper.sendLtv( CvPointId.magicStone_i6, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone6, null, null, tmpArgs );
				break;

				case 206:
				ArtWrapper.sendLtv( CvPointId.magicStone_a6, null, null, tmpArgs );
				ArtWrapper.sendLtv( CvPointId.magicStone6, null, null, tmpArgs );
				break;
			}
		}
	}

	/// <summary>
	/// Purchase complete awaiting verification.
	/// </summary>
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		// Only logs; the purchase is queued by purchaseSucceededEvent.
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

	// サポートしてるかの確認完了イベント
	void billingSupportedEvent()
	{
		// Also turns off plugin logging and turns on the plugin's automatic signature
		// verification.
		isSupport = true;

		GoogleIAB.enableLogging(false);

		GoogleIAB.setAutoVerifySignatures(true);
	}

	// サポートしてるかの確認失敗イベント
	// billingSupportedEventと排他的なイベント
	void billingNotSupportedEvent( string error )
	{
		isSupport = false;
		
		Debug.Log("billingNotSupportedEvent: " + error + "\n この端末課金できない");
	}

	// プレイストアで実際に課金処理の完了レシートを取得
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "購入完了　レシートじゃ" );
		
		// トランザクションレシートを受け取る
		purchaseList.Add( purchase );
		// Update sends this receipt to the server on the next frame.
		this.purchaseState = InAppPurchaseState.VALIDATE_RECEIPT;
	}

	// 課金制作過程でのエラー(キャンセルorキャンセル時のプログレスバー消去)
	private void purchaseFailedEvent( string error, int data )
	{
		Debug.Log( "購入失敗＠"+error+data );

		switch( data )
		{
		// Code -1005 is handled as a cancel and removes the pending entry saved by startPurchase;
		// any other code is a request error and leaves the entry saved.
		case -1005:
			deletePurchaseData( workingTaskData.product_id );
			purchaseCallBack( PurchaseResult.PURCHASE_REQUEST_CANCEL );
			break;

		default:
			purchaseCallBack( PurchaseResult.PURCHASE_REQUEST_ERROR );
			break;
		}
	}

	// queryInventory AsyncTaskのonPostExecのタイミング成功
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		int count = purchases.Count;

		Debug.Log( "リストアデータ" + count + "件" );

		// An empty inventory clears every saved pending entry; otherwise each purchase is queued,
		// and the flow stops with RESTORE_GET_COMPELTE until startRestoreRecipt restarts the
		// machine.
		if( count == 0 )
		{
			deleteAllPurchaseData();
		}

		for( int i = 0 ; i < count ; i++ )
		{
			purchaseList.Add( purchases[ i ] );
		}

		purchaseCallBack( PurchaseResult.RESTORE_GET_COMPELTE );
	}

	// queryInventory AsyncTaskのonPostExecのタイミング失敗
	void queryInventoryFailedEvent(string error)
	{
		// リストの取得が失敗した場合はこちら
		// 未完了分のトランザクションは無かったと判断し、リストア処理をせず通常処理を終了
		purchaseCallBack( PurchaseResult.RESTORE_FINISH );
	}

	//消費完了の返答
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "消費完了リクエスト成功" );

		// Removes the saved entry and queued purchase for gooPurchase, not for the purchase
		// argument, then validates the next queued receipt or finishes.
		deletePurchaseData( gooPurchase.productId );

		purchaseList.Remove( gooPurchase );
		if( purchaseList.Count != 0 )
		{
			// 次の未完了処理を行う
			purchaseState = InAppPurchaseState.VALIDATE_RECEIPT;
		}
		else
		{
			if( isRestoreFlg )
			{
				Debug.Log( "全リストアの完了" );
				purchaseCallBack( PurchaseResult.RESTORE_FINISH );
				
			}
			else
			{
				// 販売完了イベント
				purchaseState = InAppPurchaseState.PURCHASE_FINISH;
			}
		}
	}

	//消費完了の返答に失敗（ネット環境が悪い
	void consumePurchaseFailedEvent(string error)
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		// The saved entry and the queued purchase are left in place.
		purchaseCallBack( PurchaseResult.PURCHASE_CONSUME_ERROR );
	}

	// 開始エントリ else 追加エントリ
	public static void StartPurchase( MstMagicStone data , int ageID )
	{
		get.startPurchase( data , ageID );
	}

	// 購入メニューから呼ばれる開始点
	private void startPurchase( MstMagicStone data , int _ageID )
	{
		// Without billing support it only shows a popup and returns, leaving the state machine
		// untouched.
		if( !isSupport )
		{
			UIManager.LoadOverlay("PopUpMenu","Overlay",
				(obj) => 
				{
					obj.GetComponent<PopUpMenu>().setMainTextSize( 20 );
				obj.GetComponent<PopUpMenu>().setPopMenu( ()=>{ }, "この端末はGoogle Playにログインしていません。\nGoogle Playにログインして、再度お試しください。",
					"閉じる", true, 350 );
				}
			,false);
			return ;
		}

		// purchaseCallBack hides this mask again when the flow ends.
		UIManager.ConnectingMask( true );

		isRestoreFlg = false;
		IsRunning = true;

		workingTaskData = data;

		// Saved before the request so the age id and product index persist until the purchase is
		// consumed or cancelled; an existing entry for the same product id is kept, not replaced.
		addPurchaseData( _ageID, data.product_id, data.id );

		// 購入イベント開始
		this.purchaseState = InAppPurchaseState.PURCHASE_REQUEST;
	}

	//リストア
	public static void startQueryInventory()
	{
		// Queries the store only for product ids saved as pending, with results arriving in
		// queryInventorySucceededEvent or queryInventoryFailedEvent; with none saved it ends at
		// once with RESTORE_FINISH.
		get.isRestoreFlg = true;
		Debug.Log( "再取得始めました" );
		get.loadPurchaseData();

		if( purchaseAgeDic.Count != 0 )
		{
			string[] purchaseDataKeys = new string[ purchaseAgeDic.Count ];
			int index = 0;
			foreach( string key in purchaseAgeDic.Keys )
			{
				purchaseDataKeys[ index ] = key;
				index++;
			}
			GoogleIAB.queryInventory( purchaseDataKeys );
		}
		else
		{
			Debug.Log( "未完了トランザクション　なし" );
			get.purchaseCallBack( PurchaseResult.RESTORE_FINISH );
		}
	}

	// トランザクション未完了(transaction.begin)のレシートがあったら確認
	public static void startRestoreRecipt()
	{
		// Restarts the receipt loop over whatever purchaseList holds.
		get.IsRunning = true;
		get.isRestoreFlg = true;
		get.purchaseState = InAppPurchaseState.VALIDATE_RECEIPT;
	}

	public static void setCallBackFunction( CallBackFunc _cFunc )
	{
		// Replaces any earlier callback, so only one menu is notified.
		get.cFunc = _cFunc;
	}

	/// <summary>
	/// Ends every flow: stops Update, resets to IDLE, notifies the callback if one is set and hides
	/// the connecting mask; purchaseList and the saved dictionary are left unchanged.
	/// </summary>
	public void purchaseCallBack( PurchaseResult result, int stoneNum = 0, string message = "" )
	{
		IsRunning = false;
		purchaseState = InAppPurchaseState.IDLE;
		if( cFunc != null )
		{
			cFunc( result, stoneNum, message );
		}
		UIManager.ConnectingMask(false);
	}

	/// <summary>
	/// True when purchaseList still holds purchases, false when it is empty.
	/// </summary>
	public static bool completedTransactions
	{
		get
		{
			bool blank = false;
			if( get.purchaseList.Count == 0 )
			{
				blank = false;
			}
			else
			{
				blank = true;
			}
			return blank;
		}
	}

	private void addPurchaseData( int ageID, string productID, int productIndex )
	{
		// Adds and saves only when the product id is not already pending.
		if( !purchaseAgeDic.ContainsKey( productID ) )
		{
			PurchaseAgeData saveData = new PurchaseAgeData( ageID, productID, productIndex );
			purchaseAgeDic[ productID ] = saveData;
			MenuDataModel.Instance.SaveData<Dictionary<string,PurchaseAgeData>>( fileName, ref purchaseAgeDic );
			Debug.Log( "リクエスト!! ついか" + productID );
		}
	}

	private void deletePurchaseData( string productID )
	{
		// Writes nothing when the id is not pending.
		if( purchaseAgeDic.ContainsKey( productID ) )
		{
			purchaseAgeDic.Remove( productID );
			MenuDataModel.Instance.SaveData<Dictionary<string,PurchaseAgeData>>( fileName, ref purchaseAgeDic );
			Debug.Log( "リクエスト!! さくじょ" +productID);
		}
	}

	private void deleteAllPurchaseData()
	{
		Debug.Log( "リクエスト!! ぜんさく" );
		purchaseAgeDic.Clear();
		MenuDataModel.Instance.SaveData<Dictionary<string,PurchaseAgeData>>( fileName, ref purchaseAgeDic );
	}

	private void loadPurchaseData()
	{
		// LoadData gets the static dictionary by ref so it can replace it with the saved data; the
		// pending log runs only when it returns true.
		if( MenuDataModel.Instance.LoadData<Dictionary<string,PurchaseAgeData>>( fileName, ref purchaseAgeDic ) ) 
		{
			// 配列数チェック
			if( purchaseAgeDic.Count != 0 )
			{
				Debug.Log( "未完了の課金トランザクションがあります" );
			}
		}
	}
}
