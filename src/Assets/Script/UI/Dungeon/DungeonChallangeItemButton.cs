/*
 * Shows one for-sale buff item the user already owns on the dungeon start screen, and lets it be
 * toggled on or off. setButtonData activates the button only when the master item exists, is for
 * sale and appears in the user's item dictionary, and returns whether it did so. Each toggle
 * reports the item id to DungeonChallengeMenu.OnClickBuffItem. When none are left, a click opens
 * the shop popup instead, and a finished purchase refreshes the count and selects the item.
 */
using UnityEngine;

public class DungeonChallangeItemButton : MonoBehaviour
{
    //所持してるアイテムの数
    [SerializeField]
    UILabel haveItemNumLabel;

    //裏のチェックマーク
    [SerializeField]
    GameObject checkMark;

    [SerializeField]
    UILabel itemText;

    [SerializeField]
    UISprite iconSpriteName;

    [SerializeField]
    DungeonChallengeMenu dungeonChallangeMenu;

    //使用するスキルのモード
    private enum NowMode
    {
        RARE,       //レア確率
        GENIE,      //ジニーポイント
        COIN,       //コイン
        EXP         //経験値
    }
    /// <summary>
    /// Set from the item type in setButtonData; a type outside the four cases keeps the previous
    /// value.
    /// </summary>
    NowMode nowMode;

    //所有スキルの詳細
    UserItemParam userItemParam;

    //使用しているか
    bool useItemFlag = false;
    public bool UseItemFlag
    {
        set { this.useItemFlag = value; }
        get { return this.useItemFlag; }
    }

    //ユーザーのアイテムリスト
    System.Collections.Generic.Dictionary<UserItemType, UserItemParam> itemDictionaly = new System.Collections.Generic.Dictionary<UserItemType, UserItemParam>();

    // Use this for initialization
    void Start()
    {
        //初期状態では非表示
        this.gameObject.SetActive(false);
        // Resets the selection flag and the check mark so the button starts unselected.
        this.UseItemFlag = false;
        this.checkMark.SetActive(false);
        this.itemDictionaly.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }


    //ボタンをセットする
    public bool setButtonData(UserItemType _type, bool isEventDungeon)
    {
        //スキルの番号で探す
        MstItem itemData = ModelManager.MasterDataModel.GetMstItem((int)_type);

        //スキルが存在しない場合や、購入不能なスキルの場合表示しない
        if (itemData == null)
        {
            return false;
        }
        if (!itemData.for_sale)
        {
            return false;
        }

        // Takes the user model's dictionary itself, replacing the empty one created at the field.
        itemDictionaly = ModelManager.UserDataModel.itemDic;

        //すでに所持しているか調べる
        if (itemDictionaly.ContainsKey(_type))
        {
            userItemParam = itemDictionaly[_type];
        }
        else
        {
            return false;
        }

        this.gameObject.SetActive(true);

        haveItemNumLabel.text = userItemParam.number.ToString();
        // Event dungeons hide the whole description area, the label's parent, instead of filling
        // in the text.
        if (isEventDungeon)
            itemText.transform.parent.gameObject.SetActive(false);
        else
            itemText.text = itemData.message;
        iconSpriteName.spriteName = UserItemParam.GetFileName((UserItemType)itemData.id);

        switch (_type)
        {
            //レア確率スキル
            case UserItemType.RARE_DROP_TURBO:
                nowMode = NowMode.RARE;
                break;

            //ジニーポイントスキル
            case UserItemType.GENIE_POINT_TURBO:
                nowMode = NowMode.GENIE;
                break;

            //コインスキル
            case UserItemType.COIN_TURBO:
                nowMode = NowMode.COIN;
                break;

            //経験値増加
            case UserItemType.EXP_TURBO:
                nowMode = NowMode.EXP;
                break;
        }

        return true;
    }

    //ボタンを触ったときの判定
    public void OnClickItemButton()
    {
        //0の場合はポップアップを開く
        if (userItemParam.number == 0)
        {
            //終了状態を記録する
            UseItemFlag = false;

            // With none left, the selection is cleared and the shop popup is loaded; its callback
            // passes it FinishBuyCallback and the current item.
            UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", OpenPopUpCallback, false);

            SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
        }
        else
        {
            //ボタン音
            SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);

            //選択状態の場合
            if (UseItemFlag)
            {
                //終了状態を記録する
                UseItemFlag = false;
                this.checkMark.SetActive(false);
                // Deselecting and selecting make the same OnClickBuffItem call with the same id,
                // so the call does not say which way the toggle went; UseItemFlag records that.
                dungeonChallangeMenu.OnClickBuffItem(userItemParam.id);
            }
            else
            {
                //状態を記録する
                UseItemFlag = true;
                this.checkMark.SetActive(true);
                dungeonChallangeMenu.OnClickBuffItem(userItemParam.id);
            }
        }

    }

    private void OpenPopUpCallback(GameObject obj)
    {
        obj.GetComponent<PopUpSelectMenu>().setPopMenu_ItemShop(FinishBuyCallback, userItemParam);
    }

    private void FinishBuyCallback(UserItemParam param)
    {

        // The purchased param replaces the old one so later clicks see the new count, and the item
        // is then selected straight away.
        userItemParam = param;

        haveItemNumLabel.text = param.number.ToString();


        //状態を記録する
        UseItemFlag = true;
        this.checkMark.SetActive(true);
        dungeonChallangeMenu.OnClickBuffItem(userItemParam.id);
    }
}
