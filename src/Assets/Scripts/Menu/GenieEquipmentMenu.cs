/*
 * Runs a menu where the player assigns up to three genies to each of their characters and then
 * commits the result to the server. Update drives a state machine: it fetches the characters, then
 * the genies, then builds a paged genie list and a swipeable character panel, and later waits for
 * the commit request to finish. Taps on list icons and on equip slots record ownership in three
 * places: the owner fields of UserDataModel.GenieList, the majin1..majin3 slots on characterParam,
 * and genieParamList with the slot icons for the shown character. A snapshot taken in Start is put
 * back into GenieList on close unless a commit was sent. The static nowPage and prevPage fields
 * carry the selected character index to and from ReinforcementMenu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides five UIBase hooks: the open and close coroutines plus Start, Update and LateUpdate.
/// </summary>
public class GenieEquipmentMenu : UIBase
{
    /// <summary>
    /// Steps of the loading and commit flow, advanced in Update. Start through LoadGenieData run in
    /// sequence after opening, Genie is the idle state, and Decision and DecisionFinish bracket the
    /// commit request.
    /// </summary>
    private enum Mode
    {
        Start = 0,
        WaitGetGenieData,
        LoadCharacterData,
        LoadGenieData,
        Genie,
        Decision,
        DecisionFinish
    }

    /// <summary>
    /// Defaults to Mode.Start, so the first Update begins loading.
    /// </summary>
    private Mode nowMode;

    /// <summary>
    /// Set true before each network coroutine starts and cleared by its callback. The loading
    /// states poll it to know when to move on.
    /// </summary>
    private bool isConnecting;


    /// <summary>
    /// Selects which number the list icons and status rows show, attack or level. OnClickViewButton
    /// toggles it.
    /// </summary>
    private enum ViewMode
    {
        Attack,
        Level
    }

    private ViewMode nowViewMode;

    [SerializeField]
    private GameObject genieIcon = null;

    [SerializeField]
    private GameObject ScrollList = null;

    [SerializeField]
    private MonoBehaviour target = null;

    [SerializeField]
    private GameObject[] genieImage = null;

    [SerializeField]
    private GameObject status = null;

    [SerializeField]
    private GameObject pageObject = null;

    [SerializeField]
    private GameObject charaFaceObject = null;

    [SerializeField]
    private GameObject arrowObject = null;

    [SerializeField]
    private GameObject sortDetaileObject = null;

    Dictionary<int, GenieImage> genieImageDic = new Dictionary<int, GenieImage>();

    List<GenieImage> removeList = new List<GenieImage>();

    List<GenieListContent> genieContentList = new List<GenieListContent>();

    /// <summary>
    /// Field-by-field copy of GenieList taken in Start. OnCloseUI writes it back when no commit was
    /// sent.
    /// </summary>
    List<UserMajinParam> stockGenieList = new List<UserMajinParam>();

    List<string> texNameList = new List<string>();

    /// <summary>
    /// Genie icon that was last tapped or long-pressed. The overlay callbacks CheckInterception,
    /// OnClickInterception and SetGenieDetailData read it after their overlay loads, so it must be
    /// set before LoadOverlay is called.
    /// </summary>
    GenieListContent content = null;

    int totalAmoumt = 0;

    /// <summary>
    /// Index into characterParam of the character shown in the equip panel. It is static, so it
    /// outlives this menu instance, and SetNowPageData hands it to ReinforcementMenu on Back.
    /// </summary>
    private static int nowPage = 0;

    /// <summary>
    /// character_id of the character at nowPage, set by UpdateEquipPanel. It is compared with each
    /// genie's EquipCharaID or owner to tell "equipped here" from "equipped elsewhere".
    /// </summary>
    int nowCheckID = 0;

    /// <summary>
    /// Number of genies the shown character has, kept equal to genieParamList.Count. It caps at 3
    /// in OnClickGenie and sets how many status rows and equip slots are shown.
    /// </summary>
    int nowEquipNum = 0;

    /// <summary>
    /// Previous owner of a genie that is being taken over. It is saved before the confirm pop-up
    /// opens so that CheckInterception can find that character.
    /// </summary>
    int nowEquipCharaID = 0;

    GenieImage removeImage = null;

    /// <summary>
    /// Set once a commit request is sent. OnCloseUI then keeps the edited GenieList instead of
    /// restoring the snapshot.
    /// </summary>
    bool isDecision = false;

    /// <summary>
    /// Character index to start on, or -1 for the first character. It is filled from
    /// ReinforcementMenu.prevPage in InitMenu or through GetPrevScenePage.
    /// </summary>
    private static int prevPage = -1;

    /// <summary>
    /// Equipped genies of the shown character, in slot order majin1, majin2, majin3. Index i drives
    /// status row Genie(i+1) and equip slot i.
    /// </summary>
    List<UserMajinParam> genieParamList = new List<UserMajinParam>(3);

    /// <summary>
    /// List icons that the last UpdateGenieIcon filled across the three built pages. Equip changes
    /// are mirrored onto them by searching this list for the genie ID.
    /// </summary>
    List<GenieListContent> haveGenieList = new List<GenieListContent>();

    /// <summary>
    /// Characters returned by the server, edited in place as genies are equipped. Their
    /// majin1..majin3 fields are what UpDateCharacterAPI sends.
    /// </summary>
    UserCharacterParam[] characterParam = null;

    UserCharacterParam[] backUpCharaParam = null;

    /// <summary>
    /// Marks that a mouse press began, so the release that follows in LateUpdate hides the sort
    /// detail panel.
    /// </summary>
    bool deleteSortButtonFlg = false;

    #region EquipMenuBase

    /// <summary>
    /// Read-only views over serialized fields, used by the paging code.
    /// </summary>
    GameObject EquipPanel
    {
        get { return _EquipPanel; }
    }

    UISprite PageBarButton
    {
        get { return _PageBarButton; }
    }

    GameObject CharaEquipPanel
    {
        get { return _CharaEquipPanel; }
    }

    /// <summary>
    /// Press state from the previous frame. When it is true and onPressEquip is false, PageChange
    /// treats that frame as the release.
    /// </summary>
    bool oldPressEquip = false;

    /// <summary>
    /// Set by OnPressEquipPanel. It is cleared on release or on a long click.
    /// </summary>
    bool onPressEquip = false;

    /// <summary>
    /// True while the list panel animates toward a neighbouring page. During that time it blocks
    /// new presses and the character arrows.
    /// </summary>
    bool pageChanging = false;

    /// <summary>
    /// Direction of the running list move: true steps back to selectPage - 1, false steps forward.
    /// </summary>
    bool pageChangeMinus = false;

    /// <summary>
    /// Pointer position on the previous frame, used for per-frame drag deltas. startEquipMousePos
    /// below holds the position at press time and is used for flick distance.
    /// </summary>
    Vector3 equipMousePos;

    Vector3 startEquipMousePos;

    /// <summary>
    /// Seconds the current press has lasted. A release under FlickTimeThreshold is judged as a
    /// flick.
    /// </summary>
    float pressEquipTimer = 0.0f;

    const float FlickTimeThreshold = 0.2f;

    /// <summary>
    /// Minimum horizontal flick as a fraction of Screen.width. On a 1000-pixel-wide screen, 0.15
    /// means more than 150 pixels.
    /// </summary>
    const float FlickMoveShreshold = 0.15f;

    /// <summary>
    /// Seconds elapsed in the page-move animation. Dividing by PageChangeTime gives its progress;
    /// moveStartX and moveTargetX are the panel x at the start and the end.
    /// </summary>
    float moveParam = 0.0f;

    float moveStartX = 0.0f;

    float moveTargetX = 0.0f;

    /// <summary>
    /// Width of the page bar track in local units. The thumb is placed relative to its centre.
    /// </summary>
    const float PageBarWidth = 512f;

    /// <summary>
    /// Zero-based index of the last genie list page. A value of 0 means a single page, which
    /// disables dragging and the scroll bar.
    /// </summary>
    int pageMax = 0;

    /// <summary>
    /// Genie list page shown in the centre icon set.
    /// </summary>
    int selectPage = 0;

    readonly float ViewModeChangeTime = 0.2f;

    readonly float PageChangeTime = 0.15f;

    readonly float ModeChangeTime = 0.15f;

    readonly float CharaChangeTime = 0.15f;

    /// <summary>
    /// Dragging clamps the panel x to within plus or minus 200.
    /// </summary>
    readonly float PageDragPosMax = 200.0f;

    /// <summary>
    /// On a slow release, a panel offset beyond plus or minus 150 commits a page change. Smaller
    /// offsets spring back.
    /// </summary>
    readonly float PageChangePosThreshold = 150.0f;

    /// <summary>
    /// Spring-back rate: each frame x is scaled by 1 - deltaTime * 10.
    /// </summary>
    readonly float PanelSpringPower = 10.0f;
    #endregion

    /// <summary>
    /// Icons per list page. It also sets the stride of the GenieList index, page * 12 + slot.
    /// </summary>
    const int GenieIconMax = 12;

    /// <summary>
    /// Face sprites indexed by character_id - 1, so ids must run from 1 to 6.
    /// </summary>
    readonly string[] charaSpriteName = {
        "chara1_256",
        "chara2_256",
        "chara3_256",
        "chara4_256",
        "chara5_256",
        "chara6_256"
    };

    [SerializeField]
    private GameObject _EquipPanel = null;

    [SerializeField]
    private UISprite _PageBarButton = null;

    [SerializeField]
    private GameObject scrollBarObject = null;

    [SerializeField]
    private GameObject dragAreaObject = null;

    /// <summary>
    /// The chara* fields mirror the list paging fields above, but for the character panel, and
    /// CharacterPageChange uses them.
    /// </summary>
    bool charaOldPressEquip = false;

    bool charaOnPressEquip = false;

    bool charaPageChanging = false;

    bool charaPageChangeMinus = false;

    Vector3 charaEquipMousePos;

    Vector3 charaStartEquipMousePos;

    float charaPressEquipTimer = 0.0f;

    float charaMoveParam = 0.0f;

    float charaMoveStartX = 0.0f;

    float charaMoveTargetX = 0.0f;

    /// <summary>
    /// Number of characters when there are several, otherwise 0. Unlike pageMax it is a count, and
    /// character indices wrap within 0..charaPageMax-1.
    /// </summary>
    int charaPageMax = 0;

    int charaSelectPage = 0;

    [SerializeField]
    private GameObject _CharaEquipPanel = null;

    [SerializeField]
    private GameObject charaDragAreaObject = null;

    /// <summary>
    /// Name sprites for the centre, left and right character pages. All three get the shown
    /// character's name.
    /// </summary>
    [SerializeField]
    private UISprite[] nowCharaName = null;

    /// <summary>
    /// Icon sets for the current, previous and next genie pages, so a drag shows the neighbouring
    /// pages before the switch completes.
    /// </summary>
    [SerializeField]
    private GenieListContent[] _GenieIconCenter = null;

    public GenieListContent[] GenieIconCenter
    {
        get { return _GenieIconCenter; }
    }

    [SerializeField]
    private GenieListContent[] _GenieIconRight = null;

    public GenieListContent[] GenieIconRight
    {
        get { return _GenieIconRight; }
    }

    [SerializeField]
    private GenieListContent[] _GenieIconLeft = null;

    public GenieListContent[] GenieIconLeft
    {
        get { return _GenieIconLeft; }
    }

    /// <summary>
    /// Equip slot icons of the character panel. Slot i being active stands for majin(i+1) being
    /// set; GenieActive and GenieInactive read those active states.
    /// </summary>
    [SerializeField]
    private GameObject[] _EquipIconCenter = null;

    public GameObject[] EquipIconCenter
    {
        get { return _EquipIconCenter; }
    }

    [SerializeField]
    private GameObject[] _EquipIconRight = null;

    public GameObject[] EquipIconRight
    {
        get { return _EquipIconRight; }
    }

    [SerializeField]
    private GameObject[] _EquipIconLeft = null;

    public GameObject[] EquipIconLeft
    {
        get { return _EquipIconLeft; }
    }

    /// <summary>
    /// Number of rarity star children under each status row.
    /// </summary>
    const int maxRarity = 6;

    /// <summary>
    /// Marks the menu ready, plays the home BGM, and routes the footer Back button to
    /// SetNowPageData by method name.
    /// </summary>
    public override System.Collections.IEnumerator OnOpenUI()
    {
        base.OnOpenUI();

        Initialized = true;

        SoundManager.PlayBGM(BgmNo.HOME);

        UIManager.SetButtonCallback(FooterBase.FooterButtonEnum.Back, gameObject, "SetNowPageData");

        yield break;
    }

    public override System.Collections.IEnumerator OnCloseUI()
    {
        // Without a sent commit, the owner edits made here are discarded by putting back the
        // snapshot taken in Start.
        if (isDecision == false)
        {
            ModelManager.UserDataModel.GenieListReset(stockGenieList);
        }

        GenieTextureManager.UnLoadAsset();

        base.OnCloseUI();

        Initialized = false;

        UIManager.FooterController(false, FooterBase.FooterState.BackDelete);

        yield break;
    }

    /// <summary>
    /// Snapshots GenieList before any edit. Unity runs Start before this object's first Update, so
    /// the snapshot is taken before the loading states fetch new data.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        GenieListCopy();
    }
     
    /// <summary>
    /// Both paging handlers run every frame whatever the mode. The mode switch then advances
    /// loading or the commit.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        PageChange();
        CharacterPageChange();

        switch (nowMode)
        {
            // Shows the connecting mask and clears the view, then requests the characters. The
            // mask stays up until LoadGenieData completes.
            case Mode.Start:
                UIManager.ConnectingMask(true);
                InitMenuFirst();
                GetCharacterAPI();
                nowMode = Mode.LoadCharacterData;
                break;

            // Genies are requested only after the character callback clears isConnecting, so the
            // two requests run one after the other.
            case Mode.LoadCharacterData:
                if (isConnecting == false)
                {
                    GetGenieAPI();
                    nowMode = Mode.LoadGenieData;
                }
                break;

            // InitMenu needs both characterParam and GenieList, which is why it waits here. The
            // tutorial opens only on the first visit.
            case Mode.LoadGenieData:
                if (isConnecting == false)
                {
                    InitMenu();
                    UIManager.ConnectingMask(false);
                    if (TutorialManager.IsFirst(TutorialKind.GenieEquip))
                    {
                        TutorialManager.OpenTutorialMenu(TutorialKind.GenieEquip, false);
                    }
                    nowMode = Mode.Genie;
                }
                break;

            case Mode.Genie:
                break;

            // The mask is reapplied every frame until EquipFixCallback switches to DecisionFinish.
            case Mode.Decision:
                UIManager.ConnectingMask(true);
                break;

            case Mode.DecisionFinish:
                UIManager.ConnectingMask(false);
                nowMode = Mode.Genie;
                break;
        }
    }

    /// <summary>
    /// Hides the sort detail panel on any click anywhere: the press sets the flag, and the release
    /// that follows hides the panel and clears the flag.
    /// </summary>
    protected override void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            deleteSortButtonFlg = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (deleteSortButtonFlg == true)
            {
                sortDetaileObject.SetActive(false);
            }
            deleteSortButtonFlg = false;
        }  
    }

    /// <summary>
    /// The order of steps matters. ChangeGenieTab computes pageMax, which SetScrollObject reads
    /// last, and prevPage is copied from ReinforcementMenu before ChangeCharaEquipTab uses it to
    /// pick the starting character.
    /// </summary>
    public void InitMenu()
    {
        if (characterParam.Length == 1)
        {
            arrowObject.SetActive(false);
        }
        else
        {
            arrowObject.SetActive(true);
        }

        ChangeGenieTab();

        prevPage = ReinforcementMenu.prevPage;

        ChangeCharaEquipTab();

        SetScrollObject();
    }

    /// <summary>
    /// Resets counters and hides every list icon, equip slot, status row, scroll bar, arrow and
    /// face before data arrive, so nothing from an earlier open is shown while loading.
    /// </summary>
    void InitMenuFirst()
    {
        nowEquipNum = 0;
        genieImageDic.Clear();
        removeList.Clear();
        genieContentList.Clear();
        texNameList.Clear();

        var center = GenieIconCenter;
        var equipCenter = EquipIconCenter;

        for (int i = 0; i < center.Length; i++)
        {
            center[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < equipCenter.Length; i++)
        {
            equipCenter[i].SetActive(false);
        }

        for (int i = 0; i < genieImage.Length; i++)
        {
            genieImage[i].SetActive(false);
        }

        scrollBarObject.SetActive(false);

        arrowObject.SetActive(false);

        charaFaceObject.SetActive(false);

        return;
    }

    /// <summary>
    /// Lets another menu set the character to show. It reruns ChangeCharaEquipTab at once, which
    /// reads characterParam, so the characters must already be loaded.
    /// </summary>
    public void GetPrevScenePage(int page)
    {
        prevPage = page;
        ChangeCharaEquipTab();

        Debug.Log("PageGet ******** " + prevPage);
    }

    /// <summary>
    /// Back button handler. It returns one scene and, when the menu revealed there has a
    /// ReinforcementMenu, hands it the current character index.
    /// </summary>
    public void SetNowPageData()
    {
        Debug.Log("CallBack");
        UIManager.PrevScene(1, true, (UIBase uiBase) =>
        {
            var sce = uiBase.GetComponent<ReinforcementMenu>();

            if (sce != null)
            {
                sce.GetPrevScenePage(nowPage);
            }

            return;
        });
    }

    /// <summary>
    /// Fills the status rows Genie1..Genie3 under status from genieParamList. Row i is shown only
    /// when i &lt; nowEquipNum, and it gets a thumbnail, a weapon mark, attack or level per
    /// nowViewMode, and rarity stars.
    /// </summary>
    private void CreateGenie()
    {
        for (int i = 0; i < genieImage.Length; i++)
        {
            if (i < nowEquipNum)
            {
                genieImage[i].SetActive(true);
                Transform genie;
                TryGetChild(status.transform, "Genie" + (i + 1), out genie);

                UISprite icon;
                UILabel label;
                GenieTextureSetting chara;

                this.TryGetChildComponent<GenieTextureSetting>(genie, "Chara", out chara);

                chara.SetGenieIconTexture(genieParamList[i].majin_id, GenieTextureManager.LoadTextureType.Thumbnail);

                this.TryGetChildComponent<UISprite>(genie, "Weapon/Mark", out icon);
                SetWeaponIcon(genieParamList[i].type, icon);

                if (nowViewMode == ViewMode.Attack)
                {
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Atk", out label);
                    label.text = "攻撃力";
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Num", out label);
                    label.text = genieParamList[i].attack.ToString();
                }
                else if (nowViewMode == ViewMode.Level)
                {
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Atk", out label);
                    label.text = "Lv.";
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Num", out label);
                    label.text = genieParamList[i].level.ToString();
                }

                Transform level;
                TryGetChild(genie, "Rarity", out level);

                // Stars are reset and then lit from the left: rarity 4 shows the first 4 of the 6
                // star children.
                for (int j = 0; j < maxRarity; j++)
                {
                    level.GetChild(j).gameObject.SetActive(false);
                }

                
                for (int j = 0; j < genieParamList[i].rarity; j++)
                {
                    level.GetChild(j).gameObject.SetActive(true);
                }
            }
            else
            {
                genieImage[i].SetActive(false);
            }
        }

        return;
    }

    /// <summary>
    /// Maps weapon type 0..5 to a sprite name suffix; for example, 2 gives action_skill_axe. Any
    /// other value leaves only the prefix as the sprite name.
    /// </summary>
    void SetWeaponIcon(int weponId, UISprite icon)
    {
        string sn = "action_skill_";

        switch (weponId)
        {
            case 0:
                sn += "hammer";
                break;

            case 1:
                sn += "sword";
                break;

            case 2:
                sn += "axe";
                break;

            case 3:
                sn += "punch";
                break;

            case 4:
                sn += "arrow";
                break;

            case 5:
                sn += "gun";
                break;
        }

        icon.spriteName = sn;

        return;
    }

    void SetGenieDeta(GameObject icon)
    {
        Transform tr = icon.transform;
        UISprite chara;
        this.TryGetChildComponent<UISprite>(tr, "Chara", out chara);
        this.TryGetChildComponent<UISprite>(tr, "", out chara);

        return;
    }

    /// <summary>
    /// Builds a one-item EventDelegate list that calls methodName on target, with obj as the
    /// delegate's first parameter.
    /// </summary>
    List<EventDelegate> CreateDelegate(MonoBehaviour target, string methodName, GameObject obj)
    {
        List<EventDelegate> list = new List<EventDelegate>();
        EventDelegate del = new EventDelegate();
        del.target = target;
        del.methodName = methodName;
        list.Add(del);
        del.parameters[0].obj = obj;

        return list;
    }

    /// <summary>
    /// Children are collected first because the second loop changes the hierarchy. Detaching each
    /// child removes it from the parent at once, whereas Destroy takes effect later in the frame.
    /// </summary>
    void CleanList(GameObject cleanList)
    {
        Transform tr = cleanList.transform;
        List<Transform> childrens = new List<Transform>();

        foreach (Transform child in tr)
        {
            childrens.Add(child);
        }

        foreach (Transform child in childrens)
        {
            child.parent = null;
            Destroy(child.gameObject);
        }

        return;
    }

    /// <summary>
    /// Starts the same animated move as a rightward flick: the panel slides toward x = 1024 and the
    /// character index steps back by one, wrapping to the last character. The arrow is ignored
    /// while either panel is animating.
    /// </summary>
    public void OnClickRightArrow()
    {
        if (pageChanging == true || charaPageChanging == true)
        {
            return;
        }

        charaPageChanging = true;

        charaPageChangeMinus = true;

        charaMoveTargetX = 1024.0f;

        charaMoveStartX = CharaEquipPanel.transform.localPosition.x;

        charaMoveParam = 0.0f;

        // Redraws the current character right away. nowPage changes only when CharacterPageChange
        // finishes the move, which then redraws again.
        CharaPageChage();

        return;
    }

    /// <summary>
    /// Mirror of OnClickRightArrow: the panel slides toward x = -1024 and the index steps forward,
    /// wrapping to the first character.
    /// </summary>
    public void OnClickLeftArrow()
    {
        if (pageChanging == true || charaPageChanging == true)
        {
            return;
        }

        charaPageChanging = true;

        charaPageChangeMinus = false;

        charaMoveTargetX = -1024.0f;

        charaMoveStartX = CharaEquipPanel.transform.localPosition.x;

        charaMoveParam = 0.0f;

        CharaPageChage();

        return;
    }

    /// <summary>
    /// Handles a tap on a list icon by comparing its EquipCharaID with nowCheckID. At the cap of 3,
    /// a genie owned elsewhere is refused and one owned here is unequipped. Below the cap, one
    /// owned here is unequipped, a free one is equipped, and one owned by another character opens a
    /// confirm pop-up. Each change is copied into the GenieList owners and the matching
    /// haveGenieList icons, and the slots are updated through GenieInactive or GenieActive.
    /// </summary>
    public void OnClickGenie(GameObject obj)
    {
        content = obj.GetComponent<GenieListContent>();

        if (nowEquipNum == 3 && content.EquipCharaID != nowCheckID)
        {
            SoundManager.PlaySEWithSeNo(SeNo.Select);
            Debug.Log("装備限界 ************ " + content.EquipCharaID + " *** " + nowCheckID);
        }
        else if (nowEquipNum == 3 && content.EquipCharaID == nowCheckID)
        {
            SoundManager.PlaySEWithSeNo(SeNo.GenieOff);
            content.EquipCharaID = 0;

            // GenieList ids are strings, so each is parsed to compare with the icon's integer ID.
            for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
            {
                if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == content.ID)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = 0;
                }
            }

            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == content.ID)
                {
                    haveGenieList[i].EquipCharaID = 0;
                }
            }

            // Removes the genie from the shown character's slots and shifts later slots left,
            // before the count drops.
            GenieInactive(content.CharaID, content);

            nowEquipNum--;

            content.SetFrameColor();
        }
        else if (nowEquipNum < 3 && content.EquipCharaID == nowCheckID)
        {
            Debug.Log("装備解除 ******** " + content.EquipCharaID + " *** " + nowCheckID);

            SoundManager.PlaySEWithSeNo(SeNo.GenieOff);

            content.EquipCharaID = 0;

            for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
            {
                if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == content.ID)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = 0;
                }
            }

            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == content.ID)
                {
                    haveGenieList[i].EquipCharaID = 0;
                }
            }

            GenieInactive(content.CharaID, content);

            nowEquipNum--;

            content.SetFrameColor();
        }
        else if (nowEquipNum < 3 && content.EquipCharaID != nowCheckID)
        {
            Debug.Log("装備対象変更 **** " + content.EquipCharaID + " *** " + nowCheckID + " ID *** " + content.ID + " *** " + nowPage);

            // An owner of 0 means the genie is unequipped.
            if (content.EquipCharaID == 0)
            {
                SoundManager.PlaySEWithSeNo(SeNo.GenieSet);

                content.EquipCharaID = nowCheckID;

                for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
                {
                    if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == content.ID)
                    {
                        ModelManager.UserDataModel.GenieList[i].owner = nowCheckID;
                    }
                }

                for (int i = 0; i < haveGenieList.Count; i++)
                {
                    if (haveGenieList[i].ID == content.ID)
                    {
                        haveGenieList[i].EquipCharaID = nowCheckID;
                    }
                }

                // Fills the first empty slot. This branch runs only with fewer than 3 equipped, so
                // a slot is free.
                GenieActive(content.CharaID, content);

                nowEquipNum++;

                CreateGenie();

                content.SetFrameColor();
            }
            else
            {
                SoundManager.PlaySEWithSeNo(SeNo.Select);

                // Remembered for CheckInterception, which runs after the pop-up overlay loads.
                nowEquipCharaID = content.EquipCharaID;

                UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", CheckInterception);
            }
        }

        Debug.Log("魔人カウント数 : " + genieParamList.Count);

        // Status rows are redrawn in every branch, including the refused and pop-up cases.
        CreateGenie();

        return;
    }

    /// <summary>
    /// Finds the current owner by nowEquipCharaID, keeps that record in intercept, and asks whether
    /// to take the genie from that character and equip it here.
    /// </summary>
    private void CheckInterception(GameObject overlay)
    {
        PopUpSelectMenu sm = overlay.GetComponent<PopUpSelectMenu>();

        string charaName = string.Empty;

        for (int i = 0; i < characterParam.Length; i++)
        {
            if (characterParam[i].character_id == nowEquipCharaID)
            {
                charaName = characterParam[i].name;
                intercept = characterParam[i];
                break;
            }
        }

        sm.setPopMenu_simple(OnClickInterception, charaName + "が現在装備しています\n装備を外してつけ替えますか？", "はい", "いいえ");
    }

    /// <summary>
    /// On yes, the genie is equipped to the shown character as in OnClickGenie, after being removed
    /// from the previous owner. Any other answer only plays the cancel sound.
    /// </summary>
    private void OnClickInterception(PopUpSelectMenu.EPopUpEnum yesno)
    {
        Debug.Log("Before ******** " + characterParam.Length);

        if (yesno == PopUpSelectMenu.EPopUpEnum.POSITIVE)
        {
            content.EquipCharaID = nowCheckID;

            SoundManager.PlaySEWithSeNo(SeNo.GenieSet);

            // The genie is cleared from whichever of the previous owner's slots holds it. The gap
            // this can leave, for example majin1 null with majin2 set, is closed by
            // UpdateEquipPanel the next time that character is shown.
            if (intercept.majin1 != null && int.Parse(intercept.majin1.id) == content.ID)
            {
                intercept.majin1 = null;
            }

            if (intercept.majin2 != null && int.Parse(intercept.majin2.id) == content.ID)
            {
                intercept.majin2 = null;
            }

            if (intercept.majin3 != null && int.Parse(intercept.majin3.id) == content.ID)
            {
                intercept.majin3 = null;
            }

            for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
            {
                if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == content.ID)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = nowCheckID;
                }
            }

            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == content.ID)
                {
                    haveGenieList[i].EquipCharaID = nowCheckID;
                }
            }

            GenieActive(content.CharaID, content);

            nowEquipNum++;

            content.SetEquipChara();
            content.SetFrameColor();

            CreateGenie();

            Debug.Log("After ******* " + characterParam.Length);
        }
        else
        {
            SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        }
    }

    UserCharacterParam intercept;

    /// <summary>
    /// Unequips the genie in slot 1 of the shown character from the equip panel and shifts the rest
    /// left. Textures are captured before any change so slot i can take slot i+1's picture. With
    /// three equipped, majin2 and majin3 move up and slot 3 is hidden; with two, majin2 moves up;
    /// with one, slot 1 is cleared.
    /// </summary>
    public void OnClickGenieLeft()
    {
        if (charaPageChanging == true)
        {
            return;
        }

        SoundManager.PlaySEWithSeNo(SeNo.GenieOff);

        Texture[] texArray = new Texture[3];
        UITexture[] iconArray = new UITexture[3];

        // Reads as many slots as EquipIconCenter holds, into arrays sized for three.
        for (int i = 0; i < EquipIconCenter.Length; i++)
        {
            texArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
            iconArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>();
        }

        // The owner in GenieList is cleared by matching string ids, before the slots shift.
        for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
        {
            if (characterParam[nowPage].majin1.id == (ModelManager.UserDataModel.GenieList[i].id))
            {
                ModelManager.UserDataModel.GenieList[i].owner = 0;
            }
        }

        if (characterParam[nowPage].majin1 != null)
        {
            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin1.id))
                {
                    haveGenieList[i].EquipCharaID = 0;
                }
            }
        }

        if (genieParamList.Contains(characterParam[nowPage].majin1))
        {
            genieParamList.Remove(characterParam[nowPage].majin1);
        }

        if (characterParam[nowPage].majin2 != null && characterParam[nowPage].majin3 != null)
        {
            characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
            characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
            characterParam[nowPage].majin3 = null;

            iconArray[0].mainTexture = texArray[1];
            iconArray[1].mainTexture = texArray[2];

            EquipIconCenter[2].SetActive(false);

            // The shifted genies keep their owner value, which is written back to their GenieList
            // entries.
            for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
            {
                if (ModelManager.UserDataModel.GenieList[i].id == characterParam[nowPage].majin1.id)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = characterParam[nowPage].majin1.owner;
                }
                if (ModelManager.UserDataModel.GenieList[i].id == characterParam[nowPage].majin2.id)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = characterParam[nowPage].majin2.owner;
                }
            }
        }
        else if (characterParam[nowPage].majin2 != null && characterParam[nowPage].majin3 == null)
        {
            characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
            characterParam[nowPage].majin2 = null;

            iconArray[0].mainTexture = texArray[1];

            EquipIconCenter[1].SetActive(false);
        }
        else
        {
            characterParam[nowPage].majin1 = null;
            EquipIconCenter[0].SetActive(false);
        }

        // After the count drops, CreateGenie redraws the status rows and UpdateGenieIcon rebuilds
        // the list icons from the new owners.
        nowEquipNum--;

        CreateGenie();

        UpdateGenieIcon();

        return;
    }

    /// <summary>
    /// Same as OnClickGenieLeft, but for slot 2: majin3, if set, moves into slot 2 and slot 3 is
    /// hidden.
    /// </summary>
    public void OnClickGenieCenter()
    {
        SoundManager.PlaySEWithSeNo(SeNo.GenieOff);

        Texture[] texArray = new Texture[3];
        UITexture[] iconArray = new UITexture[3];

        for (int i = 0; i < EquipIconCenter.Length; i++)
        {
            texArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
            iconArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>();
        }

        for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
        {
            if (characterParam[nowPage].majin2.id == (ModelManager.UserDataModel.GenieList[i].id))
            {
                ModelManager.UserDataModel.GenieList[i].owner = 0;
                // Only the first GenieList entry with that id is cleared.
                break;
            }
        }

        if (characterParam[nowPage].majin2 != null)
        {
            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin2.id))
                {
                    haveGenieList[i].EquipCharaID = 0;
                }
            }
        }

        if (genieParamList.Contains(characterParam[nowPage].majin2))
        {
            genieParamList.Remove(characterParam[nowPage].majin2);
        }

        if (characterParam[nowPage].majin3 != null)
        {
            characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
            characterParam[nowPage].majin3 = null;

            iconArray[1].mainTexture = texArray[2];

            EquipIconCenter[2].SetActive(false);

            for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
            {
                if (ModelManager.UserDataModel.GenieList[i].id == characterParam[nowPage].majin2.id)
                {
                    ModelManager.UserDataModel.GenieList[i].owner = characterParam[nowPage].majin2.owner;
                }
            }
        }
        else if (characterParam[nowPage].majin3 == null)
        {
            characterParam[nowPage].majin2 = null;
            EquipIconCenter[1].SetActive(false);
        }

        nowEquipNum--;

        CreateGenie();

        UpdateGenieIcon();

        return;
    }

    /// <summary>
    /// Slot 3 has nothing after it, so it is only cleared and hidden.
    /// </summary>
    public void OnClickGenieRight()
    {
        SoundManager.PlaySEWithSeNo(SeNo.GenieOff);

        Texture[] texArray = new Texture[3];
        UITexture[] iconArray = new UITexture[3];

        for (int i = 0; i < EquipIconCenter.Length; i++)
        {
            texArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
            iconArray[i] = EquipIconCenter[i].transform.FindChild("Chara").GetComponent<UITexture>();
        }

        for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
        {
            if (characterParam[nowPage].majin3.id == (ModelManager.UserDataModel.GenieList[i].id))
            {
                ModelManager.UserDataModel.GenieList[i].owner = 0;
            }
        }

        if (characterParam[nowPage].majin3 != null)
        {
            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin3.id))
                {
                    haveGenieList[i].EquipCharaID = 0;
                }
            }
        }

        if (genieParamList.Contains(characterParam[nowPage].majin3))
        {
            genieParamList.Remove(characterParam[nowPage].majin3);
        }

        if (characterParam[nowPage].majin3 != null)
        {
            characterParam[nowPage].majin3 = null;

            EquipIconCenter[2].SetActive(false);
        }

        nowEquipNum--;

        CreateGenie();

        UpdateGenieIcon();

        return;
    }

    /// <summary>
    /// Opens the sort overlay. The sort id currently held in Config is only logged here.
    /// </summary>
    public void OnClickSortButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        UIManager.LoadOverlay("GenieSortMenu", "Overlay");

        Debug.Log("Sort ******** " + Config.genieSortID);
    }

    /// <summary>
    /// Removes the tapped genie from the shown character. Its index in genieParamList picks the
    /// slot (0 left, 1 centre, 2 right); then later slots shift down in texture, icon state and
    /// majin field, and the entry is removed from genieParamList.
    /// </summary>
    void GenieInactive(int _id, GenieListContent _content)
    {
        Texture tex = null;
        UserMajinParam param = null;

        bool isLeft = false;
        bool isCenter = false;
        bool isRight = false;

        for (int i = 0; i < genieParamList.Count; i++)
        {
            if (int.Parse(genieParamList[i].id) == _content.ID)
            {
                if (i == 0)
                {
                    isLeft = true;
                }
                else if (i == 1)
                {
                    isCenter = true;
                }
                else if (i == 2)
                {
                    isRight = true;
                }
            }
        }

        if (isRight == true)
        {
            Debug.Log("This is Right");

            bool isSame = false;

            // These loops compare against the field content. Since OnClickGenie passes content as
            // _content, the first test matches, on the first pass, the index found above, so param
            // becomes that entry and isSame is true.
            for (int i = 0; i < genieParamList.Count; i++)
            {

                if (int.Parse(genieParamList[2].id) == content.ID)
                {
                    isSame = true;
                    param = genieParamList[2];
                    break;
                }
                else if (int.Parse(genieParamList[i].id) == content.ID)
                {
                    isSame = false;
                    param = genieParamList[i];
                    break;
                }
            }

            Debug.Log("IsSame *** " + isSame);

            if (isSame == false)
            {
                tex = EquipIconCenter[2].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                genieParamList.Remove(param);
                characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
                characterParam[nowPage].majin3 = null;
            }
            else
            {
                characterParam[nowPage].majin3 = null;
                genieParamList.Remove(param);
            }

            Debug.Log("GenieData ***** " + genieParamList.Count + " *** NowChara *** " + characterParam[nowPage].name);

            EquipIconCenter[2].SetActive(false);

        }
        else if (isCenter == true)
        {
            Debug.Log("This is Center");

            bool isSame = false;

            for (int i = 0; i < genieParamList.Count; i++)
            {

                if (int.Parse(genieParamList[1].id) == content.ID)
                {
                    isSame = true;
                    param = genieParamList[1];
                    break;
                }
                else if (int.Parse(genieParamList[i].id) == content.ID)
                {
                    isSame = false;
                    param = genieParamList[i];
                    break;
                }
            }

            Debug.Log("IsSame *** " + isSame);

            if (isSame == false)
            {
                tex = EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                EquipIconCenter[0].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                genieParamList.Remove(param);
                EquipIconCenter[1].SetActive(false);
                characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
                characterParam[nowPage].majin2 = null;
            }
            else
            {
                // Whether a third genie exists is read from the active state of slot 3's icon,
                // which GenieActive and the unequip handlers set together with majin3.
                if (EquipIconCenter[2].activeSelf == true)
                {
                    tex = EquipIconCenter[2].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                    EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                    EquipIconCenter[2].SetActive(false);
                    characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
                    characterParam[nowPage].majin3 = null;
                }
                else
                {
                    EquipIconCenter[1].SetActive(false);
                    characterParam[nowPage].majin2 = null;
                }

                genieParamList.Remove(param);
            }

            Debug.Log("GenieData ***** " + genieParamList.Count + " *** NowChara *** " + characterParam[nowPage].name);
        }
        else if (isLeft == true)
        {
            Debug.Log("This isLeft ");

            bool isSame = false;

            for (int i = 0; i < genieParamList.Count; i++)
            {

                if (int.Parse(genieParamList[0].id) == content.ID)
                {
                    isSame = true;
                    param = genieParamList[0];
                    break;
                }
                else if (int.Parse(genieParamList[i].id) == content.ID)
                {
                    isSame = false;
                    param = genieParamList[i];
                    break;
                }
            }

            Debug.Log("IsSame *** " + isSame);

            if (isSame == false)
            {

            }
            else if (EquipIconCenter[2].activeSelf == true)
            {
                // Three equipped: slot 2's texture moves to slot 1 and slot 3's to slot 2, and the
                // majin fields shift the same way.
                tex = EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                EquipIconCenter[0].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                genieParamList.Remove(param);

                tex = EquipIconCenter[2].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                EquipIconCenter[2].SetActive(false);

                characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
                characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
                characterParam[nowPage].majin3 = null;
            }
            else if (EquipIconCenter[1].activeSelf == true)
            {
                // Two equipped: only slot 2 moves into slot 1.
                tex = EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture;
                EquipIconCenter[0].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = tex;
                genieParamList.Remove(param);
                EquipIconCenter[1].SetActive(false);

                characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
                characterParam[nowPage].majin2 = null;
            }
            else
            {
                // One equipped: slot 1 is emptied.
                Debug.Log("Active Zero ********* ");

                genieParamList.Remove(param);
                EquipIconCenter[0].SetActive(false);
                characterParam[nowPage].majin1 = null;
            }

            Debug.Log("GenieData ***** " + genieParamList.Count + " *** NowChara *** " + characterParam[nowPage].name);
        }
    }

    /// <summary>
    /// Builds a new UserMajinParam from the icon's fields and places it in the first slot whose
    /// icon is inactive. It then sets the matching majin field and appends the entry to
    /// genieParamList. If all three slots are active, nothing is added.
    /// </summary>
    void GenieActive(int _id, GenieListContent _content)
    {
        UserMajinParam param = new UserMajinParam();

        param.id = _content.ID.ToString();
        param.majin_id = _content.CharaID;
        param.level = _content.Level;
        param.attack = _content.Attack;
        param.limit_break = _content.LimitBreakNum;
        param.owner = _content.EquipCharaID;
        param.name = _content.CharaName;
        param.type = _content.WeaponID;
        param.rarity = _content.Rarity;

        if (EquipIconCenter[0].activeSelf == false)
        {
            EquipIconCenter[0].SetActive(true);
            EquipIconCenter[0].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = _content.IconTexture;
            genieParamList.Add(param);
            characterParam[nowPage].majin1 = param;
        }
        else if (EquipIconCenter[1].activeSelf == false)
        {
            EquipIconCenter[1].SetActive(true);
            EquipIconCenter[1].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = _content.IconTexture;
            genieParamList.Add(param);
            characterParam[nowPage].majin2 = param;
        }
        else if (EquipIconCenter[2].activeSelf == false)
        {
            EquipIconCenter[2].SetActive(true);
            EquipIconCenter[2].transform.FindChild("Chara").GetComponent<UITexture>().mainTexture = _content.IconTexture;
            genieParamList.Add(param);
            characterParam[nowPage].majin3 = param;
        }

        Debug.Log("GenieEquip **** " + genieParamList.Count + " ** Character ** " + characterParam[nowPage].name);

        return;
    }

    public void OnClickDecisionButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        UpDateCharacterAPI();

        return;
    }

    /// <summary>
    /// Cancels the list drag that this press started, then opens the detail overlay for the icon.
    /// </summary>
    public void OnLongClickGenie(GameObject obj)
    {
        onPressEquip = false;

        SoundManager.PlaySEWithSeNo(SeNo.Select);

        content = obj.GetComponent<GenieListContent>();

        UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);

        return;
    }

    public void OnClickCancel()
    {
        UIManager.PrevScene(1);

        return;
    }

    /// <summary>
    /// Runs once the detail overlay has loaded. It passes the chosen icon and the current character
    /// index.
    /// </summary>
    void SetGenieDetailData(GameObject obj)
    {
        obj.GetComponent<GenieDetailsMenu>().GetGenieData(content);
        obj.GetComponent<GenieDetailsMenu>().GetPrevPageNum(nowPage);

        return;
    }

    /// <summary>
    /// Smoothstep easing from _start to _end, using t^2 * (3 - 2t). With start 0, end -1024 and t =
    /// 0.5, the factor is 0.5, giving -512. t is not clamped; callers stop at t &gt;= 1 and snap x
    /// to 0 on that frame.
    /// </summary>
    float MoveFunc(float _start, float _end, float _t)
    {
        float moveParam = _end - _start;
        return _t * _t * (3f - 2f * _t) * moveParam + _start;
    }

    /// <summary>
    /// Places the page bar thumb at its slot, x = -256 + width / 2 + width * selectPage. With 3
    /// pages the width is 170, so page 1 sits at -256 + 85 + 170 = -1.
    /// </summary>
    void ChangePage()
    {
        PageBarButton.transform.localPosition = new Vector3(-(PageBarWidth / 2) + (PageBarButton.width / 2) + PageBarButton.width * selectPage, 0, 0);

        UpdateGenieIcon();

        return;
    }

    void CharaPageChage()
    {
        UpdateEquipPanel();

        return;
    }

    /// <summary>
    /// A press starts a drag only when there is more than one page and no move is animating.
    /// </summary>
    public void OnPressEquipPanel()
    {
        if (pageChanging == true)
        {
            return;
        }
        if (pageMax != 0)
        {
            onPressEquip = true;
        }
    }

    public void OnReleaseEquipPanel()
    {
        onPressEquip = false;
    }

    public void OnPressCharaEquipPanel()
    {
        if (charaPageChanging == true)
        {
            return;
        }
        if (charaPageMax != 0)
        {
            charaOnPressEquip = true;
        }
    }

    public void OnReleaseCharaEquipPanel()
    {
        charaOnPressEquip = false;
    }

    /// <summary>
    /// Opens details for the genie in slot 1 by finding its icon in haveGenieList. Only icons on
    /// the three built pages are there, so a genie whose page is not built opens nothing.
    /// </summary>
    public void OnLongPressLeft()
    {
        if (characterParam[nowPage].majin1 != null)
        {
            charaOnPressEquip = false;
            SoundManager.PlaySEWithSeNo(SeNo.Select);

            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin1.id))
                {
                    content = haveGenieList[i];
                    UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
                }
            }
        }
    }

    public void OnLongPressCenter()
    {
        if (characterParam[nowPage].majin2 != null)
        {
            charaOnPressEquip = false;
            SoundManager.PlaySEWithSeNo(SeNo.Select);


            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin2.id))
                {
                    content = haveGenieList[i];
                    UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
                }
            }
        }
    }

    public void OnLongPressRight()
    {
        if (characterParam[nowPage].majin3 != null)
        {
            charaOnPressEquip = false;

            SoundManager.PlaySEWithSeNo(SeNo.Select);

            for (int i = 0; i < haveGenieList.Count; i++)
            {
                if (haveGenieList[i].ID == int.Parse(characterParam[nowPage].majin3.id))
                {
                    content = haveGenieList[i];
                    UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
                }
            }
        }
    }

    /// <summary>
    /// Resets to the first page and sizes the page bar. With 30 genies, pageMax is (30 - 1) / 12 =
    /// 2, so there are three pages and the thumb is 512 / 3 = 170 wide. With 12 genies pageMax is 0
    /// and the bar is left as it was.
    /// </summary>
    void ChangeGenieTab()
    {
        selectPage = 0;

        int max = ModelManager.UserDataModel.GenieList.Count;
        if (max == 0)
        {
            pageMax = 0;
        }
        else
        {
            //--- (最大キャラクター数 - 1) / １ページに表示する数
            pageMax = (max - 1) / GenieIconMax;
        }

        if (pageMax != 0)
        {
            PageBarButton.width = (int)(PageBarWidth / (pageMax + 1));
            PageBarButton.transform.localPosition = new Vector3(-(PageBarWidth / 2) + (PageBarButton.width / 2) + PageBarButton.width * selectPage, 0, 0);
        }

        UpdateGenieIcon();

        return;
    }

    /// <summary>
    /// Starts on prevPage when one was handed over, otherwise on the first character, then redraws
    /// the panel.
    /// </summary>
    void ChangeCharaEquipTab()
    {
        if (prevPage != -1)
        {
            charaSelectPage = prevPage;
            nowPage = prevPage;
        }
        else
        {
            charaSelectPage = 0;
            nowPage = 0;
        }

        Debug.Log("CharaSelectPage " + charaSelectPage + " *** " + prevPage);

        // With one character, paging, arrows and the drag area are turned off. Otherwise
        // charaPageMax becomes the character count, which CharacterPageChange uses to wrap.
        int max = characterParam.Length;

        if (max == 1)
        {
            charaPageMax = 0;
            arrowObject.SetActive(false);
            charaDragAreaObject.SetActive(false);
        }
        else
        {
            charaPageMax = max;
            arrowObject.SetActive(true);
            charaDragAreaObject.SetActive(true);
        }

        UpdateEquipPanel();

        return;
    }

    /// <summary>
    /// The scroll bar and the drag area appear only when the genie list has more than one page.
    /// </summary>
    void SetScrollObject()
    {
        if (pageMax == 0)
        {
            scrollBarObject.SetActive(false);
            dragAreaObject.SetActive(false);
        }
        else
        {
            scrollBarObject.SetActive(true);
            dragAreaObject.SetActive(true);
        }

        return;
    }

    /// <summary>
    /// Rebuilds the list icons in the current GenieList order, for example after the entries are
    /// re-sorted.
    /// </summary>
    public void SortUpdate()
    {
        UpdateGenieIcon();

        return;
    }

    /// <summary>
    /// Rebuilds three pages of icons: centre from selectPage, left from selectPage - 1, right from
    /// selectPage + 1. Slot j of page p reads GenieList[p * 12 + j], so page 1 slot 3 reads entry
    /// 15. Each shown icon gets master data by majin_id and the limit-level row for its rarity, and
    /// its sell price is level * base_gold. Icons past the page's count are hidden, and so are all
    /// icons of a page out of range. haveGenieList is refilled with the shown icons.
    /// </summary>
    void UpdateGenieIcon()
    {
        int[] pageNumbers = { selectPage, selectPage - 1, selectPage + 1 };
        var centerIcon = GenieIconCenter;
        var leftIcon = GenieIconLeft;
        var rightIcon = GenieIconRight;

        GenieListContent[][] iconArr = { centerIcon, leftIcon, rightIcon };

        haveGenieList.Clear();

        for (int i = 0; i < pageNumbers.Length; i++)
        {
            // This local hides the static nowPage; here it is a list page number, not a character
            // index.
            int nowPage = pageNumbers[i];
            GenieListContent[] arr = iconArr[i];

            var amount = CalcDispIconNum(nowPage);
            var numIndex = nowPage * GenieIconMax;

            var genieParam = ModelManager.UserDataModel.GenieList;

            for (int j = 0; j < arr.Length; j++)
            {
                if (j < amount)
                {
                    var charaID = genieParam[j + numIndex].majin_id;
                    var param = ModelManager.MasterDataModel.GetMstMajin(charaID);
                    var paramLL = ModelManager.MasterDataModel.GetMstMajinLimitLevel(param.rarity);

                    GenieListContentBuider builder;
                    builder = new GenieListContentBuider();

                    //--- 登録
                    builder.id = int.Parse(genieParam[j + numIndex].id);
                    builder.charaID = genieParam[j + numIndex].majin_id;
                    builder.charaName = param.name;
                    builder.attribute = param.attribute;
                    builder.skillName = param.skill_name;
                    builder.skillDescription = param.skill_description;
                    builder.equipCharaID = genieParam[j + numIndex].owner;
                    builder.level = genieParam[j + numIndex].level;
                    builder.rarity = param.rarity;
                    builder.weaponID = genieParam[j + numIndex].type;
                    builder.sellPrice = genieParam[j + numIndex].level * paramLL.base_gold;
                    builder.attack = genieParam[j + numIndex].attack;
                    builder.limitBreak = genieParam[j + numIndex].limit_break;

                    arr[j].GenieContentInitialize(builder);

                    var g = arr[j].transform.FindChild("Chara").GetComponent<GenieTextureSetting>();
                    g.SetGenieIconTexture(arr[j].CharaID, GenieTextureManager.LoadTextureType.Icon);

                    //--- 有効化
                    arr[j].gameObject.SetActive(true);
                    haveGenieList.Add(arr[j]);

                    // SetStatus relabels every shown icon and status row, so the labels follow
                    // nowViewMode.
                    SetStatus();
                }
                else
                {
                    arr[j].gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnClickViewButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);

        if (nowViewMode == ViewMode.Attack)
        {
            nowViewMode = ViewMode.Level;
        }
        else if (nowViewMode == ViewMode.Level)
        {
            nowViewMode = ViewMode.Attack;
        }

        SetStatus();

        return;
    }

    public void OnClickBillboard()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        TutorialManager.OpenTutorialMenu(TutorialKind.GenieEquip, false);
    }

    /// <summary>
    /// Writes the attack or level label on each shown list icon, with the same page and index
    /// arithmetic as UpdateGenieIcon. It then does the same for the first nowEquipNum status rows,
    /// from genieParamList.
    /// </summary>
    void SetStatus()
    {
        int[] pageNumbers = { selectPage, selectPage - 1, selectPage + 1 };
        var centerIcon = GenieIconCenter;
        var leftIcon = GenieIconLeft;
        var rightIcon = GenieIconRight;

        GenieListContent[][] iconArr = { centerIcon, leftIcon, rightIcon };

        for (int i = 0; i < pageNumbers.Length; i++)
        {
            int nowPage = pageNumbers[i];
            GenieListContent[] arr = iconArr[i];

            var amount = CalcDispIconNum(nowPage);
            var numIndex = nowPage * GenieIconMax;

            var genieParam = ModelManager.UserDataModel.GenieList;

            for (int j = 0; j < arr.Length; j++)
            {
                if (j < amount)
                {
                    if (nowViewMode == ViewMode.Attack)
                    {
                        arr[j].SetLabel("攻撃力", genieParam[j + numIndex].attack);
                    }
                    else if (nowViewMode == ViewMode.Level)
                    {
                        arr[j].SetLabel("Lv.", genieParam[j + numIndex].level);
                    }
                }
            }
        }

        for (int i = 0; i < genieImage.Length; i++)
        {
            if (i < nowEquipNum)
            {
                Transform genie;

                TryGetChild(status.transform, "Genie" + (i + 1), out genie);
                UILabel label;

                if (nowViewMode == ViewMode.Attack)
                {
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Atk", out label);
                    label.text = "攻撃力";
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Num", out label);
                    label.text = genieParamList[i].attack.ToString();
                }
                else if (nowViewMode == ViewMode.Level)
                {
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Atk", out label);
                    label.text = "Lv.";
                    this.TryGetChildComponent<UILabel>(genie, "Attack/Num", out label);
                    label.text = genieParamList[i].level.ToString();
                }
            }
        }

        return;
    }

    /// <summary>
    /// Redraws the character panel for characterParam[nowPage]. It rebuilds genieParamList and
    /// nowEquipNum from majin1..majin3, compacting gaps so the filled slots come first. It then
    /// sets the face and name sprites, shows the first nowEquipNum slots in each of the three slot
    /// sets, and ends with CreateGenie.
    /// </summary>
    void UpdateEquipPanel()
    {
        GameObject[][] obj = { EquipIconCenter, EquipIconLeft, EquipIconRight };

        genieParamList.Clear();

        nowEquipNum = 0;

        nowCheckID = characterParam[nowPage].character_id;

        Debug.Log("NowPage *** " + characterParam[nowPage].name + " *** " + characterParam[nowPage].majin1 + " *** " + characterParam[nowPage].majin2 + " *** " + characterParam[nowPage].majin3);

        if (characterParam[nowPage].majin1 != null)
        {
            genieParamList.Add(characterParam[nowPage].majin1);
            Debug.Log("Majin1 *********** " + characterParam[nowPage].majin1.name + " *** " + characterParam[nowPage].majin1.id + " *** " + characterParam[nowPage].majin1.owner);
            nowEquipNum++;
        }

        if (characterParam[nowPage].majin1 != null && characterParam[nowPage].majin2 != null)
        {
            genieParamList.Add(characterParam[nowPage].majin2);
            Debug.Log("Majin2 *********** " + characterParam[nowPage].majin2.name + " *** " + characterParam[nowPage].majin2.id + " *** " + characterParam[nowPage].majin2.owner);
            nowEquipNum++;
        }

        if (characterParam[nowPage].majin1 != null && characterParam[nowPage].majin2 != null && characterParam[nowPage].majin3 != null)
        {
            genieParamList.Add(characterParam[nowPage].majin3);
            Debug.Log("Majin3 *********** " + characterParam[nowPage].majin3.name + " *** " + characterParam[nowPage].majin3.id + " *** " + characterParam[nowPage].majin3.owner);
            nowEquipNum++;
        }

        // Compaction example: majin1 null, majin2 X, majin3 Y. X is copied to majin1 and stays in
        // majin2 for the moment; then, since majin1 is now set, Y moves into majin2 and majin3 is
        // cleared. The result is [X, Y] with a count of 2.
        if (characterParam[nowPage].majin1 == null)
        {
            if (characterParam[nowPage].majin2 != null)
            {
                characterParam[nowPage].majin1 = characterParam[nowPage].majin2;
                genieParamList.Add(characterParam[nowPage].majin1);
                nowEquipNum++;

                if (characterParam[nowPage].majin3 == null)
                {
                    characterParam[nowPage].majin2 = null;
                }
            }

            if (characterParam[nowPage].majin3 != null && characterParam[nowPage].majin1 == null)
            {
                characterParam[nowPage].majin1 = characterParam[nowPage].majin3;
                genieParamList.Add(characterParam[nowPage].majin1);
                nowEquipNum++;
                characterParam[nowPage].majin3 = null;
            }
            else if (characterParam[nowPage].majin3 != null)
            {
                characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
                genieParamList.Add(characterParam[nowPage].majin2);
                nowEquipNum++;
                characterParam[nowPage].majin3 = null;
            }
        }

        // Covers majin1 A, majin2 null, majin3 B: B moves up into majin2, giving [A, B].
        if (characterParam[nowPage].majin2 == null)
        {
            if (characterParam[nowPage].majin3 != null)
            {
                characterParam[nowPage].majin2 = characterParam[nowPage].majin3;
                genieParamList.Add(characterParam[nowPage].majin2);
                nowEquipNum++;
                characterParam[nowPage].majin3 = null;
            }
        }

        int id = characterParam[nowPage].character_id;
        charaFaceObject.SetActive(true);
        // character_id 1 selects chara1_256. The id must be 1..6 to index this array.
        charaFaceObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName = charaSpriteName[id - 1];

        for (int i = 0; i < 3; i++)
        {
            GameObject[] iconArray = obj[i];

            for (int j = 0; j < iconArray.Length; j++)
            {
                iconArray[j].SetActive(false);
            }

            for (int j = 0; j < iconArray.Length; j++)
            {
                if (j < nowEquipNum)
                {
                    iconArray[j].SetActive(true);
                }
                else
                {
                    iconArray[j].SetActive(false);
                }
            }

            // The name sprite is "name0" followed by the character_id. Its rect is resized to the
            // atlas sprite's size before it is positioned.
            nowCharaName[i].spriteName = "name0" + characterParam[nowPage].character_id;
            var sprite = nowCharaName[i];
            var data = sprite.GetAtlasSprite();
            var uiRect = sprite.GetComponent<UIRect>();
            uiRect.SetRect(0f, 0f, data.width, data.height);
            sprite.transform.localPosition = new Vector3(-202f, -126f, 0f);
        }

        CreateGenie();

        return;
    }

    /// <summary>
    /// Returns how many icons a list page shows: 0 outside 0..pageMax, 12 before the last page, and
    /// the remainder on the last. With 30 genies page 2 shows 30 - 2 * 12 = 6, and with 24 genies
    /// page 1 shows 24 - 1 * 12 = 12. With none, (-1) / 12 truncates to 0, so page 0 shows 0.
    /// </summary>
    int CalcDispIconNum(int page)
    {
        // 総量
        int max = ModelManager.UserDataModel.GenieList.Count;

        // 出力キャラ数
        int dispNum = 0;

        if (page < 0 || page > pageMax)
        {
            dispNum = 0;
        }
        else if (page < pageMax)
        {
            dispNum = GenieIconMax;
        }
        else
        {
            dispNum = max - ((max - 1) / GenieIconMax) * GenieIconMax;
        }

        return dispNum;
    }

    /// <summary>
    /// Per-frame handler for the genie list panel. On the release frame it decides whether to
    /// change page: a release under 0.2 s is a flick, judged by total pointer travel, and a longer
    /// one is judged by how far the panel was dragged. While pressed, after 0.05 s the panel
    /// follows the pointer. Otherwise the panel springs back toward x = 0. A started move animates
    /// with MoveFunc over PageChangeTime and changes selectPage when it ends.
    /// </summary>
    void PageChange()
    {
        if (oldPressEquip == true && onPressEquip == false && pageChanging == false)
        {
            if (pressEquipTimer < FlickTimeThreshold)
            {
                //--- フリックでページ変更
                Vector3 flickMoveVector = Input.mousePosition - startEquipMousePos;
                float moveRatio = flickMoveVector.x / Screen.width;
                if (moveRatio > FlickMoveShreshold)
                {
                    //--- 右にフリックで左にページ進行
                    pageChanging = true;
                    pageChangeMinus = true;
                    moveTargetX = 1024.0f;
                    moveStartX = EquipPanel.transform.localPosition.x;
                    moveParam = 0.0f;
                }
                else if (moveRatio < -FlickMoveShreshold)
                {
                    //--- 左にフリックで右にページ進行
                    pageChanging = true;
                    pageChangeMinus = false;
                    moveTargetX = -1024.0f;
                    moveStartX = EquipPanel.transform.localPosition.x;
                    moveParam = 0.0f;
                }
            }
            else
            {
                //--- そうでないならde位置変更
                float changePos = EquipPanel.transform.localPosition.x;
                if (changePos > PageChangePosThreshold)
                {
                    //--- 左にページ切替
                    pageChanging = true;
                    pageChangeMinus = true;
                    moveTargetX = 1024.0f;
                    moveStartX = changePos;
                    moveParam = 0.0f;
                }
                else if (changePos < -PageChangePosThreshold)
                {
                    //--- 右にページ切替
                    pageChanging = true;
                    pageChangeMinus = false;
                    moveTargetX = -1024.0f;
                    moveStartX = changePos;
                    moveParam = 0.0f;
                }
            }

            //--- 変更が有効か
            if (pageChanging == true)
            {
                // A move is cancelled when there is a single page, before page 0, or past pageMax,
                // which keeps selectPage within 0..pageMax.
                if (pageMax == 0)
                {
                    //--- 最大値が０なら変更できない
                    pageChanging = false;
                }
                else if (pageChangeMinus == true)
                {
                    //--- 保存方向
                    if (selectPage == 0)
                    {
                        //--- 0ページ以下に移行するとき終了
                        pageChanging = false;
                    }
                }           
                else
                {
                    //--- 正方向
                    if (selectPage >= pageMax)
                    {
                        //--- 最大ページ以上に移行できないようにする
                        pageChanging = false;
                    }
                }
            }
        }
        else if (onPressEquip == true)
        {
            if (oldPressEquip == true)
            {
                pressEquipTimer += Time.deltaTime;

                if (pressEquipTimer > 0.05f)
                {
                    //--- 長押しで移動できるように
                    float dragMove = Input.mousePosition.x - equipMousePos.x;
                    dragMove /= Screen.width;
                    dragMove *= 768.0f;

                    Vector3 changeVector = EquipPanel.transform.localPosition;
                    changeVector.x += dragMove;

                    if (changeVector.x >= PageDragPosMax)
                    {
                        changeVector.x = PageDragPosMax;
                    }
                    else if (changeVector.x <= -PageDragPosMax)
                    {
                        changeVector.x = -PageDragPosMax;
                    }

                    EquipPanel.transform.localPosition = changeVector;
                }
            }
            else
            {
                pressEquipTimer = 0.0f;
                startEquipMousePos = Input.mousePosition;
            }

            equipMousePos = Input.mousePosition;
        }
        else if (pageChanging == false)
        {
            //--- ばね減衰運動
            Vector3 changeVector = EquipPanel.transform.localPosition;
            // At 60 frames per second deltaTime is about 0.0167, so x is scaled by about 0.83 each
            // frame. A frame longer than 0.1 s snaps x to 0.
            float reduction = 1.0f - (Time.deltaTime * PanelSpringPower);
            if (reduction < 0.0f)
            {
                reduction = 0.0f;
            }
            changeVector.x *= reduction;

            EquipPanel.transform.localPosition = changeVector;
        }

        // Stored after the checks above so the next frame can detect a release.
        oldPressEquip = onPressEquip;


        if (pageChanging == true)
        {
            moveParam += Time.deltaTime;
            float t = moveParam / PageChangeTime;

            Vector3 changeVector = EquipPanel.transform.localPosition;

            changeVector.x = MoveFunc(moveStartX, moveTargetX, t);

            // The thumb follows the panel: p moves from selectPage toward the target page by the
            // fraction x / moveTargetX.
            float p = (float)selectPage;
            if (pageChangeMinus == true)
            {
                p -= (changeVector.x / moveTargetX);
            }
            else
            {
                p += (changeVector.x / moveTargetX);
            }

            PageBarButton.transform.localPosition = new Vector3((-PageBarWidth / 2) + (PageBarButton.width / 2) + PageBarButton.width * p, 0, 0);

            // On the final frame the panel returns to x = 0 while ChangePage rebuilds the centre
            // set for the new page.
            if (t >= 1.0f)
            {
                SoundManager.PlaySEWithSeNo(SeNo.Select);
                changeVector.x = 0.0f;
                pageChanging = false;

                if (pageChangeMinus == true)
                {
                    selectPage -= 1;
                }
                else
                {
                    selectPage += 1;
                }

                ChangePage();
            }

            EquipPanel.transform.localPosition = changeVector;

        }

        return;
    }

    /// <summary>
    /// Same release, drag and spring logic as PageChange, applied to the character panel through
    /// the chara* fields and CharaChangeTime. The ends of the range do not cancel a move; the index
    /// wraps when the move finishes.
    /// </summary>
    void CharacterPageChange()
    {
        if (charaOldPressEquip == true && charaOnPressEquip == false && charaPageChanging == false)
        {
            if (charaPressEquipTimer < FlickTimeThreshold)
            {
                //--- フリックでページ変更
                Vector3 flickMoveVector = Input.mousePosition - charaStartEquipMousePos;
                float moveRatio = flickMoveVector.x / Screen.width;
                if (moveRatio > FlickMoveShreshold)
                {
                    //--- 右にフリックで左にページ進行
                    charaPageChanging = true;
                    charaPageChangeMinus = true;
                    charaMoveTargetX = 1024.0f;
                    charaMoveStartX = CharaEquipPanel.transform.localPosition.x;
                    charaMoveParam = 0.0f;
                }
                else if (moveRatio < -FlickMoveShreshold)
                {
                    //--- 左にフリックで右にページ進行
                    charaPageChanging = true;
                    charaPageChangeMinus = false;
                    charaMoveTargetX = -1024.0f;
                    charaMoveStartX = CharaEquipPanel.transform.localPosition.x;
                    charaMoveParam = 0.0f;
                }
            }
            else
            {
                //--- そうでないならキャラ位置変更
                float changePos = CharaEquipPanel.transform.localPosition.x;
                if (changePos > PageChangePosThreshold)
                {
                    //--- 左にページ切替
                    charaPageChanging = true;
                    charaPageChangeMinus = true;
                    charaMoveTargetX = 1024.0f;
                    charaMoveStartX = changePos;
                    charaMoveParam = 0.0f;
                }
                else if (changePos < -PageChangePosThreshold)
                {
                    //--- 右にページ切替
                    charaPageChanging = true;
                    charaPageChangeMinus = false;
                    charaMoveTargetX = -1024.0f;
                    charaMoveStartX = changePos;
                    charaMoveParam = 0.0f;
                }
            }

            //--- 変更が有効か
            if (charaPageChanging == true)
            {
                // Only a single character cancels the move. At either end the flag stays set and
                // the wrap below applies.
                if (charaPageMax == 0)
                {
                    //--- 最大値が０なら変更できない
                    charaPageChanging = false;
                }
                else if (charaPageChangeMinus == true)
                {
                    //--- 保存方向
                    if (charaSelectPage == 0)
                    {
                        charaPageChanging = true;
                    }
                }
                else
                {
                    //--- 正方向
                    if (charaSelectPage >= charaPageMax)
                    {
                        charaPageChanging = true;
                    }
                }
            }
        }
        else if (charaOnPressEquip == true)
        {
            if (charaOldPressEquip == true)
            {
                charaPressEquipTimer += Time.deltaTime;

                if (charaPressEquipTimer > 0.05f)
                {
                    //--- 長押しで移動できるように
                    float dragMove = Input.mousePosition.x - charaEquipMousePos.x;
                    dragMove /= Screen.width;
                    dragMove *= 768.0f;

                    Vector3 changeVector = CharaEquipPanel.transform.localPosition;
                    changeVector.x += dragMove;

                    if (changeVector.x >= PageDragPosMax)
                    {
                        changeVector.x = PageDragPosMax;
                    }
                    else if (changeVector.x <= -PageDragPosMax)
                    {
                        changeVector.x = -PageDragPosMax;
                    }

                    CharaEquipPanel.transform.localPosition = changeVector;
                }
            }
            else
            {
                charaPressEquipTimer = 0.0f;
                charaStartEquipMousePos = Input.mousePosition;
            }

            charaEquipMousePos = Input.mousePosition;
        }
        else if (charaPageChanging == false)
        {
            //--- ばね減衰運動
            Vector3 changeVector = CharaEquipPanel.transform.localPosition;
            float reduction = 1.0f - (Time.deltaTime * PanelSpringPower);
            if (reduction < 0.0f)
            {
                reduction = 0.0f;
            }
            changeVector.x *= reduction;

            CharaEquipPanel.transform.localPosition = changeVector;
        }

        charaOldPressEquip = charaOnPressEquip;


        if (charaPageChanging == true)
        {
            charaMoveParam += Time.deltaTime;
            float t = charaMoveParam / CharaChangeTime;
 
            Vector3 changeVector = CharaEquipPanel.transform.localPosition;

            changeVector.x = MoveFunc(charaMoveStartX, charaMoveTargetX, t);

            float p = (float)selectPage;
            if (charaPageChangeMinus == true)
            {
                p -= (changeVector.x / charaMoveTargetX);
            }
            else
            {
                p += (changeVector.x / charaMoveTargetX);
            }

            if (t >= 1.0f)
            {
                SoundManager.PlaySEWithSeNo(SeNo.Select);
                changeVector.x = 0.0f;
                charaPageChanging = false;

                // Wrap example with 3 characters: stepping back from 0 gives 2, and stepping
                // forward from 2 gives 0. nowPage then follows and the panel is redrawn.
                if (charaPageChangeMinus == true)
                {
                    charaSelectPage -= 1;

                    if (charaSelectPage < 0)
                    {
                        charaSelectPage = charaPageMax - 1;
                    }
                }
                else
                {
                    charaSelectPage += 1;

                    if (charaSelectPage >= charaPageMax)
                    {
                        charaSelectPage = 0;
                    }
                }
                nowPage = charaSelectPage;
                CharaPageChage();
            }

            CharaEquipPanel.transform.localPosition = changeVector;

        }

        return;
    }

    /// <summary>
    /// Copies each GenieList entry into a new UserMajinParam field by field, so later owner edits
    /// on the live entries leave the snapshot unchanged.
    /// </summary>
    void GenieListCopy()
    {
        stockGenieList.Clear();

        var genieList = ModelManager.UserDataModel.GenieList.ToArray();

        //--- cloneできなかったから自力で
        for (int i = 0; i < genieList.Length; i++)
        {
            UserMajinParam param = new UserMajinParam();

            param.id = genieList[i].id;
            param.user_id = genieList[i].user_id;
            param.majin_id = genieList[i].majin_id;
            param.level = genieList[i].level;
            param.exp = genieList[i].exp;
            param.attack = genieList[i].attack;
            param.limit_break = genieList[i].limit_break;
            param.owner = genieList[i].owner;
            param.name = genieList[i].name;
            param.description = genieList[i].description;
            param.attribute = genieList[i].attribute;
            param.type = genieList[i].type;
            param.rarity = genieList[i].rarity;

            stockGenieList.Add(param);
        }
    }

    /// <summary>
    /// Returns true only when every character owns at least one genie in GenieList. For characters
    /// 1, 2, 3 and owners [1, 1, 3], the counters become [2, 0, 1], so the result is false.
    /// </summary>
    bool CheckCharaEquip()
    {
        List<int> charaIDList = new List<int>();

        foreach (var param in characterParam)
        {
            charaIDList.Add(param.character_id);
        }

        int[] counter = new int[charaIDList.Count];


        bool isCharaEquip = true;

        for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
        {
            for (int j = 0; j < charaIDList.Count; j++)
            {
                if (ModelManager.UserDataModel.GenieList[i].owner == charaIDList[j])
                {
                    counter[j]++;
                }
            }
        }

        for (int i = 0; i < counter.Length; i++)
        {
            if (counter[i] == 0)
            {
                isCharaEquip = false;
            }
        }

        return isCharaEquip;
    }

    /// <summary>
    /// Sends the request only when a user record exists. isConnecting is set first so the loading
    /// state waits for the callback.
    /// </summary>
    void GetCharacterAPI()
    {
        if (ModelManager.UserDataModel.uParam != null)
        {
            isConnecting = true;

            StartCoroutine(ModelManager.MenuDataModel.GetCharacters(ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, GetCharacterCallback));
        }
    }

    /// <summary>
    /// Keeps the server's character array as the working copy that this menu edits.
    /// </summary>
    void GetCharacterCallback(GetCharactersResponseParam param)
    {
        isConnecting = false;

        characterParam = param.characters;

        Debug.Log("CharacterParam ** " + param.characters[0].majin1 + " *** " + param.characters[0].majin2 + " *** " + param.characters[0].majin3);

        return;
    }

    void GetGenieAPI()
    {
        if (ModelManager.UserDataModel.uParam != null)
        {
            isConnecting = true;

            StartCoroutine(ModelManager.MenuDataModel.GetMajins(GetGenieCallback));
        }

        return;
    }

    /// <summary>
    /// Replaces GenieList with the server's genies, or leaves it empty on a null response, then
    /// runs GenieSort.FirstSort. isConnecting is cleared last, so LoadGenieData builds the list
    /// only after FirstSort returns.
    /// </summary>
    void GetGenieCallback(GetMajinsResponseParam param)
    {
        ModelManager.UserDataModel.GenieList.Clear();

        if (param != null)
        {
            ModelManager.UserDataModel.GenieList.Clear();

            for (int i = 0; i < param.majins.Length; i++)
            {
                ModelManager.UserDataModel.GenieList.Add(param.majins[i]);
            }
        }
        else
        {
            Debug.Log("魔神データがないです.");
        }

        {
            GenieSort sort = new GenieSort();
            sort.FirstSort();
        }

        isConnecting = false;

        return;
    }

    /// <summary>
    /// Commits the equipment of every character. If every character has a genie, it enters
    /// Decision, lays the characters out in six rows by character_id - 1, writes each row as three
    /// ids with "0" for empty slots, and sends them. Otherwise a pop-up asks the player to equip
    /// the character that has no genie.
    /// </summary>
    void UpDateCharacterAPI()
    {
        if (ModelManager.UserDataModel.uParam != null)
        {
            List<string> arr = new List<string>(3);

            for (int i = 0; i < genieParamList.Count; i++)
            {
                if (nowCheckID == genieParamList[i].owner)
                {
                    arr.Add(genieParamList[i].id);
                }
            }

            // The shown character's ids are padded with "0" to three entries for the log: ["15"]
            // becomes ["15", "0", "0"].
            if (arr.Count < 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (arr.Count == 3)
                    {
                        break;
                    }

                    arr.Add("0");
                }
            }

            string[] reciveID = arr.ToArray();

            for (int i = 0; i < reciveID.Length; i++)
            {
                Debug.Log("ReciVeID **** " + reciveID[i]);
            }

            if (CheckCharaEquip() == true)
            {
                // isDecision is set before the request, so OnCloseUI keeps the edits even while
                // the request is still pending.
                isDecision = true;

                nowMode = Mode.Decision;

                isConnecting = true;

                // Rows are placed by character_id - 1, so ids must be 1..6. Row slots with no
                // character send three "0" entries.
                UserCharacterParam[] _param = new UserCharacterParam[6];

                foreach (UserCharacterParam tmp in characterParam)
                {
                    int index = (tmp.character_id - 1);
                    _param[index] = tmp;
                }

                for (int i = 0; i < characterParam.Length; i++)
                {
                    if (characterParam[i].majin1 != null)
                    {
                        Debug.Log("Majin1 *** " + characterParam[i].name + " *** " + characterParam[i].majin1.name);
                    }
                    if (characterParam[i].majin2 != null)
                    {
                        Debug.Log("Majin2 *** " + characterParam[i].name + " *** " + characterParam[i].majin2.name);
                    }
                    if (characterParam[i].majin3 != null)
                    {
                        Debug.Log("Majin3 *** " + characterParam[i].name + " *** " + characterParam[i].majin3.name);
                    }
                }

                string[][] majinID = new string[6][];

                for (int i = 0; i < majinID.Length; i++)
                {
                    UserCharacterParam targetParam = _param[i];

                    if (targetParam != null)
                    {
                        majinID[i] = new string[]
                        {
                            (targetParam.majin1 != null)? targetParam.majin1.id:"0",
                            (targetParam.majin2 != null)? targetParam.majin2.id:"0",
                            (targetParam.majin3 != null)? targetParam.majin3.id:"0"
                        };
                    }
                    else
                    {
                        majinID[i] = new string[]
                        {
                            "0", "0", "0"
                        };
                    }
                }

                StartCoroutine(ModelManager.MenuDataModel.UpdateCharacterMajin(majinID, EquipFixCallback));

                Debug.Log("NowCheckID **** " + nowCheckID);

                return;
            }
            else
            {
                UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) =>
                {
                    obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                    {
                        SoundManager.PlaySEWithSeNo(SeNo.Decide);
                        UIManager.CloseOverlay("Overlay");
                    }, "[1e0a00]魔神が外れているキャラクターがいます。\n装備してください。", "閉じる", true, 350);
                    return;
                });
            }          
        }
    }

    /// <summary>
    /// Ends the Decision state, shows a completion pop-up, and stores the edited characters back
    /// into uParam.characters.
    /// </summary>
    void EquipFixCallback(UpdateCharacterMajinResponseParam param)
    {
        nowMode = Mode.DecisionFinish;
        UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj) =>
        {
            obj.GetComponent<PopUpMenu>().setPopMenu(() =>
            {
                SoundManager.PlaySEWithSeNo(SeNo.Decide);
                UIManager.CloseOverlay("Overlay");
            }, "[1e0a00]装備を変更しました。", "閉じる", true, 350);
            return;
        });

        //--- キャラクターのデータ最新化
        ModelManager.UserDataModel.uParam.characters = characterParam;
    }
}
