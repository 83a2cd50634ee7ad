/*
 * Shop screen for enlarging the unit slot and costume slot limits with magic stones. OnOpenUI
 * fills the cost labels and caches the slot counts and stone total from the user data. Each extend
 * button checks the cached stones and the expansion already bought, then shows a blocking popup or
 * opens the nested confirm board. Confirming starts extendBox, which calls ExpandSlot, copies the
 * returned stones and expansion slots back into the user data, refreshes the header and the
 * caches, and shows a done popup. The board's extendID carries the chosen type from open to the
 * confirm handler.
 */
using UnityEngine;
using System.Collections;

public class ShopExtendMenu : UIBase
{
    /// <summary>
    /// Type IDs passed to the confirm board and to ExpandSlot; open and extendBox treat any value
    /// other than 1 as the costume slot.
    /// </summary>
    private const int EXTEND_MAJIN_BOX = 1;
    private const int EXTEND_CLOAK_BOX = 2;

    /// <summary>
    /// Each extend costs 10 stones; the unit slot gains 5 and the costume slot 10.
    /// </summary>
    private const int MAJIN_BOX_EXTEND_COST = 10;
    private const int MAJIN_BOX_EXTEND_VALUE = 5;

    private const int CLOAK_BOX_EXTEND_COST = 10;
    private const int CLOAK_BOX_EXTEND_VALUE = 10;

    [SerializeField] private UILabel majinCostLabel;
    [SerializeField] private UILabel cloakCostLabel;

    [SerializeField] private UILabel majinUpPointLabel;
    [SerializeField] private UILabel cloakUpPointLabel = null;

    /// <summary>
    /// Cached copies of the user data, refreshed by OnOpenUI and after each extend response; the
    /// stone check reads stoneNum, not the live value.
    /// </summary>
    int majinSlotCnt;
    int cloakSlotCnt;
    int stoneNum;

    /// <summary>
    /// Serializable so its fields can be set in the inspector; it groups the confirm board's
    /// dimmer, panel, labels and icon, and keeps the type being confirmed in extendID.
    /// </summary>
    [System.Serializable]
    class CheckBoradClass
    {
        [SerializeField]
        public int extendID;
        [SerializeField]
        public GameObject blackBG;
        [SerializeField]
        public GameObject board;
        [SerializeField]
        public UILabel text;
        [SerializeField]
        public UILabel beforeItemNumLabel;
        [SerializeField]
        public UILabel afterItemNumLabel;
        [SerializeField]
        public UILabel beforeStoneNumLabel;
        [SerializeField]
        public UILabel afterStoneNumLabel;
        [SerializeField]
        public UISprite iconSprite;

        /// <summary>
        /// 初期化
        /// </summary>
        public void init()
        {
            this.blackBG.SetActive(false);
            this.board.SetActive(false);
        }

        /// <summary>
        /// ウィンドウを開く処理
        /// </summary>
        /// <param name="typeID">1:魔神枠　2:衣装枠</param>
        public void open(int typeID)
        {
            UserParam param = ModelManager.UserDataModel.uParam;
            this.extendID = typeID;

            if (typeID == EXTEND_MAJIN_BOX)
            {
                // The shown maximum is the base slot count plus 50 (plus 100 for costumes below),
                // matching the expansion caps the buttons check.
                int majinMax = param.majin_slot + 50;
                text.text = "[1e0a00]魔光石を[fa401e]" + MAJIN_BOX_EXTEND_COST + "[-]個消費して\n魔神枠を[fa401e]" + MAJIN_BOX_EXTEND_VALUE + "[-]枠拡張しますか？\n\n(最大拡張枠:" + majinMax +")[-]";
                // The previews add the fixed value to the current maximum and subtract the cost
                // from the stones, so 25 stones shows 25 then 15.
                beforeItemNumLabel.text = param.max_majin_slot.ToString();
                afterItemNumLabel.text = (param.max_majin_slot + MAJIN_BOX_EXTEND_VALUE).ToString();
                beforeStoneNumLabel.text = param.magic_stone.ToString();
                afterStoneNumLabel.text = (param.magic_stone - MAJIN_BOX_EXTEND_COST).ToString();
                iconSprite.spriteName = "frame_plus_icon_02";

            }
            else
            {
                int cloakMax = param.equip_slot + 100;
                text.text = "[1e0a00]魔光石を[fa401e]" + CLOAK_BOX_EXTEND_COST + "[-]個消費して\n衣装枠を[fa401e]" + CLOAK_BOX_EXTEND_VALUE + "[-]枠拡張しますか？\n\n(最大拡張枠:" + cloakMax + ")[-]";
                beforeItemNumLabel.text = param.max_equip_slot.ToString();
                afterItemNumLabel.text = (param.max_equip_slot + CLOAK_BOX_EXTEND_VALUE).ToString();
                beforeStoneNumLabel.text = param.magic_stone.ToString();
                afterStoneNumLabel.text = (param.magic_stone - CLOAK_BOX_EXTEND_COST).ToString();
                iconSprite.spriteName = "frame_plus_icon_01";
            }

            this.blackBG.SetActive(true);
            this.board.SetActive(true);
            UIAnimationManager.play(this.board, null, UIAnimationType.Overlay_Popup1);
        }
    }

