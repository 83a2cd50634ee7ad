/*
 * Lists a player's pending presents as a scrolling, filterable column of buttons and claims them
 * one at a time or all at once. Opening the menu fetches the presents from the server, clones one
 * button per present, and keeps two lists in step: every present still held, and the subset the
 * current filter shows. Before any claim, initEmptyNum recomputes how much room the player has for
 * each reward kind, and checkPresentData uses up that room per present, so presents that would
 * overflow are held back. After the server confirms a claim, the user data and header are updated,
 * the claimed rows slide out and are destroyed, and the remaining rows are re-laid out. A partial
 * batch claim ends with a failure board that offers a move to the shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PresentMenu : UIBase {
    /// <summary>
    /// Vertical distance in panel units between stacked present rows; row n sits at y = -109 * n.
    /// </summary>
    private const int PRESENT_BUTTON_HEIGHT = 109;

    /// <summary>
    /// Set in Start and cleared in OnDestroy so that the static GetPresent, called from a row
    /// button, can reach the open menu.
    /// </summary>
    private static PresentMenu instance;
    
    [SerializeField]
    private UILabel sortLabel;
    /// <summary>
    /// Starts at -1 so the first sort() call, which increments before switching, lands on step 0 of
    /// the filter cycle.
    /// </summary>
    private int sortIndex = -1;

    [SerializeField]
    private UIScrollView scroolView;
    /// <summary>
    /// Replaced in OnOpenUI with the scroll view's scene position; checkPresentNum springs the list
    /// back to it after each re-layout.
    /// </summary>
    private Vector3 defaultScroolPos = new Vector3(0, 80, 0);

    [SerializeField]
    private GameObject presentButtonPre;

    [SerializeField]
    private GameObject doNotHaveItemMessage;

    /// <summary>
    /// Every present still held by the player, in server order; rows are only removed from here
    /// once the server confirms the claim.
    /// </summary>
    private List<PresentData> pButtonListAll = new List<PresentData>();
    /// <summary>
    /// The presents the current filter shows, in display order; a row's index here decides its y
    /// position and what a batch claim sends.
    /// </summary>
    private List<PresentData> pButtonViewList = new List<PresentData>();

    [SerializeField]
    private UILabel pagingLabel;

    [SerializeField]
    private UILabel presentCntLabel;

    /// <summary>
    /// Remaining room per reward kind, filled by initEmptyNum and used up by checkPresentData as
    /// presents are checked within one claim.
    /// </summary>
    private int empty_majinNum;
    private int empty_cloakNum;
    private int empty_stoneNum;
    private int empty_coinNum;
    private int empty_majinPoint;

    /// <summary>
    /// Remaining room per item type; a type missing from this dictionary cannot be claimed.
    /// </summary>
    private Dictionary<UserItemType, int> empty_itemNumDic = new Dictionary<UserItemType, int>();

    /// <summary>
    /// Whether the slot box can still be expanded; decides between an expand-in-shop prompt and a
    /// sell prompt, and which failure board text is shown.
    /// </summary>
    private bool canExtend_majinBox;
    private bool canExtend_cloakBox;

    [SerializeField]
    FailedBorad fBorad;

    /// <summary>
    /// Inspector-wired failure popup shown after a batch claim that could not take everything; its
    /// type picks the text and whether one or two buttons show.
    /// </summary>
    [System.Serializable]
    class FailedBorad
    {
        PresentFailedType type;
        [SerializeField]
        GameObject parentObj;
        [SerializeField]
        GameObject animationObj;
        [SerializeField]
        UILabel mainLabel;
        [SerializeField]
        UILabel subLabel;
        [SerializeField]
        GameObject button_single;
        [SerializeField]
        GameObject button_dubble;


        /// <summary>
        /// Both buttons are hidden first so that exactly one of them is visible after the switch;
        /// NONE matches no case and leaves both hidden with the old main text.
        /// </summary>
        public void setFailedText(PresentFailedType _type, int allItemNum, int failedItemNum)
        {
            type = _type;
            parentObj.SetActive(true);
            UIAnimationManager.play(animationObj, null, UIAnimationType.Overlay_Popup1);

            button_single.SetActive(false);
            button_dubble.SetActive(false);

            switch(type)
            {
                case PresentFailedType.DEFAULT:
                    mainLabel.text = "所持枠がいっぱいで受け取れませんでした";
                    button_single.SetActive(true);
                    break;
                case PresentFailedType.MAJIN:
                    mainLabel.text = "魔神所持枠がいっぱいで受け取れませんでした\n枠拡張をしますか？";
                    button_dubble.SetActive(true);
                    break;
                case PresentFailedType.CLOAK:
                    mainLabel.text = "衣装所持枠がいっぱいで受け取れませんでした\n枠拡張をしますか？";
                    button_dubble.SetActive(true);
                    break;
                case PresentFailedType.BOTH:
                    mainLabel.text = "所持枠がいっぱいで受け取れませんでした\n枠拡張をしますか？";
                    button_dubble.SetActive(true);
                    break;
            }

            // The first number is the batch size and the second the count held back; for 5
            // presents with 2 rejected the label reads 5 then 2.
            subLabel.text = allItemNum.ToString() + "件中" + failedItemNum.ToString() + "件受け取れませんでした";
        }

        public void close()
        {
            parentObj.SetActive(false);
        }

        /// <summary>
        /// The switch has only a default branch, so every failure type closes the overlay and opens
        /// the shop scene.
        /// </summary>
        public void action()
        {
            PresentFailedType type4 = type;
            switch (type4)
            {
                default:
                    UIManager.DestroyOverlay("Overlay");
                    UIManager.NextScene("ShopMenu", true, false, null);
                    break;
            }
        }
    }

    //==========================================================================================
    //============================PROCESSING====================================================
    //==========================================================================================
    public override IEnumerator OnOpenUI()
    {
        // The menu is hidden while the present list loads and shown again once the request has
        // returned.
        base.OnOpenUI();
        gameObject.SetActive(false);

        pagingLabel.text = "1/1";

        Initialized = true;

        // Sets this panel's draw depth.
        GetComponent<UIPanel>().depth = 91;

        // Captured before any row is placed so that later spring-backs return to the scene layout.
        defaultScroolPos = scroolView.transform.localPosition;
        // The row template stays hidden; it is only cloned, and its clones are shown.
        presentButtonPre.SetActive(false);
        doNotHaveItemMessage.SetActive(false);

        PresentParam[] pParamArray = null;

        UIManager.ConnectingMask(true);
        // Waits for the server request; the callback stores the presents and drops the connecting
        // mask on success.
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetPresents(
            res =>
            {
                pParamArray = res.presents;
                UIManager.ConnectingMask(false);
            })
        );

        gameObject.SetActive(true);

        // No presents array means the request did not deliver one; the mask is dropped again here
        // because the success callback may not have run.
        if (pParamArray == null)
        {
            UIManager.ConnectingMask(false);
            yield break;
        }

        int len = pParamArray.Length;
        // Caches the server count on the user data, which getPresent and getPresentAll update
        // after claims.
        ModelManager.UserDataModel.uParam.presents = len;
        for (int i = 0; i < len; i++)
        {
            PresentParam pData = pParamArray[i];
            // Each clone is placed under the template's parent so that it sits inside the scroll
            // view, and is reset to unit scale after reparenting.
            GameObject obj = Instantiate(presentButtonPre) as GameObject;
            obj.SetActive(true);
            obj.transform.parent = presentButtonPre.transform.parent;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, -PRESENT_BUTTON_HEIGHT * i, 0);
            PresentButton pButton = obj.GetComponent<PresentButton>();
            // PresentButton.setData gives the row its data, and the row's pData is kept here so
            // later code can move and destroy the row through objTrans.
            pButton.setData(pData);
            pButtonListAll.Add(pButton.pData);
        }
        // Runs the first filter step, which fills the view list and lays out the rows.
        sort();

        yield break;
    }

    public override IEnumerator OnCloseUI()
    {
        // Refreshes the header on close so it shows the totals changed by claims.
        DefaultHeader.HeaderUpdate();
        return base.OnCloseUI();
    }

    //==========================================================================================
    //==============================QUIT ONLY===================================================
    //==========================================================================================
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static handle so GetPresent cannot reach a destroyed menu, and refreshes the
        // home screen with the new state.
        instance = null;
        HomeMenu.updateHome();
    }

    protected override void Start()
    {
        // Hides the failure board until a batch claim needs it.
        fBorad.close();
        instance = this;
        base.Start();
    }

    protected override void Update()
    {
    }

    //==========================================================================================
    //================================NORMAL FUNCTIONS==========================================
    //==========================================================================================
    public void sort()
    {
        // Moves to the next of 12 filter steps, wrapping 11 back to 0; getPresentAll decrements
        // first to reapply the current step.
        sortIndex++;
        sortIndex %= 12;
        switch ((PresentType)sortIndex)
        {
            case PresentType.UNKNOWN:
                sortLabel.text = "1.すべて表示";
                sortAll();
                break;
            case PresentType.GOLD:
                sortLabel.text = "2.グラのみ表示";
                sort(PresentType.GOLD);
                break;
            case PresentType.MAJIN_POINT:
                sortLabel.text = "3.MPのみ表示";
                sort(PresentType.MAJIN_POINT);
                break;
            case PresentType.MAGIC_STONE:
                sortLabel.text = "4.魔光石のみ表示";
                sort(PresentType.MAGIC_STONE);
                break;
            case PresentType.AETHER:
                sortLabel.text = "5.リーンのみ表示";
                sort(PresentType.AETHER);
                break;
            case PresentType.DARK_AETHER:
                sortLabel.text = "6.ハイリーンのみ表示";
                sort(PresentType.DARK_AETHER);
                break;
            case PresentType.MAJIN:
                sortLabel.text = "7.魔神のみ表示";
                sort(PresentType.MAJIN);
                break;
            case PresentType.EQUIP:
                sortLabel.text = "8.衣装のみ表示";
                sort(PresentType.EQUIP);
                break;
            case PresentType.MATERIAL:
                sortLabel.text = "9.素材のみ表示";
                sort(PresentType.MATERIAL);
                break;
            case PresentType.RECIPE:
                sortLabel.text = "10.レシピのみ表示";
                sort(PresentType.RECIPE);
                break;
            case PresentType.MAP:
                sortLabel.text = "11.地図のみ表示";
                sort(PresentType.MAP);
                break;
            case PresentType.ITEM:
                sortLabel.text = "12.アイテムのみ表示";
                sort(PresentType.ITEM);
                break;
        }
    }

    /// <summary>
    /// Hides rows of other types and packs matching rows into consecutive slots with a separate
    /// counter, so with [gold, majin, gold] and a gold filter the two gold rows go to y 0 and y
    /// -109.
    /// </summary>
    public void sort(PresentType pType)
    {
        int cnt = pButtonListAll.Count;
        int index = 0;
        
        pButtonViewList.Clear();
        for (int i = 0; i < cnt; i++)
        {
            PresentData pData = pButtonListAll[i];
            if (pData.type == pType)
            {
                pButtonViewList.Add(pData);
                pData.objTrans.gameObject.SetActive(true);
                pData.objTrans.localPosition = new Vector3(0, -PRESENT_BUTTON_HEIGHT * index, 0);
                index++;
            }
            else
            {
                pData.objTrans.gameObject.SetActive(false);
            }
        }
        checkPresentNum();
    }

    /// <summary>
    /// Shows every row at its position in the all list, so row i goes back to y -109 * i.
    /// </summary>
    public void sortAll()
    {
        int cnt = pButtonListAll.Count;
        pButtonViewList.Clear();
        for (int i = 0; i < cnt; i++)
        {
            PresentData pData = pButtonListAll[i];
            pButtonViewList.Add(pData);
            pData.objTrans.gameObject.SetActive(true);
            pData.objTrans.localPosition = new Vector3(0, -PRESENT_BUTTON_HEIGHT * i, 0);
        }
        checkPresentNum();
    }

    /// <summary>
    /// Updates the count label and empty message from the view list and resets the scroll position
    /// after any re-layout.
    /// </summary>
    private void checkPresentNum()
    {
        int cnt = pButtonViewList.Count;
        // The bracket codes are NGUI color markup around the label text and the number.
        presentCntLabel.text = "[1e0a00]プレゼントが[-][0050aa]" + cnt + "[-][1e0a00]件あります[-]";

        if (cnt == 0)
        {
            doNotHaveItemMessage.SetActive(true);
        }
        else
        {
            doNotHaveItemMessage.SetActive(false);
        }

        // Scrolling is turned off for five rows or fewer.
        if (cnt <= 5)
        {
            scroolView.enabled = false;
        }
        else
        {
            scroolView.enabled = true;
        }

        // A SpringPanel is added if missing, then re-enabled each time so the list animates back
        // to the saved position.
        SpringPanel sPanel = scroolView.gameObject.GetComponent<SpringPanel>();
        if (sPanel == null)
        {
            scroolView.gameObject.AddComponent<SpringPanel>();
            sPanel = scroolView.gameObject.GetComponent<SpringPanel>();
        }
        sPanel.target = defaultScroolPos;
        sPanel.enabled = true;
    }

    public void OnClickedSortButton()
    {
        // Each press moves the filter one step forward in the cycle.
        SoundManager.PlaySEWithSeNo(SeNo.Select);
        sort();
    }

    //==========================================================================================
    //==============================PRESENT STATIC FUNCTIONS====================================
    //==========================================================================================
    public static void GetPresent(PresentData pData)
    {
        // Needs a menu opened through Start, since it runs the claim coroutine on the static
        // instance.
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        instance.StartCoroutine(instance.getPresent(pData));
    }

    /// <summary>
    /// Claims one present; it checks room locally first, so a present that would overflow opens a
    /// popup and never reaches the server.
    /// </summary>
    private IEnumerator getPresent(PresentData pData)
    {
        UserParam uParam = ModelManager.UserDataModel.uParam;
        // Room is recomputed from current user data on each single claim, so a present rejected
        // earlier can pass after the player frees space.
        initEmptyNum();

        if (!checkPresentData(pData))
        {
            // Beasts and equipment offer either a shop expansion or a move to a sell screen,
            // chosen by whether the box can still grow; every other kind only shows a closing
            // popup.
            switch (pData.type)
            {
                case PresentType.MAJIN:
                    if (canExtend_majinBox)
                    {
                        UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpSelectMenu>().setPopMenu_simple((param) => { if (param == PopUpSelectMenu.EPopUpEnum.POSITIVE) { UIManager.DestroyOverlay("Overlay"); UIManager.NextScene("ShopMenu", true, false, delegate (UIBase obj) { obj.GetComponent<ShopMenu>().openExtendShop(); }); } else { } }, "魔神所持枠がいっぱいで受け取れませんでした\n枠拡張をしますか？", "はい", "いいえ"); }, false);
                    }
                    else
                    {
                        UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpSelectMenu>().setPopMenu_simple((param) => { if (param == PopUpSelectMenu.EPopUpEnum.POSITIVE) { UIManager.DestroyOverlay("Overlay"); UIManager.NextScene("ReinforcementMenu", true, false, null); } else { } }, "これ以上魔神を所持できません\n魔神を売却しますか？", "はい", "いいえ"); }, false);
                    }
                    break;
                case PresentType.EQUIP:
                    if (canExtend_cloakBox)
                    {
                        UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpSelectMenu>().setPopMenu_simple((param) => { if (param == PopUpSelectMenu.EPopUpEnum.POSITIVE) { UIManager.DestroyOverlay("Overlay"); UIManager.NextScene("ShopMenu", true, false, delegate (UIBase obj) { obj.GetComponent<ShopMenu>().openExtendShop(); }); } else { } }, "衣装所持枠がいっぱいで受け取れませんでした\n枠拡張をしますか？", "はい", "いいえ"); }, false);
                    }
                    else
                    {
                        UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpSelectMenu>().setPopMenu_simple((param) => { if (param == PopUpSelectMenu.EPopUpEnum.POSITIVE) { UIManager.DestroyOverlay("Overlay"); UIManager.NextScene("CloakMenu",true,false,null); } else { } }, "これ以上衣装を所持できません\n衣装を売却しますか？", "はい", "いいえ"); }, false);
                    }
                    break;
                default:
                    UIManager.LoadOverlay("PopUpMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpMenu>().setPopMenu("所持枠がいっぱいのため受け取れませんでした", "閉じる", true, 350); }, false);
                    break;
            }
            yield break;
        }

        UIManager.ConnectingMask(true);

        string[] str = new string[1];
        // The server takes an array of present ids, here holding just this present's id.
        str[0] = pData.id.ToString();

        bool isConnectSuccess = false;
        // On success the callback copies the server's totals and item counts into the local user
        // data, so local state follows the server rather than being added up here.
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.ReceivePresent(str,
            res =>
            {
                isConnectSuccess = true;
                if (res == null) Debug.Log("naide");
                uParam.gold = res.gold;
                uParam.majin_point = res.majin_point;
                uParam.magic_stone = res.magic_stone;
                uParam.majins_count = res.majin_count;
                uParam.equips_count = res.equip_count;
                for (int j = 0; j < res.items.Length; j++)
                {
                    InventoryParam iParam = res.items[j];
                    UserItemParam itemData = ModelManager.UserDataModel.itemDic[(UserItemType)iParam.id];
                    itemData.number = iParam.number;
                }
                DefaultHeader.HeaderUpdate();
            })
        );

        // isConnectSuccess is only set inside the callback, so a failed request only drops the
        // mask and leaves every row in place.
        if (isConnectSuccess)
        {
            int targetIndex = 0;
            int len = pButtonViewList.Count;

            // Finds the claimed row in the view list, slides it 1000 units left over 0.3 s,
            // schedules its destruction after that slide, and removes it from both lists.
            for (int i = 0; i < len; ++i)
            {
                PresentData pListData = pButtonViewList[i];
                if (pListData == pData)
                {
                    targetIndex = i;
                    TweenPosition.Begin(pData.objTrans.gameObject, 0.3f, pData.objTrans.localPosition + new Vector3(-1000, 0, 0));
                    Destroy(pData.objTrans.gameObject, 0.3f);
                    pButtonViewList.Remove(pData);
                    pButtonListAll.Remove(pData);
                    len--;
                    break;
                }
                // When nothing matches, targetIndex ends as the last index, so the next loop only
                // re-tweens the last row to its own slot.
                targetIndex = i;
            }
            yield return new WaitForSeconds(0.2f);

            // Moves every row after the removed one up one slot; with 4 rows and the second
            // claimed, rows now at indices 1 and 2 tween to y -109 and y -218.
            for (int i = targetIndex; i < len; ++i)
            {
                PresentData pListData = pButtonViewList[i];
                TweenPosition.Begin(pListData.objTrans.gameObject, 0.1f, new Vector3(0, -PRESENT_BUTTON_HEIGHT * i, 0));
            }
            yield return new WaitForSeconds(0.1f);

            UIManager.ConnectingMask(false);
            UIManager.LoadOverlay("PopUpMenu","Overlay",delegate(GameObject res){ res.GetComponent<PopUpMenu>().setPopMenu(() => {}, "プレゼントを１件受け取りました", "閉じる", true, 350); }, false);

            int cnt = pButtonViewList.Count;
            presentCntLabel.text = "[1e0a00]プレゼントが[-][0050aa]" + cnt + "[-][1e0a00]件あります[-]";
            // Keeps the cached present count in line with the view list after the claim.
            uParam.presents = cnt;

            if (cnt == 0)
            {
                doNotHaveItemMessage.SetActive(true);
            }
            else
            {
                doNotHaveItemMessage.SetActive(false);
            }
        }
        else
        {
            UIManager.ConnectingMask(false);
        }

        yield return null;
    }

    //すべて受け取る
    public void GetPresentAll()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        StartCoroutine(getPresentAll());
    }

    /// <summary>
    /// Claims every shown present in one request, holding back those that would overflow and
    /// reporting them on the failure board.
    /// </summary>
    private IEnumerator getPresentAll()
    {
        int getItemAllNum = pButtonViewList.Count;
        List<PresentData> removeList = new List<PresentData>();

        // An empty view list only shows a popup and never contacts the server.
        if (getItemAllNum == 0)
        {
            UIManager.LoadOverlay("PopUpMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpMenu>().setPopMenu(() => { }, "受け取れるプレゼントがありません", "閉じる", true, 350); }, false);
            yield break;
        }

        UIManager.ConnectingMask(true);
        UserParam uParam = ModelManager.UserDataModel.uParam;

        bool limitMajinBox = false;
        bool limitcloakBox = false;
        bool limitOtherData = false;

        // Room is computed once for the whole batch, so each accepted present lowers what is left
        // for the ones after it.
        initEmptyNum();

        // i only moves on when a present is accepted, because a rejected one is removed and the
        // next takes its index; with [gold ok, majin no room, item ok] the list ends as [gold,
        // item], the count as 2, and removeList as [majin].
        for (int i = 0; i < getItemAllNum; )
        {
            PresentData pData = pButtonViewList[i];

            if (!checkPresentData(pData))
            {
                pButtonViewList.Remove(pData);
                removeList.Add(pData);
                getItemAllNum--;
                // Records which kind of limit was hit, which errorCheck later turns into a failure
                // type.
                switch (pData.type)
                {
                    case PresentType.MAJIN:
                        limitMajinBox = true;
                        break;
                    case PresentType.EQUIP:
                        limitcloakBox = true;
                        break;
                    default:
                        limitOtherData = true;
                        break;
                }
            }
            else
            {
                ++i;
            }
        }

        bool isConnectSuccess = false;
        // Ids are taken from the pruned view list, whose first getItemAllNum entries are exactly
        // the accepted presents.
        string[] str = new string[getItemAllNum];
        if (str.Length != 0)
        {
            for (int i = 0; i < getItemAllNum; ++i)
            {
                PresentData pData = pButtonViewList[i];
                str[i] = pData.id.ToString();
            }
            yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.ReceivePresent(str,
                res =>
                {
                    isConnectSuccess = true;
                    uParam.gold = res.gold;
                    uParam.majin_point = res.majin_point;
                    uParam.magic_stone = res.magic_stone;
                    uParam.majins_count = res.majin_count;
                    uParam.equips_count = res.equip_count;
                    for (int j = 0; j < res.items.Length; j++)
                    {
                        InventoryParam iParam = res.items[j];
                        UserItemParam itemData = ModelManager.UserDataModel.itemDic[(UserItemType)iParam.id];
                        itemData.number = iParam.number;
                    }
                    DefaultHeader.HeaderUpdate();
                })
            );
        }
        else
        {
            // With every present rejected no request is sent, but the flow continues as a success
            // so the failure board is still shown.
            isConnectSuccess = true;
        }

        if (isConnectSuccess)
        {
            // All accepted rows slide out and are destroyed, but only they leave the all list;
            // rejected presents stay held.
            int len = pButtonViewList.Count;
            for (int i = 0; i < len; ++i)
            {
                PresentData pData = pButtonViewList[i];
                TweenPosition.Begin(pData.objTrans.gameObject, 0.3f, pData.objTrans.localPosition + new Vector3(-1000, 0, 0));
                Destroy(pData.objTrans.gameObject, 0.3f);
                pButtonListAll.Remove(pData);
            }
            pButtonViewList.Clear();
            yield return new WaitForSeconds(0.2f);

            // Rejected rows are packed into the top slots in their original order while the filter
            // is reapplied.
            int len2 = removeList.Count;
            for (int i = 0; i < len2; ++i)
            {
                PresentData pListData = removeList[i];
                TweenPosition.Begin(pListData.objTrans.gameObject, 0.1f, new Vector3(0, -PRESENT_BUTTON_HEIGHT * i, 0));
            }
            yield return new WaitForSeconds(0.1f);

            UIManager.ConnectingMask(false);
            DefaultHeader.HeaderUpdate();

            // len is the accepted count and len2 the rejected count, so the board shows len+len2
            // in total with len2 held back.
            PresentFailedType type = errorCheck(limitMajinBox, limitcloakBox, limitOtherData);
            switch (type)
            {
                case PresentFailedType.NONE:
                    UIManager.LoadOverlay("PopUpMenu", "Overlay", delegate (GameObject res) { res.GetComponent<PopUpMenu>().setPopMenu(() => { }, "プレセントを" + len + "件受け取りました", "閉じる", true, 350); }, false);
                    break;
                default:
                    fBorad.setFailedText(type, (len+len2),(len2));    
                    break;
            }
            
            // Decrementing first makes sort() reapply the current filter step, rebuilding the view
            // list from the all list, which brings the rejected presents back.
            sortIndex--;
            sort();

            int cnt = pButtonViewList.Count;
            presentCntLabel.text = "[1e0a00]プレゼントが[-][0050aa]" + cnt + "[-][1e0a00]件あります[-]";
            uParam.presents = cnt;

            if (cnt == 0)
            {
                doNotHaveItemMessage.SetActive(true);
            }
            else
            {
                doNotHaveItemMessage.SetActive(false);
            }
        }
        else
        {
            UIManager.ConnectingMask(false);
        }

        yield return null;
    }

    /// <summary>
    /// Returns whether the present fits and, when it does, deducts its size from the matching room
    /// counter, so calling it twice for one present uses room twice.
    /// </summary>
    private bool checkPresentData(PresentData pData)
    {
        bool isCanGet = false;
        switch (pData.type)
        {
            // Kinds with no case here are always accepted and use no room.
            default:
                isCanGet = true;
                break;
            case PresentType.MAJIN:
                if (empty_majinNum > 0)
                {
                    isCanGet = true;
                    empty_majinNum--;
                }
                break;
            case PresentType.EQUIP:
                if (empty_cloakNum > 0)
                {
                    isCanGet = true;
                    empty_cloakNum--;
                }
                break;
            case PresentType.MAGIC_STONE:
                // Amount-based kinds compare the present's argument with the room left; with 99990
                // held, room is 9, so a present of 20 is rejected and a present of 5 leaves 4.
                if (empty_stoneNum >= pData.argument)
                {
                    isCanGet = true;
                    empty_stoneNum -= pData.argument;
                }
                break;
            case PresentType.GOLD:
                if (empty_coinNum >= pData.argument)
                {
                    isCanGet = true;
                    empty_coinNum -= pData.argument;
                }
                break;
            case PresentType.MAJIN_POINT:
                if (empty_majinPoint >= pData.argument)
                {
                    isCanGet = true;
                    empty_majinPoint -= pData.argument;
                }
                break;
            // For items the argument is the item type; each accepted present uses one unit of that
            // type's room, and a type absent from the dictionary is rejected.
            case PresentType.ITEM:
                int emptyNum = 0;
                UserItemType type = (UserItemType)pData.argument;
                if (empty_itemNumDic.TryGetValue(type, out emptyNum))
                {
                    if (emptyNum > 0)
                    {
                        isCanGet = true;
                        emptyNum--;
                        empty_itemNumDic[type] = emptyNum;
                    }
                    else
                    {
                        Debug.Log("所持オーバー" + pData.type);
                    }
                }
                else
                {
                    Debug.Log("知らないアイテム:" + pData.name);
                }
                break;
        }
        return isCanGet;
    }

    /// <summary>
    /// Resets every room counter from current user data; it must run before a round of
    /// checkPresentData calls.
    /// </summary>
    private void initEmptyNum()
    {
        UserParam uParam = ModelManager.UserDataModel.uParam;
        // Slot-based room is maximum slots minus current count; 100 slots with 98 used leaves room
        // for 2 more.
        empty_majinNum = uParam.max_majin_slot - uParam.majins_count;
        empty_cloakNum = uParam.max_equip_slot - uParam.equips_count;
        // Amount-based room is a fixed ceiling minus the current amount.
        empty_stoneNum = 99999 - uParam.magic_stone;
        empty_coinNum = 99999999 - uParam.gold;
        empty_majinPoint = 99999999 - uParam.majin_point;

        // Expansion is possible only while the expanded slot count is below its threshold, 50 for
        // beasts and 100 for equipment.
        if (uParam.majin_expand_slot >= 50)
        {
            canExtend_majinBox = false;
        }
        else
        {
            canExtend_majinBox = true;
        }
        if (uParam.equip_expand_slot >= 100)
        {
            canExtend_cloakBox = false;
        }
        else
        {
            canExtend_cloakBox = true;
        }

        empty_itemNumDic.Clear();
        Dictionary<UserItemType, UserItemParam> ids = ModelManager.UserDataModel.itemDic;
        foreach (UserItemType key in ids.Keys)
        {
            // Each known item type gets room up to 99 held, so 95 held leaves room for 4 more
            // presents of that type.
            empty_itemNumDic[key] = 99 - ids[key].number;
        }
    }

    public void OnClickedCloseButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        // Closes the overlay that holds this menu.
        UIManager.CloseOverlay("Overlay");
    }

    /// <summary>
    /// Outcome of a batch claim: NONE shows the plain success popup, the others pick the failure
    /// board's text and buttons.
    /// </summary>
    private enum PresentFailedType
    {
        NONE = 0,
        DEFAULT,
        MAJIN,
        CLOAK,
        BOTH,
    }

    /// <summary>
    /// Chooses the failure type from which limits were hit and which boxes can still expand; beast
    /// and equipment limits take priority over other limits.
    /// </summary>
    private PresentFailedType errorCheck(bool limitMajinFlg, bool limitCloakFlg,bool OtherFlg)
    {
        if (limitMajinFlg || limitCloakFlg)
        {
            if (limitMajinFlg && limitCloakFlg)
            {
                // With both limits hit, the result names the boxes that can still grow; if only
                // equipment can grow the result is CLOAK, and if neither can it is DEFAULT.
                if (canExtend_cloakBox && canExtend_majinBox)
                {
                    return PresentFailedType.BOTH;
                }
                else if (canExtend_cloakBox)
                {
                    return PresentFailedType.CLOAK;
                }
                else if (canExtend_majinBox)
                {
                    return PresentFailedType.MAJIN;
                }else
                {
                    return PresentFailedType.DEFAULT;
                }
            }
            else if(limitMajinFlg)
            {
                if (canExtend_majinBox)
                {
                    return PresentFailedType.MAJIN;
                }
                else
                {
                    return PresentFailedType.DEFAULT;
                }
            }
            else
            {
                if (canExtend_cloakBox)
                {
                    return PresentFailedType.CLOAK;
                }
                else
                {
                    return PresentFailedType.DEFAULT;
                }
            }
        }
        else if(OtherFlg)
        {
            // Only reached when neither slot limit was hit but some other present was held back.
            return PresentFailedType.DEFAULT;
        }

        // No limit flags set means every shown present was claimed.
        return PresentFailedType.NONE;
    }

    public void failedPopupButton_negative()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        // Hides the failure board and stays in this menu.
        fBorad.close();
    }

    public void failedPopupButton_positive()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel);
        // Leaves for the shop through the board's action.
        fBorad.action();
    }
}
