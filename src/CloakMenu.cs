/*
 * Runs a costume menu in which each party character's avatar parts can be tried on, saved to the
 * server, or sold. Update drives a state machine: it first fetches owned equipment and characters,
 * then loads the 3D models, then moves among cloak, sell and view modes with sliding transitions.
 * Every frame it also turns drag and flick input into model rotation, page swipes and character
 * swipes. Two per-actor tables hold the saved outfit and the working selection. Button handlers
 * edit the working one and redraw through UpdateEquipPartsButton, and a successful save copies it
 * over the saved one. Who wears an item is recorded on the shared EquipItemData entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;
using PokerUtil;

public partial class CloakMenu : UIBase
{
    #region 定数
    /// <summary>
    /// Mode titles and decide-button captions; SetCloakMode and SetSellMode put one pair or the
    /// other on ModeNameLabel and DecideButtonLabel.
    /// </summary>
    private const string CloakTitle = "クローク";
    private const string SellTitle = "売却";
    private const string CloakDecideLabel = "決定！";
    private const string SellDecideLabel = "売却";
    /// <summary>
    /// Shared by two confirmations: the one shown when a footer button is pressed with unsaved
    /// changes, and the one shown before entering sell mode with unsaved changes.
    /// </summary>
    private const string CloakExitConfirmMessage = "保存しないままクロークを出ますと\n衣装変更が破棄されます\nよろしいですか？";
    /// <summary>
    /// Body and button text of the popup shown after a successful save; SaveEndButtonMessage is
    /// also the button text of the popup that refuses to sell a worn item.
    /// </summary>
    private const string SaveEndMessage = "保存しました！";
    private const string SaveEndButtonMessage = "閉じる";

    /// <summary>
    /// The decide caption sits at this offset in cloak mode and is shifted 6 units left in sell
    /// mode.
    /// </summary>
    private readonly Vector3 CloakDecideLabelPos = new Vector3(0f, 6f, 0f);
    private readonly Vector3 SellDecideLabelPos = new Vector3(-6f, 6f, 0f);

    /// <summary>
    /// Two pieces of the sell confirmation text, which PopupSellConfirmInit joins as count, piece
    /// 0, total price, piece 1. Three items worth 450 read as 3, then piece 0, then 450, then piece
    /// 1.
    /// </summary>
    private readonly string[] SellConrifmMessage = { "個 のアイテムを\n合計 ", " グラに換金します\nよろしいですか?" };

    // プレイヤー表示位置・スケール
    private readonly Vector3 CloakPlayerScale = new Vector3(0.33f, 0.33f, 0.33f);
    /// <summary>
    /// Adjusters start at the cloak scale and position; the CloakToView and ViewToCloak states in
    /// Update blend between the cloak and view values with MoveFunc.
    /// </summary>
    private readonly Vector3 ViewPlayerScale = new Vector3(0.7f, 0.7f, 0.7f);
    private readonly Vector3 CloakPlayerPosition = new Vector3(0, 0.26f, 0);
    private readonly Vector3 ViewPlayerPosition = new Vector3(0, -0.6f, 0);

    /// <summary>
    /// Collider placement for the model rotation area: a small strip above the item panel in cloak
    /// mode and a much larger box in view mode. SetCloakMode and OpenViewMode apply these values.
    /// </summary>
    private readonly Vector3 CloakDragAreaPosition = new Vector3(0f, 130f, 0);
    private readonly Vector3 CloakDragAreaSize = new Vector3(300f, 100f, 0);
    private readonly Vector3 ViewDragAreaPosition = new Vector3(0f, 0f, 0);
    private readonly Vector3 ViewDragAreaSize = new Vector3(1536f, 1136f, 0);
    /// <summary>
    /// Item panel drag collider: cloak mode uses a shorter box lower down, sell mode a taller one
    /// nearer the centre, next to the raised sell icon rows.
    /// </summary>
    private readonly Vector3 CloakEquipDragAreaPosition = new Vector3(0f, -150f, 0);
    private readonly Vector3 CloakEquipDragAreaSize = new Vector3(1536f, 300f, 0);
    private readonly Vector3 SellEquipDragAreaPosition = new Vector3(0f, -5f, 0);
    private readonly Vector3 SellEquipDragAreaSize = new Vector3(1536f, 580f, 0);

    /// <summary>
    /// Degrees of model rotation for a drag across the full screen width in ModelRotation; a drag
    /// of a tenth of the screen width turns the model 36 degrees.
    /// </summary>
    private const float DragSpeedCoefficient = 360f;
    /// <summary>
    /// Sprite depth of the model drag area; OpenViewMode switches to the larger value and
    /// SetCloakMode restores the smaller one.
    /// </summary>
    private const int CloakDragAreaDepth = 2;
    private const int ViewDragAreaDepth = 12;

    /// <summary>
    /// Y positions of the category tab row and of the first icon row; sell mode moves both up by
    /// 280 units (318 - 38 and 350 - 70).
    /// </summary>
    private const float CloakCategoryTabY = 38f;
    private const float SellCategoryTabY = 318f;
    private const float PanelSpringPower = 10f;
    private const float CloakIconLineStartY = 70f;
    private const float SellIconLineStartY = 350f;
    /// <summary>
    /// Step between icon rows, so cloak rows sit at 70 and -70 and sell rows at 350 and 210.
    /// </summary>
    private const float IconLineAddY = -140f;
    /// <summary>
    /// Icons per page in each mode; dispIconMax takes one of these and drives paging in
    /// ChangeEquipTab, CalcDispIconNum and OnClickAvatarPartsButton.
    /// </summary>
    private const int EquipIconMax = 8;
    private const int SellIconMax = 16;


    /// <summary>
    /// Total width of the page bar; the thumb width is this divided by the page count, so three
    /// pages give a thumb 170 units wide.
    /// </summary>
    private const float PageBarWidth = 512;

    /// <summary>
    /// Offsets for the outfit-change effect, indexed by EquipCategory, so there must be one entry
    /// for each category before Max (seven). Update scales the chosen offset by the adjuster and
    /// model scales before adding it to the model position.
    /// </summary>
    private readonly Vector3[] ChangeEffectPos =
    {
        new Vector3(0, 1.6f, -2),
        new Vector3(0, 1.3f, -2),
        new Vector3(0, 1f, -2),
        new Vector3(0, 0.6f, -2),
        new Vector3(0, 0.9f, -2),
        new Vector3(0, 0.8f, -2),
        new Vector3(0, 1f, -2),
    };

    /// <summary>
    /// Seconds each slide lasts: PageChange divides elapsed time by PageChangeTime, CharaChange by
    /// CharaChangeTime (for each of its two phases), and the Out/In panel slides in Update by
    /// ModeChangeTime. The view blends in Update instead advance at five per second, which also
    /// takes 0.2 seconds.
    /// </summary>
    private const float ViewModeChangeTime = 0.2f;
    private const float PageChangeTime = 0.15f;
    private const float ModeChangeTime = 0.15f;
    private const float CharaChangeTime = 0.15f;
    /// <summary>
    /// Drag clamp and release threshold in panel units: a drag moves the panel or model at most 200
    /// units, and a slow release beyond 150 units commits a page or character change.
    /// </summary>
    private const float PageDragPosMax = 200f;
    private const float PageChangePosThreshold = 150f;
    /// <summary>
    /// A release counts as a flick when the press lasted under 0.2 seconds and the pointer moved
    /// more than 15% of the screen width. Dragging only starts moving the panel after a quarter of
    /// this time, 0.05 seconds.
    /// </summary>
    private const float FlickTimeThreshold = 0.2f;
    private const float FlickMoveShreshold = 0.15f;

    /// <summary>
    /// GameCamera depth in cloak and view modes; OpenViewMode raises it, and ViewToCloak lowers it
    /// again once its blend ends.
    /// </summary>
    private const float CloakCameraDepth = 1f;
    private const float ViewCameraDepth = 5f;
    #endregion

    #region inspector
    [SerializeField]
    private Transform _Menu3DTrans;
    private Transform Menu3DTrans { get { return _Menu3DTrans; } }

    [SerializeField]
    private GameObject _PlayerAdjusterPrefab;
    private GameObject PlayerAdjusterPrefab { get { return _PlayerAdjusterPrefab; } }

    [SerializeField]
    private Transform _PlayerParent;
    private Transform PlayerParent { get { return _PlayerParent; } }

    [SerializeField]
    private Transform _RotObject;
    private Transform RotObject { get { return _RotObject; } }
    [SerializeField]
    private Camera _GameCamera;
    private Camera GameCamera { get { return _GameCamera; } }

    /// <summary>
    /// Centre page of item buttons; InitMenuFirst clones it into EquipItemPageLeft and
    /// EquipItemPageRight at x -1024 and 1024, so a swipe can reveal the neighbouring pages.
    /// </summary>
    [SerializeField]
    private ActorCloakEquipPage _EquipItemPage;
    private ActorCloakEquipPage EquipItemPageLeft;
    private ActorCloakEquipPage EquipItemPageRight;
    private ActorCloakEquipPage EquipItemPage
    {
        get { return _EquipItemPage; }
    }

    [SerializeField]
    private GameObject _EquipCategoryTabBase;
    private GameObject EquipCategoryTabBase { get { return _EquipCategoryTabBase; } }

    /// <summary>
    /// Two arrow buttons at indexes 0 and 1; InitMenuFirst hides them, and InitMenu shows them only
    /// when the party has at least two members.
    /// </summary>
    [SerializeField]
    private GameObject[] _CharaChangeButton;
    private GameObject[] CharaChangeButton { get { return _CharaChangeButton; } }

    [SerializeField]
    private GameObject _CharaListButton;
    private GameObject CharaListButton { get { return _CharaListButton; } }

    [SerializeField]
    private GameObject _PageBar;
    private GameObject PageBar { get { return _PageBar; } }

    [SerializeField]
    private UISprite _PageBarButton;
    private UISprite PageBarButton { get { return _PageBarButton; } }

    [SerializeField]
    private UILabel _ModeNameLabel;
    private UILabel ModeNameLabel { get { return _ModeNameLabel; } }

    [SerializeField]
    private GameObject _CloakPanel;
    private GameObject CloakPanel { get { return _CloakPanel; } }

    [SerializeField]
    private GameObject _SellPanel;
    private GameObject SellPanel { get { return _SellPanel; } }

    [SerializeField]
    private GameObject _ViewPanel;
    private GameObject ViewPanel { get { return _ViewPanel; } }

    [SerializeField]
    private UILabel _SellValueLabel;
    private UILabel SellValueLabel { get { return _SellValueLabel; } }


    [SerializeField]
    private GameObject _SellBGFader;
    private GameObject SellBGFader { get { return _SellBGFader; } }

    [SerializeField]
    private UISprite _SellBGFaderSprite;
    private UISprite SellBGFaderSprite { get { return _SellBGFaderSprite; } }

    [SerializeField]
    private TweenAlpha _SellBGFaderTween;
    private TweenAlpha SellBGFaderTween { get { return _SellBGFaderTween; } }

    [SerializeField]
    private GameObject _ViewBGFader;
    private GameObject ViewBGFader { get { return _ViewBGFader; } }

    [SerializeField]
    private UISprite _ViewBGFaderSprite;
    private UISprite ViewBGFaderSprite { get { return _ViewBGFaderSprite; } }

    [SerializeField]
    private UITexture _ViewBGFaderTexture;
    private UITexture ViewBGFaderTexture { get { return _ViewBGFaderTexture; } }

    [SerializeField]
    private TweenAlpha _ViewBGFaderTween;
    private TweenAlpha ViewBGFaderTween { get { return _ViewBGFaderTween; } }

    [SerializeField]
    private UILabel _DecideButtonLabel;
    private UILabel DecideButtonLabel { get { return _DecideButtonLabel; } }

    [SerializeField]
    private GameObject _ModelDragArea;
    private GameObject ModelDragArea { get { return _ModelDragArea; } }

    [SerializeField]
    private GameObject _CharaSwipeArea;
    private GameObject CharaSwipeArea { get { return _CharaSwipeArea; } }

    [SerializeField]
    private GameObject _EquipPanelDragArea;
    private GameObject EquipPanelDragArea { get { return _EquipPanelDragArea; } }

    [SerializeField]
    private UIButton _SellButton;
    private UIButton SellButton { get { return _SellButton; } }

    [SerializeField]
    private UIButton _ResetButton;
    private UIButton ResetButton { get { return _ResetButton; } }

    [SerializeField]
    private GameObject _SortSubButton;
    private GameObject SortSubButton { get { return _SortSubButton; } }

    [SerializeField]
    private GameObject _ResetSubButton;
    private GameObject ResetSubButton { get { return _ResetSubButton; } }

    [SerializeField]
    private UISprite _VoiceIcon;
    private UISprite VoiceIcon { get { return _VoiceIcon; } }

    [SerializeField]
    private GameObject _EquipPanel;
    private GameObject EquipPanel { get { return _EquipPanel; } }

    [SerializeField]
    private GameObject _EquipPanelCenter;
    private GameObject EquipPanelCenter { get { return _EquipPanelCenter; } }

    [SerializeField]
    private RuntimeAnimatorController _CloakAnimatorController;
    private RuntimeAnimatorController CloakAnimatorController { get { return _CloakAnimatorController; } }

    [SerializeField]
    private ActorExpansionCounter _ExpansionCounter;
    private ActorExpansionCounter ExpansionCounter { get { return _ExpansionCounter; } }

    [SerializeField]
    private GameObject _SellModeButton;
    private GameObject SellModeButton { get { return _SellModeButton; } }

    [SerializeField]
    private GameObject _DecideButton;
    private GameObject DecideButton { get { return _DecideButton; } }

    [SerializeField]
    private ActorCloakTab _CloakTab;
    private ActorCloakTab CloakTab { get { return _CloakTab; } }

    [SerializeField]
    private UILabel _CounterLabel;
    private UILabel CounterLabel { get { return _CounterLabel; } }

    [SerializeField]
    private ActorCloakEquipDispPanel _EquipDispPanel;
    private ActorCloakEquipDispPanel EquipDispPanel { get { return _EquipDispPanel; } }

    [SerializeField]
    private GameObject _DbgEquipLabel;
    private GameObject DbgEquipLabel { get { return _DbgEquipLabel; } }

    [SerializeField]
    private UILabel _DbgEquipIDLabel;
    private UILabel DbgEquipIDLabel { get { return _DbgEquipIDLabel; } }

    [SerializeField]
    private UILabel _DbgEquipNameLabel;
    private UILabel DbgEquipNameLabel { get { return _DbgEquipNameLabel; } }
    #endregion
    /// <summary>
    /// Party order; the per-player arrays use the same indexes. InitMenuFirst builds defaultEquip
    /// from this initial list, and InitMenu replaces the list with the user's characters when user
    /// data exists.
    /// </summary>
    private ActorName[] PartyActor = { ActorName.LILY, ActorName.DASENKA, ActorName.RANATE, ActorName.SINGH, ActorName.ROWE, ActorName.ALBERT };

    /// <summary>
    /// Key into the per-actor tables for the character on screen; ChangeSelectPlayer and
    /// OnClickCharacterListMenu keep it equal to PartyActor[nowPlayerIndex].
    /// </summary>
    private ActorName nowActorName = ActorName.LILY;
    /// <summary>
    /// Values double as indexes into every per-category array and into ChangeEffectPos, and button
    /// names carry them as two-digit suffixes; Max is the count, seven. Selecting BodyAndLeg clears
    /// Body and Leg, and selecting either of those clears BodyAndLeg.
    /// </summary>
    private enum EquipCategory
    {
        HeadAcc,
        FaceAcc,
        Body,
        Leg,
        BodyAndLeg,
        BodyAcc,
        WaistAcc,
        Max,
    }

    /// <summary>
    /// States of the Update switch. Start through LoadAvatar form the loading sequence. Cloak,
    /// Sell, View and Tutorial wait for input. The Wait states poll a server request, and
    /// CloakToView, ViewToCloak and the Out/In pairs animate transitions.
    /// </summary>
    private enum Mode
    {
        Start,
        WaitGetEquipsData,
        WaitGetCharacterData,
        LoadActor,
        LoadAvatar,
        Cloak,
        Tutorial,
        WaitUpdateCharacter,
        Sell,
        WaitSellEquip,
        CloakToView,
        ViewToCloak,
        View,
        OutCloak,
        InCloak,
        OutSell,
        InSell,
        OpenCloak,
    }

    private enum SortType
    {
        None,
        New,
    }

    /// <summary>
    /// One owned or default costume piece. Entries are shared by reference between haveAvatarList,
    /// the can-equip and can-sell lists and the per-actor outfit tables, so setting owner or isSell
    /// on one is seen everywhere. Several checks elsewhere compare entries by reference.
    /// </summary>
    private class EquipItemData
    {
        public AvatarParts parts;
        /// <summary>
        /// Server equip id, sent when saving and selling; default pieces and the None sentinel use
        /// "0", and CreateHaveAvatarList numbers its entries from "1".
        /// </summary>
        public string id;
        /// <summary>
        /// Actor who wears this entry in the working selection, or NONE; SelectEquipAvatarParts and
        /// OnClickAvatarPartsButton use it to keep a single wearer per entry.
        /// </summary>
        public ActorName owner;
        /// <summary>
        /// Marked for sale in sell mode; CreateCanSellList clears it when it rebuilds the sell
        /// list.
        /// </summary>
        public bool isSell;

        public EquipItemData(AvatarParts _parts, string _id, ActorName _owner)
        {
            parts = _parts;
            id = _id;
            owner = _owner;
            isSell = false;
        }

        /// <summary>
        /// Builds an entry with no owner and id "0", as used for the None sentinel.
        /// </summary>
        public EquipItemData(AvatarParts _parts) : this(_parts, "0", ActorName.NONE)
        {
        }

        /// <summary>
        /// Single shared empty entry. CheckCanReset, among others, tests a slot against this
        /// instance by reference, so an empty slot must hold this object rather than a new
        /// EquipItemData(AvatarParts.NONE).
        /// </summary>
        private static EquipItemData _none = new EquipItemData(AvatarParts.NONE);
        public static EquipItemData None { get { return _none; } }
    }

    #region 変数
    /// <summary>
    /// HUD camera found by name in InitMenu; its culling mask is kept in CullingMaskBackup and
    /// restored by FinalizeMenu.
    /// </summary>
    private GameObject HUDCamera;
    private int CullingMaskBackup;

    /// <summary>
    /// Starts as Start, the enum's zero value, so the first Update after initialization begins the
    /// loading sequence.
    /// </summary>
    private Mode nowMode;
    private int nowPlayerIndex;
    /// <summary>
    /// Per-party arrays filled by CreateAllPlayer and indexed like PartyActor: the models, the
    /// adjusters that take the cloak or view position and scale, and the move parents that
    /// character swipes slide sideways.
    /// </summary>
    private ActorMenuPlayer[] playerActorArray;
    private Transform[] playerAdjusterArray;
    private Transform[] playerMoveParentArray;
    /// <summary>
    /// Model of PartyActor[nowPlayerIndex]; ModelRotation turns it and SetSellMode hides it.
    /// </summary>
    private ActorMenuPlayer nowPlayerActor;

    /// <summary>
    /// Every owned piece, by category. CreateHaveAvatarList fills it, GetEquipsCallback replaces
    /// it, and ExecSell rebuilds it without the sold entries.
    /// </summary>
    private List<EquipItemData>[] haveAvatarList = new List<EquipItemData>[(int)EquipCategory.Max];
    /// <summary>
    /// Default Body and Leg entries per actor, with None in the other categories; a slot goes back
    /// to these when it is reset, toggled off or emptied by a sale.
    /// </summary>
    private Dictionary<ActorName, EquipItemData[]> defaultEquip = new Dictionary<ActorName, EquipItemData[]>();

    private EquipCategory selectEquipCategory;
    /// <summary>
    /// Entries listed on the item pages for the current actor in cloak mode; CreateCanEquipList
    /// rebuilds it when the actor or the saved outfit changes.
    /// </summary>
    private List<EquipItemData>[] canEquipAvatarList = new List<EquipItemData>[(int)EquipCategory.Max];

    /// <summary>
    /// Set by OnPressModel and cleared by OnReleaseModel; mousePos holds the previous frame's
    /// pointer position for ModelRotation.
    /// </summary>
    private bool onPress = false;
    private Vector3 mousePos;

    /// <summary>
    /// Press state for the item panel. onPressEquip comes from the press handlers, oldPressEquip
    /// holds last frame's value so PageChange can spot press and release edges, and the timer
    /// measures press length for the flick test.
    /// </summary>
    private float pressEquipTimer = 0;
    private bool oldPressEquip = false;
    private bool onPressEquip = false;
    private Vector3 equipMousePos;
    private Vector3 startEquipMousePos;
    /// <summary>
    /// pageChanging is true while a page slide runs; pageChangeMinus selects the previous page
    /// (true) or the next one (false).
    /// </summary>
    private bool pageChanging = false;
    private bool pageChangeMinus = false;

    /// <summary>
    /// The same press tracking for the character swipe area, read by CharaChange; charaChangeOut is
    /// true during the first phase, while the current model slides away.
    /// </summary>
    private float pressCharaTimer = 0;
    private bool oldPressChara = false;
    private bool onPressChara = false;
    private Vector3 charaMousePos;
    private Vector3 startCharaMousePos;
    private bool charaChanging = false;
    private bool charaChangeMinus = false;
    private bool charaChangeOut = false;


    /// <summary>
    /// Animation progress and endpoints shared by page slides, character slides and the mode panel
    /// slides; each of these resets them when it starts.
    /// </summary>
    private float moveParam = 0f;
    private float moveStartX = 0f;
    private float moveTargetX = 0f;

    /// <summary>
    /// Icons per page in the current mode, EquipIconMax or SellIconMax; it stays zero until
    /// SetCloakMode or SetSellMode runs.
    /// </summary>
    private int dispIconMax = 0;

    /// <summary>
    /// Index of the last page and of the page on screen; pageMax is (count - 1) / dispIconMax, so 0
    /// means a single page.
    /// </summary>
    private int pageMax = 0;
    private int selectPage = 0;

    /// <summary>
    /// Progress of mode transitions: 0 to 1 for the view blends, seconds for the Out/In panel
    /// slides.
    /// </summary>
    private float modeChangeParam = 0f;

    /// <summary>
    /// Saved outfit per actor, as last loaded or saved; selectAvatarParts is the working outfit the
    /// buttons edit. CountEquipChange compares the two, UpdateCharacter copies working into saved,
    /// and OnClickResetBefore copies saved back into working.
    /// </summary>
    private Dictionary<ActorName, EquipItemData[]> equipAvatarParts = new Dictionary<ActorName, EquipItemData[]>();
    private Dictionary<ActorName, EquipItemData[]> selectAvatarParts = new Dictionary<ActorName, EquipItemData[]>();
    /// <summary>
    /// Set when a piece changes; once the model has finished loading parts, Update spawns the
    /// change effect at partsChangeCategory's offset and clears the flag.
    /// </summary>
    private bool partsChanging;
    private EquipCategory partsChangeCategory;
    /// <summary>
    /// Number of slots, across the party, where the working outfit differs from the saved one, from
    /// CountEquipChange. A non-zero value enables saving and triggers the leave confirmations.
    /// </summary>
    private int changeItemCnt = 0;
    private float rotY = 0;
    /// <summary>
    /// Sell-mode totals: items marked, items marked per category for the tab counters, and the
    /// summed price. SetSellMode zeroes them, and OnClickAvatarPartsButton keeps them in step with
    /// isSell.
    /// </summary>
    private int sellItemCnt = 0;
    private int[] sellItemCntCat = new int[(int)EquipCategory.Max];
    private int sellPriceCnt = 0;

    /// <summary>
    /// Owned entries priced above zero, by category, listed in sell mode; CreateCanSellList builds
    /// it.
    /// </summary>
    private List<EquipItemData>[] canSellAvatarList = new List<EquipItemData>[(int)EquipCategory.Max];

    /// <summary>
    /// Footer button whose press is being handled; it is sent on to the footer once leaving is
    /// confirmed or needs no confirmation.
    /// </summary>
    private FooterBase.FooterButtonEnum clickFotterButton;

    #endregion
    #region 共通

    // メニュー初期化前の初期設定
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        SoundManager.PlayBGM(BgmNo.CLOAK);
        DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Cloak);

        // InitMenuFirst only runs while Initialized is false; OnCloseUI clears the flag, so each
        // opening after a close repeats this setup.
        if (!Initialized)
        {
            InitMenuFirst();
            Initialized = true;
        }

        // Turned off while the menu is open and turned back on near the end of OnCloseUI.
        MenuDataModel.Instance.IsAutoDeleteConnetingMask = false;

        yield break;
    }

    // メニュー終了後の終了処理
    public override IEnumerator OnCloseUI()
    {
        base.OnCloseUI();

        // Requests release of unused avatar assets and all icons, waits one frame, then keeps
        // yielding while ReqUnload is true before finalizing.
        AvatarPartsManager.ReqReleaseUnusedAssets();
        AvatarPartsManager.ReqReleaseAllIcon();

        yield return null;

        while (AvatarPartsManager.ReqUnload)
        {
            yield return null;
        }

        FinalizeMenu();

        MenuDataModel.Instance.IsAutoDeleteConnetingMask = true;

        // With Initialized false, Update does nothing until the next OnOpenUI.
        Initialized = false;

        yield break;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // 決定SE再生
    void PlayDecideSE()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
    }

    // 選択SE再生
    void PlaySelectSE()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Select);
    }

    // キャンセルSE再生
    void PlayCancelSE()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
    }

    // プレイヤーキャラクター回転
    void ModelRotation()
    {
        if (onPress)
        {
            // Pointer movement since the last frame; when it is zero nothing rotates, but mousePos
            // is still updated below.
            Vector3 vec = Input.mousePosition - mousePos;
            float ns = vec.magnitude;

            if (ns > 0f)
            {
                // Both axes are scaled by screen width, and only x is used: a 100-pixel drag on a
                // 1000-pixel-wide screen gives 36 degrees. The model turns about world up against
                // the drag direction, and rotY accumulates the same angle.
                vec.x = (vec.x / Screen.width) * DragSpeedCoefficient;
                vec.y = (vec.y / Screen.width) * DragSpeedCoefficient;

                Quaternion t_rot = nowPlayerActor.MyTransform.rotation;
                t_rot = Quaternion.AngleAxis(-vec.x, Vector3.up) * t_rot;
                nowPlayerActor.MyTransform.rotation = t_rot;
                rotY += (-vec.x);

                // RotObject is set from the running total instead of being rotated step by step,
                // so it reflects the sum of all drags.
                RotObject.transform.localRotation = Quaternion.Euler(0f, rotY, 0f);
            }

            mousePos = Input.mousePosition;
        }
    }

    // 移動は近いと加速
    float MoveFunc(float _start, float _end, float _t)
    {
        // Smoothstep 3t² - 2t³ mapped onto start..end: t = 0.25 gives about 16% of the way and t =
        // 0.5 gives half. t is not clamped here, so callers snap to the target once t reaches 1.
        float num = _end - _start;
        return (_t * _t * (3 - 2 * _t)) * num + _start;
    }

    // 装備表示ページを変更
    void PageChange()
    {
        // Release edge: the press ended since the last frame and no slide is running, so decide
        // whether to turn the page.
        if (oldPressEquip && !onPressEquip && !pageChanging)
        {
            // With a single page there is nothing to turn; pageChanging stays false and the panel
            // springs back on later frames.
            if (pageMax > 0)
            {
                // Short press: decide by pointer travel as a fraction of screen width. A rightward
                // flick (positive) turns to the previous page, a leftward flick to the next.
                if (pressEquipTimer < FlickTimeThreshold)
                {
                    Vector3 move = Input.mousePosition - startEquipMousePos;
                    float np = ((float)move.x) / Screen.width;

                    if (np > FlickMoveShreshold)
                    {
                        pageChanging = true;
                        pageChangeMinus = true;
                    }
                    else if (np < -FlickMoveShreshold)
                    {
                        pageChanging = true;
                        pageChangeMinus = false;
                    }
                }
                else
                {
                    // Long press: decide by how far the panel itself was dragged; beyond 150 units
                    // in either direction commits the turn.
                    float p = EquipPanel.transform.localPosition.x;
                    if (p > PageChangePosThreshold)
                    {
                        pageChanging = true;
                        pageChangeMinus = true;
                    }
                    else if (p < -PageChangePosThreshold)
                    {
                        pageChanging = true;
                        pageChangeMinus = false;
                    }
                }

                // Slides the panel a full page width, 1024, toward the swipe direction, starting
                // from wherever the drag left it.
                if (pageChanging)
                {
                    PlaySelectSE();

                    if (pageChangeMinus)
                    {
                        moveTargetX = 1024f;
                    }
                    else
                    {
                        moveTargetX = -1024f;
                    }

                    moveStartX = EquipPanel.transform.localPosition.x;
                    moveParam = 0f;
                }
            }

            // Cancels a turn that would leave the range 0..pageMax; the panel then springs back to
            // the centre on later frames.
            if (pageChanging)
            {
                if (pageMax == 0)
                {
                    pageChanging = false;
                }
                else if (pageChangeMinus)
                {
                    if (selectPage == 0)
                    {
                        pageChanging = false;
                    }
                }
                else
                {
                    if (selectPage >= pageMax)
                    {
                        pageChanging = false;
                    }
                }
            }
        }
        else if (onPressEquip)
        {
            // Held: the first frame only records the start position and zeroes the timer; later
            // frames move the panel once 0.05 seconds have passed.
            if (oldPressEquip)
            {
                pressEquipTimer += Time.deltaTime;

                if (pressEquipTimer > (FlickTimeThreshold / 4))
                {
                    // Pointer motion maps to 768 panel units per screen width, and the offset is
                    // clamped to ±200.
                    float x = Input.mousePosition.x - equipMousePos.x;
                    x /= Screen.width;
                    x *= 768f;

                    Vector3 p = EquipPanel.transform.localPosition;
                    p.x += x;
                    if (p.x >= PageDragPosMax)
                    {
                        p.x = PageDragPosMax;
                    }
                    else if (p.x <= -PageDragPosMax)
                    {
                        p.x = -PageDragPosMax;
                    }

                    EquipPanel.transform.localPosition = p;
                }
            }
            else
            {
                pressEquipTimer = 0;
                startEquipMousePos = Input.mousePosition;
            }

            equipMousePos = Input.mousePosition;
        }
        else
        {
            // Idle: the panel springs back by multiplying x by 1 - 10·dt each frame, about 0.83 at
            // 60 fps; a frame of 0.1 seconds or longer snaps it straight to 0.
            if (!pageChanging)
            {
                Vector3 p = EquipPanel.transform.localPosition;
                float f = 1f - Time.deltaTime * PanelSpringPower;
                if (f < 0)
                {
                    f = 0;
                }
                p.x *= f;
                EquipPanel.transform.localPosition = p;
            }
        }

        // Keeps this frame's press state so the next call can detect edges.
        oldPressEquip = onPressEquip;

        if (pageChanging)
        {
            // Animates over PageChangeTime; t reaches 1 after 0.15 seconds.
            moveParam += Time.deltaTime;

            float t = moveParam / PageChangeTime;
            Vector3 p = EquipPanel.transform.localPosition;

            p.x = MoveFunc(moveStartX, moveTargetX, t);

            // The page bar thumb follows the slide fractionally: n moves from selectPage toward
            // the target page as p.x approaches moveTargetX, so halfway to the next page gives
            // selectPage + 0.5.
            float n = selectPage;
            if (pageChangeMinus)
            {
                n -= (p.x / moveTargetX);
            }
            else
            {
                n += (p.x / moveTargetX);
            }
            PageBarButton.transform.localPosition = new Vector3(-(PageBarWidth / 2) + PageBarButton.width / 2 + PageBarButton.width * n, 0, 0);

            // At the end the panel goes back to x = 0 and the page index steps. ChangePage then
            // refills the centre and neighbour pages, so the centre shows the page that was
            // sliding in.
            if (t >= 1f)
            {
                p.x = 0;

                pageChanging = false;
                if (pageChangeMinus)
                {
                    --selectPage;
                }
                else
                {
                    ++selectPage;
                }

                ChangePage();
            }

            EquipPanel.transform.localPosition = p;
        }
    }

    // キャラクター変更
    void CharaChange()
    {
        // プレイヤーが初期化されていないなら処理を抜ける
        if (playerActorArray == null)
        {
            return;
        }

        // Release edge, handled like PageChange but on the current model's move parent; a swipe
        // needs at least two party members.
        if (oldPressChara && !onPressChara && !charaChanging)
        {
            if (playerActorArray.Length >= 2)
            {
                // A rightward flick, or a slow drag beyond 150 units to the right, selects the
                // previous party member; leftward selects the next.
                if (pressCharaTimer < FlickTimeThreshold)
                {
                    Vector3 move = Input.mousePosition - startCharaMousePos;
                    float np = ((float)move.x) / Screen.width;

                    if (np > FlickMoveShreshold)
                    {
                        charaChanging = true;
                        charaChangeMinus = true;
                    }
                    else if (np < -FlickMoveShreshold)
                    {
                        charaChanging = true;
                        charaChangeMinus = false;
                    }
                }
                else
                {
                    float p = playerMoveParentArray[nowPlayerIndex].transform.localPosition.x;
                    if (p > PageChangePosThreshold)
                    {
                        charaChanging = true;
                        charaChangeMinus = true;
                    }
                    else if (p < -PageChangePosThreshold)
                    {
                        charaChanging = true;
                        charaChangeMinus = false;
                    }
                }

                if (charaChanging)
                {
                    PlaySelectSE();

                    // Starts the out phase from the model's current offset; the animation block
                    // below recomputes moveTargetX every frame from the phase and direction.
                    charaChangeOut = true;

                    moveParam = 0f;
                    moveStartX = playerMoveParentArray[nowPlayerIndex].transform.localPosition.x;

                    if (charaChangeMinus)
                    {
                        moveTargetX = -1024f;
                    }
                    else
                    {
                        moveTargetX = 1024f;
                    }
                }
            }
        }
        else if (onPressChara)
        {
            // Held: same delay, scaling and ±200 clamp as the item panel drag, applied to the
            // current model's move parent.
            if (oldPressChara)
            {
                pressCharaTimer += Time.deltaTime;

                if (pressCharaTimer > (FlickTimeThreshold / 4))
                {
                    float x = Input.mousePosition.x - charaMousePos.x;
                    x /= Screen.width;
                    x *= 768f;

                    Vector3 p = playerMoveParentArray[nowPlayerIndex].transform.localPosition;
                    p.x += x;
                    if (p.x >= PageDragPosMax)
                    {
                        p.x = PageDragPosMax;
                    }
                    else if (p.x <= -PageDragPosMax)
                    {
                        p.x = -PageDragPosMax;
                    }

                    playerMoveParentArray[nowPlayerIndex].transform.localPosition = p;
                }
            }
            else
            {
                pressCharaTimer = 0;
                startCharaMousePos = Input.mousePosition;
            }

            charaMousePos = Input.mousePosition;
        }
        else
        {
            // Idle: springs the model back to the centre with the same per-frame factor as the
            // item panel.
            if (!charaChanging)
            {
                Vector3 p = playerMoveParentArray[nowPlayerIndex].transform.localPosition;
                float f = 1f - Time.deltaTime * PanelSpringPower;
                if (f < 0)
                {
                    f = 0;
                }
                p.x *= f;
                playerMoveParentArray[nowPlayerIndex].transform.localPosition = p;
            }
        }

        oldPressChara = onPressChara;

        // Two-phase slide. In the out phase the current model moves to +1024 when minus is set and
        // to -1024 otherwise. In the in phase the newly selected model moves to 0.
        if (charaChanging)
        {
            if (charaChangeOut)
            {
                if (charaChangeMinus)
                {
                    moveTargetX = 1024f;
                }
                else
                {
                    moveTargetX = -1024f;
                }
            }
            else
            {
                moveTargetX = 0f;
            }

            Vector3 p = playerMoveParentArray[nowPlayerIndex].localPosition;

            moveParam += Time.deltaTime;

            float t = moveParam / CharaChangeTime;

            p.x = MoveFunc(moveStartX, moveTargetX, t);

            // End of the out phase: the old model is parked off screen, the player switches, and
            // the new one starts on the opposite side. After ChangeSelectPlayer, nowPlayerIndex
            // names the new model, so the final write puts it at -moveTargetX, for example -1024
            // when the old one left toward +1024.
            if (charaChangeOut && t >= 1f)
            {
                p.x = moveTargetX;

                moveParam = 0f;
                charaChangeOut = false;
                playerMoveParentArray[nowPlayerIndex].localPosition = p;
                if (charaChangeMinus)
                {
                    ChangeSelectPlayer(nowPlayerIndex - 1);
                }
                else
                {
                    ChangeSelectPlayer(nowPlayerIndex + 1);
                }
                moveStartX = -moveTargetX;
                p.x = -p.x;
            }
            else if (t >= 1f)
            {
                p.x = moveTargetX;

                charaChanging = false;
            }

            playerMoveParentArray[nowPlayerIndex].localPosition = p;
        }
    }

    // メニューの更新処理
    protected override void Update()
    {
        // Nothing runs until OnOpenUI has marked the menu initialized.
        if (!Initialized)
        {
            return;
        }

        ModelRotation();

        PageChange();

        CharaChange();

        // The effect spawns once the model has finished loading its changed parts. The
        // ChangeEffectPos offset is scaled by the adjuster's world scale and the model's local
        // scale, so it tracks the model's size in cloak or view mode.
        if (partsChanging && !nowPlayerActor.PartsChange.IsChanging())
        {
            EffectManager.Create(EffectNo.ef_cloak_change, null, nowPlayerActor.MyTransform.position + ChangeEffectPos[(int)partsChangeCategory] * playerAdjusterArray[nowPlayerIndex].lossyScale.x * nowPlayerActor.MyTransform.localScale.x, Quaternion.identity, "GAME3D", false);
            partsChanging = false;
        }

        switch (nowMode)
        {
            // Loading sequence: request the owned equipment, then the characters; each step waits
            // until MenuDataModel has no connection running before moving on.
            case Mode.Start:
                UIManager.ConnectingMask();
                GetEquipsAPI();
                nowMode = Mode.WaitGetEquipsData;
                break;
            case Mode.WaitGetEquipsData:
                if (!MenuDataModel.Instance.IsConnect())
                {
                    GetCharacterAPI();
                    nowMode = Mode.WaitGetCharacterData;
                }
                break;
            // With equipment and characters in, the saved outfits can be matched against the owned
            // list before the models are loaded.
            case Mode.WaitGetCharacterData:
                if (!MenuDataModel.Instance.IsConnect())
                {
                    InitEquipAvatarParts();
                    ActorManager.LoadActor(ActorName.MENU_PLAYER);
                    nowMode = Mode.LoadActor;
                }
                break;
            case Mode.LoadActor:
                if (!ActorManager.IsLoading())
                {
                    InitMenu();
                    nowMode = Mode.LoadAvatar;
                }
                break;
            // Waits until every party model has finished building its parts, then removes the
            // connecting mask and enters tutorial or cloak mode.
            case Mode.LoadAvatar:
                bool isChanging = false;
                foreach (ActorMenuPlayer player in playerActorArray)
                {
                    if (player.PartsChange.IsChanging())
                    {
                        isChanging = true;
                        break;
                    }
                }
                if (!isChanging)
                {
                    UIManager.ConnectingMask(false);

                    if (TutorialManager.IsTutorial)
                    {
                        nowMode = Mode.Tutorial;

                        TutorialManager.OpenTutorialMenu(TutorialKind.Cloak);
                    }
                    else
                    {
                        nowMode = Mode.Cloak;
                    }
                }
                break;
            case Mode.Cloak:
                // nop
                break;
            case Mode.Tutorial:
                if (!TutorialManager.IsOpening)
                {
                    nowMode = Mode.Cloak;
                }
                break;
            // Save result: on success the working outfits become the saved ones; a tutorial then
            // advances its scene, otherwise the saved popup opens. In every case the mode returns
            // to Cloak.
            case Mode.WaitUpdateCharacter:
                if (!MenuDataModel.Instance.IsConnect())
                {
                    UIManager.ConnectingMask(false);

                    if (!MenuDataModel.Instance.IsError())
                    {
                        UpdateCharacter();
                        if (TutorialManager.IsTutorial)
                        {
                            TutorialManager.NextScene();
                            nowMode = Mode.Cloak;
                        }
                        else
                        {
                            UIManager.LoadOverlay("PopUpMenu", "Overlay", PopupEquipRefrectionInit);
                        }
                    }
                    else
                    {
                        // エラー
                    }
                    nowMode = Mode.Cloak;
                }
                break;
            case Mode.Sell:
                // nop
                break;
            // Sell result: on success the sold entries are removed and the panel slides back to
            // cloak mode, because OpenCloakMode treats WaitSellEquip like Sell and picks OutSell.
            // On error, sell mode resumes with the marks intact.
            case Mode.WaitSellEquip:
                if (!MenuDataModel.Instance.IsConnect())
                {
                    UIManager.ConnectingMask(false);

                    if (!MenuDataModel.Instance.IsError())
                    {
                        ExecSell();
                        OpenCloakMode();
                    }
                    else
                    {
                        // エラー
                        nowMode = Mode.Sell;
                    }
                }
                break;
            // Blend to view size: modeChangeParam rises at 5 per second, so the blend lasts 0.2
            // seconds, and position and scale are mixed with the smoothstep weight.
            case Mode.CloakToView:
                {
                    modeChangeParam += Time.deltaTime * 5f;
                    if (modeChangeParam >= 1f)
                    {
                        modeChangeParam = 1f;
                        nowMode = Mode.View;
                    }

                    float p = MoveFunc(0f, 1f, modeChangeParam);
                    playerAdjusterArray[nowPlayerIndex].localPosition = CloakPlayerPosition * (1f - p) + ViewPlayerPosition * p;
                    playerAdjusterArray[nowPlayerIndex].localScale = CloakPlayerScale * (1f - p) + ViewPlayerScale * p;
                }
                break;
            // Reverse blend. When it completes, SetCloakMode(false) restores the cloak layout and
            // sets Cloak without rebuilding lists or resetting the page, and the game camera depth
            // returns to the cloak value.
            case Mode.ViewToCloak:
                {
                    modeChangeParam += Time.deltaTime * 5f;
                    if (modeChangeParam >= 1f)
                    {
                        modeChangeParam = 1f;
                        SetCloakMode(false);
                        GameCamera.depth = CloakCameraDepth;
                    }

                    float p = MoveFunc(0f, 1f, modeChangeParam);
                    playerAdjusterArray[nowPlayerIndex].localPosition = CloakPlayerPosition * p + ViewPlayerPosition * (1f - p);
                    playerAdjusterArray[nowPlayerIndex].localScale = CloakPlayerScale * p + ViewPlayerScale * (1f - p);
                }
                break;
            // Panel slide between cloak and sell. The Out states move the item panel from 0 to
            // +1024 (toward sell) or to -1024 (toward cloak) and switch the layout. The matching
            // In state then slides it from there back to 0.
            case Mode.OutCloak:
            case Mode.InCloak:
            case Mode.OutSell:
            case Mode.InSell:
                if (nowMode == Mode.OutCloak)
                {
                    moveTargetX = 1024f;
                    moveStartX = 0f;
                }
                else if (nowMode == Mode.OutSell)
                {
                    moveTargetX = -1024f;
                    moveStartX = 0f;
                }
                else
                {
                    moveTargetX = 0f;
                }

                // Progress is counted in seconds, so t reaches 1 after ModeChangeTime, 0.15
                // seconds.
                modeChangeParam += Time.deltaTime;

                Vector3 panelPos = EquipPanelCenter.transform.localPosition;
                moveParam += Time.deltaTime;

                float t = modeChangeParam / ModeChangeTime;

                panelPos.x = MoveFunc(moveStartX, moveTargetX, t);

                if (t >= 1f)
                {
                    panelPos.x = moveTargetX;

                    // SetSellMode sets nowMode to Sell for its own list building, so InSell has to
                    // be assigned after it; the next frame slides the panel in from +1024. The
                    // OutSell branch relies on the same order with SetCloakMode.
                    if (nowMode == Mode.OutCloak)
                    {
                        SetSellMode();
                        CloakTab.SetSell();
                        nowMode = Mode.InSell;
                        moveStartX = moveTargetX;
                        modeChangeParam = 0f;
                    }
                    else if (nowMode == Mode.OutSell)
                    {
                        SetCloakMode();
                        CloakTab.SetCloak();
                        nowMode = Mode.InCloak;
                        moveStartX = moveTargetX;
                        modeChangeParam = 0f;
                    }
                    else if (nowMode == Mode.InCloak)
                    {
                        nowMode = Mode.Cloak;
                    }
                    else if (nowMode == Mode.InSell)
                    {
                        nowMode = Mode.Sell;
                    }
                }

                EquipPanelCenter.transform.localPosition = panelPos;
                // The category tabs move with the panel.
                Vector3 ps = EquipCategoryTabBase.transform.localPosition;
                ps.x = panelPos.x;
                EquipCategoryTabBase.transform.localPosition = ps;
                break;
        }
    }
    #endregion

    #region 操作
    // メニュー初期化前の初期設定
    void InitMenuFirst()
    {
        // Character controls stay hidden until InitMenu knows the party size.
        CharaChangeButton[0].SetActive(false);
        CharaChangeButton[1].SetActive(false);
        CharaListButton.SetActive(false);

        CounterLabel.text = string.Empty;

        // Two clones of the centre item page become its left and right neighbours, placed a page
        // width away under the same parent as the centre page.
        EquipItemPageLeft = (Instantiate(EquipItemPage.gameObject, new Vector3(-1024, -150, 0), Quaternion.identity) as GameObject).GetComponent<ActorCloakEquipPage>();
        EquipItemPageRight = (Instantiate(EquipItemPage.gameObject, new Vector3(1024, -150, 0), Quaternion.identity) as GameObject).GetComponent<ActorCloakEquipPage>();

        EquipItemPageLeft.transform.parent = EquipItemPage.transform.parent;
        EquipItemPageLeft.transform.localPosition = new Vector3(-1024, -150, 0);
        EquipItemPageLeft.transform.localScale = Vector3.one;
        EquipItemPageLeft.name = "EquipSelectPageLeft";
        EquipItemPageRight.transform.parent = EquipItemPage.transform.parent;
        EquipItemPageRight.transform.localPosition = new Vector3(1024, -150, 0);
        EquipItemPageRight.transform.localScale = Vector3.one;
        EquipItemPageRight.name = "EquipSelectPageRight";
        EquipItemPage.Initialize();
        EquipItemPageLeft.Initialize();
        EquipItemPageRight.Initialize();


        // Centre buttons stay hidden until ChangeEquipTab fills them.
        ActorCloakEquipButton[] buttons = EquipItemPage.EquipButtonArray;
        foreach (ActorCloakEquipButton button in buttons)
        {
            button.gameObject.SetActive(false);
        }

        CloakTab.AllDispOff();

        PageBar.SetActive(false);

        // During the tutorial the footer is disabled and sell mode cannot be entered.
        if (TutorialManager.IsTutorial)
        {
            UIManager.FooterController(false, FooterBase.FooterState.Home_Back_delete);
            UIManager.setEnableFotter(false);

            SellModeButton.GetComponent<UIButton>().isEnabled = false;
        }

        // Fills haveAvatarList from all avatar data first. GetEquipsCallback later replaces it
        // with the server's list; without user data no request is sent, so this full list stays.
        CreateHaveAvatarList();

        // Defaults per actor: Body and Leg from the actor's default setting, None for every other
        // category. When the default Leg is NONE, Body is cleared too, leaving no default pair.
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            AvatarPartsManager.AvatarBaseSetting setting = AvatarPartsManager.GetAvatarDefaultSetting(actor);
            defaultEquip.Add(actor, new EquipItemData[(int)EquipCategory.Max]);

            defaultEquip[actor][(int)EquipCategory.HeadAcc] = EquipItemData.None;
            defaultEquip[actor][(int)EquipCategory.FaceAcc] = EquipItemData.None;

            defaultEquip[actor][(int)EquipCategory.Body] = new EquipItemData(setting.body, "0", ActorName.NONE);
            defaultEquip[actor][(int)EquipCategory.Leg] = new EquipItemData(setting.leg, "0", ActorName.NONE);
            defaultEquip[actor][(int)EquipCategory.BodyAndLeg] = EquipItemData.None;

            defaultEquip[actor][(int)EquipCategory.BodyAcc] = EquipItemData.None;
            defaultEquip[actor][(int)EquipCategory.WaistAcc] = EquipItemData.None;

            if (defaultEquip[actor][(int)EquipCategory.Leg].parts != AvatarParts.NONE)
            {
                defaultEquip[actor][(int)EquipCategory.BodyAndLeg] = EquipItemData.None;
            }
            else
            {
                defaultEquip[actor][(int)EquipCategory.Body] = EquipItemData.None;
                defaultEquip[actor][(int)EquipCategory.Leg] = EquipItemData.None;
            }
        }
    }

    /// <summary>
    /// Turns a saved part id into an entry for one actor and category. NONE gives None, and the
    /// actor's default part gives the default entry. Otherwise the first owned entry of that part
    /// already worn by this actor is used, then the first unworn one, which the actor then owns;
    /// failing both, None. Claiming the entry keeps two actors with the same part on different
    /// entries.
    /// </summary>
    private void SelectEquipAvatarParts(ActorName _actor, EquipCategory _category, AvatarParts _parts)
    {
        if (_parts == AvatarParts.NONE)
        {
            equipAvatarParts[_actor][(int)_category] = EquipItemData.None;
        }
        else if (_parts == defaultEquip[_actor][(int)_category].parts)
        {
            equipAvatarParts[_actor][(int)_category] = defaultEquip[_actor][(int)_category];
        }
        else
        {
            // 自分が装備しているモノを検索して装備する
            foreach (EquipItemData data in haveAvatarList[(int)_category])
            {
                if (data.parts == _parts && data.owner == _actor)
                {
                    equipAvatarParts[_actor][(int)_category] = data;
                    data.owner = _actor;
                    return;
                }
            }
            // 他人が装備していないモノを検索して装備する
            foreach (EquipItemData data in haveAvatarList[(int)_category])
            {
                if (data.parts == _parts && data.owner == ActorName.NONE)
                {
                    equipAvatarParts[_actor][(int)_category] = data;
                    data.owner = _actor;
                    return;
                }
            }
            // どちらでもない場合
            equipAvatarParts[_actor][(int)_category] = EquipItemData.None;
        }
    }

    /// <summary>
    /// Builds the saved and working outfits from each actor's current avatar setting; an actor with
    /// no setting gets no table entries.
    /// </summary>
    void InitEquipAvatarParts()
    {
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            AvatarSetting avatarSetting = AvatarPartsManager.GetAvatarNowSetting(actor);
            if (avatarSetting == null)
            {
                continue;
            }
            equipAvatarParts.Add(actor, new EquipItemData[(int)EquipCategory.Max]);
            selectAvatarParts.Add(actor, new EquipItemData[(int)EquipCategory.Max]);

            SelectEquipAvatarParts(actor, EquipCategory.HeadAcc, (AvatarParts)avatarSetting.headEquip);
            SelectEquipAvatarParts(actor, EquipCategory.FaceAcc, (AvatarParts)avatarSetting.faceEquip);

            SelectEquipAvatarParts(actor, EquipCategory.Body, (AvatarParts)avatarSetting.topEquip);
            SelectEquipAvatarParts(actor, EquipCategory.Leg, (AvatarParts)avatarSetting.bottomEquip);
            // The top part is resolved both as Body and as BodyAndLeg, since it may be either
            // kind; owned entries are only found in the category list matching the part's type.
            SelectEquipAvatarParts(actor, EquipCategory.BodyAndLeg, (AvatarParts)avatarSetting.topEquip);

            SelectEquipAvatarParts(actor, EquipCategory.WaistAcc, (AvatarParts)avatarSetting.waistEquip);
            SelectEquipAvatarParts(actor, EquipCategory.BodyAcc, (AvatarParts)avatarSetting.backEquip);

            // A worn Leg means separate pieces, so BodyAndLeg is dropped; no Leg means a
            // BodyAndLeg piece or nothing, so Body and Leg are dropped.
            if (equipAvatarParts[actor][(int)EquipCategory.Leg].parts != AvatarParts.NONE)
            {
                equipAvatarParts[actor][(int)EquipCategory.BodyAndLeg] = EquipItemData.None;
            }
            else
            {
                equipAvatarParts[actor][(int)EquipCategory.Body] = EquipItemData.None;
                equipAvatarParts[actor][(int)EquipCategory.Leg] = EquipItemData.None;
            }

            // The working outfit starts as a copy of the saved one, holding the same entry
            // references.
            for (int j = 0; j < (int)EquipCategory.Max; j++)
            {
                selectAvatarParts[actor][j] = equipAvatarParts[actor][j];
            }
        }
    }

    // メニューの初期化処理
    void InitMenu()
    {
        // カメラの変更
        HUDCamera = GameObject.Find("HUDCamera");
        // While the menu is open, the HUD camera's culling mask is replaced by a fixed value; the
        // old mask is kept for FinalizeMenu.
        if (HUDCamera)
        {
            CullingMaskBackup = HUDCamera.camera.cullingMask;

            HUDCamera.camera.cullingMask = 512;
        }

        GameCamera.depth = CloakCameraDepth;

        // プレイヤーが使うキャラクターを決める
        if (ModelManager.UserDataModel.uParam != null)
        {
            // With user data, the party becomes the user's characters in their listed order, each
            // character_id cast to ActorName.
            PartyActor = new ActorName[ModelManager.UserDataModel.uParam.characters.Length];
            for (int i = 0; i < ModelManager.UserDataModel.uParam.characters.Length; i++)
            {
                PartyActor[i] = (ActorName)ModelManager.UserDataModel.uParam.characters[i].character_id;
            }
        }

        // キャラクター管理
        CreateAllPlayer();
        // Shows the model at nowPlayerIndex and builds its item list, which SetCloakMode and
        // ChangeEquipTab then read.
        CreatePlayer(nowPlayerIndex);

        if (PartyActor.Length < 2)
        {
            // nop
        }
        else
        {
            CharaListButton.SetActive(true);
            CharaChangeButton[0].SetActive(true);
            CharaChangeButton[1].SetActive(true);
        }

        SetCloakMode();

        CountHaveItem();

        selectEquipCategory = EquipCategory.HeadAcc;
        ChangeEquipTab();

        // Footer buttons are redirected by method name to this menu's handlers, which ask for
        // confirmation when there are unsaved changes.
        if (UIManager.Footer)
        {
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Back, this.gameObject, "OnClickBackButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Home, this.gameObject, "OnClickHomeButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Dungeon, this.gameObject, "OnClickDungeonButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Factory, this.gameObject, "OnClickFactoryButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Devil, this.gameObject, "OnClickDevilButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Gacha, this.gameObject, "OnClickGachaButton");
            UIManager.Footer.SetButtonCallback(FooterBase.FooterButtonEnum.Shop, this.gameObject, "OnClickShopButton");
        }

        // Clicks that no other widget takes reach this object, whose OnClick closes the sub
        // buttons.
        UICamera.fallThrough = this.gameObject;
    }

    // メニューの終了処理
    void FinalizeMenu()
    {
        // Undoes InitMenu's click redirection and culling mask change.
        UICamera.fallThrough = null;

        // カメラの変更
        if (HUDCamera)
        {
            HUDCamera.camera.cullingMask = CullingMaskBackup;
        }
    }

    // プレイヤーとあまりあるアクターのインスタンスを作る
    void CreateAllPlayer()
    {
        // Creates one adjuster hierarchy and model per party member. Only the current index starts
        // at x = 0; the others wait at x = 1024, off to the side, until a character change brings
        // them in.
        playerActorArray = new ActorMenuPlayer[PartyActor.Length];

        playerAdjusterArray = new Transform[PartyActor.Length];
        playerMoveParentArray = new Transform[PartyActor.Length];
        for (int i = 0; i < PartyActor.Length; i++)
        {
            Vector3 vec = Vector3.zero;
            if (i != nowPlayerIndex)
            {
                vec = new Vector3(1024, 0, 0);
            }
            else
            {
                vec = Vector3.zero;
            }

            // Slot 0 uses the PlayerAdjusterPrefab object itself, and the other slots are clones
            // under Menu3DTrans. Models are parented to the ScaleAdjuster/ModelAdjuster child,
            // which receives the cloak or view position and scale.
            if (i == 0)
            {
                playerAdjusterArray[i] = PlayerAdjusterPrefab.transform.FindChild("ScaleAdjuster/ModelAdjuster");
                playerMoveParentArray[i] = PlayerAdjusterPrefab.transform;
            }
            else
            {
                GameObject go = Instantiate(PlayerAdjusterPrefab) as GameObject;
                go.transform.parent = Menu3DTrans;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                playerMoveParentArray[i] = go.transform;

                playerAdjusterArray[i] = go.transform.FindChild("ScaleAdjuster/ModelAdjuster");
            }
            playerMoveParentArray[i].localPosition = vec;

            playerAdjusterArray[i].localPosition = CloakPlayerPosition;
            playerAdjusterArray[i].localScale = CloakPlayerScale;
        }

        for (int i = 0; i < PartyActor.Length; i++)
        {
            // Models are created only after every adjuster exists; a null result leaves its slot
            // empty and skips body creation.
            playerActorArray[i] = ActorManager.CreateActorForMenu(PartyActor[i], playerAdjusterArray[i], Vector3.zero, Quaternion.identity);
            if (playerActorArray[i] != null)
            {
                playerActorArray[i].PartsChange.CreateBody(PartyActor[i], true);
            }
        }
    }

    // 選択中のプレイヤーインスタンスを変更
    void CreatePlayer(int _actorIndex)
    {
        // Switches the shown model, resets its rotation and rebuilds the item list for
        // nowActorName, so callers update nowActorName first.
        nowPlayerActor = playerActorArray[_actorIndex];
        if (nowPlayerActor != null)
        {
            nowPlayerActor.MyTransform.localRotation = Quaternion.identity;

            CreateCanEquipList();
        }
    }

    // クロークモードへ
    void OpenCloakMode()
    {
        // From view, the background fade reverses and the model blends back; from sell, or after a
        // finished sale, the panel slides out. Any other mode ignores the call, so modeChangeParam
        // is reset only when a transition starts.
        if (nowMode == Mode.View)
        {
            ViewBGFaderTween.PlayReverse();
            nowMode = Mode.ViewToCloak;
        }
        else if (nowMode == Mode.Sell || nowMode == Mode.WaitSellEquip)
        {
            nowMode = Mode.OutSell;
        }
        else
        {
            return;
        }
        modeChangeParam = 0f;
    }

    // クロークモードにする
    void SetCloakMode(bool reset = true)
    {
        // Applies the cloak layout: model drag strip above the panel, character swipe on, item
        // drag area low, cloak captions and icon rows, and the model shown.
        ModelDragArea.transform.localPosition = CloakDragAreaPosition;
        BoxCollider coll = ModelDragArea.collider as BoxCollider;
        coll.size = CloakDragAreaSize;
        ModelDragArea.GetComponent<UISprite>().depth = CloakDragAreaDepth;
        ModelDragArea.SetActive(true);

        CharaSwipeArea.SetActive(true);

        EquipPanelDragArea.transform.localPosition = CloakEquipDragAreaPosition;
        coll = EquipPanelDragArea.collider as BoxCollider;
        coll.size = CloakEquipDragAreaSize;
        EquipPanelDragArea.SetActive(true);

        ModeNameLabel.text = CloakTitle;
        DecideButtonLabel.text = CloakDecideLabel;
        DecideButtonLabel.transform.localPosition = CloakDecideLabelPos;

        // EquipIconMax / 4 gives two rows, placed at y 70 and -70 on all three pages.
        for (int i = 0; i < EquipIconMax / 4; i++)
        {
            EquipItemPage.IconLineArray[i].transform.localPosition = new Vector3(0f, CloakIconLineStartY + (IconLineAddY * i), 0f);
            EquipItemPageLeft.IconLineArray[i].transform.localPosition = new Vector3(0f, CloakIconLineStartY + (IconLineAddY * i), 0f);
            EquipItemPageRight.IconLineArray[i].transform.localPosition = new Vector3(0f, CloakIconLineStartY + (IconLineAddY * i), 0f);
        }

        EquipCategoryTabBase.transform.localPosition = new Vector3(0f, CloakCategoryTabY, 0f);

        nowPlayerActor.MyGameObject.SetActive(true);

        CloakPanel.SetActive(true);
        SellPanel.SetActive(false);
        ViewPanel.SetActive(false);

        ExpansionCounter.SetNumber(0);

        // Decide starts disabled; CountEquipChange below enables it when changes exist or a
        // tutorial is running.
        DecideButton.GetComponent<UIButton>().isEnabled = false;
        CloakTab.AllDispOff();

        CountEquipChange();

        UpdateEquipDispPanel();

        dispIconMax = EquipIconMax;

        RotObject.gameObject.SetActive(true);

        // nowMode must be Cloak before ChangeEquipTab runs, because the list and button code
        // choose the cloak or sell list from the mode.
        nowMode = Mode.Cloak;

        // ViewToCloak passes false, which keeps the current list, page and tab.
        if (reset)
        {
            CreateCanEquipList();
            ChangeEquipTab();
        }
    }

    // 売却モードへ
    void OpenSellMode()
    {
        // Only starts from idle cloak mode; the layout switch happens halfway through the OutCloak
        // slide in Update.
        if (nowMode != Mode.Cloak)
        {
            return;
        }

        modeChangeParam = 0f;
        nowMode = Mode.OutCloak;
    }

    // 売却モードにする
    void SetSellMode()
    {
        // Sell layout: no model rotation or character swipe, model hidden, rows and tabs raised,
        // and the sell totals cleared.
        ModelDragArea.SetActive(false);
        CharaSwipeArea.SetActive(false);

        ModeNameLabel.text = SellTitle;
        DecideButtonLabel.text = SellDecideLabel;
        DecideButtonLabel.transform.localPosition = SellDecideLabelPos;

        for (int i = 0; i < 2; i++)
        {
            EquipItemPage.IconLineArray[i].transform.localPosition = new Vector3(0f, SellIconLineStartY + (IconLineAddY * i), 0f);
            EquipItemPageLeft.IconLineArray[i].transform.localPosition = new Vector3(0f, SellIconLineStartY + (IconLineAddY * i), 0f);
            EquipItemPageRight.IconLineArray[i].transform.localPosition = new Vector3(0f, SellIconLineStartY + (IconLineAddY * i), 0f);
        }
        EquipCategoryTabBase.transform.localPosition = new Vector3(0f, SellCategoryTabY, 0f);

        nowPlayerActor.MyGameObject.SetActive(false);

        CloakPanel.SetActive(false);
        SellPanel.SetActive(true);
        ViewPanel.SetActive(false);

        ExpansionCounter.SetNumber(0);

        SellValueLabel.text = "0";
        sellItemCnt = 0;

        for (int i = 0; i < sellItemCntCat.Length; i++)
        {
            sellItemCntCat[i] = 0;
        }

        CloakTab.AllDispOff();
        sellPriceCnt = 0;

        EquipPanelDragArea.transform.localPosition = SellEquipDragAreaPosition;
        BoxCollider coll = EquipPanelDragArea.collider as BoxCollider;
        coll.size = SellEquipDragAreaSize;
        EquipPanelDragArea.SetActive(true);

        // Set before the list is built and shown, since ChangeEquipTab and UpdateEquipPartsButton
        // read the mode.
        nowMode = Mode.Sell;

        dispIconMax = SellIconMax;

        CreateCanSellList();
        ChangeEquipTab();
    }

    // ビューモードへ
    void OpenViewMode()
    {
        // Raises the game camera, enlarges the model drag area and starts the model blend; the
        // CloakToView state in Update finishes it and sets View.
        GameCamera.depth = ViewCameraDepth;

        ModelDragArea.transform.localPosition = ViewDragAreaPosition;
        BoxCollider coll = ModelDragArea.collider as BoxCollider;
        coll.size = ViewDragAreaSize;
        ModelDragArea.GetComponent<UISprite>().depth = ViewDragAreaDepth;
        ModelDragArea.SetActive(true);

        CharaSwipeArea.SetActive(false);

        RotObject.gameObject.SetActive(false);

        ViewPanel.SetActive(true);

        modeChangeParam = 0f;
        nowMode = Mode.CloakToView;

        ViewBGFader.SetActive(true);
        ViewBGFaderTween.PlayForward();
    }

    // VOICEアイコンの状態を更新する
    void UpdateVoiceIcon()
    {
        // Looks for two selected pieces of the current actor from one set whose type is non-zero.
        // For each such piece, later categories are searched for the same SetID; a match shows
        // icon02, and if no match is found the sprite is icon01.
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            // Parts without avatar data and pieces outside any set are skipped.
            AvatarData data = AvatarPartsManager.GetData(selectAvatarParts[nowActorName][i].parts);
            if (data == null)
            {
                continue;
            }

            if (data.SetID == 0)
            {
                continue;
            }

            MstEquipSet equipSet = ModelManager.MasterDataModel.GetMstEquipSet(data.SetID);
            if (equipSet.type == 0)
            {
                continue;
            }

            for (int j = (i + 1); j < (int)EquipCategory.Max; j++)
            {
                AvatarData _data = AvatarPartsManager.GetData(selectAvatarParts[nowActorName][j].parts);
                if (_data != null && data.SetID == _data.SetID)
                {
                    VoiceIcon.spriteName = "change_vice_icon02";
                    return;
                }
            }
        }
        VoiceIcon.spriteName = "change_vice_icon01";
    }

    /// <summary>
    /// Number of buttons to fill on a page: 0 outside 0..pageMax, dispIconMax before the last page,
    /// and the remainder on the last. With 19 entries and 8 per page, pageMax is 2 and the last
    /// page gets 19 - (18 / 8) * 8 = 3. With no entries the formula gives 0, as -1 / 8 truncates to
    /// 0.
    /// </summary>
    int CalcDispIconNum(int page)
    {
        int max = 0;
        // WaitUpdateCharacter counts as cloak here, so the buttons keep showing the cloak list
        // while a save is pending.
        if (nowMode == Mode.Cloak || nowMode == Mode.WaitUpdateCharacter)
        {
            max = canEquipAvatarList[(int)selectEquipCategory].Count;
        }
        else
        {
            max = canSellAvatarList[(int)selectEquipCategory].Count;
        }

        int num = 0;
        if (page < 0 || page > pageMax)
        {
            num = 0;
        }
        else if (page < pageMax)
        {
            num = dispIconMax;
        }
        else
        {
            num = max - ((max - 1) / dispIconMax) * dispIconMax;
        }
        return num;
    }

    // ページ変更時のアイテムの表示を切り替える
    void UpdateEquipPartsButton()
    {
        // Updates the voice icon, then fills the centre, left and right pages for selectPage and
        // its neighbours, so a swipe reveals the right contents; neighbours out of range get no
        // buttons.
        UpdateVoiceIcon();

        int[] pages = { selectPage, selectPage - 1, selectPage + 1 };
        ActorCloakEquipButton[][] buttonArray = { EquipItemPage.EquipButtonArray, EquipItemPageLeft.EquipButtonArray, EquipItemPageRight.EquipButtonArray };

        for (int i = 0; i < 3; i++)
        {
            int page = pages[i];
            ActorCloakEquipButton[] page_buttons = buttonArray[i];

            int dispNum = CalcDispIconNum(page);
            // First list index on this page; button j shows entry iconNum + j.
            int iconNum = page * dispIconMax;

            for (int j = 0; j < page_buttons.Length; j++)
            {
                if (j >= dispNum)
                {
                    page_buttons[j].gameObject.SetActive(false);
                    continue;
                }

                AvatarParts parts = AvatarParts.NONE;
                if (nowMode == Mode.Cloak || nowMode == Mode.WaitUpdateCharacter)
                {
                    page_buttons[j].SetCount(0);
                    page_buttons[j].SetNewIcon(false);
                    EquipItemData ed = canEquipAvatarList[(int)selectEquipCategory][iconNum + j];
                    // The selected entry is found by reference, so an unworn entry with the same
                    // part is not framed.
                    if (canEquipAvatarList[(int)selectEquipCategory][iconNum + j] == selectAvatarParts[nowActorName][(int)selectEquipCategory])
                    {
                        page_buttons[j].SetSelectFrame(true);
                        page_buttons[j].SetEquipCharaIcon(nowActorName);
                        page_buttons[j].SetEquipIconDisp(true);
                    }
                    else
                    {
                        page_buttons[j].SetSelectFrame(false);
                        if (ed.owner != ActorName.NONE)
                        {
                            page_buttons[j].SetEquipCharaIcon(ed.owner);
                            page_buttons[j].SetEquipIconDisp(true);
                        }
                        else
                        {
                            page_buttons[j].SetEquipIconDisp(false);
                        }
                    }

                    // Set pieces get a voice marker. For a piece not selected in this category,
                    // flag turns true when another category holds a piece of a different non-zero
                    // set, and false again when another category holds a piece of this piece's
                    // set. So with head in set 7 and body in set 5, a set 5 piece gives false;
                    // with head in set 7 alone it gives true.
                    AvatarData adata = AvatarPartsManager.GetData(ed.parts);
                    // Every listed part needs avatar data here, since adata is used without a null
                    // check.
                    MstEquipSet equipSet = ModelManager.MasterDataModel.GetMstEquipSet(adata.SetID);
                    if (adata.SetID != 0 && equipSet.type != 0)
                    {
                        bool flag = false;
                        if (ed.parts != selectAvatarParts[nowActorName][(int)selectEquipCategory].parts)
                        {
                            for (int k = 0; k < (int)EquipCategory.Max; k++)
                            {
                                if (k == (int)selectEquipCategory)
                                {
                                    continue;
                                }

                                AvatarData sdata = AvatarPartsManager.GetData(selectAvatarParts[nowActorName][k].parts);
                                if (sdata == null)
                                {
                                    continue;
                                }

                                if (adata.SetID != sdata.SetID && sdata.SetID != 0)
                                {
                                    flag = true;
                                }
                            }

                            for (int k = 0; k < (int)EquipCategory.Max; k++)
                            {
                                if (k == (int)selectEquipCategory)
                                {
                                    continue;
                                }

                                AvatarData sdata = AvatarPartsManager.GetData(selectAvatarParts[nowActorName][k].parts);
                                if (sdata == null)
                                {
                                    continue;
                                }

                                if (adata.SetID == sdata.SetID && sdata.SetID != 0)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        }

                        page_buttons[j].SetVoiceIcon(flag);
                        page_buttons[j].SetDispVoiceIcon(true);
                    }
                    else
                    {
                        page_buttons[j].SetDispVoiceIcon(false);
                    }

                    parts = ed.parts;
                }
                else if (nowMode == Mode.Sell)
                {
                    // Sell buttons frame the marked entries, show a count of 1, and show the
                    // wearer's icon if the entry is worn.
                    EquipItemData ed = canSellAvatarList[(int)selectEquipCategory][iconNum + j];
                    page_buttons[j].SetSelectFrame(ed.isSell);
                    page_buttons[j].SetCount(1);
                    page_buttons[j].SetNewIcon(false);
                    if (ed.owner != ActorName.NONE)
                    {
                        page_buttons[j].SetEquipCharaIcon(ed.owner);
                        page_buttons[j].SetEquipIconDisp(true);
                    }
                    else
                    {
                        page_buttons[j].SetEquipIconDisp(false);
                    }

                    AvatarData data = AvatarPartsManager.GetData(ed.parts);
                    MstEquipSet equipSet = ModelManager.MasterDataModel.GetMstEquipSet(data.SetID);
                    if (data.SetID != 0 && equipSet.type != 0)
                    {
                        // In sell mode, set pieces show the voice marker with flag false.
                        page_buttons[j].SetVoiceIcon(false);
                        page_buttons[j].SetDispVoiceIcon(true);
                    }
                    else
                    {
                        page_buttons[j].SetDispVoiceIcon(false);
                    }

                    parts = ed.parts;
                }

                page_buttons[j].SetAvatarIconTexture(parts);
                page_buttons[j].gameObject.SetActive(true);
            }
        }
    }

    // 装備部位のタブを変更
    void ChangeEquipTab()
    {
        // Returns to the first page whenever the category or list changes.
        selectPage = 0;
        int max = canEquipAvatarList[(int)selectEquipCategory].Count;
        if (nowMode == Mode.Sell)
        {
            max = canSellAvatarList[(int)selectEquipCategory].Count;
        }

        // pageMax = (count - 1) / dispIconMax, so 8 entries at 8 per page give 0 (one page) and 9
        // give 1.
        if (max == 0)
        {
            pageMax = 0;
        }
        else
        {
            pageMax = (max - 1) / dispIconMax;
        }

        // The bar appears only with two or more pages. The thumb takes 1 / (pageMax + 1) of the
        // width and starts at the left edge, so three pages give a thumb 170 wide centred at -171
        // for page 0.
        PageBar.SetActive(pageMax != 0);
        if (pageMax != 0)
        {
            PageBarButton.width = (int)(PageBarWidth / (pageMax + 1));
            PageBarButton.transform.localPosition = new Vector3(-(PageBarWidth / 2) + PageBarButton.width / 2 + PageBarButton.width * selectPage, 0, 0);
        }

        UpdateEquipPartsButton();

        // Highlights the tab that matches selectEquipCategory.
        CloakTab.SelectTabButton((int)selectEquipCategory);
    }

    // 装備一覧のページを変更
    void ChangePage()
    {
        // Snaps the page bar thumb to selectPage and refills the three pages; called after a slide
        // and by the arrow buttons.
        PageBarButton.transform.localPosition = new Vector3(-(PageBarWidth / 2) + PageBarButton.width / 2 + PageBarButton.width * selectPage, 0, 0);
        UpdateEquipPartsButton();
    }

    // 装備一覧の表示を切り替える
    void UpdateEquipDispPanel()
    {
        // Labels show the current actor's working outfit.
        EquipDispPanel.SetHeadLabel(selectAvatarParts[nowActorName][(int)EquipCategory.HeadAcc].parts);
        EquipDispPanel.SetFaceLabel(selectAvatarParts[nowActorName][(int)EquipCategory.FaceAcc].parts);
        EquipDispPanel.SetBodyLabel(selectAvatarParts[nowActorName][(int)EquipCategory.Body].parts);
        EquipDispPanel.SetLegLabel(selectAvatarParts[nowActorName][(int)EquipCategory.Leg].parts);
        EquipDispPanel.SetBodyAndLegLabel(selectAvatarParts[nowActorName][(int)EquipCategory.BodyAndLeg].parts);
        EquipDispPanel.SetAccessoryLabel(selectAvatarParts[nowActorName][(int)EquipCategory.BodyAcc].parts);
    }

    // 持っている装備品のリストを作る
    void CreateHaveAvatarList()
    {
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (haveAvatarList[i] == null)
            {
                haveAvatarList[i] = new List<EquipItemData>();
                haveAvatarList[i].Clear();
            }
        }

        // Each entry gets a running id from "1" in dictionary order and no owner; part types
        // outside the seven categories are skipped.
        int index = 1;
        Dictionary<AvatarParts, AvatarData> avatarData = AvatarPartsManager.GetDataDictionary();
        foreach (var item in avatarData)
        {
            switch (item.Value.AvatarEquipPart)
            {
                case AvatarPartsType.HEAD_ACCESSORY:
                    haveAvatarList[(int)EquipCategory.HeadAcc].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;
                case AvatarPartsType.FACE_ACCESSORY:
                    haveAvatarList[(int)EquipCategory.FaceAcc].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;

                case AvatarPartsType.BODY:
                    haveAvatarList[(int)EquipCategory.Body].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;
                case AvatarPartsType.LEG:
                    haveAvatarList[(int)EquipCategory.Leg].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;
                case AvatarPartsType.BODY_AND_LEG:
                    haveAvatarList[(int)EquipCategory.BodyAndLeg].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;

                case AvatarPartsType.WAIST_ACCESSORY:
                    haveAvatarList[(int)EquipCategory.WaistAcc].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;
                case AvatarPartsType.BODY_ACCESSORY:
                    haveAvatarList[(int)EquipCategory.BodyAcc].Add(new EquipItemData(item.Value.AvatarID, index.ToString(), ActorName.NONE));
                    index++;
                    break;
            }
        }
    }

    /// <summary>
    /// Index of the first entry with that part in the category, or -1 when there is none.
    /// </summary>
    int SearchHaveAvatar(EquipCategory _category, AvatarParts _item)
    {
        int index = -1;

        for (int i = 0; i < haveAvatarList[(int)_category].Count; i++)
        {
            if (haveAvatarList[(int)_category][i].parts == _item)
            {
                index = i;
                break;
            }
        }

        return index;
    }

    bool CanEquip(AvatarParts _parts, ActorName _actor)
    {
        // Whether the actor may wear the part, as AvatarPartsManager decides.
        return AvatarPartsManager.CheckCanEquip(_actor, _parts);
    }

    /// <summary>
    /// Orders two lists by their first entries: a list whose first entry the current actor wears
    /// comes first, otherwise they compare equal. Both lists must be non-empty.
    /// </summary>
    int CompareCanEquipItem(List<EquipItemData> left, List<EquipItemData> right)
    {
        if (left[0].owner == nowActorName)
        {
            return -1;
        }
        else if (right[0].owner == nowActorName)
        {
            return 1;
        }
        return 0;
    }

    /* 装備カテゴリごとに装備できるモノを選ぶ */
    void CreateCanEquipList()
    {
        // Builds each category's list for the current actor in a fixed order: the saved piece
        // first if there is one, then for Body and Leg the default when the saved slot holds
        // another entry, then every other owned entry the actor can wear.
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (canEquipAvatarList[i] == null)
            {
                canEquipAvatarList[i] = new List<EquipItemData>();
            }
            canEquipAvatarList[i].Clear();

            //装備していれば
            if (equipAvatarParts[nowActorName][i].parts != AvatarParts.NONE)
            {
                canEquipAvatarList[i].Add(equipAvatarParts[nowActorName][i]);
            }

            // Body、Legの最初はデフォルトに戻すモノを表示。
            if (i == (int)EquipCategory.Body || i == (int)EquipCategory.Leg)
            {
                // Compared by reference, so the default is added only when the saved slot holds a
                // different entry and the default part isn't NONE.
                if (equipAvatarParts[nowActorName][i] != defaultEquip[nowActorName][i] && defaultEquip[nowActorName][i].parts != AvatarParts.NONE)
                {
                    canEquipAvatarList[i].Add(defaultEquip[nowActorName][i]);
                }
            }

            for (int j = 0; j < haveAvatarList[i].Count; j++)
            {
                //既に装備していたら
                if (equipAvatarParts[nowActorName][i] == haveAvatarList[i][j])
                {
                    continue;
                }

                // Entries worn by other actors are listed too; UpdateEquipPartsButton marks them
                // with the wearer's icon.
                if (CanEquip(haveAvatarList[i][j].parts, nowActorName))
                {
                    canEquipAvatarList[i].Add(haveAvatarList[i][j]);
                }
            }
        }
    }

    /// <summary>
    /// Orders entries by ascending part value; equal parts compare as 0.
    /// </summary>
    int CompareCanSellItem(EquipItemData left, EquipItemData right)
    {
        if ((int)left.parts < (int)right.parts)
        {
            return -1;
        }
        else if (left.parts == right.parts)
        {
            return 0;
        }
        else if ((int)left.parts > (int)right.parts)
        {
            return 1;
        }
        return 0;
    }

    /* 装備カテゴリごとに売却できるモノを選ぶ */
    void CreateCanSellList()
    {
        // Lists entries priced above zero and clears their sale marks, so sell mode opens with
        // nothing marked. Every owned part needs avatar data here.
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (canSellAvatarList[i] == null)
            {
                canSellAvatarList[i] = new List<EquipItemData>();
            }
            canSellAvatarList[i].Clear();

            for (int j = 0; j < haveAvatarList[i].Count; j++)
            {
                AvatarData data = AvatarPartsManager.GetData(haveAvatarList[i][j].parts);
                if (data.Price > 0)
                {
                    canSellAvatarList[i].Add(haveAvatarList[i][j]);
                    haveAvatarList[i][j].isSell = false;
                }
            }
        }
    }
    #endregion

    #region ユーザー入力
    // プレイヤーのキャラクターを変更
    void ChangeSelectPlayer(int _select)
    {
        // Wraps around the party: with six members, -1 becomes 5 and 6 becomes 0.
        if (_select < 0)
        {
            _select = PartyActor.Length - 1;
        }
        else if (_select >= PartyActor.Length)
        {
            _select = 0;
        }

        nowPlayerIndex = _select;
        nowActorName = PartyActor[nowPlayerIndex];
        CreatePlayer(nowPlayerIndex);
        AvatarPartsManager.ReqReleaseUnusedAssets();

        // ChangeEquipTab reads nowActorName and the rebuilt list, so it runs after the switch.
        ChangeEquipTab();

        UpdateEquipDispPanel();

        CountEquipChange();

        CheckCanReset();
    }

    // 所有アバター情報から売却品の情報を削除する
    void ExecSell()
    {
        // Rebuilds each category of haveAvatarList after a successful sale: a fresh list gathers
        // the entries that stay and replaces the old one at the end of the loop.
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            List<EquipItemData> list = new List<EquipItemData>();

            // In the accessory categories, entries with data and a price of zero or less are
            // carried over first, as they are never placed in the sell list.
            if (i == (int)EquipCategory.FaceAcc || i == (int)EquipCategory.HeadAcc || i == (int)EquipCategory.WaistAcc || i == (int)EquipCategory.BodyAcc)
            {
                for (int j = 0; j < haveAvatarList[i].Count; j++)
                {
                    AvatarData data = AvatarPartsManager.GetData(haveAvatarList[i][j].parts);
                    if (data != null && data.Price <= 0)
                    {//定価が0なら初期装備(なら残しておく)
                        list.Add(haveAvatarList[i][j]);
                    }
                }
            }

            // Unmarked sell-list entries are kept by looking up the same id in the owned list;
            // marked ones are left out.
            for (int j = 0; j < canSellAvatarList[i].Count; j++)
            {
                if (!canSellAvatarList[i][j].isSell)
                {
                    foreach (var item in haveAvatarList[i])
                    {
                        if (item.id == canSellAvatarList[i][j].id)
                        {
                            list.Add(item);
                            break;
                        }
                    }
                }
                else
                {
                    // If a sold entry was worn, its wearer's saved slot returns to the default and
                    // the model is updated; a sold BodyAndLeg piece is replaced by the default
                    // Body and Leg.
                    if (canSellAvatarList[i][j].owner != ActorName.NONE)
                    {
                        ActorName name = canSellAvatarList[i][j].owner;
                        if (i == (int)EquipCategory.BodyAndLeg)
                        {
                            equipAvatarParts[name][(int)EquipCategory.BodyAndLeg] = EquipItemData.None;
                            equipAvatarParts[name][(int)EquipCategory.Body] = defaultEquip[name][(int)EquipCategory.Body];
                            equipAvatarParts[name][(int)EquipCategory.Leg] = defaultEquip[name][(int)EquipCategory.Leg];
                            ChangeParts(name, EquipCategory.Body, defaultEquip[name][(int)EquipCategory.Body].parts);
                            ChangeParts(name, EquipCategory.Leg, defaultEquip[name][(int)EquipCategory.Leg].parts);
                        }
                        else
                        {
                            equipAvatarParts[name][i] = defaultEquip[name][i];
                            ChangeParts(name, (EquipCategory)i, equipAvatarParts[name][i].parts);
                        }
                    }
                }
            }

            haveAvatarList[i] = list;
        }

        // Working outfits are reset to the saved ones, which no longer hold sold entries, and the
        // count label is refreshed.
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            for (int j = 0; j < (int)EquipCategory.Max; j++)
            {
                selectAvatarParts[actor][j] = equipAvatarParts[actor][j];
            }
        }
        CountHaveItem();
    }

    // プレイヤーの装備を変更
    void ChangeParts(EquipCategory _category, AvatarParts _part)
    {
        // Applies a part to the model on screen, by party index.
        ChangeParts(nowPlayerIndex, _category, _part);
    }

    /// <summary>
    /// Finds the actor in PartyActor; an actor outside the party is ignored.
    /// </summary>
    void ChangeParts(ActorName name, EquipCategory _category, AvatarParts _part)
    {
        int playerIndex = -1;
        for (int i = 0; i < PartyActor.Length; i++)
        {
            if (name == PartyActor[i])
            {
                playerIndex = i;
                break;
            }
        }

        if (playerIndex >= 0)
        {
            ChangeParts(playerIndex, _category, _part);
        }
    }

    /// <summary>
    /// NONE clears the matching part type on the model. BodyAndLeg has no type to clear here, so
    /// callers put on the default Body and Leg instead. Any other part is applied directly.
    /// </summary>
    void ChangeParts(int playerIndex, EquipCategory _category, AvatarParts _part)
    {
        ActorMenuPlayer player = playerActorArray[playerIndex];

        if (_part == AvatarParts.NONE)
        {
            switch (_category)
            {
                case EquipCategory.HeadAcc:
                    player.PartsChange.ClearParts(AvatarPartsType.HEAD_ACCESSORY);
                    break;
                case EquipCategory.FaceAcc:
                    player.PartsChange.ClearParts(AvatarPartsType.FACE_ACCESSORY);
                    break;
                case EquipCategory.Body:
                    player.PartsChange.ClearParts(AvatarPartsType.BODY);
                    break;
                case EquipCategory.Leg:
                    player.PartsChange.ClearParts(AvatarPartsType.LEG);
                    break;
                case EquipCategory.BodyAndLeg:
                    break;
                case EquipCategory.BodyAcc:
                    player.PartsChange.ClearParts(AvatarPartsType.BODY_ACCESSORY);
                    break;
                case EquipCategory.WaistAcc:
                    player.PartsChange.ClearParts(AvatarPartsType.WAIST_ACCESSORY);
                    break;
            }
        }
        else
        {
            player.PartsChange.ChangeParts(_part);
        }
    }

    /* サブボタンを閉じる */
    public void CloseSubButton()
    {
        // Hides the sort and reset sub-button panels; most handlers call this first, so the panels
        // close on any other interaction.
        SortSubButton.SetActive(false);
        ResetSubButton.SetActive(false);
    }

    /// <summary>
    /// Counts slots whose working part differs from the saved part across the whole party, then
    /// sets the tab check marks for the current actor and enables or disables the decide button.
    /// </summary>
    void CountEquipChange()
    {
        changeItemCnt = 0;
        bool bodyleg = false;
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName name = PartyActor[i];
            for (int j = (int)EquipCategory.HeadAcc; j <= (int)EquipCategory.WaistAcc; j++)
            {
                // Once a Body difference has been seen, BodyAndLeg differences are skipped for the
                // rest of the scan, so replacing a BodyAndLeg piece with a top is counted on Body
                // but not on BodyAndLeg as well.
                if (j == (int)EquipCategory.BodyAndLeg && bodyleg)
                {
                    continue;
                }

                if (selectAvatarParts[name][j].parts != equipAvatarParts[name][j].parts)
                {
                    changeItemCnt++;
                    if (j == (int)EquipCategory.Body)
                    {
                        bodyleg = true;
                    }
                }
            }
        }


        bodyleg = false;
        // Tab marks compare parts for the current actor; for Body, Leg and BodyAndLeg, a slot that
        // changed to NONE gets no mark, so only the slot holding the new piece is marked.
        for (int i = (int)EquipCategory.HeadAcc; i <= (int)EquipCategory.WaistAcc; i++)
        {
            if (selectAvatarParts[nowActorName][i].parts != equipAvatarParts[nowActorName][i].parts)
            {
                if (i == (int)EquipCategory.Body || i == (int)EquipCategory.Leg || i == (int)EquipCategory.BodyAndLeg)
                {
                    if (selectAvatarParts[nowActorName][i].parts != AvatarParts.NONE)
                    {
                        CloakTab.SetCheckDisp(i, true);
                    }
                    else
                    {
                        CloakTab.SetCheckDisp(i, false);
                        bodyleg = true;
                    }
                }
                else
                {
                    CloakTab.SetCheckDisp(i, true);
                }
            }
            else
            {
                CloakTab.SetCheckDisp(i, false);
            }
        }

        // In a tutorial, saving is allowed even with no changes.
        if (TutorialManager.IsTutorial)
        {
            DecideButton.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            DecideButton.GetComponent<UIButton>().isEnabled = changeItemCnt > 0 ? true : false;
        }
    }

    /// <summary>
    /// Enables reset when the current actor's working outfit differs from the reset target: Body or
    /// Leg not holding the default entry, or any other slot not holding the None sentinel. Both
    /// checks compare references.
    /// </summary>
    void CheckCanReset()
    {
        bool isChange = false;
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (i == (int)EquipCategory.Body || i == (int)EquipCategory.Leg)
            {
                if (selectAvatarParts[nowActorName][i] != defaultEquip[nowActorName][i])
                {
                    isChange = true;
                    break;
                }
            }
            else if (selectAvatarParts[nowActorName][i] != EquipItemData.None)
            {
                isChange = true;
            }
        }
        ResetButton.isEnabled = isChange;
    }

    void CountHaveItem()
    {
        // Counts owned entries that have data and a positive price, shows the count against
        // max_equip_slot (12 against 50 reads 12/50) and stores it in the user data.
        int num = 0;
        for (int i = 0; i < haveAvatarList.Length; i++)
        {
            for (int j = 0; j < haveAvatarList[i].Count; j++)
            {
                AvatarData data = AvatarPartsManager.GetData(haveAvatarList[i][j].parts);
                if (data != null && data.Price > 0)
                {
                    num++;
                }
            }
        }

        CounterLabel.text = num.ToString() + "/" + UserDataModel.Instance.uParam.max_equip_slot.ToString();
        ModelManager.UserDataModel.uParam.equips_count = num;
    }

    /* キャラクター変更メニュー起動 */
    public void CharacterListMenuInit(GameObject overlay)
    {
        // Hands this menu, the party and the current actor to the character list overlay.
        overlay.GetComponent<CharacterListMenu>().InitMenu(this.gameObject, PartyActor, nowActorName);
    }

    public void OnClickSellConfirm(PopUpSelectMenu.EPopUpEnum yesno)
    {
        // On confirmation the sale request starts behind the connecting mask; the WaitSellEquip
        // state in Update handles the result.
        if (yesno == PopUpSelectMenu.EPopUpEnum.POSITIVE)
        {
            UIManager.ConnectingMask();

            SellEquipAPI();

            nowMode = Mode.WaitSellEquip;
        }
    }

    public void PopupSellConfirmInit(GameObject overlay)
    {
        PopUpSelectMenu mode_select = overlay.GetComponent<PopUpSelectMenu>();
        mode_select.setPopMenu_simple(OnClickSellConfirm, sellItemCnt + SellConrifmMessage[0] + sellPriceCnt + SellConrifmMessage[1]);
    }

    /* 売却モード戻るときの確認 */
    public void OnClickSellModeConfirm(PopUpSelectMenu.EPopUpEnum yesno)
    {
        // Confirming throws away the unsaved outfit without sound before the slide to sell mode
        // starts.
        if (yesno == PopUpSelectMenu.EPopUpEnum.POSITIVE)
        {
            OnClickResetBefore(true);
            OpenSellMode();
        }
    }

    public void PopupSellModeConfirmInit(GameObject overlay)
    {
        PopUpSelectMenu mode_select = overlay.GetComponent<PopUpSelectMenu>();
        mode_select.setPopMenu_simple(OnClickSellModeConfirm, CloakExitConfirmMessage);
    }

    /* 更新結果ポップアップ起動 */
    public void PopupEquipRefrectionInit(GameObject overlay)
    {
        PopUpMenu refrect = overlay.GetComponent<PopUpMenu>();
        refrect.setPopMenu(SaveEndMessage, SaveEndButtonMessage, true, 350);
    }


    /* ホーム画面戻るときの確認 */
    public void OnClickExitConfirm(PopUpSelectMenu.EPopUpEnum yesno)
    {
        if (yesno == PopUpSelectMenu.EPopUpEnum.POSITIVE)
        {//YES押されたら
            // Confirming leaves without saving: the callbacks set in InitMenu are cleared and the
            // stored clickFotterButton is sent to the footer's OnClickButton.
            UIManager.Footer.ClearButtonCallbackAll();
            UIManager.Footer.SendMessage("OnClickButton", clickFotterButton);
        }
    }

    public void PopupExitConfirmInit(GameObject overlay)
    {
        PopUpSelectMenu mode_select = overlay.GetComponent<PopUpSelectMenu>();
        mode_select.setPopMenu_simple(OnClickExitConfirm, CloakExitConfirmMessage);
    }

    /* キャラリスト中央ボタン押下 */
    public void OnClickCharaListButton()
    {
        PlayDecideSE();
        UIManager.LoadOverlay("CharacterListMenu", "Overlay", CharacterListMenuInit);
    }

    /* 装備ボタン押下 */
    public void OnClickDispEquipButton()
    {
        PlayDecideSE();

        EquipDispPanel.SwitchDisp();
    }

    /* キャラ一覧のボタン押下時 */
    public void OnClickCharacterListMenu(ActorName _actor)
    {
        // Jumps straight to the chosen actor without a slide: the old model is parked at x = 1024
        // and the new one placed at 0. An actor not found in the party falls back to index 0.
        if (_actor != ActorName.NONE)
        {
            playerMoveParentArray[nowPlayerIndex].transform.localPosition = new Vector3(1024, 0, 0);
            int index = 0;
            for (int i = 0; i < PartyActor.Length; i++)
            {
                if (PartyActor[i] == _actor)
                {
                    index = i;
                    break;
                }
            }
            nowPlayerIndex = index;
            nowActorName = PartyActor[nowPlayerIndex];
            CreatePlayer(nowPlayerIndex);
            playerMoveParentArray[nowPlayerIndex].transform.localPosition = Vector3.zero;
            AvatarPartsManager.ReqReleaseUnusedAssets();

            // Refreshes the tab, change marks and outfit labels for the new actor.
            ChangeEquipTab();

            CountEquipChange();

            UpdateEquipDispPanel();
        }
    }

    void CharaChangeCommon(bool minus)
    {
        // Ignored while a page or character slide is running; otherwise starts CharaChange's out
        // phase from x = 0.
        if (pageChanging || charaChanging)
        {
            return;
        }

        PlaySelectSE();

        CloseSubButton();

        charaChangeMinus = minus;
        charaChanging = true;
        charaChangeOut = true;
        moveParam = 0f;
        moveStartX = 0f;
    }

    /* キャラクター変更ボタン左 */
    public void OnClickCharaChangeL()
    {
        // The left button passes minus = false and so moves to the next party index; the right
        // button moves to the previous one.
        CharaChangeCommon(false);
    }

    /* キャラクター変更ボタン右 */
    public void OnClickCharaChangeR()
    {
        CharaChangeCommon(true);
    }

    /* キャラクターのドラッグ操作 */
    public void OnPressModel()
    {
        CloseSubButton();

        // Rotation tracking starts from the current pointer, so the first frame's delta is zero.
        onPress = true;
        mousePos = Input.mousePosition;
    }

    /* キャラクターのドラッグ解放 */
    public void OnReleaseModel()
    {
        CloseSubButton();

        onPress = false;
    }

    /* 装備変更メッシュのタブ押下 */
    public void OnClickCategoryTabButton()
    {
        if (pageChanging)
        {
            return;
        }

        // The category comes from the last two characters of the pressed button's name, so a name
        // ending in 03 selects Body; tab names must end in two digits that match EquipCategory
        // values.
        int id = int.Parse(UIButton.current.name.Substring(UIButton.current.name.Length - 2, 2));
        // Pressing the tab already selected does nothing.
        if (selectEquipCategory == (EquipCategory)id)
        {
            return;
        }

        PlaySelectSE();

        CloseSubButton();

        selectEquipCategory = (EquipCategory)id;
        ChangeEquipTab();

        AvatarPartsManager.ReqReleaseUnusedAssets();
    }

    // 更新が成功した場合の処理
    public void UpdateCharacter()
    {
        // Commits after a successful save: the working outfits become the saved ones, so
        // CountEquipChange then finds no changes.
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            for (int j = 0; j < (int)EquipCategory.Max; j++)
            {
                equipAvatarParts[actor][j] = selectAvatarParts[actor][j];
            }
        }

        CountEquipChange();

        // Writes the saved outfit back into each actor's avatar setting; the top slot takes the
        // BodyAndLeg part when Body is empty and the Body part otherwise.
        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            AvatarSetting avatarSetting = AvatarPartsManager.GetAvatarNowSetting(actor);

            avatarSetting.headEquip = (int)equipAvatarParts[actor][(int)EquipCategory.HeadAcc].parts;
            avatarSetting.faceEquip = (int)equipAvatarParts[actor][(int)EquipCategory.FaceAcc].parts;

            avatarSetting.backEquip = (int)equipAvatarParts[actor][(int)EquipCategory.BodyAcc].parts;
            avatarSetting.waistEquip = (int)equipAvatarParts[actor][(int)EquipCategory.WaistAcc].parts;

            if (equipAvatarParts[actor][(int)EquipCategory.Body].parts == AvatarParts.NONE)
            {
                avatarSetting.topEquip = (int)equipAvatarParts[actor][(int)EquipCategory.BodyAndLeg].parts;
            }
            else
            {
                avatarSetting.topEquip = (int)equipAvatarParts[actor][(int)EquipCategory.Body].parts;
            }
            avatarSetting.bottomEquip = (int)equipAvatarParts[actor][(int)EquipCategory.Leg].parts;
        }

        // Lists are rebuilt because CreateCanEquipList puts the newly saved piece first.
        CreateCanEquipList();
        UpdateEquipPartsButton();
    }

    /* 決定ボタン押下 */
    public void OnClickClothDecideButton()
    {
        // Ignored while a page slide is running.
        if (pageChanging)
        {
            return;
        }

        CloseSubButton();

        // In cloak mode the save request starts only when something changed or a tutorial is
        // running; the WaitUpdateCharacter state in Update handles the result.
        if (nowMode == Mode.Cloak)
        {
            if (changeItemCnt > 0 || TutorialManager.IsTutorial)
            {
                SoundManager.PlaySEWithSeNo(SeNo.CloakEnd);

                UIManager.ConnectingMask();
                UpdateCharacterEquipsAPI();

                nowMode = Mode.WaitUpdateCharacter;
            }
        }
        else if (nowMode == Mode.Sell)
        {
            // In sell mode the confirmation opens only when at least one item is marked.
            PlayDecideSE();

            if (sellItemCnt > 0)
            {
                UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", PopupSellConfirmInit);
            }
        }
    }

    public void OnClickSellModeButton()
    {
        PlayDecideSE();
        CloseSubButton();
        // Unsaved changes need confirmation first; otherwise the working outfit is reset to the
        // saved one without sound and the slide to sell mode starts.
        if (changeItemCnt > 0)
        {
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", PopupSellModeConfirmInit);
        }
        else
        {
            OnClickResetBefore(true);
            OpenSellMode();
        }
    }

    public void OnClickResetButton()
    {
        OnClickResetDefault();
    }

    /* デフォルトの服にリセットボタン押下 */
    public void OnClickResetDefault()
    {
        // Resets the current actor's working outfit, Body and Leg to the defaults and every other
        // slot to None, and releases the pieces that were selected.
        PlayDecideSE();

        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (i == (int)EquipCategory.Body || i == (int)EquipCategory.Leg)
            {
                SetOwner(selectAvatarParts[nowActorName][i], ActorName.NONE);
                ChangeParts((EquipCategory)i, defaultEquip[nowActorName][i].parts);
                selectAvatarParts[nowActorName][i] = defaultEquip[nowActorName][i];
            }
            else
            {
                SetOwner(selectAvatarParts[nowActorName][i], ActorName.NONE);
                ChangeParts((EquipCategory)i, AvatarParts.NONE);
                selectAvatarParts[nowActorName][i] = EquipItemData.None;
            }
        }

        // The change count before and after shows whether anything visibly changed; if it did, the
        // effect plays at the BodyAndLeg offset.
        int count = changeItemCnt;
        UpdateEquipPartsButton();
        CountEquipChange();

        if (changeItemCnt != count)
        {
            partsChanging = true;
            partsChangeCategory = EquipCategory.BodyAndLeg;
        }

        UpdateEquipDispPanel();
        // Reset is disabled directly, since the outfit now matches the target CheckCanReset tests
        // against.
        ResetButton.isEnabled = false;

        // Highlights the pressed sub-button frame; a coroutine closes the panels after 0.2
        // seconds.
        ResetSubButton.transform.FindChild("ChildL/ChildFrame").GetComponent<UISprite>().alpha = 1f;

        CoroutineManager.StartCR(CloseSubButtonDelay(0.2f));
    }

    /* 装備前にリセットするボタン押下 */
    public void OnClickResetBefore(bool silent = false)
    {
        // Undoes unsaved changes for every party actor: each working slot releases its entry, the
        // model gets the saved part back, and the saved entry is claimed by that actor again.
        if (!silent)
        {
            PlayDecideSE();
        }

        for (int i = 0; i < PartyActor.Length; i++)
        {
            ActorName actor = PartyActor[i];
            for (int j = 0; j < (int)EquipCategory.Max; j++)
            {
                SetOwner(selectAvatarParts[actor][j], ActorName.NONE);
                ChangeParts(actor, (EquipCategory)j, equipAvatarParts[actor][j].parts);
                selectAvatarParts[actor][j] = equipAvatarParts[actor][j];
                SetOwner(equipAvatarParts[actor][j], actor);
            }
        }

        // changeItemCnt still holds the count from before the reset here, because CountEquipChange
        // runs below, so the effect plays only when there were changes.
        if (!silent)
        {
            if (changeItemCnt > 0)
            {
                partsChanging = true;
                partsChangeCategory = EquipCategory.BodyAndLeg;
            }
        }

        CheckCanReset();
        UpdateEquipPartsButton();
        CountEquipChange();

        UpdateEquipDispPanel();

        ResetSubButton.transform.FindChild("ChildR/ChildFrame").GetComponent<UISprite>().alpha = 1f;

        CoroutineManager.StartCR(CloseSubButtonDelay(0.2f));
    }

    /* 並び替えボタン押下 */
    public void OnClickSortButton()
    {
        // Toggles the sort panel with its left option highlighted and closes the reset panel.
        SortSubButton.SetActive(!SortSubButton.activeSelf);

        SortSubButton.transform.FindChild("ChildL/ChildFrame").GetComponent<UISprite>().alpha = 1f;
        SortSubButton.transform.FindChild("ChildR/ChildFrame").GetComponent<UISprite>().alpha = 0f;

        ResetSubButton.SetActive(false);
    }

    /* サブ並び替えボタン押下、レア度順 */
    public void OnClickSortRare()
    {
        // Both sort options rebuild the list with CreateCanEquipList and go back to the first
        // page; in the shown code they differ only in which frame is highlighted.
        SortSubButton.transform.FindChild("ChildL/ChildFrame").GetComponent<UISprite>().alpha = 1f;
        SortSubButton.transform.FindChild("ChildR/ChildFrame").GetComponent<UISprite>().alpha = 0f;

        CreateCanEquipList();

        selectPage = 0;
        UpdateEquipPartsButton();

        CoroutineManager.StartCR(CloseSubButtonDelay(0.2f));
    }

    /* サブ並び替えボタン押下、新着順 */
    public void OnClickSortNew()
    {
        SortSubButton.transform.FindChild("ChildL/ChildFrame").GetComponent<UISprite>().alpha = 0f;
        SortSubButton.transform.FindChild("ChildR/ChildFrame").GetComponent<UISprite>().alpha = 1f;

        CreateCanEquipList();

        selectPage = 0;
        UpdateEquipPartsButton();

        CoroutineManager.StartCR(CloseSubButtonDelay(0.2f));
    }

    /* 装飾画面へ */
    public void OnClickViewModeButton()
    {
        PlayDecideSE();

        CloseSubButton();

        // View mode can only be entered from idle cloak mode.
        if (nowMode == Mode.Cloak)
        {
            OpenViewMode();
        }
    }

    /* ページ変更左ボタン */
    public void OnClickPageChangeL()
    {
        CloseSubButton();

        // The arrow buttons change page at once, without a slide, and wrap around: left from page
        // 0 goes to pageMax, right from pageMax goes to 0.
        selectPage--;
        if (selectPage < 0)
        {
            selectPage = pageMax;
        }
        ChangePage();
    }

    /* ページ変更右ボタン */
    public void OnClickPageChangeR()
    {
        CloseSubButton();

        selectPage++;
        if (selectPage > pageMax)
        {
            selectPage = 0;
        }
        ChangePage();
    }

    // リストから装備されていないアイテムの中から適当な情報を返す
    EquipItemData SearchEquipItem(List<EquipItemData> list)
    {
        // Returns the first entry nobody wears, or the first entry when every one is worn; the
        // list must not be empty.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].owner == ActorName.NONE)
            {
                return list[i];
            }
        }
        return list[0];
    }

    void SetOwner(EquipItemData data, ActorName name)
    {
        // A null entry is skipped.
        if (data != null)
        {
            data.owner = name;
        }
    }

    /* アイテムパーツのボタン押下 */
    public void OnClickAvatarPartsButton()
    {
        // Ignored while a page slide is running.
        if (pageChanging)
        {
            return;
        }

        CloseSubButton();
        // Button index from the name's two-digit suffix plus the page offset: button 05 on page 2
        // at 8 per page is entry 21.
        int id = int.Parse(UIButton.current.name.Substring(UIButton.current.name.Length - 2, 2));
        id += selectPage * dispIconMax;

        if (nowMode == Mode.Cloak)
        {//クローク画面なら

            SoundManager.PlaySEWithSeNo(SeNo.CloakChange);

            int category = (int)selectEquipCategory;
            EquipItemData ed = canEquipAvatarList[category][id];

            // The effect is requested for every cloak pick; toggling a Body or Leg slot back to an
            // identical default cancels it below.
            partsChanging = true;
            partsChangeCategory = selectEquipCategory;

            switch (selectEquipCategory)
            {
                case EquipCategory.HeadAcc:
                case EquipCategory.FaceAcc:
                case EquipCategory.BodyAcc:
                case EquipCategory.WaistAcc:
                    // Accessories: the current piece is released first. Picking a different piece
                    // takes it from its wearer, whose slot becomes None and whose model loses the
                    // part; picking the worn piece again removes it.
                    SetOwner(selectAvatarParts[nowActorName][category], ActorName.NONE);
                    if (selectAvatarParts[nowActorName][category] != ed)
                    {
                        selectAvatarParts[nowActorName][category] = ed;
                        if (ed.owner != ActorName.NONE)
                        {
                            selectAvatarParts[ed.owner][category] = EquipItemData.None;
                            ChangeParts(ed.owner, selectEquipCategory, AvatarParts.NONE);
                        }
                        ed.owner = nowActorName;
                    }
                    else
                    {
                        selectAvatarParts[nowActorName][category] = EquipItemData.None;
                    }
                    ChangeParts(selectEquipCategory, selectAvatarParts[nowActorName][category].parts);
                    break;
                case EquipCategory.Body:
                case EquipCategory.Leg:
                    // Body or Leg picked while Leg is empty (a BodyAndLeg piece or nothing): the
                    // other slot of the pair gets its default, so choosing a top also puts on the
                    // default leg piece.
                    if (selectAvatarParts[nowActorName][(int)EquipCategory.Leg].parts == AvatarParts.NONE)
                    {
                        int iLeg = (int)EquipCategory.Body;
                        if (selectEquipCategory == EquipCategory.Body)
                        {
                            iLeg = (int)EquipCategory.Leg;
                        }

                        SetOwner(selectAvatarParts[nowActorName][iLeg], ActorName.NONE);
                        selectAvatarParts[nowActorName][iLeg] = defaultEquip[nowActorName][iLeg];
                        ChangeParts((EquipCategory)iLeg, selectAvatarParts[nowActorName][iLeg].parts);
                    }

                    // A new piece is taken from its wearer, who gets their default back. Picking
                    // the worn piece again returns the slot to the default; when that is the same
                    // part nothing changes on screen, so no effect plays.
                    if (selectAvatarParts[nowActorName][category] != ed)
                    {
                        SetOwner(selectAvatarParts[nowActorName][category], ActorName.NONE);
                        selectAvatarParts[nowActorName][category] = canEquipAvatarList[category][id];
                        if (ed.owner != ActorName.NONE)
                        {
                            selectAvatarParts[ed.owner][category] = defaultEquip[ed.owner][category];
                            ChangeParts(ed.owner, selectEquipCategory, defaultEquip[ed.owner][category].parts);
                        }
                        ed.owner = nowActorName;
                    }
                    else
                    {
                        SetOwner(selectAvatarParts[nowActorName][category], ActorName.NONE);
                        selectAvatarParts[nowActorName][category] = defaultEquip[nowActorName][category];
                        if (defaultEquip[nowActorName][category].parts == ed.parts)
                        {
                            partsChanging = false;
                        }
                    }
                    ChangeParts(selectEquipCategory, selectAvatarParts[nowActorName][category].parts);
                    // Separate pieces and a BodyAndLeg piece exclude each other, so BodyAndLeg is
                    // cleared.
                    SetOwner(selectAvatarParts[nowActorName][(int)EquipCategory.BodyAndLeg], ActorName.NONE);
                    selectAvatarParts[nowActorName][(int)EquipCategory.BodyAndLeg] = EquipItemData.None;
                    break;
                case EquipCategory.BodyAndLeg:
                    // Picking a BodyAndLeg piece takes it from its wearer, who gets the default
                    // Body and Leg back, then empties this actor's Body and Leg slots. Picking it
                    // again removes it and puts the default Body and Leg back on.
                    if (selectAvatarParts[nowActorName][category] != ed)
                    {
                        SetOwner(selectAvatarParts[nowActorName][category], ActorName.NONE);
                        selectAvatarParts[nowActorName][category] = ed;
                        if (ed.owner != ActorName.NONE)
                        {
                            selectAvatarParts[ed.owner][category] = EquipItemData.None;
                            selectAvatarParts[ed.owner][(int)EquipCategory.Body] = defaultEquip[ed.owner][(int)EquipCategory.Body];
                            selectAvatarParts[ed.owner][(int)EquipCategory.Leg] = defaultEquip[ed.owner][(int)EquipCategory.Leg];
                            ChangeParts(ed.owner, EquipCategory.Body, defaultEquip[ed.owner][(int)EquipCategory.Body].parts);
                            ChangeParts(ed.owner, EquipCategory.Leg, defaultEquip[ed.owner][(int)EquipCategory.Leg].parts);
                        }
                        ed.owner = nowActorName;
                        ChangeParts(selectEquipCategory, selectAvatarParts[nowActorName][category].parts);
                        SetOwner(selectAvatarParts[nowActorName][(int)EquipCategory.Body], ActorName.NONE);
                        SetOwner(selectAvatarParts[nowActorName][(int)EquipCategory.Leg], ActorName.NONE);
                        selectAvatarParts[nowActorName][(int)EquipCategory.Body] = EquipItemData.None;
                        selectAvatarParts[nowActorName][(int)EquipCategory.Leg] = EquipItemData.None;
                    }
                    else
                    {
                        SetOwner(selectAvatarParts[nowActorName][category], ActorName.NONE);
                        SetOwner(selectAvatarParts[nowActorName][(int)EquipCategory.Body], ActorName.NONE);
                        SetOwner(selectAvatarParts[nowActorName][(int)EquipCategory.Leg], ActorName.NONE);
                        selectAvatarParts[nowActorName][category] = EquipItemData.None;
                        selectAvatarParts[nowActorName][(int)EquipCategory.Body] = defaultEquip[nowActorName][(int)EquipCategory.Body];
                        selectAvatarParts[nowActorName][(int)EquipCategory.Leg] = defaultEquip[nowActorName][(int)EquipCategory.Leg];
                        ChangeParts(EquipCategory.Body, selectAvatarParts[nowActorName][(int)EquipCategory.Body].parts);
                        ChangeParts(EquipCategory.Leg, selectAvatarParts[nowActorName][(int)EquipCategory.Leg].parts);
                    }
                    break;
            }
            // Recounts changes and reset availability after any cloak edit.
            CountEquipChange();

            CheckCanReset();
        }
        else
        {//それ以外なら
         //売却チェックの処理
            PlaySelectSE();

            // Sell mode: worn entries can't be marked and show a popup instead. Other entries
            // toggle their mark and move the totals by the item's price, so marking items priced
            // 100 and 250 gives 2 items and 350.
            if (canSellAvatarList[(int)selectEquipCategory][id].owner != ActorName.NONE)
            {
                UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) =>
                {
                    obj.GetComponent<PopUpMenu>().setPopMenu("装備中なので売却できません", SaveEndButtonMessage, true, 350);
                });
            }
            else
            {
                if (canSellAvatarList[(int)selectEquipCategory][id].isSell)
                {
                    canSellAvatarList[(int)selectEquipCategory][id].isSell = false;
                    sellItemCnt--;
                    sellItemCntCat[(int)selectEquipCategory]--;
                    sellPriceCnt -= AvatarPartsManager.GetData(canSellAvatarList[(int)selectEquipCategory][id].parts).Price;
                }
                else
                {
                    canSellAvatarList[(int)selectEquipCategory][id].isSell = true;
                    sellItemCnt++;
                    sellItemCntCat[(int)selectEquipCategory]++;
                    sellPriceCnt += AvatarPartsManager.GetData(canSellAvatarList[(int)selectEquipCategory][id].parts).Price;
                }

                CloakTab.SetTabCounter((int)selectEquipCategory, sellItemCntCat[(int)selectEquipCategory]);
                SellValueLabel.text = sellPriceCnt.ToString();

                // Decide is enabled only while something is marked.
                DecideButton.GetComponent<UIButton>().isEnabled = sellItemCnt > 0 ? true : false;
            }
        }

        // Both modes end by redrawing the buttons and the outfit labels.
        UpdateEquipPartsButton();
        UpdateEquipDispPanel();
    }

    /* 装備一覧エリアのドラッグ操作 */
    public void OnPressEquipPanel()
    {
        CloseSubButton();

        // A press during a slide is ignored, so drag input cannot disturb the running slide.
        if (pageChanging)
        {
            return;
        }

        onPressEquip = true;
    }

    /* 装備一覧エリアのドラッグ開放 */
    public void OnReleaseEquipPanel()
    {
        // PageChange picks up the release edge on the next Update.
        onPressEquip = false;
    }

    /* キャラ切り替えエリアのドラッグ操作 */
    public void OnPressCharaSwipeArea()
    {
        CloseSubButton();

        // A press during a character slide is ignored, like the item panel press.
        if (charaChanging)
        {
            return;
        }

        onPressChara = true;
    }

    /* キャラ切り替えエリアのドラッグ開放 */
    public void OnReleaseCharaSwipeArea()
    {
        onPressChara = false;
    }

    void OnClick()
    {
        // Receives the clicks that fall through to this object, as set in InitMenu.
        CloseSubButton();
    }

    /* ビュー画面から戻るボタン押下 */
    public void OnClickReturnButton()
    {
        CloseSubButton();

        PlayCancelSE();

        // Returns to cloak from sell or view; in other modes only the sound plays.
        if (nowMode == Mode.Sell || nowMode == Mode.View)
        {
            OpenCloakMode();
        }
    }

    void OnClickBackButton()
    {
        // Each footer handler records its button and shares the confirmation logic in
        // OnClickFooterButtonCommon.
        clickFotterButton = FooterBase.FooterButtonEnum.Back;
        OnClickFooterButtonCommon();
    }

    void OnClickHomeButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Home;
        OnClickFooterButtonCommon();
    }

    void OnClickDungeonButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Dungeon;
        OnClickFooterButtonCommon();
    }

    void OnClickFactoryButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Factory;
        OnClickFooterButtonCommon();
    }

    void OnClickDevilButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Devil;
        OnClickFooterButtonCommon();
    }

    public void OnClickGachaButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Gacha;
        OnClickFooterButtonCommon();
    }

    void OnClickShopButton()
    {
        clickFotterButton = FooterBase.FooterButtonEnum.Shop;
        OnClickFooterButtonCommon();
    }

    void OnClickFooterButtonCommon()
    {
        CloseSubButton();
        // With unsaved changes the exit confirmation opens; otherwise the footer callbacks are
        // cleared and the button goes straight to the footer.
        if (changeItemCnt > 0)
        {
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", PopupExitConfirmInit);
        }
        else
        {
            UIManager.Footer.ClearButtonCallbackAll();
            UIManager.Footer.SendMessage("OnClickButton", clickFotterButton);
        }
    }

    /* 看板をクリックしたときの処理 */
    public void OnClickBillboard()
    {
        // Reopens the tutorial pages from idle cloak mode; the Tutorial state in Update returns to
        // Cloak once they close.
        if (nowMode == Mode.Cloak)
        {
            PlayDecideSE();
            //ページ起動

            TutorialManager.OpenTutorialMenu(TutorialKind.Cloak, false);
            nowMode = Mode.Tutorial;
        }
    }

    private IEnumerator CloseSubButtonDelay(float _time)
    {
        // Leaves the highlighted sub button visible briefly before the panels close.
        yield return new WaitForSeconds(_time);

        CloseSubButton();

        yield break;
    }
    #endregion

    #region APIリクエスト
    private void GetCharacterCallback(GetCharactersResponseParam param)
    {
        // Stores the returned characters on the user data and rebuilds its avatar equip table from
        // them.
        ModelManager.UserDataModel.uParam.characters = param.characters;
        UserDataModel.Instance.SetAvatarEquipDict(param.characters);
    }

    void GetCharacterAPI()
    {
        // Without user data no request is sent and the equip table is set from null, so
        // WaitGetCharacterData moves on as soon as no connection is running.
        if (ModelManager.UserDataModel.uParam != null)
        {
            StartCoroutine(MenuDataModel.Instance.GetCharacters(
                ModelManager.UserDataModel.uParam.id,
                ModelManager.UserDataModel.uParam.token,
                GetCharacterCallback));
        }
        else
        {
            UserDataModel.Instance.SetAvatarEquipDict(null);
        }
    }

    private void GetEquipsCallback(GetEquipsResponseParam param)
    {
        // Replaces the owned list with the server's: each entry keeps its server id and owner, and
        // null entries or equip ids without avatar data are skipped.
        for (int i = 0; i < (int)EquipCategory.Max; i++)
        {
            if (haveAvatarList[i] == null)
            {
                haveAvatarList[i] = new List<EquipItemData>();
            }
            else
            {
                haveAvatarList[i].Clear();
            }
        }

        for (int i = 0; i < param.equips.Length; i++)
        {
            if (param.equips[i] != null)
            {
                AvatarData data = AvatarPartsManager.GetData((AvatarParts)param.equips[i].equip_id);
                if (data != null)
                {
                    switch (data.AvatarEquipPart)
                    {
                        case AvatarPartsType.HEAD_ACCESSORY:
                            haveAvatarList[(int)EquipCategory.HeadAcc].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.FACE_ACCESSORY:
                            haveAvatarList[(int)EquipCategory.FaceAcc].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.BODY:
                            haveAvatarList[(int)EquipCategory.Body].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.LEG:
                            haveAvatarList[(int)EquipCategory.Leg].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.BODY_AND_LEG:
                            haveAvatarList[(int)EquipCategory.BodyAndLeg].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.BODY_ACCESSORY:
                            haveAvatarList[(int)EquipCategory.BodyAcc].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                        case AvatarPartsType.WAIST_ACCESSORY:
                            haveAvatarList[(int)EquipCategory.WaistAcc].Add(new EquipItemData(data.AvatarID, param.equips[i].id, (ActorName)param.equips[i].owner));
                            break;
                    }
                }
            }
        }
    }

    // 所持装備の情報をサーバから取得
    void GetEquipsAPI()
    {
        // Without user data no request is sent, and the lists from CreateHaveAvatarList remain in
        // use.
        if (ModelManager.UserDataModel.uParam != null)
        {
            StartCoroutine(MenuDataModel.Instance.GetEquips(
                ModelManager.UserDataModel.uParam.id,
                ModelManager.UserDataModel.uParam.token,
                GetEquipsCallback));
        }
    }

    private void UpdateCharacterEquipsCallback(UpdateCharacterEquipResponseParam param)
    {
    }

    void UpdateCharacterEquipsAPI()
    {
        if (ModelManager.UserDataModel.uParam != null)
        {
            // Builds one row per actor, indexed by the actor's enum value minus one, so those
            // values must lie in 1..6; rows for actors outside the party stay null. Each row holds
            // six ids indexed by EquipPart, with "0" for an empty slot.
            string[][] changes = new string[6][];
            for (int i = 0; i < PartyActor.Length; i++)
            {
                int index = (int)PartyActor[i] - 1;
                changes[index] = new string[6];
                ActorName actor = PartyActor[i];

                // Head
                if (selectAvatarParts[actor][(int)EquipCategory.HeadAcc].parts != AvatarParts.NONE)
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.HEAD] = selectAvatarParts[actor][(int)EquipCategory.HeadAcc].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.HEAD] = "0";
                }

                // Face
                if (selectAvatarParts[actor][(int)EquipCategory.FaceAcc].parts != AvatarParts.NONE)
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.FACE] = selectAvatarParts[actor][(int)EquipCategory.FaceAcc].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.FACE] = "0";
                }

                // Body
                if (selectAvatarParts[actor][(int)EquipCategory.BodyAndLeg].parts != AvatarParts.NONE)
                {
                    // Body sends the BodyAndLeg id when one is worn, otherwise the Body id only
                    // when it isn't the default part, so a default Body is sent as "0".
                    changes[index][(int)AvatarPartsMaster.EquipPart.BODY] = selectAvatarParts[actor][(int)EquipCategory.BodyAndLeg].id;
                }
                else if (selectAvatarParts[actor][(int)EquipCategory.Body].parts != AvatarParts.NONE && selectAvatarParts[actor][(int)EquipCategory.Body].parts != defaultEquip[actor][(int)EquipCategory.Body].parts)
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.BODY] = selectAvatarParts[actor][(int)EquipCategory.Body].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.BODY] = "0";
                }

                // Leg
                if (selectAvatarParts[actor][(int)EquipCategory.Leg].parts != AvatarParts.NONE && selectAvatarParts[actor][(int)EquipCategory.Leg].parts != defaultEquip[actor][(int)EquipCategory.Leg].parts)
                {
                    // Leg follows the same rule, so the default leg piece is sent as "0".
                    changes[index][(int)AvatarPartsMaster.EquipPart.LEG] = selectAvatarParts[actor][(int)EquipCategory.Leg].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.LEG] = "0";
                }

                // Waist
                if (selectAvatarParts[actor][(int)EquipCategory.WaistAcc].parts != AvatarParts.NONE)
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.WAIST] = selectAvatarParts[actor][(int)EquipCategory.WaistAcc].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.WAIST] = "0";
                }

                // Back
                if (selectAvatarParts[actor][(int)EquipCategory.BodyAcc].parts != AvatarParts.NONE)
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.BODY_ACC] = selectAvatarParts[actor][(int)EquipCategory.BodyAcc].id;
                }
                else
                {
                    changes[index][(int)AvatarPartsMaster.EquipPart.BODY_ACC] = "0";
                }
            }

            StartCoroutine(MenuDataModel.Instance.UpdateCharacterEquips(
                changes,
                UpdateCharacterEquipsCallback));
        }
    }

    // 売却に成功した場合の処理
    private void SellEquipCallback(SellEquipResponseParam param)
    {
        // Stores the gold total the server returns after the sale.
        ModelManager.UserDataModel.uParam.gold = param.gold;
    }

    // 所持装備を売却する処理
    void SellEquipAPI()
    {
        if (ModelManager.UserDataModel.uParam != null)
        {
            // The id array is sized by sellItemCnt, so that counter must equal the number of
            // isSell marks in the sell lists; ids are gathered category by category.
            string[] ids = new string[sellItemCnt];
            int cnt = 0;
            for (int i = 0; i < (int)EquipCategory.Max; i++)
            {
                foreach (EquipItemData avatar in canSellAvatarList[i])
                {
                    if (avatar.isSell)
                    {
                        ids[cnt++] = avatar.id;
                    }
                }
            }

            StartCoroutine(MenuDataModel.Instance.SellEquip(
                ModelManager.UserDataModel.uParam.id,
                ModelManager.UserDataModel.uParam.token,
                ids,
                SellEquipCallback));
        }
    }
    #endregion
}