    [SerializeField]
    CheckBoradClass checkBoard;

    // Use this for initialization
    protected override void Start()
    {
    }

    // Update is called once per frame
    protected override void Update()
    {

    }

    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        this.Initialized = true;

        // Sets the panel depth to 91 each time the menu opens.
        this.GetComponent<UIPanel>().depth = 91;

        majinCostLabel.text = "×" + MAJIN_BOX_EXTEND_COST;
        cloakCostLabel.text = "×" + CLOAK_BOX_EXTEND_COST;

        majinUpPointLabel.text = "[1e0a00]魔神所持枠を[0050aa]" + MAJIN_BOX_EXTEND_VALUE + "[-]枠拡張します[-]";
        cloakUpPointLabel.text = "[1e0a00]衣装所持枠を[0050aa]" + CLOAK_BOX_EXTEND_VALUE + "[-]枠拡張します[-]";

        UserParam userParam = ModelManager.UserDataModel.uParam;

        // Total slots are the base count plus the purchased expansion; this total appears in the
        // popup shown when the limit is reached.
        this.majinSlotCnt = userParam.majin_slot + userParam.majin_expand_slot;
        this.cloakSlotCnt = userParam.equip_slot + userParam.equip_expand_slot;
        this.stoneNum = userParam.magic_stone;

        // The confirm board starts hidden.
        this.checkBoard.init();

        yield break;
    }


    public void OnClickedMajinExtendButton()
    {

        //SE再生
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);


        //持ち石が足りない場合
        if (this.stoneNum < MAJIN_BOX_EXTEND_COST)
        {

            // The stone shortage is checked first, so a player without enough stones sees that
            // message even when the slot cap is also reached.
            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                {

                }, "魔光石が不足しています", "閉じる", true, 350);
            });
        }
        else if (ModelManager.UserDataModel.uParam.majin_expand_slot >= 50)
        {
            // The cap applies to purchased expansion: 50 slots, which is ten extends of 5.
            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                {

                }, "これ以上魔神枠を拡張できません\n魔神枠：" + this.majinSlotCnt, "閉じる", true, 350);
            });
        }
        else
        {
            this.checkBoard.open(EXTEND_MAJIN_BOX);
        }
    }

    public void OnClickedCloakExtendButton()
    {

        //SE再生
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);


        //持ち石が足りない場合
        if (this.stoneNum < CLOAK_BOX_EXTEND_COST)
        {

            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                {

                }, "魔光石が不足しています", "閉じる", true, 350);
            });
        }
        else if (ModelManager.UserDataModel.uParam.equip_expand_slot >= 100)
        {
            // Costume expansion caps at 100 purchased slots, which is ten extends of 10.
            UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
            {
                obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                {

                }, "これ以上衣装枠を拡張できません\n衣装枠：" + this.cloakSlotCnt, "閉じる", true, 350);
            });
        }
        else
        {
            this.checkBoard.open(EXTEND_CLOAK_BOX);
        }
    }

    public void OnClickedCloseButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f, false);
        UIManager.CloseOverlay("Overlay");

    }

    IEnumerator extendBox(int typeID)
    {
        string itemName;

        if (typeID == EXTEND_MAJIN_BOX)
        {
            itemName = "魔神枠";
        }
        else
        {
            itemName = "衣装枠";
        }

        // The mask is lowered inside the response callback, not after the yield.
        UIManager.ConnectingMask(true);

        // The callback copies the stones and both expansion counts from the response into the
        // shared user data, then refreshes the header and this menu's caches, so the next button
        // press checks the new values.
        yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.ExpandSlot(typeID, res =>
        {

            UserParam param = ModelManager.UserDataModel.uParam;

            param.magic_stone = res.magic_stone;
            param.equip_expand_slot = res.equip_expand_slot;
            param.majin_expand_slot = res.majin_expand_slot;

            DefaultHeader.HeaderUpdate();

            this.majinSlotCnt = param.majin_slot + param.majin_expand_slot;
            this.cloakSlotCnt = param.equip_slot + param.equip_expand_slot;
            this.stoneNum = param.magic_stone;

            UIManager.ConnectingMask(false);
        }));

        // The voice line plays only in the ShopMenu scene.
        if (UIManager.GetCurentSceneName() == "ShopMenu")
        {
            float volume = SoundManager.GetCharaVoiceVolume(1004);
            SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "nunly", "sys_00002_05.mp3", volume);
        }

        // The done popup names the slot type chosen at the top of the coroutine.
        UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
        {
            obj.GetComponent<PopUpMenu>().setPopMenu(() =>
            {

            }, itemName + "を拡張しました", "閉じる", true, 350);
        });

        yield break;
    }

    public void checkBorad_positiveButton()
    {
        //SE再生
        SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);

        // The board's extendID is read before init hides the board; init does not clear it, so the
        // value stays until the next open.
        StartCoroutine(this.extendBox(this.checkBoard.extendID));

        this.checkBoard.init();
    }
    public void checkBorad_negativeButton()
    {

        //SE再生
        SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0.0f, 1.0f, false);

        // Cancel only hides the board; nothing is sent and the caches stay as they are.
        this.checkBoard.init();
    }
}
