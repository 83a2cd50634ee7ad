/*
 * Runs the screen where the player picks which owned character enters a dungeon, reviews that
 * character's stats and genie slots, and starts the quest. A caller first sets the static
 * DungeonID, QuestID and Room through InitMenu, and can then narrow the selectable characters with
 * SetUseCharacter or GetPrevData. OnOpenUI fetches characters, quests and clear or mission state
 * from the server. It builds one status panel and one menu actor per selectable character, then
 * opens on the page of the user's saved character. Update runs a small mode machine: Usually pages
 * between panels by swipe or arrow buttons, ToView and ToUsually animate the model between
 * layouts, and View lets a drag rotate it. Starting a run checks max stamina, dress code, an
 * optional room join and current stamina, then loads the character's voice before
 * coroutine_QuestStart fades out and hands off to GameMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonChallengeMenu : UIBase {
    /// <summary>
    /// ToUsually and ToView are timed transitions that Update drives with modeChangeParam, falling
    /// from 1 to 0 and rising from 0 to 1. Usually is the only mode that pages between characters,
    /// and View is the only one that rotates the model by drag.
    /// </summary>
    private enum Mode
    {
        ToUsually,
        Usually,
        ToView,
        View,
    }

    /// <summary>
    /// Chooses whether SetStatus fills the genie slot labels on every panel with attack values or
    /// with levels; OnClickViewButton flips between the two.
    /// </summary>
    private enum ViewMode
    {
        Attack,
        Level,
    }

    [SerializeField]
    private DungeonChallangeTabManager tabManager;
    [SerializeField]
    private GameObject Menu3DWorld;
    [SerializeField]
    private UILabel _HPValueLabel;
    [SerializeField]
    private UILabel _AttackValueLabel;
    [SerializeField]
    private UILabel _DefenseValueLabel;
    [SerializeField]
    private UILabel _CharaNameLabel;
    [SerializeField]
    private GameObject[] _CharacterIcon = null;
    [SerializeField]
    private UILabel _NextExpLabel;
    [SerializeField]
    private UILabel _LevelLabel;
    [SerializeField]
    private GameObject arrowObject = null;
    [SerializeField]
    private GameObject scrollCollider = null;
    [SerializeField]
    private GameObject[] genieIcon = null;
    [SerializeField]
    private GameObject Status = null;
    [SerializeField]
    private GameObject _charaStatusContent = null;
    private GameObject CharaStatusContent {
        get { return _charaStatusContent; }
    }
    [SerializeField]
    private Transform _statusContentsParent = null;
    private Transform StatusContentsParent {
        get { return _statusContentsParent; }
    }
    [SerializeField]
    private UITexture viewModeBG;
    [SerializeField]
    private UISprite viewModeButton;
    [SerializeField]
    private UISprite statusModeButton;
    [SerializeField]
    private GameObject rightArrow;
    [SerializeField]
    private GameObject leftArrow;
    [SerializeField]
    private GameObject changeButton;
    [SerializeField]
    private UIButton rareItemButton;
    [SerializeField]
    private GameObject notRareText;
    [SerializeField]
    private GameObject tapBarrier;

    /// <summary>
    /// Count of rarity star children that UpdateCharacter hides before showing as many as the
    /// genie's rarity. Each Rarity container therefore needs at least this many children, or
    /// GetChild throws.
    /// </summary>
    private const int maxRarity = 6;

    private class MaterialItem {
        string name;
        string exception;

        public MaterialItem(string name, string exception) {
            this.name = name;
            this.exception = exception;
        }

        public string Name {
            get { return name; }
        }

        public string Exception {
            get { return exception; }
        }
    }

    private ViewMode nowViewMode;
    private Mode nowMode = Mode.Usually;
    private ActorMenuPlayer playerActor = null;

    /// <summary>
    /// CreatePlayer indexes this as (int)nowActorName - 1, so it lines up only with actor names
    /// whose integer values run from 1 to 6.
    /// </summary>
    private readonly string[] PlayerActorName = {
        "リリー",
        "ダーシェンカ",
        "ラネット",
        "シン",
        "ノエル",
        "アルベルト",
    };

    /// <summary>
    /// UpdateCharacter keeps this and nowActorIndex in step with nowPage, so both always describe
    /// the page on screen.
    /// </summary>
    private ActorName nowActorName = ActorName.LILY;
    private int nowActorIndex = 0;
    private bool isStartDungeon;
    /// <summary>
    /// Degrees of yaw for a drag across the full screen width in View mode. A drag of a quarter of
    /// the width turns the model 90 degrees.
    /// </summary>
    private const float DragSpeedCoefficient = 360f;
    /// <summary>
    /// A release counts as a flick only if the press lasted under 0.2 seconds and moved more than
    /// 15 percent of the screen width horizontally.
    /// </summary>
    private const float FlickTimeThreshold = 0.2f;
    private const float FlickMoveShreshold = 0.15f;

    /// <summary>
    /// Endpoints for the model adjuster's position and scale. Mode transitions blend from the
    /// Normal pair in status layout to the View pair in full-screen view.
    /// </summary>
    private readonly Vector3 AdjustNormalPos = new Vector3(0.3f, 0.05f, -1.0f);
    private readonly Vector3 AdjustViewPos = new Vector3(0.0f, -0.7f, -1.0f);
    private readonly Vector3 AdjustNormalScale = new Vector3(0.25f, 0.25f, 0.25f);
    private readonly Vector3 AdjustViewScale = new Vector3(0.7f, 0.7f, 0.7f);

    /// <summary>
    /// Genie params of the current page's three slots, handed to GenieDetailsMenu on a long press.
    /// UpdateCharacter resets them to null, so an empty slot passes null.
    /// </summary>
    private UserMajinParam nowGenie1;
    private UserMajinParam nowGenie2;
    private UserMajinParam nowGenie3;

    /// <summary>
    /// charaStatusContents, charaParam, actorArray and PartyActor are parallel arrays indexed by
    /// page. CreateAllPlayer sizes all four to the number of selectable characters.
    /// </summary>
    private DungeonCharaStatusContent[] charaStatusContents;
    private UserCharacterParam[] charaParam;

    /// <summary>
    /// These starting values are replaced wholesale in CreateAllPlayer, which rebuilds the array
    /// from the selectable characters.
    /// </summary>
    private ActorName[] PartyActor = {
        ActorName.LILY,
        ActorName.DASENKA,
        ActorName.RANATE,
        ActorName.SINGH,
        ActorName.ROWE,
        ActorName.ALBERT,
    };

    private List<MaterialItem> MaterialItemList = new List<MaterialItem>();
    public static List<ActorName> GetListActorNameData;
    private ActorMenuPlayer[] actorArray;
    private bool loadisRuning;
    private bool onModelPress;
    private Vector3 mousePos;
    /// <summary>
    /// Progress of the view-mode transition, 0 in status layout and 1 in full view; Update clamps
    /// it when a transition ends.
    /// </summary>
    private float modeChangeParam;
    private const float PageBarWidth = 512;
    private const float ViewModeChangeTime = 0.2f;
    private const float PageChangeTime = 0.15f;
    private const float ModeChangeTime = 0.15f;
    private const float CharaChangeTime = 0.15f;
    /// <summary>
    /// The drag offset of the equip panel is clamped to plus or minus PageDragPosMax. A slow drag
    /// must pass PageChangePosThreshold to turn the page, and PanelSpringPower sets how fast an
    /// unfinished drag springs back.
    /// </summary>
    private const float PageDragPosMax = 200;
    private const float PageChangePosThreshold = 150;
    private const float PanelSpringPower = 10;
    private Quaternion modelRotStart;
    private const int GenieIconMax = 12;
    /// <summary>
    /// Quest progress keyed by quest_id, rebuilt in OnOpenUI. CreateAllPlayer and
    /// coroutine_QuestStart read it, so they must run after that fetch.
    /// </summary>
    private Dictionary<int, UserQuestParam> quests;
    

    protected override void Awake() {
    }

    /// <summary>
    /// All genie icons start hidden; UpdateCharacter shows only the slots the current character has
    /// filled.
    /// </summary>
    protected override void Start() {
        base.Start();

        if (!Initialized) {

        }

        for (int i = 0; i < genieIcon.Length; ++i) {
            genieIcon[i].SetActive(false);
        }
    }

    /// <summary>
    /// Runs the stamina recovery request on this component; callBack fires once the request
    /// coroutine has finished.
    /// </summary>
    void healRequest(System.Action callBack)
    {
        StartCoroutine(healConnect(callBack));
    }

    /// <summary>
    /// Character ids allowed for this dungeon. An empty array means no restriction and every owned
    /// character is offered.
    /// </summary>
    static int[] useCharacter = new int[0];

    /// <summary>
    /// Shows the connecting mask, waits for the stamina recovery request, then copies the returned
    /// stamina and magic stone count into the user data. The mask is lifted only inside the
    /// response handler, and callBack runs after the wait either way.
    /// </summary>
    static IEnumerator healConnect(System.Action callBack)
    {
        UIManager.ConnectingMask(true);

        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.RecoverStamina
            (
                (res) =>
                {
                    ModelManager.UserDataModel.setNewStaminaParam(res.stamina);
                    ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;
                    UIManager.ConnectingMask(false);
                }
            )
        );

        callBack();
    }

    /// <summary>
    /// Paging state. oldPressEquip holds last frame's press so PageChange can detect the press and
    /// release edges. moveStartX, moveTargetX and moveParam drive the slide animation.
    /// </summary>
    bool oldPressEquip;
    bool onPressEquip;
    bool pageChanging;
    bool pageChangeMinus;
    Vector3 equipMousePos;
    Vector3 startEquipMousePos;
    float pressEquipTimer;
    float moveParam;
    float moveStartX;
    float moveTargetX;

    /// <summary>
    /// pageMax is 0 when there is a single character, which turns off paging; otherwise it equals
    /// the page count. selectPage is the page being moved from, and nowPage is the page whose data
    /// is shown.
    /// </summary>
    int pageMax;
    int selectPage;
    int nowPage;

    [SerializeField]
    GameObject _EquipPanel;
    GameObject EquipPanel { get { return _EquipPanel; } }

    /// <summary>
    /// Two-step voice load: startLoad asks Update to begin loading the selected character's voice,
    /// and startLoadWait marks that the load is running and being polled.
    /// </summary>
    bool startLoad;
    bool startLoadWait;

    /// <summary>
    /// Advances the current mode each frame, then handles any pending voice load for the quest
    /// start.
    /// </summary>
    protected override void Update() {
        switch (nowMode) {
        case Mode.ToUsually:
            // A transition lasts ViewModeChangeTime, 0.2 seconds, because each frame moves the
            // parameter by deltaTime divided by that time.
            modeChangeParam -= Time.deltaTime / ViewModeChangeTime;
            if (modeChangeParam <= 0) {
                modeChangeParam = 0;

                viewModeButton.gameObject.SetActive(true);
                changeButton.SetActive(true);
                // The arrows return only when there is more than one page, matching the state set
                // in ChangeCharacterPage.
                if (pageMax != 0) {
                    rightArrow.SetActive(true);
                    leftArrow.SetActive(true);
                }
                nowMode = Mode.Usually;
            }

            // MoveFunc eases the raw parameter: 0.25 becomes 0.15625 and 0.5 stays 0.5. Position
            // and scale are then linear blends between the Normal and View vectors.
            var param = MoveFunc(0, 1, modeChangeParam);
            Vector3 pos = AdjustNormalPos * (1f - param) + AdjustViewPos * param;
            Vector3 scale = AdjustNormalScale * (1f - param) + AdjustViewScale * param;
            charaStatusContents[nowActorIndex].ModelAdjuster.localPosition = pos;
            charaStatusContents[nowActorIndex].ModelAdjuster.localScale = scale;

            // Turns the model from the rotation captured when the player left view mode back to
            // facing 180 degrees. It uses the raw, uneased parameter, so the turn ends when
            // modeChangeParam reaches 0.
            actorArray[nowActorIndex].MyTransform.localRotation = Quaternion.Slerp(modelRotStart, Quaternion.Euler(0, 180, 0), 1.0f - modeChangeParam);
            viewModeBG.alpha = modeChangeParam;
            break;
        case Mode.Usually:
            PageChange();
            break;
        // Entering view mode leaves rotation alone; rotation only changes once ModelRotation runs
        // in View.
        case Mode.ToView:
            modeChangeParam += Time.deltaTime / ViewModeChangeTime;
            if (modeChangeParam >= 1f) {
                modeChangeParam = 1f;
                statusModeButton.gameObject.SetActive(true);
                if (pageMax != 0) {
                    rightArrow.SetActive(false);
                    leftArrow.SetActive(false);
                }
                nowMode = Mode.View;
            }

            var p1 = MoveFunc(0, 1, modeChangeParam);
            Vector3 pos2 = AdjustNormalPos * (1f - p1) + AdjustViewPos * p1;
            Vector3 scale2 = AdjustNormalScale * (1f - p1) + AdjustViewScale * p1;
            charaStatusContents[nowActorIndex].ModelAdjuster.localPosition = pos2;
            charaStatusContents[nowActorIndex].ModelAdjuster.localScale = scale2;

            viewModeBG.alpha = modeChangeParam;
            break;
        case Mode.View:
            ModelRotation();
            break;
        }

        // Waits until no sound copy is in progress, then clears the previous voice set so an older
        // async load is not reused. It starts loading the current page's character voice and polls
        // LoadEnd on later frames.
        if (startLoad) {

            UserCharacterParam chara = charaParam[nowPage];
            //キャラボイスの読み込み処理
            if (!startLoadWait) {
                if (!SoundManager.CopyNowLoading) {
                    //前回設定されていたものを近い非同期ロードを避けるため上書き
                    SoundManager.voiceDataSet = string.Empty;
                    //キャラボイスの読み込み処理開始
                    SoundManager.setStartSelectChar(chara.character_id);

                    //キャラクターのボイスの読み込み中
                    startLoadWait = true;
                }
            } else {
                if (SoundManager.LoadEnd()) {
                    //キャラクターの読み込み終了からいろいろ処理
                    startLoad = false;
                    startLoadWait = false;
                    // Both flags are cleared before the hand-off, so a later startQuest call could
                    // start a fresh load. isStartDungeon still blocks that until OnOpenUI runs
                    // again.
                    startQuestNext( chara.character_id );
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Frees the genie icon textures loaded by UpdateCharacter.
        GenieTextureManager.UnLoadAsset();
    }

    /// <summary>
    /// Opens the menu: sets BGM and lighting, pulls fresh data, builds the character pages, waits
    /// for models, then loads clear and mission state for the chosen dungeon.
    /// </summary>
    public override IEnumerator OnOpenUI() {
        base.OnOpenUI();

        SoundManager.PlayBGM(BgmNo.HOME, 0, 0f, 1f, 1f, 0f, 1f, 0f);

        // Drops genie textures left from an earlier screen before this menu loads its own icons.
        GenieTextureManager.UnLoadAsset();

        RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
        Initialized = true;
        isStartDungeon = false;

        // The server's character list replaces the cached one; CreateAllPlayer builds its pages
        // from it.
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.GetCharacters(
                ModelManager.UserDataModel.uParam.id,
                ModelManager.UserDataModel.uParam.token,
                (res) =>
                {
                    ModelManager.UserDataModel.uParam.characters = res.characters;
                }
            )
        );

        // Later quests with the same quest_id overwrite earlier ones in the dictionary.
        yield return ModelManager.SetCoroutine(
            ModelManager.MenuDataModel.GetQuests(
            (res) => {
                quests = new Dictionary<int, UserQuestParam>();
                foreach(UserQuestParam q in res.quests) {
                    quests[q.quest_id] = q;
                }
            }));

        // The menu player actor asset must finish loading before CreateAllPlayer asks ActorManager
        // for menu actors.
        ActorManager.LoadActor(ActorName.MENU_PLAYER);
        while (ActorManager.IsLoading()) {
            yield return null;
        }

        CreateAllPlayer();

        for(int i = 0; i < charaParam.Length; ++i) {
            charaStatusContents[i].SetCharacterParam(charaParam[i]);
        }

        // SetCharacter lays out panels around the current nowActorIndex. ChangeCharacterPage then
        // picks the real starting page and lays them out again through UpdateCharacter.
        SetCharacter();

        ChangeCharacterPage();

        // The buff item selection is static, so it is cleared here to keep a previous visit's
        // picks from carrying over.
        useItemIDList.Clear();

        // Waits until every actor's body part change has finished, so the models are complete
        // before the tabs are set up.
        for (int i = 0; i < actorArray.Length; ++i) {
            if (actorArray[i] != null && actorArray[i].PartsChange != null) {
                while (actorArray[i].PartsChange.IsChanging()) {
                    yield return null;
                }
            }
        }

        // Maps mission type to completion flag for GameManager.addMission. When two mission types
        // are equal, the later flag overwrites the earlier one.
        Dictionary<int, bool> missonDic = new Dictionary<int, bool>();
        bool isCleared = false;
        //ロード用
        int dungeonID_head = DungeonID / 10000000;
        switch (dungeonID_head) {
            case 7:
            case 8:
            Debug.Log("イベント情報取得");
            // Scans every event's quests for the matching id and takes its cleared flag. It also
            // stores the three mission flags under the mission types from the master dungeon row.
            yield return ModelManager.SetCoroutine(
                ModelManager.MenuDataModel.GetEventQuests(res => {
                    int eventCount = res.events.Length;
                    for (int e = 0; e < eventCount; ++e) {
                        var eventQuests = res.events[e].quests;
                        int questCount = eventQuests.Length;
                        for (int q = 0; q < questCount; ++q) {
                            if (eventQuests[q].id == DungeonID) {
                                Debug.Log("該当データあり");
                                isCleared = eventQuests[q].cleared;
                                EventQuestDataParam eventQuest = eventQuests[q];

                                MstDungeon dungeon = ModelManager.MasterDataModel.GetMstDungeon(eventQuest.id);
                                missonDic[dungeon.mission_type1] = eventQuest.mission1;
                                missonDic[dungeon.mission_type2] = eventQuest.mission2;
                                missonDic[dungeon.mission_type3] = eventQuest.mission3;
                            }
                        }
                    }
                }));
                break;
            case 9:
                Debug.Log("マップ情報取得");
                // Map entries carry no mission list, so only the clear flag is recorded, under the
                // key -1.
                yield return ModelManager.SetCoroutine(
                    ModelManager.MenuDataModel.GetMaps(res => {
                        int regionCount = res.map_info.Length;
                        for (int r = 0; r < regionCount; ++r) {
                            int mapCount = res.map_info[r].maps.Length;
                            for (int m = 0; m < mapCount; ++m) {
                                if (res.map_info[r].maps[m].map_id == DungeonID) {
                                    Debug.Log("該当でーたあり");
                                    isCleared = res.map_info[r].maps[m].clear_flag;

                                    missonDic[-1] = isCleared;
                                }
                            }
                        }
                    }));
                break;
            // With no entry for DungeonID, isCleared stays false and no missions are added.
            default:
                Debug.Log("dungeonID " + DungeonID);
                if (quests.ContainsKey(DungeonID)) {
                    isCleared = quests[DungeonID].clear_flag;
                    
                    MstDungeon dungeon = ModelManager.MasterDataModel.GetMstDungeon(DungeonID);
                    missonDic[dungeon.mission_type1] = quests[DungeonID].mission1;
                    missonDic[dungeon.mission_type2] = quests[DungeonID].mission2;
                    missonDic[dungeon.mission_type3] = quests[DungeonID].mission3;
                }
                break;
        }

        // The tab manager gets the clear state before missions are registered, and OnOpenUI waits
        // for it to finish.
        yield return StartCoroutine(tabManager.setUp(DungeonID, isCleared));

        GameManager.addMission(missonDic);

        yield break;
    }

    /// <summary>
    /// Destroys the single preview actor and marks the menu uninitialized.
    /// </summary>
    public override IEnumerator OnCloseUI() {
        base.OnCloseUI();
        FinalizeMenu();
        Initialized = false;
        yield break;
    }


    private void Init() {
        if (!AssetBundleManager.NowLoading && loadisRuning) {
            UIManager.ConnectingMask(false);
            ModelManager.Instance.gameDataModel.LoadGameDataModel();
            CreatePlayer(nowActorName);
            Initialized = true;
            loadisRuning = false;
        }
    }

    /// <summary>
    /// Sets the allowed character ids directly, for example to reuse the party of an earlier run.
    /// </summary>
    public static void GetPrevData(int[] useChara) {
        useCharacter = useChara;
    }

    /// <summary>
    /// Takes the allowed characters from the quest's master character_limit. A missing quest or a
    /// null limit means no restriction.
    /// </summary>
    public static void SetUseCharacter(int quest_id) {
        MstQuest quest = ModelManager.MasterDataModel.GetMstQuest(quest_id);
        if (quest != null && quest.character_limit != null) {
            useCharacter = quest.character_limit;
        } else {
            useCharacter = new int[0];
        }
    }

    /// <summary>
    /// Static, so the values survive between menu instances; they stay -1 until InitMenu is called.
    /// </summary>
    static int DungeonID = -1, QuestID = -1;
    static string Room = string.Empty;

    /// <summary>
    /// Also clears useCharacter, so SetUseCharacter or GetPrevData must be called after InitMenu to
    /// take effect.
    /// </summary>
    public static void InitMenu(int id, int floor, string room = "") {
        DungeonID = id;
        QuestID = floor;
        Room = room;
        useCharacter = new int[0];
    }

    /// <summary>
    /// Builds the page arrays, status panels and 3D menu actors for every selectable character.
    /// </summary>
    void CreateAllPlayer()
    {
        bool cleared = false;
        UserQuestParam quest = null;
        if (quests.TryGetValue(DungeonID, out quest)) {
            cleared = quest.clear_flag;
        }

        // A cleared dungeon or an unrestricted one offers every owned character, in the user's own
        // order.
        if (cleared || useCharacter.Length == 0)
        {
            charaStatusContents = new DungeonCharaStatusContent[UserDataModel.Instance.uParam.characters.Length];
            charaParam = new UserCharacterParam[UserDataModel.Instance.uParam.characters.Length];
            actorArray = new ActorMenuPlayer[UserDataModel.Instance.uParam.characters.Length];
            PartyActor = new ActorName[actorArray.Length];

            for (int i = 0; i < ModelManager.UserDataModel.uParam.characters.Length; ++i) {
                charaParam[i] = ModelManager.UserDataModel.uParam.characters[i];
            }
        } else {//引継ぎキャラ設定あり
            // Restricted case: follows useCharacter's order and keeps only ids the user owns. For
            // example, useCharacter {3,1,9} with owned {1,2,3} gives pages [3,1], and a repeated
            // id in useCharacter adds that character twice.
            List<UserCharacterParam> ownedChara = new List<UserCharacterParam>();

            Debug.Log("UseCharacterLength ******** " + ModelManager.UserDataModel.uParam.characters.Length);

            for (int i = 0; i < useCharacter.Length; ++i) {
                for (int j = 0; j < ModelManager.UserDataModel.uParam.characters.Length; ++j) {
                    if (useCharacter[i] == ModelManager.UserDataModel.uParam.characters[j].character_id) {
                        ownedChara.Add(UserDataModel.Instance.uParam.characters[j]);
                        break;
                    }
                }
            }

            charaParam = ownedChara.ToArray();
            charaStatusContents = new DungeonCharaStatusContent[charaParam.Length];
            actorArray = new ActorMenuPlayer[charaParam.Length];
            PartyActor = new ActorName[actorArray.Length];
        }

        for (int i = 0; i < charaParam.Length; ++i)
        {
            // When useCharacter is empty, charaParam was copied index by index from the user's
            // characters, so both branches read the same character_id.
            if (useCharacter.Length == 0) {
                PartyActor[i] = (ActorName)UserDataModel.Instance.uParam.characters[i].character_id;
            } else {
                PartyActor[i] = (ActorName)charaParam[i].character_id;
            }

            // The first page reuses the panel already in the scene, and the others are clones
            // under StatusContentsParent at zero offset. SetCharacter spreads them out afterwards.
            if (i == 0)
            {
                charaStatusContents[i] = CharaStatusContent.GetComponent<DungeonCharaStatusContent>();
            }
            else
            {
                GameObject obj = Instantiate(CharaStatusContent) as GameObject;
                obj.transform.parent = StatusContentsParent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                charaStatusContents[i] = obj.GetComponent<DungeonCharaStatusContent>();
            }

            if (useCharacter.Length == 0) {
                actorArray[i] = ActorManager.CreateActorForMenu(
                    (ActorName)UserDataModel.Instance.uParam.characters[i].character_id,
                    charaStatusContents[i].ModelAdjuster,
                    Vector3.zero,
                    Quaternion.Euler(0, 180, 0)
                );
            } else {
                actorArray[i] = ActorManager.CreateActorForMenu(
                    (ActorName)charaParam[i].character_id,
                    charaStatusContents[i].ModelAdjuster,
                    Vector3.zero,
                    Quaternion.Euler(0, 180, 0)
                );
            }

            // Layer 9 is set only on actors that were created; a null actor is skipped along with
            // its body setup.
            if (actorArray[i] != null)
            {
                actorArray[i].MyGameObject.layer = 9;
                if (useCharacter.Length == 0) {
                    actorArray[i].PartsChange.CreateBody((ActorName)UserDataModel.Instance.uParam.characters[i].character_id, true);
                } else {
                    actorArray[i].PartsChange.CreateBody((ActorName)charaParam[i].character_id, true);
                }
            }
        }
    }

    /// <summary>
    /// Places the current panel at x 0 and its neighbours at -1024 and +1024, wrapping at the ends.
    /// All others sit at 4096. With 4 pages and index 0, page 3 goes left, page 1 right and page 2
    /// to 4096. With 2 pages, the other page counts as left and goes to -1024.
    /// </summary>
    void SetCharacter() {
        int left = nowActorIndex - 1;
        if (left < 0) { left = actorArray.Length - 1; }
        int right = nowActorIndex + 1;
        if (right >= actorArray.Length) { right = 0; }

        for (int i = 0; i < charaStatusContents.Length; ++i) {
            if (i == nowActorIndex) {
                charaStatusContents[i].transform.localPosition = Vector3.zero;
            } else if (i == left) {
                charaStatusContents[i].transform.localPosition = new Vector3(-1024 * 1, 0, 0);
            } else if (i == right) {
                charaStatusContents[i].transform.localPosition = new Vector3(1024 * 1, 0, 0);
            } else {
                charaStatusContents[i].transform.localPosition = new Vector3(1024 * 4, 0, 0);
            }
        }
    }


    private void SetRareMaterialIcon() {
    }

    private void FinalizeMenu() {
        DestroyPlayer();
    }

    /// <summary>
    /// Destroys only the single preview actor; the per-page actors in actorArray are not touched
    /// here.
    /// </summary>
    private void DestroyPlayer() {
        if (playerActor) {
            Destroy(playerActor.gameObject);
        }
    }

    /// <summary>
    /// Replaces the single preview actor under Menu3DWorld, applies the body parts, and puts it at
    /// the fixed scale, offset and layer 11. The name label comes from the nowActorName field, not
    /// from the _actor argument.
    /// </summary>
    private void CreatePlayer(ActorName _actor) {
        DestroyPlayer();

        playerActor = ActorManager.CreateActorForMenu(_actor, Menu3DWorld.transform, Vector3.zero, Quaternion.Euler(0, -180, 0));
            _CharaNameLabel.text = PlayerActorName[(int)this.nowActorName - 1];

        //Playerの見た目を反映
        if (playerActor.PartsChange) {
            playerActor.PartsChange.CreateBody(_actor, true);
        }

        playerActor.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        playerActor.transform.localPosition = new Vector3(0.28f, 0, -0.06f);
        playerActor.gameObject.layer = 11;
    }

    private void StartQuest(int _questID) {
        MstDungeon mst_dungeon = ModelManager.MasterDataModel.GetMstDungeon(_questID);
        bool cleared = false;
        UserQuestParam quest = null;
        if (quests.TryGetValue(DungeonID, out quest)) {
            cleared = quest.clear_flag;
        }

        if (ModelManager.UserDataModel.stamina - mst_dungeon.need_stamina < 0) {
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (obj) => {
                obj.GetComponent<PopUpSelectMenu>().setPopMenu_simple((num) => {
                    if (((int)num) == 0) {
                        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
                        if (ModelManager.UserDataModel.uParam.magic_stone >= 10) {
                            //魔光石10個つかい、回復
                            healRequest(() => {
                                UIManager.NextScene("GameMain", true, false, null);
                                GameManager.Initialize(_questID, nowActorName, cleared || !this.IsSingleOnly, Room);
                            });
                        } else {
                            //魔光石ない
                            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (objs) => {
                                objs.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
                            }, false);
                        }
                    } else {
                        Debug.Log("Kita **************** ");
                        //魔光石つかわず、もどる
                        tapBarrier.SetActive(false);
                    }

                }, "スタミナが足りません。\n魔光石10個で回復しますか？", "はい", "いいえ");
            }, false);
        } else {
            UIManager.NextScene("GameMain", true, false, null);
            GameManager.Initialize(_questID, nowActorName, cleared || !this.IsSingleOnly, Room);
            Debug.Log("ROOM:" + Room);
        }
    }

    /// <summary>
    /// Static buff item selection shared with other scenes. getItemID returns its current contents
    /// as a new array.
    /// </summary>
    static List<int> useItemIDList = new List<int>();

    public static int[] getItemID() {
        return useItemIDList.ToArray();
    }

    public void OnClickRareItemButton() {
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
        UIManager.LoadOverlay("RareItemPopUpMenu", "Overlay", RareItemButtonCallback, false);
    }

    void RareItemButtonCallback(GameObject obj) {
    }

    public void OnClickViewModeButton() {
        if (nowMode == Mode.Usually) {
            viewModeButton.gameObject.SetActive(false);
            changeButton.SetActive(false);

            SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
            nowMode = Mode.ToView;
            modeChangeParam = 0;
        }
    }

    public void OnClickStatusModeButton() {
        if (nowMode == Mode.View) {
            SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f, false);

            modelRotStart = actorArray[nowActorIndex].MyTransform.rotation;

            statusModeButton.gameObject.SetActive(false);
            nowMode = Mode.ToUsually;
            modeChangeParam = 1;
        }
    }

    /// <summary>
    /// Toggles the id: removes it if it is already selected, otherwise adds it.
    /// </summary>
    public void OnClickBuffItem(int id) {
        if (useItemIDList.Count != 0) {
            if (useItemIDList.Contains(id)) {
                useItemIDList.Remove(id);
            } else {
                useItemIDList.Add(id);
            }
        } else {
            useItemIDList.Add(id);
        }
    }

    /// <summary>
    /// Closes any overlay before going back to the dungeon list scene.
    /// </summary>
    public void OnClickBackButton() {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f, false);
        UIManager.DestroyOverlay("Overlay");
        UIManager.NextScene("DungeonMenu", true, false, null);
    }

    public void OnClickCharacterListButton() {
        Debug.LogWarning("Decide:1");

        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
        UIManager.LoadOverlay("CharacterListMenu", "Overlay", CharacterListMenuInit, false);
    }

    /// <summary>
    /// Passes the list menu this menu's object, the selectable actors and the current actor.
    /// </summary>
    public void CharacterListMenuInit(GameObject overlay) {
        overlay.GetComponent<CharacterListMenu>().InitMenu(this.gameObject, PartyActor, nowActorName);
    }

    /// <summary>
    /// The left button slides the panel toward -1024. pageChangeMinus is false, so on completion
    /// selectPage moves to the next page. Calling PageChange at once advances the first frame, and
    /// a press during a slide is ignored.
    /// </summary>
    public void OnClickCharaChangeL() {
        if (pageChanging) {
            return;
        }

        pageChanging = true;
        pageChangeMinus = false;
        moveTargetX = -1024;
        moveStartX = EquipPanel.transform.localPosition.x;
        moveParam = 0;

        PageChange();
    }

    /// <summary>
    /// Mirror of the left button: the panel slides toward +1024 and selectPage moves to the
    /// previous page, wrapping to the last.
    /// </summary>
    public void OnClickCharaChangeR() {
        if (pageChanging) {
            return;
        }

        pageChanging = true;
        pageChangeMinus = true;
        moveTargetX = 1024;
        moveStartX = EquipPanel.transform.localPosition.x;
        moveParam = 0;

        PageChange();
    }

    /// <summary>
    /// Starts a run only from Usually. The mask and tap barrier block input while it checks, in
    /// order, max stamina, the dress code of the current page's equipment, an optional room join
    /// and current stamina. Each failure path lifts both blockers before showing its popup.
    /// </summary>
    public void OnClickDungeonStartButton() {
        if (nowMode != Mode.Usually) {
            return;
        }

        UIManager.ConnectingMask(true);
        tapBarrier.SetActive(true);

        if (nowMode == Mode.Usually) {
            SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
            MstDungeon mst_dungeon = ModelManager.MasterDataModel.GetMstDungeon(QuestID);

            // If the dungeon needs more than the user's maximum stamina, recovery cannot help, so
            // the start is refused outright.
            if (mst_dungeon.need_stamina > ModelManager.UserDataModel.uParam.max_stamina) {
                UIManager.ConnectingMask(false);
                tapBarrier.SetActive(false);
                UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) => {
                    obj.GetComponent<PopUpMenu>().setTextColor(Color.white);
                    obj.GetComponent<PopUpMenu>().setPopMenu(() => {
                    }, "[1e0a00]スタミナの最大値が足りません\n必要なスタミナ: " + mst_dungeon.need_stamina + "\n現在のスタミナ: [-][0050aa]" + ModelManager.UserDataModel.uParam.max_stamina + "[-]", "閉じる", true, 350);
                }, false);
                return;
            }

            // dresscode_type 0 skips the check. An empty equipment slot is passed as id 0.
            if (mst_dungeon.dresscode_type != 0) {
                UserCharacterParam chara = charaParam[nowPage];
                var cheack = MenuDataModel.CheckDresscode(
                    mst_dungeon.dresscode_type,
                    mst_dungeon.dresscode_parameter,
                    chara.head_equip != null ? chara.head_equip.equip_id : 0,
                    chara.face_equip != null ? chara.face_equip.equip_id : 0,
                    chara.top_equip != null ? chara.top_equip.equip_id : 0,
                    chara.bottom_equip != null ? chara.bottom_equip.equip_id : 0,
                    chara.waist_equip != null ? chara.waist_equip.equip_id : 0,
                    chara.back_equip != null ? chara.back_equip.equip_id : 0
                    );

                if (!cheack) {
                    UIManager.ConnectingMask(false);
                    tapBarrier.SetActive(false);
                    UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) => {
                        obj.GetComponent<PopUpMenu>().setPopMenu(() => { }, "クエストに挑戦する\n条件を満たしていません", "閉じる", true, 350);
                    }, false);
                    return;
                }
            }

            // Cleared first and set only in the success callback of the room join, so a failed
            // join leaves no room name behind.
            GameManager.ConnectiongRoomName = null;

            if (!string.IsNullOrEmpty(Room)) {
                UIManager.ConnectingMask(true);
                StartCoroutine(GameManager.ConnectTargetRoom(Room, () => {
                    GameManager.ConnectiongRoomName = Room;
                    checkStamina(mst_dungeon);
                }, () => {
                    UIManager.ConnectingMask(false);
                    tapBarrier.SetActive(false);
                    UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) => {
                        obj.GetComponent<PopUpMenu>().setPopMenu(() => {
                        }, "乱入できませんでした", "閉じる", true, 350);
                    }, false);
                }));
            } else {
                checkStamina(mst_dungeon);
            }
        }
    }

    /// <summary>
    /// Current stamina below the dungeon's need, for example 5 against 10, opens a popup offering
    /// recovery for 10 magic stones, showing the stone count before and after. Choice 0 accepts.
    /// Recovery then starts the quest, while too few stones or a decline clears the room name.
    /// </summary>
    void checkStamina(MstDungeon mst_dungeon) {
        tapBarrier.SetActive(false);

        if (ModelManager.UserDataModel.stamina - mst_dungeon.need_stamina < 0) {
            UIManager.ConnectingMask(false);

            int myStone = ModelManager.UserDataModel.uParam.magic_stone;
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (obj) => {
                obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone((num) => {
                    if (((int)num) == 0) {
                        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
                        if (ModelManager.UserDataModel.uParam.magic_stone >= 10) {
                            //魔光石10個つかい、回復
                            healRequest(() => {
                                UIManager.ConnectingMask(true);
                                startQuest();
                            });
                        } else {
                            //魔光石ない
                            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (objs) => {
                                objs.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
                            }, false);
                            GameManager.ConnectiongRoomName = null;
                        }
                    } else {
                        //魔光石つかわず、もどる
                        tapBarrier.SetActive(false);
                        GameManager.ConnectiongRoomName = null;
                    }
                }, "スタミナが足りません。\n魔光石10個で回復しますか？", myStone, myStone - 10);

            }, false);
        } else {
            startQuest();
        }
    }

    /// <summary>
    /// isStartDungeon makes repeated start requests a no-op until OnOpenUI resets it. The actual
    /// start waits for Update's voice load.
    /// </summary>
    void startQuest() {
        if (isStartDungeon) { return; }
        isStartDungeon = true;

        startLoad = true;
    }

    /// <summary>
    /// Runs once the voice load has finished: plays the selection line, then begins the scene
    /// transition.
    /// </summary>
    void startQuestNext(int num) {
        PlaySelectVoice(num);
        StartCoroutine(coroutine_QuestStart());
    }

    /// <summary>
    /// Ids 1 to 6 map to selection voice names; any other id leaves the name empty.
    /// </summary>
    void PlaySelectVoice(int id) {
        string voiceName = string.Empty;
        switch (id) {
            case 1://リリー
                voiceName = "lilySelect";
                break;
            case 2://ダーシェンカ
                voiceName = "dasenSelect";
                break;
            case 3://ラネット
                voiceName = "ranatSelect";
                break;
            case 4://シン
                voiceName = "singSelect";
                break;
            case 5://ノエル
                voiceName = "noelSelect";
                break;
            case 6://アルベルド
                voiceName = "alberSelect";
                break;
        }


        float charaVoiceVol = SoundManager.GetCharaVoiceVolume(id);
        // Voice channel 0 is stopped first, so the new line is what coroutine_QuestStart waits on.
        SoundManager.VoiceStopLocal(0);//キャラクター音声を止める
        SoundManager.PlayVoiceRand(voiceName, id, -1, VOICEChannel.VoiceCategory.ATTACK_START, charaVoiceVol);
    }

    /// <summary>
    /// Waits for the selection voice to finish and saves the chosen character as the user's current
    /// one, so the next open of this menu returns to that page. It then fades out and starts
    /// GameMain.
    /// </summary>
    IEnumerator coroutine_QuestStart() {
        while (SoundManager.GetVoiceIsPlay(0)) {
            yield return null;
        }

        bool cleared = false;
        UserQuestParam quest = null;
        if (quests.TryGetValue(DungeonID, out quest)) {
            cleared = quest.clear_flag;
        }
        //キャラ指定有り
        if(nowPage < charaParam.Length) {
            ModelManager.UserDataModel.uParam.character_id = charaParam[nowPage].character_id;
        }
        
        UISystemChangeMask.MaskOnStart();

		while (!UISystemChangeMask.IsFadeEnd) {
            yield return null;
        }

		UIManager.NextScene("GameMain", true, false, null);
        // The third argument is true when the dungeon is cleared or the quest is not single-only.
        GameManager.Initialize(QuestID, nowActorName, cleared || !this.IsSingleOnly, Room);

		UIManager.DestroyOverlay("Overlay");

        FinalizeMenu();
    }

    /// <summary>
    /// True only when the master dungeon has type 1 and a master quest row exists with single_only
    /// set; any missing row gives false.
    /// </summary>
    public bool IsSingleOnly
    {
        get
        {
            MstDungeon mst_dungeon = ModelManager.MasterDataModel.GetMstDungeon(QuestID);
            if (mst_dungeon != null && mst_dungeon.type == 1)
            {
                MstQuest mst = ModelManager.MasterDataModel.GetMstQuest(QuestID);
                if (mst != null)
                    return mst.single_only;
            }
            return false;
        }
    }

    public void OnClickMaterialIcon(GameObject obj) {

    }

    /// <summary>
    /// Each long press opens the same details overlay; the callback decides which slot's genie it
    /// shows.
    /// </summary>
    public void LongPressGenieLeft(GameObject obj) {
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f, false);
        UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieLeftData, false);
    }

    public void LongPressGenieCenter(GameObject obj) {
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f, false);
        UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieCenterData, false);
    }

    public void LongPressGenieRight(GameObject obj) {
        SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f, false);
        UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieRightData, false);
    }

    void SetGenieLeftData(GameObject obj) {
        obj.GetComponent<GenieDetailsMenu>().GetDungeonObject(this.gameObject);
        obj.GetComponent<GenieDetailsMenu>().GetGenieDataForMajinParam(nowGenie1);
    }

    void SetGenieCenterData(GameObject obj) {
        obj.GetComponent<GenieDetailsMenu>().GetDungeonObject(this.gameObject);
        obj.GetComponent<GenieDetailsMenu>().GetGenieDataForMajinParam(nowGenie2);
    }

    void SetGenieRightData(GameObject obj) {
        obj.GetComponent<GenieDetailsMenu>().GetDungeonObject(this.gameObject);
        obj.GetComponent<GenieDetailsMenu>().GetGenieDataForMajinParam(nowGenie3);
    }

    public void DungeonChallengeMenuInit(GameObject popup) {
        popup.GetComponent<PopUpMenu>().setPopMenu(MaterialItemList[0].Name, MaterialItemList[0].Exception, true);
    }

    /// <summary>
    /// Finds the chosen actor's page and jumps to it without a slide. An actor not in PartyActor
    /// falls back to page 0, and EMPTY is ignored.
    /// </summary>
    public void OnClickCharacterListMenu(ActorName _actor) {
        if (_actor != ActorName.EMPTY) {
            int index = 0;
            for (int i = 0; i < PartyActor.Length; i++) {
                if (PartyActor[i] == _actor) {
                    index = i;
                    break;
                }
            }
            nowActorName = PartyActor[index];
            nowActorIndex = index;

            CreatePlayer(nowActorName);
            selectPage = nowActorIndex;
            nowPage = selectPage;
            UpdateCharacter();
        }
    }

    /// <summary>
    /// Dragging is refused during a slide or when the user owns a single character. That test
    /// counts owned characters, not the pages in charaParam.
    /// </summary>
    public void OnPressEquipPanel() {
        if (pageChanging || ModelManager.UserDataModel.uParam.characters.Length == 1) {
            return;
        }

        onPressEquip = true;
    }

    public void OnReleaseEquipPanel() {
        onPressEquip = false;
    }

    /// <summary>
    /// Records the press position; ModelRotation then measures each frame's drag from it.
    /// </summary>
    public void OnPressModel() {
        onModelPress = true;
        mousePos = Input.mousePosition;
    }

    public void OnReleaseModel() {
        onModelPress = false;
    }

    /// <summary>
    /// Hides every genie icon, then UpdateCharacter shows the ones the new page has filled.
    /// </summary>
    void ChangePage() {
        for (int i = 0; i < genieIcon.Length; ++i) {
            genieIcon[i].SetActive(false);
        }

        UpdateCharacter();
    }

    /// <summary>
    /// Opens on the page of the user's saved character_id; an id of 0 or one not among the pages
    /// gives page 0. A single page sets pageMax to 0 and hides the scroll collider and arrows.
    /// </summary>
    void ChangeCharacterPage() {
        if (ModelManager.UserDataModel.uParam.character_id != 0)
        {
            int index = 0;
            for (int i = 0; i < charaParam.Length; i++)
            {
                if (charaParam[i].character_id == ModelManager.UserDataModel.uParam.character_id)
                {
                    index = i;
                    break;
                }
            }
            selectPage = index;
        }
        else {
            selectPage = 0;
        }
        nowPage = selectPage;
        if(charaParam.Length == 1) {
            pageMax = 0;
        } else {
            pageMax = charaParam.Length;
        }

        if (pageMax == 0) {
            scrollCollider.SetActive(false);
            arrowObject.SetActive(false);
        } else {
            scrollCollider.SetActive(true);
            arrowObject.SetActive(true);
        }

        UpdateCharacter();
    }

    /// <summary>
    /// Fills the shared labels and genie slots from charaParam[nowPage], syncs the actor index and
    /// name, then re-lays the panels and refreshes their genie labels.
    /// </summary>
    void UpdateCharacter() {
        Transform SkillIcon = null;
        GenieTextureSetting genieTexture = null;

        Debug.Log("NowPage ****** " + nowPage + " Length *** " + charaParam.Length);

        _LevelLabel.text = "LV: " + charaParam[nowPage].level.ToString();
        _HPValueLabel.text = charaParam[nowPage].hp.ToString();
        _DefenseValueLabel.text = charaParam[nowPage].defense.ToString();
        // Shows the experience still needed: next_level_exp 500 with exp 320 displays 180.
        _NextExpLabel.text = (charaParam[nowPage].next_level_exp - charaParam[nowPage].exp).ToString();

        nowActorIndex = nowPage;
        nowActorName = PartyActor[nowPage];

        nowGenie1 = null;
        nowGenie2 = null;
        nowGenie3 = null;
        for (int i = 0; i < genieIcon.Length; ++i) {
            genieIcon[i].SetActive(false);
        }

        // Slots fill in order: slot 2 shows only if slot 1 is filled, and slot 3 only if slots 1
        // and 2 are.
        if (charaParam[nowPage].majin1 != null) {
            MstMajin majin1 = ModelManager.MasterDataModel.GetMstMajin(charaParam[nowPage].majin1.majin_id);
            nowGenie1 = charaParam[nowPage].majin1;
            genieIcon[0].SetActive(true);
            SetGenieData(genieIcon[0], charaParam[nowPage].majin1);

            TryGetChild(Status.transform, "DevilIcon1", out SkillIcon);
            Debug.Log("Challenge *** " + majin1.skill_motion);

            Transform rarityIcon;
            TryGetChild(SkillIcon, "Rarity", out rarityIcon);
            // Hides all six stars, then shows the first rarity ones; rarity 4 lights children 0 to
            // 3.
            for (int i = 0; i < maxRarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < majin1.rarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(true);
            }


            Transform levelIcon;
            TryGetChild(SkillIcon, "Level", out levelIcon);
            Transform levelNum;
            TryGetChild(levelIcon, "Num", out levelNum);
            levelNum.GetComponent<UILabel>().text = charaParam[nowPage].majin1.level.ToString();

            TryGetChildComponent<GenieTextureSetting>(SkillIcon, "Chara", out genieTexture);
            genieTexture.SetGenieIconTexture(majin1.id, GenieTextureManager.LoadTextureType.Icon);
        }
        if (charaParam[nowPage].majin1 != null && charaParam[nowPage].majin2 != null) {
            MstMajin majin2 = ModelManager.MasterDataModel.GetMstMajin(charaParam[nowPage].majin2.majin_id);
            nowGenie2 = charaParam[nowPage].majin2;
            genieIcon[1].SetActive(true);
            SetGenieData(genieIcon[1], charaParam[nowPage].majin2);

            TryGetChild(Status.transform, "DevilIcon2", out SkillIcon);
            
            Transform rarityIcon;
            TryGetChild(SkillIcon, "Rarity", out rarityIcon);
            for (int i = 0; i < maxRarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < majin2.rarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(true);
            }


            Transform levelIcon;
            TryGetChild(SkillIcon, "Level", out levelIcon);
            Transform levelNum;
            TryGetChild(levelIcon, "Num", out levelNum);
            levelNum.GetComponent<UILabel>().text = charaParam[nowPage].majin2.level.ToString();

            TryGetChildComponent<GenieTextureSetting>(SkillIcon, "Chara", out genieTexture);
            genieTexture.SetGenieIconTexture(majin2.id, GenieTextureManager.LoadTextureType.Icon);
        }
        if (charaParam[nowPage].majin1 != null && charaParam[nowPage].majin2 != null && charaParam[nowPage].majin3 != null) {
            MstMajin majin3 = ModelManager.MasterDataModel.GetMstMajin(charaParam[nowPage].majin3.majin_id);
            nowGenie3 = charaParam[nowPage].majin3;
            genieIcon[2].SetActive(true);
            SetGenieData(genieIcon[2], charaParam[nowPage].majin3);

            TryGetChild(Status.transform, "DevilIcon3", out SkillIcon);
            
            Transform rarityIcon;
            TryGetChild(SkillIcon, "Rarity", out rarityIcon);
            for (int i = 0; i < maxRarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < majin3.rarity; ++i) {
                rarityIcon.GetChild(i).gameObject.SetActive(true);
            }


            Transform levelIcon;
            TryGetChild(SkillIcon, "Level", out levelIcon);
            Transform levelNum;
            TryGetChild(levelIcon, "Num", out levelNum);
            levelNum.GetComponent<UILabel>().text = charaParam[nowPage].majin3.level.ToString();

            TryGetChildComponent<GenieTextureSetting>(SkillIcon, "Chara", out genieTexture);
            genieTexture.SetGenieIconTexture(majin3.id, GenieTextureManager.LoadTextureType.Icon);
        }

        SetCharacter();
        SetStatus();
    }

    /// <summary>
    /// Each child lookup is guarded, so a missing label is skipped. If the Weapon/Mark sprite is
    /// missing, SetWeapon gets null and changes nothing.
    /// </summary>
    void SetGenieData(GameObject obj, UserMajinParam genie) {
        UISprite weapon = null;
        Transform parentTransform = null;

        parentTransform = obj.transform.FindChild("DevilAttackVlueLabel");
        if (parentTransform != null) {
            UILabel devilAttack = parentTransform.GetComponent<UILabel>();
            if (devilAttack != null) {
                devilAttack.text = genie.attack.ToString();
            }
        }

        parentTransform = obj.transform.FindChild("Level");
        if (parentTransform != null) {
            parentTransform = parentTransform.FindChild("Num");
            if (parentTransform != null) {
                UILabel devilLevel = parentTransform.GetComponent<UILabel>();
                if (devilLevel != null) {
                    devilLevel.text = genie.level.ToString();
                }
            }
        }

        parentTransform = obj.transform.FindChild("Weapon");
        if (parentTransform != null) {
            parentTransform = parentTransform.FindChild("Mark");
            if (parentTransform != null) {
                weapon = parentTransform.GetComponent<UISprite>();
            }
        }
        SetWeapon(genie.type, weapon);
    }

    /// <summary>
    /// Builds the sprite name from the genie type, 0 to 5. Any other type leaves the bare prefix as
    /// the sprite name.
    /// </summary>
    void SetWeapon(int weaponID, UISprite icon) {
        string weaponName = "action_skill_";
        switch (weaponID) {
            case 0://ハンマー
                weaponName += "hammer";
                break;
            case 1://ソード
                weaponName += "sword";
                break;
            case 2://アックス
                weaponName += "axe";
                break;
            case 3://ナックル
                weaponName += "punch";
                break;
            case 4://アロー
                weaponName += "arrow";
                break;
            case 5://ガン
                weaponName += "gun";
                break;
        }

        if (icon != null) {
            icon.spriteName = weaponName;
        }
    }

    /// <summary>
    /// Flips between attack and level display and rewrites the labels on every page.
    /// </summary>
    public void OnClickViewButton() {
        Debug.Log("NowViewState ******* " + nowViewMode);
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
        if (nowViewMode == ViewMode.Attack) {
            nowViewMode = ViewMode.Level;
        } else if (nowViewMode == ViewMode.Level) {
            nowViewMode = ViewMode.Attack;
        }

        SetStatus();
    }

    /// <summary>
    /// Writes labels for every page, not only the current one. A null slot keeps whatever text its
    /// label had before.
    /// </summary>
    void SetStatus() {
        UserCharacterParam[] charaParam = null;
        charaParam = this.charaParam;

        if (nowViewMode == ViewMode.Attack) {
            for (int i=0;i<charaParam.Length;++i) {
                if(charaParam[i].majin1 != null) {
                    charaStatusContents[i].MajinContents[0].SetLabel("攻撃力", charaParam[i].majin1.attack);
                }
                if(charaParam[i].majin2 != null) {
                    charaStatusContents[i].MajinContents[1].SetLabel("攻撃力", charaParam[i].majin2.attack);
                }
                if(charaParam[i].majin3 != null) {
                    charaStatusContents[i].MajinContents[2].SetLabel("攻撃力", charaParam[i].majin3.attack);
                }
            }
        } else if(nowViewMode == ViewMode.Level) {
            for (int i = 0; i < charaParam.Length; ++i) {
                if (charaParam[i].majin1 != null) {
                    charaStatusContents[i].MajinContents[0].SetLabel("Lv.", charaParam[i].majin1.level);
                }
                if (charaParam[i].majin2 != null) {
                    charaStatusContents[i].MajinContents[1].SetLabel("Lv.", charaParam[i].majin2.level);
                }
                if (charaParam[i].majin3 != null) {
                    charaStatusContents[i].MajinContents[2].SetLabel("Lv.", charaParam[i].majin3.level);
                }
            }
        }
    }

    /// <summary>
    /// Smoothstep easing from _start to _end; _t is not clamped here. For example, from 0 to -1024
    /// at t 0.5 it returns -512.
    /// </summary>
    private float MoveFunc(float _start, float _end, float _t) {
        float x = _end - _start;
        return _t * _t * (3f - 2f * _t) * x + _start;
    }

    /// <summary>
    /// Runs each frame in Usually and handles three cases: the frame the press is released, a held
    /// press that drags the panel, and the idle spring back. A started slide is then animated to
    /// completion.
    /// </summary>
    private void PageChange() {
        if (oldPressEquip && !onPressEquip && !pageChanging) {
            if (pressEquipTimer < FlickTimeThreshold) {

                // Swipe distance is measured as a fraction of screen width. A rightward flick
                // slides the panel to +1024 and steps back a page, and a leftward flick steps
                // forward.
                Vector3 length = Input.mousePosition - startEquipMousePos;
                float fleikMove = length.x / Screen.width;

                if (fleikMove > FlickMoveShreshold) {
                    pageChanging = true;
                    pageChangeMinus = true;
                    moveTargetX = 1024;
                    moveStartX = EquipPanel.transform.localPosition.x;
                    moveParam = 0;
                }
                else if (fleikMove < -FlickMoveShreshold) {
                    pageChanging = true;
                    pageChangeMinus = false;
                    moveTargetX = -1024;
                    moveStartX = EquipPanel.transform.localPosition.x;
                    moveParam = 0;
                }
            }
            else {
                // A slow drag turns the page only if the panel has been pulled past 150 units,
                // within its clamp of 200.
                float dragTotalMove = EquipPanel.transform.localPosition.x;
                if (dragTotalMove > PageChangePosThreshold) {
                    pageChanging = true;
                    pageChangeMinus = true;
                    moveTargetX = 1024;
                    moveStartX = dragTotalMove;
                    moveParam = 0;
                } else if (dragTotalMove < -PageChangePosThreshold) {
                    pageChanging = true;
                    pageChangeMinus = false;
                    moveTargetX = -1024;
                    moveStartX = dragTotalMove;
                    moveParam = 0;
                }
            }

            // A single page cancels any slide.
            if (pageChanging) {
                if (pageMax == 0) {
                    pageChanging = false;
                } else if(pageChangeMinus) {
                    if(selectPage == 0) {
                        pageChanging = true;
                    }
                } else {
                    if (selectPage >= pageMax){
                        pageChanging = true;
                    }
                }
            }
        }
        else if (onPressEquip) {
            if (oldPressEquip) {
                pressEquipTimer += Time.deltaTime;

                // After 0.05 seconds of holding, the panel follows the finger. Each frame's
                // horizontal move is scaled to 768 units per screen width and clamped to plus or
                // minus 200. On a 1080 pixel wide screen, 108 pixels becomes 76.8 units.
                if (pressEquipTimer > 0.05f) {
                    float move = Input.mousePosition.x - equipMousePos.x;
                    move /= Screen.width;
                    move *= 768;

                    var pos = EquipPanel.transform.localPosition;
                    pos.x += move;
                    if (pos.x >= PageDragPosMax)
                    {
                        pos.x = PageDragPosMax;
                    }
                    else if (pos.x <= -PageDragPosMax)
                    {
                        pos.x = -PageDragPosMax;
                    }
                    EquipPanel.transform.localPosition = pos;
                }
            } else {
                // On the first frame of a press, the flick timer and the start position are reset.
                pressEquipTimer = 0f;
                startEquipMousePos = Input.mousePosition;
            }
            equipMousePos = Input.mousePosition;
        } else {
            // Released and not sliding: the offset decays each frame by 1 - deltaTime * 10, about
            // 0.83 at 60 frames per second. A long frame is floored at 0 so the factor never goes
            // negative.
            if (!pageChanging) {
                var pos = EquipPanel.transform.localPosition;
                float param = 1f - Time.deltaTime * PanelSpringPower;
                if (param < 0) {
                    param = 0;
                }
                pos.x *= param;
                EquipPanel.transform.localPosition = pos;
            }
        }

        oldPressEquip = onPressEquip;

        // The slide lasts PageChangeTime, 0.15 seconds, eased from moveStartX to the ±1024 target.
        if (pageChanging) {
            moveParam += Time.deltaTime;
            float param = moveParam / PageChangeTime;
            var pos = EquipPanel.transform.localPosition;
            pos.x = MoveFunc(moveStartX, moveTargetX, param);
            float num = selectPage;
            if (pageChangeMinus) {
                num -= pos.x / moveTargetX;
            } else {
                num += pos.x / moveTargetX;
            }
            // On completion, the panel snaps to 0 and selectPage steps with wrap-around. With
            // pageMax 3 and selectPage 0, a backward step gives 2. ChangePage then lays the panels
            // out around the new page, so the new current panel sits centred.
            if (param >= 1f) {
                SoundManager.PlaySEWithSeNo(SeNo.Select, 0.0f, 1.0f, false);
                pos.x = 0f;
                pageChanging = false;

                if (pageChangeMinus) {
                    Debug.Log("SelectPage ******* " + selectPage + " *** " + pageMax);
                    --selectPage;
                    if (selectPage < 0) {
                        selectPage = pageMax - 1;
                    }
                } else {
                    Debug.Log("SelectPage ******* " + selectPage + " *** " + pageMax);
                    ++selectPage;
                    if (selectPage >= pageMax) {
                        selectPage = 0;
                    }
                }

                nowPage = selectPage;
                ChangePage();

                SetCharacter();
            }
            EquipPanel.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Drags rotate the model about world up only, by the horizontal drag scaled to 360 degrees per
    /// screen width; vertical movement does not rotate it. mousePos is updated every frame, so each
    /// rotation uses only that frame's delta.
    /// </summary>
    private void ModelRotation() {
        if (onModelPress) {
            Vector3 move = Input.mousePosition - mousePos;
            float length = move.magnitude;
            if (length > 0) {
                move.x = move.x / Screen.width * DragSpeedCoefficient;
                move.y = move.y / Screen.width * DragSpeedCoefficient;

                Quaternion rot = actorArray[nowActorIndex].MyTransform.rotation;
                rot = Quaternion.AngleAxis(-move.x, Vector3.up) * rot;
                actorArray[nowActorIndex].MyTransform.rotation = rot;
            }
            mousePos = Input.mousePosition;
        }
    }
}
