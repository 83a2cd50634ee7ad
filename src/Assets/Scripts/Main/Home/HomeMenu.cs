/*
 * Runs the home screen: a Unity UI component whose per-frame state machine goes through a version
 * check, a character fetch, the tutorial, the login bonus, actor loading, and waits for avatars
 * and voices, then animates a roster of friends, guests, the user's own characters and NPCs.
 * CreateCharaData builds the homeCharaData roster from the user model. Start rolls each slot's
 * motion kind, lane and starting x. The Home stage of Update moves the actors, swaps friends and
 * guests with waiting ones when they pass a turn point, and keeps each actor's name board over it.
 * The static instance is set in OnOpenUI and cleared in OnDestroy, so static helpers such as
 * updateHome and connectUserData only act while the menu is open. Taps go through OnTap, which
 * plays a greeting voice, may open the friend status overlay, and stops or resumes movement by
 * swapping values between xposValue and moveValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using SpreadSheet.EnumTypes;

public class HomeMenu : UIBase
{
	/// <summary>
	/// States of the Update state machine, in the order they are entered: Start, WaitGetVersion,
	/// WaitGetCharacter, Tutorial, LoginBonus, WaitLoadActor, WaitLoadAvatar, WaitVoice, Home. No
	/// branch moves back to an earlier state, so Home lasts until the menu is destroyed.
	/// </summary>
	enum Mode
	{
		Start = 0,
		WaitGetVersion,
		WaitGetCharacter,
		Tutorial,
		LoginBonus,
		WaitLoadActor,
		WaitLoadAvatar,
		WaitVoice,
		Home,
	}

	//=========================================================================
	//---------------------------------------------------------
	//-- 宣言
	//---------------------------------------------------------
    private const int    UNIT_MAX          = 10;
    private const int    UNIT_MAXCHAR      = 6;
    /// <summary>
    /// X position past which a moving actor is turned to face left and its slot may be given to
    /// another character; the matching left bound is the literal -15 in Update.
    /// </summary>
    private const float  UTURN_X           = 15.0f;  // 折り返しの距離（反対側のx）

	// チュートリアルフラグ
	private bool finishTutorialFlg = false;
	/// <summary>
	/// Reads false when no HomeMenu is open. Update sets the flag when the first-time Home tutorial
	/// opens, and only closeFinishTutorialFlg clears it; the menu, notice and present handlers
	/// check it to log which menu is opened first after the tutorial.
	/// </summary>
	public static bool FinishTutorialFlg {
		get {
			if( instance == null ) return false;
			return instance.finishTutorialFlg;
		}
	}
	/// <summary>
	/// Does nothing when no HomeMenu is open, so it can be called from any screen.
	/// </summary>
	public static void closeFinishTutorialFlg() {
		if( instance == null ) return;
		instance.finishTutorialFlg = false;
	}

	// ホーム情報更新
	public static void updateHome() {
		// Refreshes the present, notice and friend-request badges. Each label is hidden when its
		// count is zero or less and shows the count otherwise; presents = 3 shows "3", presents =
		// 0 hides the label. Returns at once when no menu is open.
		if( instance == null ) return;

		UserParam uParmData = ModelManager.UserDataModel.uParam;

		// プレゼント数
		if( uParmData.presents > 0 ) {
			instance.presentNumLabel.gameObject.SetActive(true);
			instance.presentNumLabel.text = uParmData.presents.ToString();
		}
		else {
			instance.presentNumLabel.gameObject.SetActive(false);
		}

		// お知らせ数
		int NewNewsNum = NoticeMenu.getNewNewsNum();
		if( NewNewsNum > 0 ) {
			instance.noticeNumLabel.gameObject.SetActive(true);
			instance.noticeNumLabel.text = NewNewsNum.ToString();
		}
		else {
			instance.noticeNumLabel.gameObject.SetActive(false);
		}

		// 承認待ち数
		int waitApprovalNum = uParmData.wait_approvals;
		if( waitApprovalNum > 0 ) {
			instance.friendRequestNumLabel.gameObject.SetActive(true);
			instance.friendRequestNumLabel.text = waitApprovalNum.ToString();
		}
		else {
			instance.friendRequestNumLabel.gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// ホーム情報を取得する
	/// </summary>
	/// <returns></returns>
	public static IEnumerator connectUserData () {
		// The response replaces the whole UserParam reference, so the old token and guid are read
		// first and written back afterwards; without this the next request would go out with the
		// response's token and guid. updateHome then refreshes the badges from the new data.
		yield return ModelManager.SetCoroutine( ModelManager.MenuDataModel.GetUser( (UserParam res) =>
		{
			// ホーム情報を更新
			UserParam header = ModelManager.UserDataModel.uParam;
			string nowToken = header.token;
			string nowGuid = header.guid;
			ModelManager.UserDataModel.uParam = res;
			ModelManager.UserDataModel.uParam.token = nowToken;	// トークンは保持しておく
			ModelManager.UserDataModel.uParam.guid = nowGuid;	// GUIDも保持しておく

			updateHome();
		} ));

		// Needs an open HomeMenu, because this branch dereferences instance. selectBannerParam is
		// set only after the poster load finishes, so onTapHomePoster ignores taps until then.
		if( ModelManager.UserDataModel.uParam.bannerParam != null ) {
			// ポスター読み込み
			BannerParam newBannerParam = ModelManager.UserDataModel.uParam.bannerParam;
			yield return instance.StartCoroutine( instance.loadHomePoster(newBannerParam.banner) );
			instance.selectBannerParam = newBannerParam;
		}
		else {
			Debug.Log("バナーデータがありまっせん");
		}
	}




    [SerializeField]
    private UILabel dev_UserIDLabel;

    /// <summary>
    /// Only the Length of this array (11) is read in this file; Start uses it to size playerActor.
    /// </summary>
    private ActorName[] PartyActor = new ActorName[11] {
		ActorName.LILY , ActorName.ROWE	,
		ActorName.DASENKA , ActorName.SINGH , ActorName.RANATE	,
		ActorName.ALBERT , ActorName.FRITZ , ActorName.GAUDI , ActorName.XENA , ActorName.NUNNALLY ,
		ActorName.KLUGER
	};

	/// <summary>
	/// Set in OnOpenUI and cleared in OnDestroy. Every static helper here checks it or needs it to
	/// be non-null.
	/// </summary>
	public static HomeMenu instance = null;

    
    [SerializeField]
    private UnityEngine.Camera _NowMainCamera;
    
    [SerializeField]
    private UISprite _SpriteDot;

	[SerializeField]
	private UISprite _Notice;

	[SerializeField]
	private GameObject _Folder;
	
	[SerializeField]
	private UIButton _story;

    [SerializeField]
    private GameObject _FolderChar;

    [SerializeField]
    private PinchSystem _PinchSys;

    [SerializeField]
    private SwipeObject _SwipeObj;
    

	[SerializeField]
	private UILabel presentNumLabel;

	[SerializeField]
	private UILabel noticeNumLabel;

	[SerializeField]
	private UILabel friendRequestNumLabel;


	[SerializeField]
	private GameObject playerLight;

	/// <summary>
	/// Motion kind for each slot: 0 stands still, and 1 and 2 move sideways (the comments in Update
	/// call 2 WALK and 1 BOUNCE). Start rolls only slots 0 to 5, so slots 6 to 9 keep the default
	/// 0.
	/// </summary>
	private int[]  motionID = new int[UNIT_MAX];

	[SerializeField]
	private RuntimeAnimatorController _HomeAnimatorController = null;
	private RuntimeAnimatorController HomeAnimatorController { get{ return this._HomeAnimatorController; } }
	
	/// <summary>
	/// Lane within a motion kind, handed out by Start: standing slots get 0 and 1, kind 2 gets 2
	/// and 3, kind 1 gets 4 and 5. The lane picks the actor's z depth and its label and sprite
	/// depths in the Home stage.
	/// </summary>
	private int[] motionPosID = new int[UNIT_MAX];     // ここにでるかを決める
	private UnityEngine.GameObject[] optionBoard = new UnityEngine.GameObject[UNIT_MAX];
	private UnityEngine.GameObject[] optionBoardChild = new UnityEngine.GameObject[UNIT_MAX];
	private UnityEngine.GameObject[] optionBoardChild2 = new UnityEngine.GameObject[UNIT_MAX];
	private UnityEngine.GameObject[] optionBoardChild3 = new UnityEngine.GameObject[UNIT_MAX];
	/// <summary>
	/// moveValue holds each slot's signed speed as saved by OnTap; it is copied back into xposValue
	/// to resume actors after a tap stopped one of them.
	/// </summary>
	private float[] moveValue = new float[UNIT_MAX];
	private float[] moveValue2 = new float[UNIT_MAX];

	private List<HomeCharaData> homeCharaData = new List<HomeCharaData>();
	/// <summary>
	/// One roster slot. Friends and guests carry param, the user's own characters carry ucparam,
	/// and NPCs carry neither. OnTap and CreatePlayer rely on this null pattern to choose a body
	/// and a voice ID.
	/// </summary>
	class HomeCharaData {
		public int    index;	// パーティーキャラのインデックス
		public int    type;		// 0:パーティー、 1:ゲスト、 2:ランダムキャラ、 3:NPC
		public OtherUserParam param;
		public UserCharacterParam ucparam;
		public ActorName character;
		/// <summary>
		/// The index argument is stored but not read back in this file; slots are addressed by
		/// their list position.
		/// </summary>
		public HomeCharaData(int _index , int _type , OtherUserParam _param , UserCharacterParam _ucparam , ActorName _character ) {
			index = _index;
			type = _type;		// 0:パーティー、 1:ゲスト、 2:ランダムキャラ、 3:NPC
			param = _param;
			ucparam = _ucparam ;
			character = _character ;
		}
	}

	/// <summary>
	/// xpos is each slot's current x; zzpos is written per direction but not used for placement;
	/// setValue is the unsigned per-frame speed; xposValue is the signed step added to xpos each
	/// frame, zero for standing actors.
	/// </summary>
	private float[] xpos;
	private float[] zzpos;
	private float[] setValue;
    private float[] xposValue;    // 増減値

	/// <summary>
	/// Per-slot NPC ordinal (0, 1, 2), or -1 for non-NPC slots. WaitLoadActor fills it, and the
	/// Home stage uses it to put each NPC at a fixed spot.
	/// </summary>
	private int[]  npcNum;
	
	/// <summary>
	/// Stays Review until GetVersionCallback stores the server status; openMenu shows the serial
	/// button only when the status is Running.
	/// </summary>
	private VersionInfoType versionStatus = VersionInfoType.Review;

	/// <summary>
	/// Created empty in Start and not filled in this file.
	/// </summary>
	public static List<ActorName> GetListActorNameData;

    // 待機モード用
    private Mode nowMode = Mode.Start;
	private const int MAX_FRIENDS = 3;
	private const int MAX_GUESTS = 3;
	private const int MAX_PLAYER = 3;
	private const int MAX_NPC = 3;
    private ActorMenuPlayer[] playerActor;
    /// <summary>
    /// Set before each server request and cleared by its callback; the WaitGetVersion and
    /// WaitGetCharacter stages advance only once it is false.
    /// </summary>
    private bool isConnecting = false;
    private float numtest;
    /// <summary>
    /// The friend pools: friendsAllDataCopy is every friend in rotated order, friendsFixData are
    /// the friends shown at first, and friendsOutData holds the rest, swapping entries with friends
    /// who walk off screen.
    /// </summary>
    private OtherUserParam[] friendsAllDataCopy;    // フレンド準備段階処理リスト
    private OtherUserParam[] friendsFixData;        // フレンド処理リスト
    private OtherUserParam[] friendsOutData;        // フレンド待機リスト
    private OtherUserParam[] guestsAllDataCopy;     // ゲスト準備段階処理リスト
    private OtherUserParam[] guestsFixData;         // ゲスト処理リスト
    private OtherUserParam[] guestsOutData;         // ゲスト待機リスト
    private UserCharacterParam[] playersFixData;    // プレイヤー処理リスト
    /// <summary>
    /// The trimmed guest and own-character lists. Their lengths are the guestsNum and playersNum
    /// left after CreateCharaData cuts the roster down.
    /// </summary>
    private OtherUserParam[] guestsFixDataCopy;     // ゲスト処理リスト(コピー)
    private  UserCharacterParam[] playersFixDataCopy; // プレイヤー処理リスト(コピー)
    private int guestsNum;                          // ゲスト表示人数
    private int playersNum;                         // プレイヤー表示人数
    private int npcsNum;                            // NPC表示人数
    private ActorName[] friendsFixDataName;         // フレンドの名前リスト
    private ActorName[] guestsFixDataName;          // ゲストの名前リスト
    private ActorName[] playersFixDataName;         // プレイヤーの名前リスト
    private ActorName[] npcsFixDataName;            // NPCの名前リスト
    /// <summary>
    /// Position in homeCharaData where NPC slots begin; npcsFixDataName[i - npcStartIndex] gives
    /// the name for NPC slot i.
    /// </summary>
    private int npcStartIndex;                      // NPC追加スタートインデックス
    /// <summary>
    /// Set only when the restore popup starts a restore, so the completion popup appears only for a
    /// restore started that way.
    /// </summary>
    private bool isRestoreFlg = false;				// リストアを行ったかどうか
    private int npcCount = 0;
	
	//=========================================================================
	//---------------------------------------------------------
	//-- スタートアップ
	//---------------------------------------------------------

	
    /// <summary>
    /// OnOpenUI
    /// </summary>

	//=========================================================================
	//---------------------------------------------------------
	//-- スタートアップ演出
	//---------------------------------------------------------
    public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

        // Set before anything else, because connectUserData below reaches the menu through
        // instance.
        instance = this;

		SoundManager.PlayBGM( BgmNo.HOME, 0 );

		InitMenu();

		// Clears the pending voice key so no greeting from an earlier screen carries over.
		SoundManager.voiceDataSet = string.Empty;

		UserParam uParmData = ModelManager.UserDataModel.uParam;

		// Poster and collider stay hidden until loadHomePoster actually gets a texture.
		eventPosterMain.SetActive(false);
		eventPosterCollider.SetActive(false);
		
		dev_UserIDLabel.gameObject.SetActive( false );
		presentNumLabel.gameObject.SetActive( false );
		// ログインボーナスを受け取っていればホーム情報を取得する
		if (!(ModelManager.UserDataModel.uParam.login_bonus_time.Equals(null) || ModelManager.UserDataModel.uParam.login_bonus_time < System.DateTime.Today))
		{
            // Runs only when login_bonus_time is set and not earlier than today, the reverse of
            // the test in the Tutorial stage that opens the login bonus overlay.
            yield return StartCoroutine( connectUserData() );
        }

		// Keeps the connecting mask from being removed automatically; the WaitGetCharacter stage
		// removes it and sets this back to true.
		MenuDataModel.Instance.IsAutoDeleteConnetingMask = false;
		
        // The Start stage of Update waits for this flag, so no server request goes out before the
        // open sequence above has finished.
        Initialized = true;
	}

	/// <summary>
	/// 購入処理再開
	/// </summary>
	/// <returns></returns>
	void restoreCallBack( PurchaseResult result, int stoneNum, string message ) {
		// Purchase callback registered in the LoginBonus stage. The mask is removed first for
		// every result. RESTORE_GET_COMPELTE with unfinished transactions sets isRestoreFlg and
		// offers a popup whose button masks the screen and starts the receipt restore.
		// RESTORE_FINISH refreshes the header and, only for that restore, shows the completion
		// popup and unregisters the callback. PURCHASE_COMPLETE only refreshes the header; other
		// results do nothing further.
		UIManager.ConnectingMask( false );
		switch( result ) {
		case PurchaseResult.RESTORE_FINISH:
			//●リストア処理が終わったので結果を表示したり最新データを取得したりする処理
			DefaultHeader.HeaderUpdate();

			// リストアをユーザーが選択した場合
			if( isRestoreFlg ) {
				UIManager.LoadOverlay("PopUpMenu",
				                      "Overlay",
				                      delegate(GameObject obj){
											PopUpMenu popUpMenu = obj.GetComponent<PopUpMenu>();

											popUpMenu.setPopMenu("正しく購入処理が完了しました。", "閉じる", true, 350 );
											PurchaseManager.setCallBackFunction( null );
										});
			}
			break;
		case PurchaseResult.RESTORE_GET_COMPELTE:
			if( PurchaseManager.completedTransactions == false ) {
				// リストアする
				isRestoreFlg = true;
				UIManager.LoadOverlay("PopUpMenu",
				                      "Overlay",
				                      delegate(GameObject obj){
											PopUpMenu popUpMenu = obj.GetComponent<PopUpMenu>();

											popUpMenu.setPopMenu( () => {
												UIManager.ConnectingMask( true );
												PurchaseManager.startRestoreRecipt();
											} , "購入処理中にエラーが発生した可能性がある為\n再取得を開始をします。", "閉じる", true, 350 );
										});
			}
			break;
		case PurchaseResult.PURCHASE_COMPLETE:
			DefaultHeader.HeaderUpdate();
			break;
		}
	}

	/// <summary>
	/// Costume number for each slot, written by setCos and passed by PlayHomeVoice to choose
	/// costume-specific greeting lines.
	/// </summary>
	public static int[] charCosSet = new int[UNIT_MAX];

	public static string copyData = string.Empty;

	private static bool testFlag = false;

	private static int[] ActorNameID = new int[UNIT_MAX];

	/// <summary>
	/// Draws an NPC name from 1001 to 1005 (the integer Random.Range excludes its upper bound) for
	/// data[num1], and draws again by recursion when the value already appears in data[0..num1-1].
	/// It acts only when num1 &lt; num0 and returns the same array. For example, with data[0] =
	/// 1003 and num1 = 1, a draw of 1003 is rejected, and a later draw of 1005 is stored in
	/// data[1]. Callers pass num0 of at most 3, so a free value remains among the five.
	/// </summary>
	public static ActorName[] randNumSet( int num0, int num1, ActorName[] data ) {
		
		int setValueNum = 0;
		setValueNum = UnityEngine.Random.Range( 1001 , (1001+5) );
		
		bool setValueCheck = false;
		for( int arrayNumCheck = 0 ; arrayNumCheck < num0 ; arrayNumCheck++ ) {
			if( num1 == arrayNumCheck ) {
				for( int i = 0 ; i < num1 ; i++ ) {
					if( data[i] == (ActorName)setValueNum ) {
						setValueCheck = true;
						break;
					}
				}
				if( !setValueCheck ) {
					data[num1] = (ActorName)setValueNum;
				}
				else {
					randNumSet( num0 , num1 , data );
				}
				break;
			}
			else {
				continue;
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Static counters that cap each motion kind at two slots during randMotionSet. Start resets
	/// them before rolling, because static values persist across menu instances.
	/// </summary>
	public static int checkCaseStandCount = 0;
	public static int checkCaseWalkCount = 0;
	public static int checkCaseRunCount = 0;
	private const int STAND_MAX_MOTION_DATA = 2;
	private const int WALK_MAX_MOTION_DATA = 2;
	private const int RUN_MAX_MOTION_DATA = 2;

	/// <summary>
	/// Draws a motion kind from 0 to 2 and stores it in data[num] if that kind has fewer than two
	/// uses; otherwise it draws again by recursion. The caps add up to six, so after a reset, six
	/// calls give exactly two slots of each kind. Callers must make at most six calls between
	/// resets, since every kind is full after that.
	/// </summary>
	public static int[] randMotionSet( int[] data , int num ) {
		
		int setValueNum = UnityEngine.Random.Range( 0 , 3 );
		if( setValueNum == 0 ) {
			if( checkCaseStandCount < STAND_MAX_MOTION_DATA ) {
				checkCaseStandCount++;
				data[num] = setValueNum;
			}
			else {
				randMotionSet( data , num );
			}
		}
		else if( setValueNum == 1 ) {
			if( checkCaseWalkCount < WALK_MAX_MOTION_DATA ) {
				checkCaseWalkCount++;
				data[num] = setValueNum;
			}
			else {
				randMotionSet( data , num );
			}
		}
		else if( setValueNum == 2 ) {
			if( checkCaseRunCount < RUN_MAX_MOTION_DATA ) {
				checkCaseRunCount++;
				data[num] = setValueNum;
			}
			else {
				randMotionSet( data , num );
			}
		}
		
		return data;
	}

    /// <summary>
    /// OnCloseUI
    /// </summary>
    public override IEnumerator OnCloseUI()
    {
        // Lets the connecting mask be removed automatically again, then waits for voice loading,
        // giving up after about 30 seconds of frame time, before clearing the voice cache and
        // unloading voices. The menu finishes closing only after the requested unused-asset
        // release is done.
        base.OnCloseUI();

		MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;

        // ボイス読み込み待ち
		float timer = 30.0f;
		while( !SoundManager.LoadEnd() ) {
			timer -= Time.deltaTime;
			if( timer < 0 ) break;
			yield return null;
		}

		// 再生中の音声止める
		homeVoiceData.Clear();
		SoundManager.UnloadVoice();

        AvatarPartsManager.ReqReleaseUnusedAssets();
		while( AvatarPartsManager.ReqUnload ) {
			yield return null;
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	protected override void OnDestroy()
	{
		// Releases the actor material registered in Start, then clears instance so the static
		// helpers turn into no-ops.
		base.OnDestroy();

		AvatarPartsManager.ClearActorMaterial();

		instance = null;
	}

	//=========================================================================
	//---------------------------------------------------------
	//-- Unityスタートアップ
	//---------------------------------------------------------

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();

		// The spotlight clone is parented under the character folder and registered as the actor
		// material source; OnDestroy clears it.
		GameObject spotLight = (GameObject)GameObject.Instantiate( playerLight );
		spotLight.transform.parent = _FolderChar.transform;
		AvatarPartsManager.SetActorMaterial( spotLight );

		// Sized from PartyActor, 11 entries, while the Home loop uses at most UNIT_MAX slots.
		playerActor = new ActorMenuPlayer[PartyActor.Length];

		GetListActorNameData = new List<ActorName>();

        // スタートポジション
        xpos         = new float[UNIT_MAX];
		zzpos        = new float[UNIT_MAX];
		xposValue    = new float[UNIT_MAX];
		setValue     = new float[UNIT_MAX];
		
		// Must be reset before the rolls below, because randMotionSet keeps its caps in these
		// static counters.
		checkCaseStandCount    = 0;
		checkCaseWalkCount    = 0;
		checkCaseRunCount     = 0;

		// First lane for each motion kind. With two slots per kind, standing slots end on lanes 0
		// and 1, kind 2 on 2 and 3, and kind 1 on 4 and 5.
		int motionStandHigh  = 0;
		int motionWalkHigh   = 2;
		int motionBounceHigh = 4;

		// Six motion rolls fill slots 0 to 5; npcNum has the same six entries.
		npcNum = new int[6];
		for( int d = 0 ; d < 6 ; d++ ) {
			motionID = randMotionSet( motionID , d );
			if( motionID[d] == 0 ) {
				motionPosID[d] = motionStandHigh;
				motionStandHigh++;
			}
			else if( motionID[d] == 2 ) {
				motionPosID[d] = motionWalkHigh;
				motionWalkHigh++;
			}
			else if( motionID[d] == 1 ) {
				motionPosID[d] = motionBounceHigh;
				motionBounceHigh++;
			}
		}
		
		// Slots with kind 2 get speed 0.05, all others 0.01. Even slots move right and odd slots
		// move left, while standing slots keep an xposValue of 0. Even boards get sprite depth 2
		// and odd boards depth 1.
		for( int i = 0 ; i < UNIT_MAX ; i++ ) {
			if( motionID[i] == 2 ) {  // WALKのタグに対しては差分量を多くする
				setValue[i] = 0.05f;
			}
			else {
				setValue[i] = 0.01f;
			}
			if( i % 2 == 0 ) {
				if( motionID[i] == 1 || motionID[i] == 2 ) {
					xposValue[i] = setValue[i];
				}
				optionBoard[i]      = _Folder.transform.GetChild (i).gameObject;
				optionBoardChild[i] = (optionBoard[i].transform.GetChild(0)).gameObject;
				optionBoardChild[i].GetComponent<UISprite>().depth = ( 2 );
			}
			else {
				if( motionID[i] == 1 || motionID[i] == 2 ) {
					xposValue[i] = -setValue[i];
				}
				optionBoard[i]      = _Folder.transform.GetChild (i).gameObject;
				optionBoardChild[i] = (optionBoard[i].transform.GetChild(0)).gameObject;
				optionBoardChild[i].GetComponent<UISprite>().depth = ( 1 );
			}
			zzpos[i] = 0.0f;
			// The integer overload excludes the upper bound, so the start x is a whole number from
			// -10 to 9.
			xpos[i] = UnityEngine.Random.Range( -UNIT_MAX , UNIT_MAX );
			// [jCollision] 衝突判定
			for( int x = 0 ; x < (UNIT_MAX-1) ; x++ ) {
				for( int c = 0 ; c < UNIT_MAX ; c++ ) {
					if( i == ( c ) ) continue;
					if( xpos[i] == xpos[c] ) {
						if( xpos[i] == 10.0f ) {
							xpos[i] = -10.0f;
						}
						else {
							xpos[i] = xpos[i] + 1.0f;
						}
					}
				}
			}
			// Initial offset for the board's first child by direction: y 70 when moving right, y
			// 90 when moving left; standing slots keep their default.
			if( xposValue[i] > 0.0f ) {
				optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3(0.0f, 70.0f, 0.0f);
				optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.25f, 0.0f);
			}
			else if( xposValue[i] < 0.0f ) {
				optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3(0.0f, 90.0f, 0.0f);
				optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f, 0.25f, 0.0f);
			}
		}
		// Every board is hidden until the Home stage shows it over its actor.
		for( int e = 0 ; e < UNIT_MAX ; e++ ) {
			if( optionBoard[e] != null ) {
				optionBoard[e].SetActive(false);
			}
		}
		// Child 1 of each board, the info menu, starts hidden; the Home stage turns it on only for
		// friend and guest slots.
		for( int y = 0 ; y < UNIT_MAX ; y++ ) {
			optionBoard[y]      = _Folder.transform.GetChild(y).gameObject;
			(optionBoard[y].transform.GetChild (1)).gameObject.SetActive(false);
		}

		// ボイス管理用
		for( int i = 0 ; i < 6 ; i++ ) {
			voiceConstDataBool[i] = 0;
			voiceConstDataCopyBool[i] = -1;
		}
    }
	
	private static int[] voiceConstDataBool = new int[6];
	private static int[] voiceConstDataCopyBool = new int[6];


    /// <summary>
    /// Sets UI depths on slot index of obj for one slot. NPC and own-character slots (types 2 and
    /// 3) have their label directly under the slot. Friend and guest slots (types 0 and 1) have it
    /// under child 1 and also size and layer the infoMenu sprite. depth0 and depth1 go to the label
    /// and depth2 and depth3 to the sprite, chosen by motion kind and lane. Types 2 and 3 match
    /// kind 1 lanes as 5 to depth0 and 4 to depth1, while types 0 and 1 use 4 to depth0 and 5 to
    /// depth1. A null or empty list does nothing.
    /// </summary>
    private void homeCharaDataSetName( List<HomeCharaData> charaData , int index , GameObject obj , int motionIdType, int motionPosId , int depth0 , int depth1 , int depth2 , int depth3 ) {
            if( charaData != null && charaData.Count > 0 ) {
			
    			if( charaData[index].type == 2 || charaData[index].type == 3 ) {	// ランダムキャラorNPCだったら
    				switch( charaData[index].type ) {
    					case 2:
    					case 3:
		    				if( obj != null ) {
		    					UnityEngine.Transform objChild = obj.transform.GetChild(index);
		    					if( objChild != null ) {
		    						objChild = objChild.FindChild( "Label" );
		    						if( objChild != null ) {
		    							UILabel uiLabel = objChild.gameObject.GetComponent<UILabel>();
		    							if( uiLabel != null ) {
		    								switch( motionIdType ) {
		    								case 0:
		    									uiLabel.depth = depth0;
		    									break;
		    								case 2:
		    									if( motionPosId    == 2 ) {
		    										uiLabel.depth = depth0;
		    									}
		    									else if( motionPosId == 3 ) {
		    										uiLabel.depth = depth1;
		    									}
		    									break;
		    								case 1:
		    									if( motionPosId    == 5 ) {
		    										uiLabel.depth = depth0;
		    									}
		    									else if( motionPosId == 4 ) {
		    										uiLabel.depth = depth1;
		    									}
		    									break;
		    								}

		    							}
		    						}
		    					}
		    				}
		    			break;
	    			}
	    		}
	    		else {
	    			// 表示文字数によってオプションメニューの横幅可変
	    			int textLength = 0;

	    			switch( charaData[index].type ) {
						case 0:	// プレイヤー
						case 1:	// ゲスト
			    			if( obj != null ) {
			    				UnityEngine.Transform objChildChild = ((obj.transform.GetChild(index)).transform.GetChild(1));
			    				if( objChildChild != null ) {
			    					objChildChild = objChildChild.FindChild( "Label" );
			    					if( objChildChild != null ) {
			    						UILabel uiLabel = objChildChild.gameObject.GetComponent<UILabel>();
			    						if( uiLabel != null ) {
			    							switch( motionIdType ) {
			    							case 0:
			    								uiLabel.depth = depth0;
			    								break;
			    							case 2:
			    								if( motionPosId    == 2 ) {
			    									uiLabel.depth = depth0;
			    								}
			    								else if( motionPosId == 3 ) {
			    									uiLabel.depth = depth1;
			    								}
			    								break;
			    							case 1:
			    								if( motionPosId    == 4 ) {
			    									uiLabel.depth = depth0;
			    								}
			    								else if( motionPosId == 5 ) {
			    									uiLabel.depth = depth1;
			    								}
			    								break;
			    							}
			    							
			    							// 表示文字数によってオプションメニューの横幅可変
			    							if( uiLabel.text.Length < 5 ) {
			    								textLength = 140;
			    							}
			    							else {
			    								textLength = ((uiLabel.text.Length) * 18) + 50;
			    							}
			    						}
			    					}
			    				}
			    				UnityEngine.Transform objChild = obj.transform.GetChild(index);
			    				if( objChild != null ) {
			    					objChild = objChild.FindChild( "infoMenu" );
			    					if( objChild != null ) {
			    						UISprite uiSprite = objChild.gameObject.GetComponent<UISprite>();
			    						if( uiSprite != null ) {
			    							uiSprite.width    = textLength;
			    							switch( motionIdType ) {
			    							case 0:
			    								uiSprite.depth = depth2;
			    								break;
			    							case 2:
			    								if( motionPosId    == 2 ) {
			    									uiSprite.depth = depth2;
			    								}
			    								else if( motionPosId == 3 ) {
			    									uiSprite.depth = depth3;
			    								}
			    								break;
			    							case 1:
			    								if( motionPosId    == 4 ) {
			    									uiSprite.depth = depth2;
			    								}
			    								else if( motionPosId == 5 ) {
			    									uiSprite.depth = depth3;
			    								}
			    								break;
			    							}
			    						}
			    					}
			    				}
				   				
			    			}
		    			break;
    				}
    			}
    		}
    		
    }
    
	/// <summary>
	/// Moves the poster's tap collider to match the 3D poster: the poster's position goes through
	/// the main camera into viewport space, then into UI camera world space with z set to 0. Its
	/// scale follows the pinch zoom size, and it runs every frame so the collider follows zooming.
	/// </summary>
	void setPosterCollider() {
		// ポスターコライダー配置
		Vector3 newVec = _NowMainCamera.WorldToViewportPoint(eventPosterObj.transform.position);
		newVec = UICamera.mainCamera.ViewportToWorldPoint(newVec);
		newVec.z = 0;
		eventPosterCollider.transform.position = newVec;
		eventPosterCollider.transform.localScale = Vector3.one*PinchSystem.getOffsetSize();
	}

	[SerializeField]
	private GameObject eventPosterObj;
	[SerializeField]
	private GameObject eventPosterMain;
	[SerializeField]
	private GameObject eventPosterCollider;

	private BannerParam selectBannerParam;
	/// <summary>
	/// Ignored while any overlay is open, before a banner has been loaded, or when the banner's
	/// action is 1000; otherwise plays the decide sound and opens the poster popup with the loaded
	/// banner.
	/// </summary>
	public void onTapHomePoster() {
		if(UIManager.overLayCnt != 0) { return; }
		if( selectBannerParam == null ) return;
		if( selectBannerParam.action == 1000 ) return;

		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.LoadOverlay( "HomePosterPopUpMenu",
		                                      "Overlay",
		                                      delegate(GameObject menu){
													menu.GetComponent<HomePosterPopUpMenu>().setBannerParam(selectBannerParam);
												} );
	}

	/// <summary>
	/// ホームポスター読み込み
	/// </summary>
	private IEnumerator loadHomePoster( string fileName ) {
		// Loads the asset bundle named by the prefix plus the banner's file name and takes its
		// main asset as a texture. The poster and collider are shown only when that texture is
		// non-null; otherwise they stay hidden from OnOpenUI.
		Texture loadTex = null;
		string firstPath = "EventBanner_home_";
		List<string> loadList = new List<string>();
		loadList.Add( firstPath + fileName );
		yield return AssetBundleManager.LoadAssetsStart( loadList , (string filename, AssetBundle ab) => {
			loadTex = ab.mainAsset as Texture;
		} );
		if( loadTex != null ) {
			eventPosterMain.SetActive(true);
			eventPosterCollider.SetActive(true);
			eventPosterMain.renderer.material.mainTexture = loadTex;
		}
	}

    protected override void Update()
    {
		// オーバーレイしたらスクロールを殺す
		if(UIManager.overLayCnt==0) {
			// Swipe and pinch are turned off while any overlay is open, so gestures in a popup
			// don't scroll or zoom the home scene.
			_SwipeObj.isEnable = true;
			_PinchSys.isEnable = true;
		}
		else {
			_SwipeObj.isEnable = false;
			_PinchSys.isEnable = false;
		}
		
		// Called before the state switch so the poster collider tracks the camera in every mode.
		setPosterCollider();

		switch( nowMode ) {
		// Waits for OnOpenUI to finish. The version request goes out only when a UserParam exists,
		// but the state moves on either way; without a request isConnecting stays false, so the
		// next frame starts the character request at once.
		case Mode.Start:
			if( Initialized ) {
				UIManager.ConnectingMask( true );
				if( ModelManager.UserDataModel.uParam != null ) {
					isConnecting = true;
					StartCoroutine( MenuDataModel.Instance.GetVersionInfo( "2.0.0" ,
					                                                      GetVersionCallback , null ) );
				}
				nowMode = Mode.WaitGetVersion;
			}
			break;
		case Mode.WaitGetVersion:
			// GetVersionCallback clears isConnecting; only then does the character request go out.
			if( !isConnecting ) {
				isConnecting = true;
				StartCoroutine( MenuDataModel.Instance.GetCharacters( ModelManager.UserDataModel.uParam.id ,
				                                                     ModelManager.UserDataModel.uParam.token ,
				                                                     GetCharacterCallback ) );
				nowMode = Mode.WaitGetCharacter;
			}
			break;
		case Mode.WaitGetCharacter:
			// Once GetCharacterCallback has stored the characters, the roster is built from them,
			// the mask is removed and the automatic mask removal comes back on. The first visit
			// opens the Home tutorial and sets finishTutorialFlg.
			if ( !isConnecting )
			{
				// 抽選データ作成
				if( instance ) {
					instance.CreateCharaData();
				}
				
				UIManager.ConnectingMask( false );

				MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;

				// チュートリアル中か
				if ( TutorialManager.IsFirst( TutorialKind.Home ) )
				{
					finishTutorialFlg = true;	// close後にCheckButtonEnabledViewを実装する為ここでフラグを立てている
					TutorialManager.OpenTutorialMenu( TutorialKind.Home , true );
				}
				nowMode = Mode.Tutorial;
			}
			break;
		case Mode.Tutorial:
			// Waits until the tutorial has closed, then opens the login bonus overlay when
			// login_bonus_time is unset or earlier than today.
			if ( !TutorialManager.IsOpening )
			{
				// ログインボーナスを受け取っていなければログインボーナス画面を表示する
				if (ModelManager.UserDataModel.uParam.login_bonus_time.Equals(null) || ModelManager.UserDataModel.uParam.login_bonus_time < System.DateTime.Today)
				{
					UIManager.LoadOverlay("LoginBonusMenu",
						                      "Overlay",
						                      null);
				}
				nowMode = Mode.LoginBonus;
			}
			break;
			
		case Mode.LoginBonus:
			// Waits until no overlay is open, so the login bonus menu has closed, before
			// registering the purchase callback, querying inventory and starting the fixed actor
			// loads.
			if( UIManager.overLayCnt == 0 ) {
				PurchaseManager.setCallBackFunction( restoreCallBack );
				PurchaseManager.startQueryInventory();

				// NPCはLoadActorでやらないと起動すぐだとダウンロードが間に合わない為ここで読み込む
				ActorManager.LoadActor( ActorName.MENU_PLAYER );
				ActorManager.LoadActor( ActorName.GAUDI );
				ActorManager.LoadActor( ActorName.FRITZ );
				ActorManager.LoadActor( ActorName.XENA );
				ActorManager.LoadActor( ActorName.NUNNALLY );
				ActorManager.LoadActor( ActorName.POPOTA );
				
				nowMode = Mode.WaitLoadActor;
			}
			break;
		case Mode.WaitLoadActor:
			// Waits until asset bundles and actors have finished loading and the roster is not
			// empty, then creates one actor per roster slot. Every actor spawns at (-15, 0, -7);
			// the Home stage moves it each frame. charSet records each slot's character ID for
			// voices.
			if(!AssetBundleManager.NowLoading && !ActorManager.IsLoading() && homeCharaData.Count > 0) {
				ActorName name = ActorName.NONE;
				for( int i = 0; i < homeCharaData.Count; i++ ) {
					npcNum[i] = -1;
					switch( homeCharaData[i].type ) {	// 0:パーティー、 1:ゲスト、 2:ランダムキャラ、 3:NPC
					case 0:   // パーティー
					case 1:   // ゲスト
						name = homeCharaData[i].character;
						// Kind 2 speed by character, e.g. SINGH moves 0.08 per frame; characters
						// not listed keep the 0.05 from Start.
						if( motionID[i] == 2 ) {  // WALKのタグに対しては差分量を多くする
							switch( name ) {
							case ActorName.LILY:     setValue[i] = 0.065f; break;
							case ActorName.ROWE:     setValue[i] = 0.07f;  break;
							case ActorName.DASENKA:  setValue[i] = 0.06f;  break;
							case ActorName.SINGH:    setValue[i] = 0.08f;  break;
							case ActorName.RANATE:   setValue[i] = 0.07f;  break;
							case ActorName.ALBERT:   setValue[i] = 0.065f; break;
							}
						}
						playerActor[i] = CreatePlayer( i , homeCharaData[i].param , null , name , -15.0f , 0.0f , -7.0f );
						SoundManager.charSet[i] = (int)name;
						break;
					case 2:   // ランダムキャラ
						name = (ActorName)homeCharaData[i].ucparam.character_id;
						if( motionID[i] == 2 ) {  // WALKのタグに対しては差分量を多くする
							switch( name ) {
							case ActorName.LILY:     setValue[i] = 0.065f; break;
							case ActorName.ROWE:     setValue[i] = 0.07f;  break;
							case ActorName.DASENKA:  setValue[i] = 0.06f;  break;
							case ActorName.SINGH:    setValue[i] = 0.08f;  break;
							case ActorName.RANATE:   setValue[i] = 0.07f;  break;
							case ActorName.ALBERT:   setValue[i] = 0.065f; break;
							}
						}
						playerActor[i] = CreatePlayer( i , null , homeCharaData[i].ucparam , name , -15.0f , 0.0f , -7.0f );
						SoundManager.charSet[i] = (int)name;
						break;
					case 3:   // NPC
						// NPC names are read by offset from npcStartIndex, and NPCs get ordinals
						// 0, 1, 2 in roster order. setValue becomes 0, so whatever the sign of
						// xposValue it ends as 0 and the NPC never moves; for example, 0.01
						// becomes 0.
						name = npcsFixDataName[i-npcStartIndex];
						npcNum[i] = npcCount;
						npcCount++;
						
						switch( homeCharaData[i].type ) {	// 0:パーティー、 1:ゲスト、 2:ランダムキャラ、 3:NPC
						case 3:
							setValue[i] = 0.0f;break;
						default:
							break;
						}
						
						if( xposValue[i] > 0.0f ) {
							xposValue[i] = setValue[i];
						}
						else if( xposValue[i] < 0.0f ) {
							xposValue[i] = -setValue[i];
						}

						playerActor[i] = CreatePlayer( i , null , null , name , -15.0f , 0.0f , -7.0f );
						SoundManager.charSet[i] = (int)name;
						break;
					}
				}
				
				// Called after every actor has registered its character in charSet and
				// SelectCharHome.
				SoundManager.setStartHome();
				nowMode = Mode.WaitLoadAvatar;
			}
			break;
		case Mode.WaitLoadAvatar:
			{
				// Waits while any actor is still swapping avatar parts, then removes the mask.
				bool isChanging = false;
				for( int i = 0; i < playerActor.Length; i++ ) {
					if( playerActor[i] != null && playerActor[i].PartsChange != null && playerActor[i].PartsChange.IsChanging() ) {
						isChanging = true;
						break;
					}
				}
				if( !isChanging ) {
					UIManager.ConnectingMask( false );
					nowMode = Mode.WaitVoice;
				}
			}
			break;
		case Mode.WaitVoice:
			// ボイス読み込み待ち
			if ( SoundManager.LoadEnd() ) {
				string logStr = string.Empty;
				for( int dbgCnt = 0 ; dbgCnt < SoundManager.loadVoiceDataList.Count ; dbgCnt++ ) {
					string[] splName = SoundManager.loadVoiceDataList[dbgCnt].ToString().Split('(');
					if( splName[0].Contains( "cos_00001_09" ) ) {
						logStr += (dbgCnt)+"="+splName[0]+"\n";
					}
				}
				nowMode = Mode.Home;
			}
			break;
		case Mode.Home:
			{
				// Each frame, walks the slots up to both UNIT_MAX and the roster size, skipping
				// slots with no actor.
				int temp = 0;
				_Folder.transform.localScale = new Vector3( PinchSystem.getOffsetSize() , PinchSystem.getOffsetSize() , 1.0f );
				for( int i = 0; ( i < UNIT_MAX && i < homeCharaData.Count ); i++ ) {
					if( playerActor[i] != null ) {
						// Depth sets passed to homeCharaDataSetName depend on motion kind and
						// direction: standing uses 2, 0, -1, -1; kind 2 uses 6, 10, 4, 8 when
						// moving right and 18, 14, 16, 12 when moving left; kind 1 uses 26, 22,
						// 24, 20 and 34, 30, 32, 28.
						if( motionID[i] == 0 ) {  // TAGがSTANDの場合
							homeCharaDataSetName( homeCharaData , i , _Folder , motionID[i] , motionPosID[i] , 2 , 0 , -1 , -1 );
							if( homeCharaData[i].type == 0 ) {
								// The copy happens once: after it, the value and its copy match
								// and the block is skipped on later frames.
								if( voiceConstDataCopyBool[i] != voiceConstDataBool[i] ) {
									voiceConstDataBool[i] = SoundManager.charSet[i];
									voiceConstDataCopyBool[i] = voiceConstDataBool[i];
								}
							}
							else if( homeCharaData[i].type == 1 ) {
								if( voiceConstDataCopyBool[i] != voiceConstDataBool[i] ) {
									voiceConstDataBool[i] = SoundManager.charSet[i];
									voiceConstDataCopyBool[i] = voiceConstDataBool[i];
								}
							}
							else if( homeCharaData[i].type == 2 ) {
								if( voiceConstDataCopyBool[i] != voiceConstDataBool[i] ) {
									voiceConstDataBool[i] = SoundManager.charSet[i];
									voiceConstDataCopyBool[i] = voiceConstDataBool[i];
								}
							}
						}
						else if( motionID[i] == 2 ) {  // TAGがWALKの場合
							if( xposValue[i] > 0.0f ) {
								homeCharaDataSetName( homeCharaData , i , _Folder , motionID[i] , motionPosID[i] , 6 , UNIT_MAX , 4 , 8 );
							}
							else if( xposValue[i] < 0.0f ) {
									homeCharaDataSetName( homeCharaData , i , _Folder , motionID[i] , motionPosID[i] , 18 , 14 , 16 , 12 );
							}
							if( homeCharaData[i].type == 2 ) {
								if( voiceConstDataCopyBool[i] != voiceConstDataBool[i] ) {
									voiceConstDataBool[i] = SoundManager.charSet[i];
									voiceConstDataCopyBool[i] = voiceConstDataBool[i];
								}
							}
						}
						else if( motionID[i] == 1 ) {  // TAGがBOUNCEの場合
							if( xposValue[i] > 0.0f ) {
									homeCharaDataSetName( homeCharaData , i , _Folder , motionID[i] , motionPosID[i] , 26 , 22 , 24 , 20 );
							}
							else if( xposValue[i] < 0.0f ) {
									homeCharaDataSetName( homeCharaData , i , _Folder , motionID[i] , motionPosID[i] , 34 , 30 , 32 , 28 );
							}
							if( homeCharaData[i].type == 2 ) {
								if( voiceConstDataCopyBool[i] != voiceConstDataBool[i] ) {
									voiceConstDataBool[i] = SoundManager.charSet[i];
									voiceConstDataCopyBool[i] = voiceConstDataBool[i];
								}
							}
						}
						if( numtest != xposValue[0] ) {
							numtest = xposValue[0];
						}

						// ID that picks animator states and NPC placement. Friends and guests take
						// the first entry of param.characters, which need not be the character
						// shown; own characters use ucparam; NPCs use the NPC name list.
						int charId = 0;
						switch( homeCharaData[i].type ) {	// 0:パーティー、 1:ゲスト、 2:ランダムキャラ、 3:NPC
						case 0:   // パーティー
						case 1:   // ゲスト
							charId = homeCharaData[i].param.characters[0].character_id;
							break;
						case 2:   // ランダムキャラ
							charId = homeCharaData[i].ucparam.character_id;
							break;
						case 3:   // NPC
							charId = (int)npcsFixDataName[i-npcStartIndex];
							break;
						}

						// Rightward actors face +90 degrees. Kind 1 sets a walk bool by character
						// ID. Kind 2 runs, except IDs 1002 and 1003, which walk and drop to speed
						// 0.01.
						if( xposValue[i] > 0.0f ) {
							((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( 0.0f , 90.0f , 0.0f );
							if( motionID[i] == 1) {
								zzpos[i] = 1.0f;
								switch( charId ) {
								case 1:
								case 1004:
								case 1005:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", true);
									break;
								case 2:
								case 4:
								case 5:
								case 6:
								case 1001:
								case 1002:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", true);
									break;
								case 3:
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Walk", true);
									break;
								}
							}
							else if( motionID[i] == 2) {
								zzpos[i] = 5.0f;
								switch( charId ) {
								case 1: 
								case 2: 
								case 3: 
								case 4: 
								case 5: 
								case 6:
								case 1001: 
								case 1004: 
								case 1005: 
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Run", true); break;
								case 1002:
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Walk", true);
									setValue[i] = 0.01f;
									break; 
								}
							}

							// NPC and own-character boards hide the info menu and show a plain
							// name label: the character's name for type 2, or a fixed label for
							// type 3.
							optionBoard[i] = _Folder.transform.GetChild(i).gameObject;
							if( homeCharaData[i].type == 2 || homeCharaData[i].type == 3 ) {	// ランダムキャラorNPCだったら
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( false );
								switch( homeCharaData[i].type ) {
									case 2:
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].ucparam.name;
													}
												}
											}
										}
									break;
									case 3:
										string npcNameStr = string.Empty;
										// IDs 1001 to 1005 each get a fixed label; any other ID
										// gets the default label.
										switch( (int)npcsFixDataName[i-npcStartIndex] ) {
											case 1001:	npcNameStr = "フリッツ";		break;
											case 1002:	npcNameStr = "ガウディ";		break;
											case 1003:	npcNameStr =  "ジーナ";			break;
											case 1004:	npcNameStr =  "ナナリー";		break;
											case 1005:	npcNameStr =  "ポポタ";			break;
											default:	npcNameStr = "名無し";			break;
										}
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = npcNameStr;
													}
												}
											}
										}
									break;
								}
							}
							else {	// プレイヤーorゲスト
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( true );
								int textLength = 0;
								switch( homeCharaData[i].type ) {
									case 0:   // プレイヤー
									case 1:   // ゲスト
										if( _Folder != null ) {
											UnityEngine.Transform folder = ((_Folder.transform.GetChild(i)).transform.GetChild(1));
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].param.name;

														// 表示文字数によってオプションメニューの横幅可変
														if( uiLabel.text.Length < 5 ) {
															textLength = 140;
														}
														else {
															textLength = ((uiLabel.text.Length) * 18) + 50;
														}
													}
												}
											}
											UnityEngine.Transform nn = _Folder.transform.GetChild(i);
											if( nn != null ) {
												nn = nn.FindChild( "infoMenu" );
												if( nn != null ) {
													UISprite uiSprite = nn.gameObject.GetComponent<UISprite>();
													if( uiSprite != null ) {
														uiSprite.width    = textLength;
													}
												}
											}
										}
									break;
								}
							}
						}
						else if( xposValue[i] < 0.0f ) {
							((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( 0.0f , -90.0f , 0.0f );
							// Mirror of the rightward branch for actors moving left: they face -90
							// degrees, and animator bools are chosen by the same ID groups.
							if( motionID[i] == 1) {
								zzpos[i] = -4.5f;
								switch( charId ) {
								case 1:
								case 1004:
								case 1005:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", true);
									break;
								case 2:
								case 4:
								case 5:
								case 6:
								case 1001:
								case 1002:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", true);
									break;
								case 3:
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Walk", true);
									break;
								}
							}
							else if( motionID[i] == 2) {
								zzpos[i] = -6.0f;
								switch( charId ) {
								case 1: 
								case 2: 
								case 3: 
								case 4: 
								case 5: 
								case 6: 
								case 1001: 
								case 1004: 
								case 1005: 
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Run", true); break;
								case 1002:
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Walk", true);
									setValue[i] = 0.01f;
									break; 
								}
							}

							optionBoard[i] = _Folder.transform.GetChild(i).gameObject;
							if( homeCharaData[i].type == 2 ||  homeCharaData[i].type == 3 ) {	// ランダムキャラorNPCだったら
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( false );
								switch( homeCharaData[i].type ) {
									case 2:
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].ucparam.name;
													}
												}
											}
										}
										break;
									case 3:
										string npcNameStr = string.Empty;
										switch( (int)npcsFixDataName[i-npcStartIndex] ) {
											case 1001:	npcNameStr =  "フリッツ";		break;
											case 1002:	npcNameStr =  "ガウディ";		break;
											case 1003:	npcNameStr =  "ジーナ";			break;
											case 1004:	npcNameStr =  "ナナリー";		break;
											case 1005:	npcNameStr =  "ポポタ";			break;
											default:	npcNameStr =  "名無し";			break;
										}
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = npcNameStr;
													}
												}
											}
										}
									break;
								}
							}
							else {	// プレイヤーorゲスト
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( true );
								int textLength = 0;
								switch( homeCharaData[i].type ) {
									case 0:   // プレイヤー
									case 1:   // ゲスト
										if( _Folder != null ) {
											UnityEngine.Transform folder = ((_Folder.transform.GetChild(i)).transform.GetChild(1));
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].param.name;

														// 表示文字数によってオプションメニューの横幅可変
														if( uiLabel.text.Length < 5 ) {
															textLength = 140;
														}
														else {
															textLength = ((uiLabel.text.Length) * 18) + 50;
														}
													}
												}
											}
											UnityEngine.Transform nn = _Folder.transform.GetChild(i);
											if( nn != null ) {
												nn = nn.FindChild( "infoMenu" );
												if( nn != null ) {
													UISprite uiSprite = nn.gameObject.GetComponent<UISprite>();
													if( uiSprite != null ) {
														uiSprite.width    = textLength;
													}
												}
											}
										}
									break;
								}
							}
						}
						else {
							((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( 0.0f , 0.0f , 0.0f );
							if( motionID[i] == 1) {
								switch( charId ) {
								case 1:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", false);
									break;
								case 1004:
								case 1005:	// 一番上の段で座っているモーションはポーズがおかしいので待機状態に変更
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitC", true);
									break;
								case 2:
								case 4:
								case 5:
								case 6:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("WalkM", false);
									break;
								case 1001:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitM", true);
									break;
								case 1002:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitG", true);
									break;
								case 3:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Walk", false);
									break;
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitF", true);
									break;
								}
							}
							else if( motionID[i] == 2) {
								switch( charId ) {
								case 1: 
								case 2: 
								case 3: 
								case 4: 
								case 5: 
								case 6: 
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("Run", false);
									break;
								case 1004:
								case 1005:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitC", true);
									break;
								case 1001:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitM", true);
									break;
								case 1002:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitG", true);
									break;
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitF", true);
									break;
								}
							}
							else if( motionID[i] == 0) {
								switch( charId ) {
								case 1:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitC", true);
									break;
								case 2:
								case 4:
								case 5:
								case 6:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitM", true);
									break;
								case 3:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitF", true);
									break;
								case 1004:
								case 1005:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitC", true);
									break;
								case 1001:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitM", true);
									break;
								case 1002:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("StandWaitG", true);
									break;
								case 1003:
									((Component)playerActor[i]).GetComponent<Animator>().SetBool("SitWaitF", true);
									break;
								}
							}

							optionBoard[i] = _Folder.transform.GetChild(i).gameObject;
							if( homeCharaData[i].type == 2 ||  homeCharaData[i].type == 3 ) {	// ランダムキャラorNPCだったら
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( false );
								switch( homeCharaData[i].type ) {
									case 2:
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].ucparam.name;
													}
												}
											}
										}
									break;
									case 3:
										string npcNameStr = string.Empty;
										switch( (int)npcsFixDataName[i-npcStartIndex] ) {
											case 1001:	npcNameStr =  "フリッツ";		break;
											case 1002:	npcNameStr =  "ガウディ";		break;
											case 1003:	npcNameStr =  "ジーナ";			break;
											case 1004:	npcNameStr =  "ナナリー";		break;
											case 1005:	npcNameStr =  "ポポタ";			break;
											default:	npcNameStr =  "名無し";			break;
										}
										if( _Folder != null ) {
											UnityEngine.Transform folder = _Folder.transform.GetChild(i);
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = npcNameStr;
														// NPC labels on standing or stopped slots get depth
														// 1.
														uiLabel.depth = 1;
													}
												}
											}
										}
									break;
								}
							}
							else {	// プレイヤーorゲスト
								(optionBoard[i].transform.GetChild(1)).gameObject.SetActive( true );
								int textLength = 0;
								switch( homeCharaData[i].type ) {
									case 0:   // プレイヤー
									case 1:   // ゲスト
										if( _Folder != null ) {
											UnityEngine.Transform folder = ((_Folder.transform.GetChild(i)).transform.GetChild(1));
											if( folder != null ) {
												folder = folder.FindChild( "Label" );
												if( folder != null ) {
													UILabel uiLabel = folder.gameObject.GetComponent<UILabel>();
													if( uiLabel != null ) {
														uiLabel.text = homeCharaData[i].param.name;

														// 表示文字数によってオプションメニューの横幅可変
														if( uiLabel.text.Length < 5 ) {
															textLength = 140;
														}
														else {
															textLength = ((uiLabel.text.Length) * 18) + 50;
														}
													}
												}
											}
											UnityEngine.Transform nn = _Folder.transform.GetChild(i);
											if( nn != null ) {
												nn = nn.FindChild( "infoMenu" );
												if( nn != null ) {
													UISprite uiSprite = nn.gameObject.GetComponent<UISprite>();
													if( uiSprite != null ) {
														uiSprite.width    = textLength;
													}
												}
											}
										}
									break;
								}
							}
						}
						// At the right turn point the actor faces left. A friend slot draws a
						// waiting friend at random. If the pool is empty, or the drawn friend has
						// no characters, the same friend is rebuilt with a random character;
						// Random.Range(0, n - 1) excludes n - 1, so with 3 characters it picks
						// index 0 or 1. Otherwise the drawn friend comes in with last_character,
						// and the departing friend takes its place in the pool.
						if( xpos[i] > UTURN_X ) {
							((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( 0.0f , -90.0f , 0.0f );

							if( homeCharaData[i].type == 0 ) {	// プレイヤー

								int countChar = 0;
								if( friendsOutData.Length > 0 ) {
									temp = UnityEngine.Random.Range( 0 , friendsOutData.Length );
									countChar = friendsOutData[temp].characters.Length;
								}

								if( countChar == 0 ) {
									OtherUserParam tempData = homeCharaData[i].param;
									GameObject.Destroy( ((Component)playerActor[i]).gameObject );
									AvatarPartsManager.ReqReleaseUnusedAssets();

									// Remove followed by Insert at i keeps every other slot in its
									// place, so slot indices stay in step with xpos, motionID and
									// the boards.
									homeCharaData.Remove(homeCharaData[i]);

									countChar = tempData.characters.Length - 1;
									countChar = UnityEngine.Random.Range( 0 , countChar );
									
									homeCharaData.Insert(i,new HomeCharaData( i , 0 , tempData , null , (ActorName)tempData.characters[countChar].character_id ));
									playerActor[i] = CreatePlayer( i , tempData , null , (ActorName)tempData.characters[countChar].character_id , -15.0f , 0.0f , -7.0f );
									SoundManager.charSet[i] = tempData.characters[countChar].character_id;
								}
								else if( countChar >= 1 ) {
									OtherUserParam tempData = homeCharaData[i].param;
									GameObject.Destroy( ((Component)playerActor[i]).gameObject );
									AvatarPartsManager.ReqReleaseUnusedAssets();

									homeCharaData.Remove( homeCharaData[i] );

									homeCharaData.Insert(i,new HomeCharaData( i , 0 , friendsOutData[temp] , null , (ActorName)friendsOutData[temp].last_character ));
									playerActor[i] = CreatePlayer( i , friendsOutData[temp] , null , (ActorName)friendsOutData[temp].last_character , -15.0f , 0.0f , -7.0f );
									SoundManager.charSet[i] = friendsOutData[temp].last_character;

									friendsOutData[temp] = tempData;
								}
							}

							// A guest slot swaps only when waiting guests exist. The incoming
							// guest uses its first character, and the leaving guest goes back into
							// the pool at the drawn index.
							if( homeCharaData[i].type == 1 && guestsOutData.Length > 0 ) {	// ゲスト
								OtherUserParam tempData = homeCharaData[i].param;
								
								GameObject.Destroy( ((Component)playerActor[i]).gameObject );
								AvatarPartsManager.ReqReleaseUnusedAssets();
								
								homeCharaData.Remove(homeCharaData[i]);

								temp = UnityEngine.Random.Range( 0 , guestsOutData.Length );

								homeCharaData.Insert(i,new HomeCharaData( i , 1 , guestsOutData[temp] , null , (ActorName)guestsOutData[temp].characters[0].character_id ));
								playerActor[i] = CreatePlayer( i , guestsOutData[temp] , null , (ActorName)guestsOutData[temp].characters[0].character_id , -15.0f , 0.0f , -7.0f );
								SoundManager.charSet[i] = guestsOutData[temp].characters[0].character_id;

								guestsOutData[temp] = tempData;
							}

							// Speed is taken again from the character now in the slot; kind 1 goes
							// back to 0.01. Moving slots then get a negative step so the actor
							// heads left. Standing slots stay at 0.
							if( motionID[i] == 2 ) {  // WALKのタグに対しては差分量を多くする
								switch( SoundManager.charSet[i] ) {
								case (int)ActorName.LILY:     setValue[i] = 0.065f; break;
								case (int)ActorName.ROWE:     setValue[i] = 0.07f;  break;
								case (int)ActorName.DASENKA:  setValue[i] = 0.06f;  break;
								case (int)ActorName.SINGH:    setValue[i] = 0.08f;  break;
								case (int)ActorName.RANATE:   setValue[i] = 0.07f;  break;
								case (int)ActorName.ALBERT:   setValue[i] = 0.065f; break;
								}
							}
							if( motionID[i] == 1 ) {  // BOUNCEのタグに対しては
								setValue[i] = 0.01f;
							}
							if( motionID[i] == 1 || motionID[i] == 2 ) {
								xposValue[i] = -setValue[i];
							}
						}
						// Mirror of the right turn point: past x = -15 the actor faces right,
						// friends and guests may swap in the same way, and the step becomes
						// positive.
						if( xpos[i] < -15.0f ) {
							((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( 0.0f , 90.0f , 0.0f );

							if( homeCharaData[i].type == 0 ) {	// プレイヤー

								int countChar = 0;
								if( friendsOutData.Length > 0 ) {
									temp = UnityEngine.Random.Range( 0 , friendsOutData.Length );
									countChar = friendsOutData[temp].characters.Length;
								}

								if( countChar == 0 ) {
									OtherUserParam tempData = homeCharaData[i].param;
									GameObject.Destroy( ((Component)playerActor[i]).gameObject );
									AvatarPartsManager.ReqReleaseUnusedAssets();

									homeCharaData.Remove(homeCharaData[i]);

									countChar = tempData.characters.Length - 1;
									countChar = UnityEngine.Random.Range( 0 , countChar );

									homeCharaData.Insert(i,new HomeCharaData( i , 0 , tempData , null , (ActorName)tempData.characters[countChar].character_id ));
									playerActor[i] = CreatePlayer( i , tempData , null , (ActorName)tempData.characters[countChar].character_id , -15.0f , 0.0f , -7.0f );
									SoundManager.charSet[i] = tempData.characters[countChar].character_id;
								}
								else if( countChar >= 1 ) {
									OtherUserParam tempData = homeCharaData[i].param;
									GameObject.Destroy( ((Component)playerActor[i]).gameObject );
									AvatarPartsManager.ReqReleaseUnusedAssets();

									homeCharaData.Remove( homeCharaData[i] );

									homeCharaData.Insert(i,new HomeCharaData( i , 0 , friendsOutData[temp] , null , (ActorName)friendsOutData[temp].last_character ));
									playerActor[i] = CreatePlayer( i , friendsOutData[temp] , null , (ActorName)friendsOutData[temp].last_character , -15.0f , 0.0f , -7.0f );
									SoundManager.charSet[i] = friendsOutData[temp].last_character;
									
									friendsOutData[temp] = tempData;
								}
							}

							if( homeCharaData[i].type == 1 && guestsOutData.Length > 0 ) {	// ゲスト
								OtherUserParam tempData = homeCharaData[i].param;
								
								GameObject.Destroy( ((Component)playerActor[i]).gameObject );
								AvatarPartsManager.ReqReleaseUnusedAssets();
								
								homeCharaData.Remove(homeCharaData[i]);

								temp = UnityEngine.Random.Range( 0 , guestsOutData.Length );

								homeCharaData.Insert(i,new HomeCharaData( i , 1 , guestsOutData[temp] , null , (ActorName)guestsOutData[temp].characters[0].character_id ));
								playerActor[i] = CreatePlayer( i , guestsOutData[temp] , null , (ActorName)guestsOutData[temp].characters[0].character_id , -15.0f , 0.0f , -7.0f );
								SoundManager.charSet[i] = guestsOutData[temp].characters[0].character_id;

								guestsOutData[temp] = tempData;
							}

							if( motionID[i] == 2 ) {  // WALKのタグに対しては差分量を多くする
								switch( SoundManager.charSet[i] ) {
								case (int)ActorName.LILY:     setValue[i] = 0.065f; break;
								case (int)ActorName.ROWE:     setValue[i] = 0.07f;  break;
								case (int)ActorName.DASENKA:  setValue[i] = 0.06f;  break;
								case (int)ActorName.SINGH:    setValue[i] = 0.08f;  break;
								case (int)ActorName.RANATE:   setValue[i] = 0.07f;  break;
								case (int)ActorName.ALBERT:   setValue[i] = 0.065f; break;
								}
							}
							if( motionID[i] == 1 ) {  // BOUNCEのタグに対しては
								setValue[i] = 0.01f;
							}
							if( motionID[i] == 1 || motionID[i] == 2 ) {
								xposValue[i] = setValue[i];
							}
						}
						// Moves the actor by its signed step, then sets its depth by lane: moving
						// right, lanes 2 to 5 go to z -10, -9, -6 and -7; moving left, they go to
						// 6, 5, 0 and -1. NPCs are left out here.
						xpos[i] = xpos[i] + xposValue[i];
						if( xposValue[i] > 0.0f ) {
							if (homeCharaData[i].type != 3) {	// NPC以外
								if( motionPosID[i]    == 2 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition  = new UnityEngine.Vector3( xpos[i] , 0.0f , -10.0f );
								}
								if( motionPosID[i] == 3 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition  = new UnityEngine.Vector3( xpos[i] , 0.0f , -9.0f );
								}
								if( motionPosID[i] == 4 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition  = new UnityEngine.Vector3( xpos[i] , 0.0f , -6.0f );
								}
								if( motionPosID[i] == 5 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition  = new UnityEngine.Vector3( xpos[i] , 0.0f , -7.0f );
								}
							}
						}
						else if( xposValue[i] < 0.0f ) {
							if (homeCharaData[i].type != 3) {	// NPC以外
								if( motionPosID[i]    == 2 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3( xpos[i] , 0.0f , 6.0f );
								}
								if( motionPosID[i] == 3 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3( xpos[i] , 0.0f , 5.0f );
								}
								if( motionPosID[i] == 4 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3( xpos[i] , 0.0f , 0.0f );
								}
								if( motionPosID[i] == 5 ) {
									((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3( xpos[i] , 0.0f , -1.0f );
								}
							}
						}
						else if( motionID[i] == 0 ) {
							if( motionPosID[i]    == 0 ) {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3( -11.0f , 0.0f , -13.0f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation =  Quaternion.Euler( new Vector3( 0.0f  , 30.0f , 0.0f ) );
							}
							else if( motionPosID[i] == 1 ) {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition =  new UnityEngine.Vector3(   2.5f , 0.0f , -14.0f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation =  Quaternion.Euler( new Vector3( 0.0f  , -30.0f , 0.0f ) );
							}
						}
						
						// Runs after the lane placement above, so an NPC's fixed spot overrides
						// it. Each ordinal has its own spot, but ID 1002 uses one shared spot for
						// every ordinal.
						if( npcNum[i] == 0 ) {
							if( charId != 1002 ) {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3(   5.0f , 0.1f , -11.5f );
							}
							else {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3( -2.5f , 0.0f , -14.0f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( new Vector3( 0.0f  , 30.0f , 0.0f ) );
							}
						}
						else if( npcNum[i] == 1 ) {
							if( charId != 1002 ) {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3(  -3.0f , 0.1f ,   3.5f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( new Vector3( 0.0f  , 41.0f , 0.0f ) );
							}
							else {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3( -2.5f , 0.0f , -14.0f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( new Vector3( 0.0f  , 30.0f , 0.0f ) );
							}
						}
						else if( npcNum[i] == 2 ) {
							if( charId != 1002 ) {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3(  -3.65f , 0.1f , 4.15f ); 
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( new Vector3( 0.0f  , 41.0f , 0.0f ) );
							}
							else {
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition = new UnityEngine.Vector3( -2.5f , 0.0f , -14.0f );
								((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler( new Vector3( 0.0f  , 30.0f , 0.0f ) );
							}
						}
						
						// The board follows its actor: the actor's world position goes to main
						// camera viewport space, z is set to the near clip plane, and the result
						// is mapped into UI camera world space, then moved down 0.05.
						Vector3 objPos = _NowMainCamera.WorldToViewportPoint( ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.position );
						objPos.z = _NowMainCamera.nearClipPlane;

						objPos = UICamera.mainCamera.ViewportToWorldPoint(objPos);
						objPos.y = objPos.y - 0.05f;

						_Folder.transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
						optionBoard[i] = _Folder.transform.GetChild(i).gameObject;
						optionBoard[i].SetActive( true );
						optionBoard[i].transform.position = objPos;

						optionBoardChild[i] = ((Component)(optionBoard[i].transform.GetChild (0))).gameObject;
						optionBoardChild2[i] = ((Component)(optionBoard[i].transform.GetChild (1))).gameObject;
						optionBoardChild3[i] = ((Component)(optionBoard[i].transform.GetChild (2))).gameObject;

						// Board child offsets grow with pinch size s. Moving right, y = 70 + 80s -
						// 80, so s = 1 gives 70 and s = 1.5 gives 110, and the scale becomes
						// (0.2s, 0.25s).
						if( xposValue[i] > 0.0f ) {
							optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (70.0f + PinchSystem.getOffsetSize()*80.0f )-80.0f , 0.0f );
							optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f*PinchSystem.getOffsetSize()*2f, 0.25f*PinchSystem.getOffsetSize(), 0.0f);
						}
						else if( xposValue[i] < 0.0f ) {
							if( motionID[i]    == 2 ) {
								optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f - 5.0f*PinchSystem.getOffsetSize() , (90.0f + PinchSystem.getOffsetSize()*80.0f )-50.0f , 0.0f );
								optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f*PinchSystem.getOffsetSize()*3f, 0.25f*PinchSystem.getOffsetSize()*1.5f, 0.0f);
							}
							else {
								optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (90.0f + PinchSystem.getOffsetSize()*80.0f )-80.0f , 0.0f );
								optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f*PinchSystem.getOffsetSize()*2f, 0.25f*PinchSystem.getOffsetSize(), 0.0f);
							}
						}
						else {
							if( moveValue[i] > 0.0f ) {
								optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (70.0f + PinchSystem.getOffsetSize()*70.0f)-70.0f , 0.0f );
								optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (170.0f + PinchSystem.getOffsetSize()*100.0f)-100.0f , 0.0f );
							}
							else if( moveValue[i] < 0.0f ) {
								optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (90.0f + PinchSystem.getOffsetSize()*60.0f)-60.0f , 0.0f );
								optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (170.0f + PinchSystem.getOffsetSize()*120.0f)-120.0f , 0.0f );
							}
							optionBoardChild[i].gameObject.transform.localScale = new UnityEngine.Vector3(0.1f*PinchSystem.getOffsetSize(), 0.25f*PinchSystem.getOffsetSize(), 0.0f);
							// For standing slots this line runs after the moveValue branch, so
							// child 0 always ends at y = 90 + 60s - 80.
							optionBoardChild[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , (90.0f + PinchSystem.getOffsetSize()*60.0f)-80.0f , 0.0f );
						}

						// Each lane 0 to 5 uses the same formula: child 3 at y = 150s + 45 + (4 +
						// z) times 4, where z is the actor's local z, and child 2 sits 25 higher.
						// For s = 1 and z = -13, child 3 is at 159 and child 2 at 184.
						if( motionPosID[i]    == 0 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}
						else if( motionPosID[i] == 1 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}
						else if( motionPosID[i] == 2 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}
						else if( motionPosID[i] == 3 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}
						else if( motionPosID[i] == 4 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}
						else if( motionPosID[i] == 5 ) {
							optionBoardChild3[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f ,    PinchSystem.getOffsetSize()*150.0f + 45.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
							optionBoardChild2[i].gameObject.transform.localPosition = new UnityEngine.Vector3( 0.0f , PinchSystem.getOffsetSize()*150.0f + 70.0f + ( 4.0f + ((Component)((Component)playerActor[i]).GetComponent<Animator>()).transform.localPosition.z ) * 4.0f , 0.0f );
						}

						optionBoard[i].transform.localScale = new Vector3( 1.0f , 1.0f , 1.0f );
						

						// Taps are checked only with fewer than two touches, so pinching does not
						// count as a tap. setTap latches on press and clears on release, so one
						// press calls OnTap once, and its result goes to LookAtInput.
						if (UnityEngine.Input.touchCount < 2)
						{
							if( UnityEngine.Input.GetMouseButtonDown(0) && !setTap ) {
								setTap = true;
							    LookAtInput.setInputCancel( OnTap() );
							}
							if( UnityEngine.Input.GetMouseButtonUp(0) ) {
								setTap = false;
							}
						}
					}
				}
			}
			break;
		default:
			break;
		}
    }

	//*------------------------------------------------------*
	private bool setTap = false;
	//*------------------------------------------------------*
	private bool OnTap() {
		// Saves the current speeds of moving slots into moveValue before a tap changes them;
		// standing slots keep their earlier moveValue, 0 until set.
		for(int i=0; i<UNIT_MAX; i++){
			if( xposValue[i] != 0.0f ) {
				if( motionID[i] == 1 || motionID[i] == 2 ) {
					moveValue[i] = xposValue[i];
				}
			}
			moveValue2[i] = xposValue[i];
		}
		
		// pc用raycast
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay( UnityEngine.Input.mousePosition );
		RaycastHit hit;
		hit = new RaycastHit();
		if(UnityEngine.Physics.Raycast(ray, out hit))
		{
			GameObject target = hit.collider.gameObject;
			int a;
			string headerString0 = string.Empty;
			if( target.name.Length > 6 ) {
				headerString0 = string.Empty + (target.name[6]);
				if( int.TryParse( headerString0 , out a ) == true ) {
					int charIndex = int.Parse(string.Empty + (target.name[6])) ;
					if( charIndex >= 0 && charIndex <= UNIT_MAX )	// 0~9
					{
						SoundManager.PlaySEWithSeNo( SeNo.Decide );
						// Friend and guest slots play a greeting for the character shown, pass the
						// friend data to FriendStatusMenu, and open it. CtrlFriendStatusMenu
						// restores every speed when it closes.
						if( homeCharaData[charIndex].param != null ) {
							PlayHomeVoice((int)homeCharaData[charIndex].character,charIndex);
							FriendStatusMenu.DispFriendParam = homeCharaData[charIndex].param;
							FriendStatusMenu.DispFriendChara = homeCharaData[charIndex].character;
							// 承認の取り消しというのができなくなったので
							FriendStatusMenu.FriendRequestEnable = true;
							UIManager.LoadOverlay( "FriendStatusMenu",
												  "Overlay",
												  CtrlFriendStatusMenu );
						}
						// Tapping a moving actor plays the greeting for own characters and NPCs,
						// restores every other slot's speed from moveValue, and sets the tapped
						// slot to 0 so it stops.
						if( xposValue[charIndex] != 0.0f ) {
							if( homeCharaData[charIndex].ucparam != null ) {
								PlayHomeVoice(homeCharaData[charIndex].ucparam.character_id,charIndex);
							}
							if( homeCharaData[charIndex].ucparam == null && homeCharaData[charIndex].param == null ) {
								PlayHomeVoice((int)npcsFixDataName[charIndex-npcStartIndex],charIndex);
							}
							
							for( int i = 0 ; i < UNIT_MAX ; i++ ) {
								if( xposValue[charIndex] != 0.0f && charIndex == i ) continue;
								xposValue[i] = moveValue[i];
							}
							xposValue[charIndex] = 0.0f;
						}
						else {
							// Tapping a stopped or standing actor plays the greeting for NPCs and
							// standing own characters, then restores every slot from moveValue, so
							// an actor stopped by an earlier tap starts moving again.
							if( homeCharaData[charIndex].type == 3 ) {	// NPCだったら
								if( homeCharaData[charIndex].ucparam != null ) {
									PlayHomeVoice(homeCharaData[charIndex].ucparam.character_id,charIndex);
								}
								if( homeCharaData[charIndex].ucparam == null && homeCharaData[charIndex].param == null ) {
									PlayHomeVoice((int)npcsFixDataName[charIndex-npcStartIndex],charIndex);
								}
							}
							else if( motionID[charIndex] == 0 ) {
								if( homeCharaData[charIndex].ucparam != null ) {
									PlayHomeVoice(homeCharaData[charIndex].ucparam.character_id,charIndex);
								}
								if( homeCharaData[charIndex].ucparam == null && homeCharaData[charIndex].param == null ) {
									PlayHomeVoice((int)npcsFixDataName[charIndex-npcStartIndex],charIndex);
								}
							}
							
							for( int i = 0 ; i < UNIT_MAX ; i++ ) {
								xposValue[i] = moveValue[i];
							}
							xposValue[charIndex] = moveValue[charIndex];
						}
					}
				}
			}
			// Returns true only when the hit object is one of the ten folder buttons; all other
			// hits, and misses, return false.
			switch( target.name ) {
				case "folder0Button":return true;
				case "folder1Button":return true;
				case "folder2Button":return true;
				case "folder3Button":return true;
				case "folder4Button":return true;
				case "folder5Button":return true;
				case "folder6Button":return true;
				case "folder7Button":return true;
				case "folder8Button":return true;
				case "folder9Button":return true;
				default: return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Overlay-loaded callback for FriendStatusMenu; starts the coroutine that waits for the
	/// overlay to close.
	/// </summary>
	private void CtrlFriendStatusMenu (GameObject overlay)
	{
		StartCoroutine (CheckFriendStatusMenu (overlay));
	}

	private IEnumerator CheckFriendStatusMenu (GameObject overlay)
	{
		// Polls once per frame until the overlay object is destroyed, which makes it compare equal
		// to null in Unity, then restores each roster slot's speed from moveValue so the stopped
		// actor moves again.
		while (overlay != null)
		{
			yield return null;
		}

		for (int n = 0; n < homeCharaData.Count; n++)
		{
			xposValue[n] = moveValue[n];
		}
	}

	// すでに再生されているようならここで弾く
	private Dictionary<int , AudioClip> homeVoiceData = new Dictionary<int , AudioClip>();
	
	/// <summary>
	/// Character IDs 1 to 6 each have their own voice key, and every other ID uses the shared NPC
	/// key. Channel 0 is stopped first so greetings don't overlap. The slot's costume number from
	/// charCosSet picks among lines, and volume comes from the character's own voice setting.
	/// </summary>
	private void PlayHomeVoice( int id , int index ) {
		// キャラごとに挨拶ボイス
		{
			string setVoiceData = string.Empty;
			switch( id ) {
			case 1:  setVoiceData = "lilyHome";   break;
			case 2:  setVoiceData = "dasenHome";  break;
			case 3:  setVoiceData = "ranatHome";  break;
			case 4:  setVoiceData = "singHome";   break;
			case 5:  setVoiceData = "noelHome";   break;
			case 6:  setVoiceData = "alberHome";  break;
			default: setVoiceData = "npcDefault"; break;
			}
			float voiceVolume = SoundManager.GetCharaVoiceVolume( id );
			
			// ボイスをすぐに止める
			SoundManager.VoiceStopLocal( 0 );
			
			SoundManager.PlayVoiceRand( setVoiceData , id , charCosSet[index] , VOICEChannel.VoiceCategory.HOME , voiceVolume );
		}
	}

	/// <summary>
	/// Sets up the footer for the home screen and empties the roster, so reopening the menu builds
	/// a new roster in CreateCharaData.
	/// </summary>
	void InitMenu(){
		UIManager.FooterController (false, FooterBase.FooterState.Home_Back_delete);
		UIManager.footerAllEnable();

		homeCharaData.Clear();
	}
	
	public void OnClickedFriendButton(){
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		UIManager.NextScene("FriendStatusMenu",
			true,
			false,
			FriendStatusCallback);
	}
	
	public void FriendStatusCallback(UIBase obj){}
	#region フッター
	public void OnClickedMessageWinButton(){
		UIManager.LoadOverlay( "MessageWindowMenu",
		                       "Overlay",
		                       null );
	}

	// ----------------------------------------------
	// ホームへ
	// ----------------------------------------------
	public void OnClickedMenuButton(){
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		openMenu();
	}
	
	/// <summary>
	/// After the tutorial, logs that the menu was opened. The serial button is shown only when the
	/// version status is Running, so it stays hidden while the status is the default Review.
	/// </summary>
	public void openMenu(){
		
		if( FinishTutorialFlg ) {
			ModelManager.UserDataModel.LogShowMenuAfterTutorial( FirstHomeLog.Home_Menu );
		}
		HomeRootMenu.IsDispSerialButton = versionStatus == VersionInfoType.Running;
		UIManager.LoadOverlay( "HomeRootMenu",
		                       "Overlay",
		                       null );
	}	
	
	// ----------------------------------------------
	// お知らせ
	// ----------------------------------------------
	public void OnClickedNoticeButton(){

		if( FinishTutorialFlg ) {
			ModelManager.UserDataModel.LogShowMenuAfterTutorial( FirstHomeLog.Home_Notice );
		}
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		UIManager.LoadOverlay( "NoticeMenu",
		                       "Overlay",
		                       null );
	}
	
	// ----------------------------------------------
	// プレゼント
	// ----------------------------------------------
	public void OnClickedPresentButton(){

		if( FinishTutorialFlg ) {
			ModelManager.UserDataModel.LogShowMenuAfterTutorial( FirstHomeLog.Home_Present );
		}
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		UIManager.LoadOverlay( "PresentMenu",
		                       "Overlay",
		                       null );
	}
	
	// ----------------------------------------------
	// ミッション
	// ----------------------------------------------
	public void OnClickedMissionButton(){
		UIManager.NextScene( "MissionMenu" , true , false );
    }

	public void OnClickedFriendTopButton() {
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		UIManager.NextScene( "FriendTopMenu" , true , false );
    }

#endregion



#region イベント・ストーリー
	
    // ----------------------------------------------
    // ストーリー
	// SelectAdv
    // ----------------------------------------------
	public void OnClickedStoryButton(){
		UIManager.NextScene( "SelectAdvMenu" , true , false );
    }
#endregion

    public void OnClickedModeBillboardButton()
    {
		SoundManager.PlaySEWithSeNo( SeNo.Decide );
		TutorialManager.OpenTutorialMenu( TutorialKind.Home , false );
    }

    /// <summary>
    /// Destroys every actor that still exists; the Unity bool conversion skips destroyed or empty
    /// entries.
    /// </summary>
    private void DestroyPlayer()
    {
		foreach (ActorMenuPlayer player in playerActor)
		{
	        if (player)
			{
	            Destroy(player.gameObject);
	        }
		}
    }

    /// <summary>
    /// Chooses the body by what it is given: with param, the name argument; with ucparam, its
    /// character_id; with neither, the NPC name at index - npcStartIndex, so NPC calls need index
    /// at or past npcStartIndex. The actor spawns under the character folder with the home animator
    /// controller, facing +90 degrees.
    /// </summary>
    private ActorMenuPlayer CreatePlayer( int index , OtherUserParam param , UserCharacterParam ucparam , ActorName name, float x, float y, float z )
    {
		ActorName charName = ActorName.NONE;
		if( param != null ) {
			charName = name;
		}
		else if( ucparam != null ) {
			charName = (ActorName)ucparam.character_id;
		}
		else {
			charName = npcsFixDataName[index-npcStartIndex];
		}
        Vector3 pos = new Vector3(x, y, z);
        ActorMenuPlayer actor = ActorManager.CreateActorForMenu(charName, _FolderChar.transform, pos, Quaternion.identity);
        ((Component)actor).GetComponent<Animator>().runtimeAnimatorController = HomeAnimatorController;
		((Component)((Component)actor).GetComponent<Animator>()).transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);

		int topsId = -1;
		int bottomsId = -1;
		int headId = -1;
		if( actor.PartsChange )
		{
			if (param != null)
			{
				// Finds the param entry whose character_id matches the chosen name, or falls back
				// to entry 0 when there is none, then builds the body from it and registers the
				// slot's costume for voices through setCos.
				int charIndex = 0;
				for( int safety = 0; safety < param.characters.Length; safety++ )
				{
					if( param.characters[safety].character_id == (int)charName ) {
						charIndex = safety;
						break;
					}
				}
				actor.PartsChange.CreateBody(param.characters[charIndex], false);
				topsId = param.characters[charIndex].top_equip_id;
				bottomsId = param.characters[charIndex].bottom_equip_id;
				headId = param.characters[charIndex].head_equip_id;
				SoundManager.SelectCharHome(index, (int)charName, setCos( index , topsId , bottomsId , headId ));
			}
			else if (ucparam != null)
			{
				actor.PartsChange.CreateBody((ActorName)ucparam.character_id, false);

				if (ucparam.top_equip != null)
					Debug.LogWarning("NowBodyParts_u"+ucparam.top_equip.equip_id);
				if (ucparam.bottom_equip != null)
					Debug.LogWarning("NowLegParts_u"+ucparam.bottom_equip.equip_id);
				if (ucparam.head_equip != null)
					Debug.LogWarning("NowHeadAccessory_u"+ucparam.head_equip.equip_id);

				// Equipment IDs are read only when the top is present together with a bottom or a
				// head. With a top and a head but no bottom, bottomsId stays -1, so setCos can
				// match only the head-based costumes. NPCs skip body building and voice
				// registration.
				if ((ucparam.top_equip != null && ucparam.bottom_equip != null) ||
					(ucparam.top_equip != null && ucparam.head_equip != null))
				{
					topsId = ucparam.top_equip.equip_id;
					if (ucparam.bottom_equip != null)
						bottomsId = ucparam.bottom_equip.equip_id;
					if (ucparam.head_equip != null)
						headId = ucparam.head_equip.equip_id;
				}
				SoundManager.SelectCharHome(index, (int)charName, setCos( index , topsId , bottomsId , headId ));
			}
		}
		actor.SetShadowDisp( true );

		return actor;
    }

    /// <summary>
    /// Stores the fetched characters and their equipment map on the user model, then clears
    /// isConnecting so the WaitGetCharacter stage can build the roster.
    /// </summary>
    private void GetCharacterCallback(GetCharactersResponseParam param)
    {
		ModelManager.UserDataModel.uParam.characters = param.characters;
		UserDataModel.Instance.SetAvatarEquipDict( param.characters );

        isConnecting = false;
    }

	/// <summary>
	/// バージョン取得結果
	/// </summary>
	/// <param name="param"></param>
	private void GetVersionCallback(VersionInfoParam param)
	{
		// Clears isConnecting so the WaitGetVersion stage moves on, and keeps the status that
		// openMenu checks.
		isConnecting = false;
		versionStatus = (VersionInfoType)param.status;
	}
	
	int cnt=0;
	/// <summary>
	/// Works only in debug builds: every third call opens the debug overlay and resets the counter.
	/// </summary>
	public void pushBanner(){
		if( Debug.isDebugBuild == false ) { return; }
		if( ++cnt >= 3 ){
			cnt = 0;
			UIManager.LoadOverlay("DbgMenu", "Overlay");
		}
	}

	/// <summary>
	/// Builds the roster in a fixed order: friends, guests, the user's own characters, then NPCs,
	/// and records where the NPCs start. Friends are rotated by a random offset; for example, 5
	/// friends with offset 2 give the order 2, 3, 4, 0, 1. The first up to three are shown and the
	/// rest wait. Guests and own characters are drawn at random with repeats allowed.
	/// </summary>
	private void CreateCharaData()
	{
		int cnt = 0;
		int temp = 0;
		UserParam uParam = ModelManager.UserDataModel.uParam;
		if( !testFlag ){
			// フレンド準備
			if( uParam.friends != null ) {
				temp = UnityEngine.Random.Range( 0 , uParam.friends.Length );
				friendsAllDataCopy = new OtherUserParam[uParam.friends.Length];
				for( int i = 0 ; i < uParam.friends.Length ; i++ ) {
					if( (i+temp) >= uParam.friends.Length ) {
						friendsAllDataCopy[i] = uParam.friends[(i+temp)-uParam.friends.Length];
					}
					else {
						friendsAllDataCopy[i] = uParam.friends[(i+temp)];
					}
				}
			}
			else {
				temp = 0;
				friendsAllDataCopy = new OtherUserParam[0];
			}

			// 表示用フレンド
			if( friendsAllDataCopy.Length > 0 ) {
				if( friendsAllDataCopy.Length > MAX_FRIENDS ) {
					friendsFixData = new OtherUserParam[MAX_FRIENDS];
					for( int i = 0 ; i < friendsFixData.Length ; i++ ) {
						friendsFixData[i] = friendsAllDataCopy[i];
					}
				}
				else {
					friendsFixData = new OtherUserParam[friendsAllDataCopy.Length];
					for( int i = 0 ; i < friendsFixData.Length ; i++ ) {
						friendsFixData[i] = friendsAllDataCopy[i];
					}
				}
			}
			else {
				friendsFixData = new OtherUserParam[0];
			}

			// ゲスト準備
			if( uParam.guests != null ) {
				guestsAllDataCopy = new OtherUserParam[uParam.guests.Length];
				// The new array from the line above is replaced by the model's own array, so
				// guestsAllDataCopy refers to uParam.guests itself.
				guestsAllDataCopy = uParam.guests;
			}
			else if ( uParam.guests == null ) {
				guestsAllDataCopy = new OtherUserParam[0];
			}
			
			// 表示用ゲスト
			if( guestsAllDataCopy.Length > 0 ) {
				if( guestsAllDataCopy.Length > MAX_GUESTS ) {
					int guestsAllDataNum = guestsAllDataCopy.Length;
					guestsFixData = new OtherUserParam[MAX_GUESTS];
					int guestIndex = 0;
					for( int i = 0 ; i < guestsFixData.Length ; i++ ) {
						guestIndex = UnityEngine.Random.Range( 0 , guestsAllDataNum );
						guestsFixData[i] = guestsAllDataCopy[guestIndex];
					}
				}
				else {
					int guestsAllDataNum = guestsAllDataCopy.Length;
					guestsFixData = new OtherUserParam[guestsAllDataCopy.Length];
					int guestIndex = 0;
					for( int i = 0 ; i < guestsFixData.Length ; i++ ) {
						guestIndex = UnityEngine.Random.Range( 0 , guestsAllDataNum );
						guestsFixData[i] = guestsAllDataCopy[guestIndex];
					}
				}
			}
			else {
				guestsFixData = new OtherUserParam[0];
			}

			// プレイヤー
			int rndIndex     = 0;
			int playerLength = 0;
			// Own characters: up to three random draws, with repeats allowed, from the user's
			// characters; a single character gives a one-entry list.
			if( uParam.characters.Length > 1 ) {
				if( uParam.characters.Length >= MAX_PLAYER ) {
					playerLength = uParam.characters.Length;
					playersFixData = new UserCharacterParam[MAX_PLAYER];
					for( int i = 0 ; i < playersFixData.Length ; i++ ) {
						rndIndex = UnityEngine.Random.Range( 0 , playerLength );
						playersFixData[i] = uParam.characters[rndIndex];
					}
				}
				else {
					playerLength = uParam.characters.Length;
					playersFixData = new UserCharacterParam[uParam.characters.Length];
					for( int i = 0 ; i < playersFixData.Length ; i++ ) {
						rndIndex = UnityEngine.Random.Range( 0 , playerLength );
						playersFixData[i] = uParam.characters[rndIndex];
					}
				}
			}
			else if( uParam.characters.Length == 1 ) {
				playersFixData = new UserCharacterParam[1];
				playerLength = uParam.characters.Length;
				rndIndex = UnityEngine.Random.Range( 0 , playerLength );
				playersFixData[0] = uParam.characters[rndIndex];
			}
		}
		else {
			// 空セット
			guestsFixData = new OtherUserParam[0];
			friendsFixData = new OtherUserParam[0];

			// ランダム
			playersFixData = new UserCharacterParam[6];
			for( int i = 0 ; i < uParam.characters.Length ; i++ ) {
				playersFixData[i] = uParam.characters[i];
			}
		}
		
		// NPCの数設定
		cnt = friendsFixData.Length;
		guestsNum = guestsFixData.Length;
		playersNum = playersFixData.Length;
		cnt = (cnt+guestsNum+playersNum);
		if( cnt >= 5 ) {
			npcsNum = 1;
		}
		else if( cnt == 4 ) {
			npcsNum = 2;
		}
		else if( cnt <= 3 ) {
			npcsNum = 3;
		}

		npcsFixDataName = new ActorName[npcsNum];
		// Each call fills one more distinct NPC name in order.
		for( int i = 0 ; i < npcsNum ; i++ ) {
			npcsFixDataName = randNumSet( npcsNum , i , npcsFixDataName );
		}
		
		// 9人まで表示なので間引く処理
		if( cnt == 9 ) {
			guestsNum = guestsNum-2;
			playersNum = playersNum-2;
		}
		else if( cnt == 8 ) {
			if( playersNum == 3 ) {
				guestsNum = guestsNum-1;
				playersNum = playersNum-2;
			}
			else if( playersNum == 2 ) {
				guestsNum = guestsNum-2;
				playersNum = playersNum-1;
			}
		}
		else if( cnt == 7 ) {
			if( playersNum == 3 || playersNum == 2 ) {
				guestsNum = guestsNum-1;
				playersNum = playersNum-1;
			}
			else if( playersNum == 1 ) {
				guestsNum = guestsNum-2;
			}
		}
		else if( cnt == 6 ) {
			if( playersNum == 3 || playersNum == 2 ) {
				playersNum = playersNum-1;
			}
			else if( playersNum == 1 ) {
				guestsNum = guestsNum-1;
			}
		}

		// ゲスト切り分け
		guestsFixDataCopy = new OtherUserParam[guestsNum];
		for( int i = 0 ; i < guestsNum ; i++ ) {
			guestsFixDataCopy[i] = guestsFixData[i];
		}

		// プレイヤー切り分け
		playersFixDataCopy = new UserCharacterParam[playersNum];
		for( int i = 0 ; i < playersNum ; i++ ) {
			playersFixDataCopy[i] = playersFixData[i];
		}

		// フレンド待機キャラ
		friendsOutData = new OtherUserParam[(friendsAllDataCopy.Length-friendsFixData.Length)];
		int setFriendsOutDataCnt = 0;
		bool setFriendsOutDataCheck = false;
		for( int num0 = 0 ; num0 < friendsAllDataCopy.Length ; num0++ ) {
			setFriendsOutDataCheck = false;
			for( int num1 = 0 ; num1 < friendsFixData.Length ; num1++ ) {
				if(  friendsFixData[num1].user_id == friendsAllDataCopy[num0].user_id ) {
					setFriendsOutDataCheck = true;
					break;
				}
			}
			if( !setFriendsOutDataCheck ) {
				if( setFriendsOutDataCnt < (friendsAllDataCopy.Length-friendsFixData.Length) ) {
					friendsOutData[setFriendsOutDataCnt] = friendsAllDataCopy[num0];
					setFriendsOutDataCnt++;
				}
			}
		}
		string friendName = string.Empty;
		for( int i = 0 ; i < friendsOutData.Length ; i++ ) {
			friendName += (friendsOutData[i].name.ToString()+"\n");
		}

		// ゲスト待機キャラ
		guestsOutData = new OtherUserParam[(guestsAllDataCopy.Length-guestsFixDataCopy.Length)];
		setFriendsOutDataCnt = 0;
		for( int num0 = 0 ; num0 < guestsAllDataCopy.Length ; num0++ ) {
			setFriendsOutDataCheck = false;
			for( int num1 = 0 ; num1 < guestsFixDataCopy.Length ; num1++ ) {
				if(  guestsFixData[num1].user_id == guestsAllDataCopy[num0].user_id ) {
					setFriendsOutDataCheck = true;
					break;
				}
			}
			if( !setFriendsOutDataCheck ) {
				if( setFriendsOutDataCnt < (guestsAllDataCopy.Length-guestsFixDataCopy.Length) ) {
					guestsOutData[setFriendsOutDataCnt] = guestsAllDataCopy[num0];
					setFriendsOutDataCnt++;
				}
			}
		}
		string guestName = string.Empty;
		for( int i = 0 ; i < guestsOutData.Length ; i++ ) {
			guestName += (guestsOutData[i].name.ToString()+"\n");
		}
		npcStartIndex = 0;

		int charaIndex = 0;
		// Friend slots get a random character; Random.Range(0, n - 1) excludes n - 1, so a friend
		// with 1 character gets index 0 and one with 3 gets 0 or 1. Friends with no characters get
		// no slot.
		for( int i = 0 ; i < friendsFixData.Length ; i++ ) {
			int tempCnt = friendsFixData[i].characters.Length;
			if( tempCnt >= 1 ) {
				tempCnt = UnityEngine.Random.Range( 0 , (tempCnt-1) );
				homeCharaData.Add(new HomeCharaData( charaIndex++ , 0 , friendsFixData[i] , null , (ActorName)friendsFixData[i].characters[tempCnt].character_id ));
			}
		}

		// Guest slots take the first guestsNum entries of guestsAllDataCopy, each with its first
		// character.
		for( int i = 0 ; i < guestsNum ; i++ ) {
			homeCharaData.Add(new HomeCharaData( charaIndex++ , 1 , guestsAllDataCopy[i] , null , (ActorName)guestsAllDataCopy[i].characters[0].character_id ));
		}

		// Own characters are taken in order from a random start, wrapping around; with 4
		// characters and start 3, the order is 3, 0, 1. The character field holds
		// uParam.character_id, but CreatePlayer builds from ucparam.
		int startIndex = UnityEngine.Random.Range( 0 , uParam.characters.Length );
		int tempCntPlayer = 0;
		for( int i = 0 ; i < playersNum ; i++ ) {
			if( i < uParam.characters.Length ) {
				if( (startIndex+i) >= uParam.characters.Length ) {
					tempCntPlayer = (startIndex+i)-uParam.characters.Length;
				}
				else {
					tempCntPlayer = (startIndex+i);
				}
				homeCharaData.Add(new HomeCharaData( charaIndex++ , 2 , null , uParam.characters[tempCntPlayer] , (ActorName)uParam.character_id ));
			}
		}

		// NPC slots begin here. They hold no data and a NONE name, and npcsFixDataName provides
		// their real names by offset.
		npcStartIndex = charaIndex;

		for( int i = 0 ; i < npcsNum ; i++ ) {
			homeCharaData.Add(new HomeCharaData( charaIndex++ , 3 , null , null , ActorName.NONE ));
		}
	}

    /// <summary>
    /// キャスチューム変更
    /// </summary>
    /// <param name="num">表示キャラのインデックス</param>
    public static int setCos( int num , int tops , int bottoms , int heads ) {
		// Maps equipment to a costume number, stores it for slot num and returns it. Top IDs come
		// in groups of four consecutive values ending 00 to 03. Each group needs a matching bottom
		// group, or for the last four top groups a matching head group. Anything unmatched gives
		// 0. For example, top 2100101 with bottom 4100103 gives 1, while the same top with bottom
		// 4100200 gives 0.
		switch( tops ){
		case 2100100:
		case 2100101:
		case 2100102:
		case 2100103:
			switch( bottoms ){
			case 4100100:
			case 4100101:
			case 4100102:
			case 4100103:
				charCosSet[num] = 1; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2100200:
		case 2100201:
		case 2100202:
		case 2100203:
			switch( bottoms ){
			case 4103900:
			case 4103901:
			case 4103902:
			case 4103903:
			case 4100200:
			case 4100201:
			case 4100202:
			case 4100203:
				charCosSet[num] = 13; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2100300:
		case 2100301:
		case 2100302:
		case 2100303:
			switch( bottoms ){
			case 4100300:
			case 4100301:
			case 4100302:
			case 4100303:
				charCosSet[num] = 2; break;
			default: charCosSet[num] = 0; break;
			}
			break;
			// tops dasanka
		case 2102700:
		case 2102701:
		case 2102702:
		case 2102703:
			switch( bottoms ){
			case 4102700:
			case 4102701:
			case 4102702:
			case 4102703:
				charCosSet[num] = HomeMenu.charCosSet[num] = 7; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2102800:
		case 2102801:
		case 2102802:
		case 2102803:
			switch( bottoms ){
			case 4102800:
			case 4102801:
			case 4102802:
			case 4102803:
				charCosSet[num] = HomeMenu.charCosSet[num] = 7; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2102900:
		case 2102901:
		case 2102902:
		case 2102903:
			switch( bottoms ){
			case 4102900:
			case 4102901:
			case 4102902:
			case 4102903:
				charCosSet[num] = HomeMenu.charCosSet[num] = 12; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103000:
		case 2103001:
		case 2103002:
		case 2103003:
			switch( bottoms ){
			case 4103000:
			case 4103001:
			case 4103002:
			case 4103003:
				charCosSet[num] = HomeMenu.charCosSet[num] = 12; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103100:
		case 2103101:
		case 2103102:
		case 2103103:
			switch( bottoms ){
			case 4103100:
			case 4103101:
			case 4103102:
			case 4103103:
				charCosSet[num] = HomeMenu.charCosSet[num] = 10; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103200:
		case 2103201:
		case 2103202:
		case 2103203:
			switch( bottoms ){
			case 4103200:
			case 4103201:
			case 4103202:
			case 4103203:
				charCosSet[num] = HomeMenu.charCosSet[num] = 10; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103300:
		case 2103301:
		case 2103302:
		case 2103303:
			switch( bottoms ){
			case 4103300:
			case 4103301:
			case 4103302:
			case 4103303:
				charCosSet[num] = HomeMenu.charCosSet[num] = 9; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103400:
		case 2103401:
		case 2103402:
		case 2103403:
			switch( bottoms ){
			case 4103400:
			case 4103401:
			case 4103402:
			case 4103403:
				charCosSet[num] = HomeMenu.charCosSet[num] = 9; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103500:
		case 2103501:
		case 2103502:
		case 2103503:
			switch( bottoms ){
			case 4103500:
			case 4103501:
			case 4103502:
			case 4103503:
				charCosSet[num] = HomeMenu.charCosSet[num] = 8; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103600:
		case 2103601:
		case 2103602:
		case 2103603:
			switch( bottoms ){
			case 4103600:
			case 4103601:
			case 4103602:
			case 4103603:
				charCosSet[num] = HomeMenu.charCosSet[num] = 8; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103700:
		case 2103701:
		case 2103702:
		case 2103703:
			switch( bottoms ){
			case 4103700:
			case 4103701:
			case 4103702:
			case 4103703:
				charCosSet[num] = HomeMenu.charCosSet[num] = 11; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2103800:
		case 2103801:
		case 2103802:
		case 2103803:
			switch( bottoms ){
			case 4103800:
			case 4103801:
			case 4103802:
			case 4103803:
				charCosSet[num] = HomeMenu.charCosSet[num] = 11; break;
			default: charCosSet[num] = 0; break;
			}
			break;
			// tops klugar
		case 2300000:
		case 2300001:
		case 2300002:
		case 2300003:
			switch( heads ){
			case 7100300:
			case 7100301:
			case 7100302:
			case 7100303:
				charCosSet[num] = 6; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2300100:
		case 2300101:
		case 2300102:
		case 2300103:
			switch( heads ){
			case 7100400:
			case 7100401:
			case 7100402:
			case 7100403:
				charCosSet[num] = 3; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2300200:
		case 2300201:
		case 2300202:
		case 2300203:
			switch( heads ){
			case 7100500:
			case 7100501:
			case 7100502:
			case 7100503:
				charCosSet[num] = 4; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		case 2300300:
		case 2300301:
		case 2300302:
		case 2300303:
			switch( heads ){
			case 7100600:
			case 7100601:
			case 7100602:
			case 7100603:
				charCosSet[num] = 5; break;
			default: charCosSet[num] = 0; break;
			}
			break;
		default: charCosSet[num] = 0; break;
		}

		return charCosSet[num];
    }

	private delegate void SomeDelegate();
}
