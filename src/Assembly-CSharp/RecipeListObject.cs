/*
 * Drives one entry of the factory recipe list: it fills in name, build time and material icons
 * from the recipe master data, and can expand into a detail panel with a 3D mannequin preview and
 * a create button. setData must run first, because it captures the default positions and the
 * shortage flags that OnClickButton later passes to setDetaileMenu. On the first open,
 * changeAvatar builds the mannequin and fills the item labels. The openItemListDetail and
 * closeItemListDetail coroutines animate the panel height and share a static lock with
 * OnClickButton. Update keeps the separately rendered 3D preview aligned with the panel while it
 * is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecipeListObject : MonoBehaviour
{
    /// <summary>
    /// Height the detail panel grows by. setDetaileMenu sets it in every branch, so it is zero
    /// until the first open.
    /// </summary>
    public int detaileHeight { get; private set; }

    [SerializeField]
    private UISprite bgUpperSprite;
    [SerializeField]
    private UISprite bgUnderSprite;
    [SerializeField]
    private UISprite recipeNameBgSprite;
    [SerializeField]
    private UILabel recipeNameLabel;
    [SerializeField]
    private GameObject arrowSprite;
    [SerializeField]
    private UILabel needTimeLabel;

    /// <summary>
    /// Arrow position captured in setData for owned recipes, used as the rest point the open and
    /// close animations offset from.
    /// </summary>
    private Vector3 defaultArrowPos;

    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private FactoryMaterialIcon mIcon;
    [SerializeField]
    private FactoryMaterialIcon kIcon;
    [SerializeField]
    private GameObject newFlgObj;

    [SerializeField]
    private GameObject detaileObj;

    [SerializeField]
    private UILabel[] recipeTextLabels;
    [SerializeField]
    private UILabel notEnoughStoneLabel;
    [SerializeField]
    private UILabel missingItemLabel;
    [SerializeField]
    private GameObject[] createButtonObjs = new GameObject[3];
    [SerializeField]
    private Transform preview3DModelObj;

    //アバターモデル
    [SerializeField]
    private GameObject mannequinObj;
	[SerializeField]
	private Transform mannequinHeadObj;

    //3Dモデルをを表示する位置
    [SerializeField]
    [Tooltip("３Ｄの位置を管理する奴")]
    private Transform ModelPosTrans;

    //3D表示のステージのカメラ
    [SerializeField]
    private Camera Cam3D;

    /// <summary>
    /// Extra panel height in UI units when the detail is open, on top of DEFAULT_RECIPE_HEIGHT; the
    /// open lerp runs from 75 to 575.
    /// </summary>
    private const int DETAILE_LENGTH = 500;
    private const int DEFAULT_RECIPE_HEIGHT = 75;

    private RecipeIndexData rIndexData;
    private bool isReadDetaile = false;
    /// <summary>
    /// Static, so one animation lock is shared by every list entry. OnClickButton sets it, and only
    /// the end of the open or close coroutine clears it.
    /// </summary>
    private static bool isAnimationPlay = false;

    /// <summary>
    /// Public fields below are set from outside or read by the list menu; defaultLocalPos is
    /// captured at the start of setData.
    /// </summary>
    public int recipeObjID;

    public bool isOpenDetaile { get; private set; }

    public bool isEnableButton = false;

    public Vector3 defaultLocalPos;

    private int recipeID;

    private AvatarMachineData sendData;

    /// <summary>
    /// Shortage state gathered in setData and passed once to setDetaileMenu; materialMissingNum is
    /// also forwarded to the item select overlay.
    /// </summary>
    private int materialMissingNum = 0;
    private bool missingEventMedalFlg = false;
    private bool missingJewelFlg = false;
    private bool missinHighgLineFlg = false;
    private bool missingLineFlg = false;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // Hides every create button so that setDetaileMenu can enable exactly one of them later.
        for (int i = 0; i < createButtonObjs.Length; i++)
        {
            createButtonObjs[i].SetActive(false);
        }
    }

    private void Start()
    {
    }

    void Update()
    {
        //自身がViewMode中だったら、Updateを動かす必要がない。
        if (FactoryRecipeListMenu.ViewModeModel == preview3DModelObj.gameObject)
        {
            return;
        }

        if (isOpenDetaile && !FactoryRecipeListMenu.IsViewMode)
        {
            //メインUIカメラからの3D表示モデルの位置を取得
            Vector3 camPos;
            // Converts the anchor's position into the UI camera's viewport, then remaps y into the
            // 3D camera's sub-rect. For example, with rect.y 0.2, rect.height 0.6 and a UI
            // viewport y of 0.5, the result is (0.5 - 0.2) / 0.6 = 0.5, the middle of the 3D view.
            camPos = UICamera.mainCamera.WorldToViewportPoint(ModelPosTrans.position);
            camPos.y -= Cam3D.rect.y;
            camPos.y /= Cam3D.rect.height;

            //上下の表示範囲を広げて計算
            if (camPos.y > 1.2f)
            {
                preview3DModelObj.gameObject.SetActive(false);
                return;
            }
            else if (camPos.y < -0.4f)
            {
                preview3DModelObj.gameObject.SetActive(false);
                return;
            }
            else
            {
                preview3DModelObj.gameObject.SetActive(true);
                // Reuses the remapped viewport point, including its z depth, to place the model in
                // the 3D camera's world space.
                preview3DModelObj.position = Cam3D.ViewportToWorldPoint(camPos);
            }
        }
        //それじゃない場合は非表示状態にする。
        else
        {
            preview3DModelObj.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Releases the parts-change component that changeAvatar adds, but only if it exists, since
        // it is added only on the first open.
        if (mannequinObj)
        {
            ZALNETOR_PartsChange part_change = mannequinObj.GetComponent<ZALNETOR_PartsChange>();
            if (part_change) {
                part_change.Release();
            }
        }
    }

    public void setData(RecipeIndexData rData)
    {
        defaultLocalPos = this.transform.localPosition;

        MstRecipe mRecipe = ModelManager.MasterDataModel.GetMstRecipe(rData.id);

        // Owned recipes get the full clickable layout with icons and a build time. Unowned ones
        // show a hint text and a disabled, restyled frame.
        if (rData.has)
        {
            newFlgObj.SetActive(rData.is_new);
            defaultArrowPos = arrowSprite.transform.localPosition;
            bgUnderSprite.bottomAnchor.absolute = 0;
            detaileObj.SetActive(false);
            textLabel.gameObject.SetActive(false);
            isEnableButton = true;
            recipeNameLabel.text = mRecipe.name;
            int cost = mRecipe.cost;
            string sec = string.Empty;
            // Splits the cost in seconds into day, hour, minute and second parts, prepending each
            // nonzero part. For 3725: 5 s remains, 62 min gives 2 min, 1 h gives 1 h, and 0 days,
            // so the text is 1時間2分5秒.
            if (cost % 60 != 0)
            {
                sec = (cost % 60) + "秒";
            }
            cost /= 60;
            if (cost % 60 != 0)
            {
                sec = (cost % 60) + "分" + sec;
            }
            cost /= 60;
            if (cost % 24 != 0)
            {
                sec = (cost % 24) + "時間" + sec;
            }
            cost /= 24;
            if (cost != 0)
            {
                sec = (cost) + "日" + sec;
            }

            needTimeLabel.text = sec;
            // Icon spacing in local units. Icons are cloned from a template at x = index * 60 and
            // later centered by shifting their parent.
            int INTERBAL = 60;
            int len = rData.needMaterialList.Count;
            int num = 0;
            int kNum = 0;
            for (int i = 0; i < len; i++)
            {
                NeedMaterials nMaterials = rData.needMaterialList[i];
                if (nMaterials.isKeyItem)
                {
                    // Key-item shortages set the event medal or jewel flag, depending on the
                    // material type, and setDetaileMenu gives these the highest priority.
                    if (nMaterials.missingFlg)
                    {
                        if (nMaterials.type == MaterialType.EVENT)
                        {
                            missingEventMedalFlg = true;
                        }
                        else
                        {
                            missingJewelFlg = true;
                        }
                    }
                    // Each clone is parented beside the template with the same scale, so it
                    // inherits the template's layout before the template is destroyed.
                    GameObject obj = Instantiate(kIcon.gameObject) as GameObject;
                    obj.transform.parent = kIcon.transform.parent;
                    obj.transform.localScale = kIcon.transform.localScale;
                    int setNum = kNum * (INTERBAL);
                    obj.transform.localPosition = new Vector3(setNum, 0, 0);

                    obj.GetComponent<FactoryMaterialIcon>().setData(nMaterials.materialID, nMaterials.needCnt, nMaterials.missingFlg);

                    kNum++;
                }
                else
                {
                    GameObject obj = Instantiate(mIcon.gameObject) as GameObject;
                    obj.transform.parent = mIcon.transform.parent;
                    obj.transform.localScale = mIcon.transform.localScale;
                    int setNum = num * INTERBAL;
                    obj.transform.localPosition = new Vector3(setNum, 0, 0);

                    obj.GetComponent<FactoryMaterialIcon>().setData(nMaterials.materialID, nMaterials.needCnt, nMaterials.missingFlg);
                    num++;
                }
            }

            // Aether and dark aether costs are not in needMaterialList. They are added as extra
            // regular icons, each with a synthetic material type, and marked missing when the
            // user's balance is too low.
            if (mRecipe.aether_number != 0)
            {
                GameObject obj = Instantiate(mIcon.gameObject) as GameObject;
                obj.transform.parent = mIcon.transform.parent;
                obj.transform.localScale = mIcon.transform.localScale;
                int setNum = num * INTERBAL;
                obj.transform.localPosition = new Vector3(setNum, 0, 0);

                bool missingFlg = false;

                if (mRecipe.aether_number > ModelManager.UserDataModel.uParam.aether)
                {
                    missingFlg = true;
                    missingLineFlg = true;
                }

                FactoryMaterialIcon materialIcon = obj.GetComponent<FactoryMaterialIcon>();
                MstMaterial materialData = new MstMaterial();
                materialData.type = 10;
                materialIcon.setIcon(materialData);
                materialIcon.setNum(mRecipe.aether_number, missingFlg);
                num++;
            }

            if (mRecipe.dark_aether_number != 0)
            {
                GameObject obj = Instantiate(mIcon.gameObject) as GameObject;
                obj.transform.parent = mIcon.transform.parent;
                obj.transform.localScale = mIcon.transform.localScale;
                int setNum = num * INTERBAL;
                obj.transform.localPosition = new Vector3(setNum, 0, 0);

                bool missingFlg = false;

                if (mRecipe.dark_aether_number > ModelManager.UserDataModel.uParam.dark_aether)
                {
                    missingFlg = true;
                    missinHighgLineFlg = true;
                }

                FactoryMaterialIcon materialIcon = obj.GetComponent<FactoryMaterialIcon>();
                MstMaterial materialData = new MstMaterial();
                materialData.type = 11;
                materialIcon.setIcon(materialData);
                materialIcon.setNum(mRecipe.dark_aether_number, missingFlg);
                num++;
            } 
            
            // Centers the row of regular icons: with 3 icons at 0, 60 and 120, the parent moves by
            // (2 * -60) / 2 = -60. Templates are destroyed only after all clones are made.
            mIcon.transform.parent.transform.localPosition += new Vector3((num - 1) * -INTERBAL / 2, 0, 0);
            Destroy(mIcon.gameObject);

            // The key-item row is centered the same way. Note that it assigns the position, while
            // the regular row above adds to it.
            kIcon.transform.parent.transform.localPosition = new Vector3((kNum - 1) * -INTERBAL / 2, 0, 0);
            Destroy(kIcon.gameObject);

            this.materialMissingNum = rData.materialMissingNum;
            this.rIndexData = rData;
        }
        else
        {
            newFlgObj.SetActive(false);
            bgUpperSprite.GetComponent<UIButton>().enabled = false;
            // Falls back to a fixed text when the master data has no hint.
            if (string.IsNullOrEmpty(mRecipe.hint))
            {
                textLabel.text = "設定されてません";
            }
            else
            {
                textLabel.text = mRecipe.hint;
            }
            bgUpperSprite.spriteName = "work_recipe_frame02";
            recipeNameBgSprite.spriteName = "work_recipe_nameframe02";
            bgUnderSprite.gameObject.SetActive(false);
            arrowSprite.SetActive(false);
            isEnableButton = false;
            recipeNameLabel.text = mRecipe.name;
            detaileObj.SetActive(false);

            // The icon templates are not needed for locked recipes, so they are removed right
            // away.
            Destroy(mIcon.gameObject);
            Destroy(kIcon.gameObject);

            needTimeLabel.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Chooses the message and one of the three create buttons, in fixed priority: event medals,
    /// jewels, dark aether, aether, and then material count. Index 2 is shown on any currency
    /// shortage, index 0 when nothing is missing, and index 1 when materials are short, with the
    /// stone count shown.
    /// </summary>
    private void setDetaileMenu(bool mEventFlg, bool mJewelFlg, bool mDarkFlg, bool mLineFlg)
    {
        if (mEventFlg)
        {
            missingItemLabel.text = "イベントメダルが不足してるため衣装を作れません。";
            createButtonObjs[2].SetActive(true);
            detaileHeight = DETAILE_LENGTH;
        }
        else if (mJewelFlg)
        {
            missingItemLabel.text = "ジュエルが不足してるため、衣装を作れません。";
            detaileHeight = DETAILE_LENGTH;
            createButtonObjs[2].SetActive(true);
        }
        else if (mDarkFlg)
        {
            missingItemLabel.text = "ハイリーンが不足してるため、衣装を作れません。";
            detaileHeight = DETAILE_LENGTH;
            createButtonObjs[2].SetActive(true);
        }
        else if (mLineFlg)
        {
            missingItemLabel.text = "リーンが不足してるため、衣装を作れません。";
            detaileHeight = DETAILE_LENGTH;
            createButtonObjs[2].SetActive(true);
        }
        else
        {
            if (materialMissingNum == 0)
            {
                createButtonObjs[0].SetActive(true);
                detaileHeight = DETAILE_LENGTH;
            }
            else
            {
                notEnoughStoneLabel.text = "魔光石" + materialMissingNum + "個使ってつくれます";
                createButtonObjs[1].SetActive(true);
                detaileHeight = DETAILE_LENGTH;
            }
        }
    }

    /// <summary>
    /// Coroutine that dresses the mannequin in the recipe's items and labels them. OnClickButton
    /// starts it only on the first open.
    /// </summary>
    private IEnumerator changeAvatar(RecipeIndexData rData)
    {
        mannequinObj.layer = gameObject.layer;
        mannequinObj.AddComponent<ZALNETOR_PartsChange>();
        MstRecipe mst_recipe = ModelManager.MasterDataModel.GetMstRecipe(rData.id);
        int length = mst_recipe.items.Length;
        int[] avatarIDs = new int[length];
        for (int i = 0; i < length; i++)
        {
            avatarIDs[i] = mst_recipe.items[i];
        }
        // The mannequin comes from the recipe when it is nonzero. Otherwise the first item's
        // equipable_type picks it, with 1 mapping to one actor and anything else to the default.
        ActorName actorName = ActorName.LILY;
        if (mst_recipe.mannequin != 0)
        {
            actorName = (ActorName)mst_recipe.mannequin;
        }
        else
        {
            MstEquip mEquip = ModelManager.MasterDataModel.GetMstEquip(avatarIDs[0]);
            if (mEquip.equipable_type == 1)
            {
                actorName = ActorName.SINGH;
            }
            else
            {
                actorName = ActorName.LILY;
            }
        }
        // Builds the body and then applies the actor's default body and head scales from
        // AvatarPartsManager.
        mannequinObj.GetComponent<ZALNETOR_PartsChange>().CreateBody(actorName, avatarIDs, true);
        AvatarPartsManager.AvatarBaseSetting setting = AvatarPartsManager.GetAvatarDefaultSetting(actorName);
        mannequinObj.transform.localScale = new Vector3(setting.bodyScale, setting.bodyScale, setting.bodyScale);
        mannequinHeadObj.transform.localScale = new Vector3(setting.headScale, setting.headScale, setting.headScale);

        // Waits for the end of the frame after building the body before the labels are filled.
        yield return new WaitForEndOfFrame();

        int len = mst_recipe.items.Length;
        int len2 = recipeTextLabels.Length;

        Dictionary<int, UserEquipParam> cloakDic = ModelManager.UserDataModel.cloakDic;

        // One label per recipe item, up to the label count. Surplus labels are hidden, and an
        // unknown item ID shows an error text in its label.
        for (int i = 0; i < len2; i++)
        {
            if (i >= len)
            {
                recipeTextLabels[i].gameObject.SetActive(false);
            }
            else
            {
                AvatarData aData = AvatarPartsManager.GetData((AvatarParts)mst_recipe.items[i]);
                if (aData != null) {
                    bool isHave = cloakDic.ContainsKey(mst_recipe.items[i]);

                    recipeTextLabels[i].text = aData.NameText;

                    // For items the user does not own in cloakDic, the label's first child is
                    // hidden and the label is moved to x = 0.
                    if (isHave == false)
                    {
                        recipeTextLabels[i].transform.GetChild(0).gameObject.SetActive(false);
                        Vector3 pos = recipeTextLabels[i].transform.localPosition;
                        pos.x = 0.0f;
                        recipeTextLabels[i].transform.localPosition = pos;
                    }
                }
                else
                {
                    recipeTextLabels[i].text = "存在しないＩＤです";
                }
            }


        }
    }

    public void OnClickedCreateButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo.Decide);
        UIManager.LoadOverlay("RecipeItemSelectMenu", "Overlay", (obj) =>
        {
            // The detail, and so this button, can only open for owned recipes, where setData
            // stored rIndexData.
            obj.GetComponent<RecipeItemSelectMenu>().setRecipeData(materialMissingNum, rIndexData.id);
        });
    }

    /// <summary>
    /// Starts production on the server for the selected machine and recipe, with the connecting
    /// mask shown while the request runs.
    /// </summary>
    IEnumerator connectAvaterMachineApi()
    {
        int useItemID = 0;

        AvatarMachineData aData = FactoryRecipeListMenu.aMachineData;

        UIManager.ConnectingMask(true);

        Debug.Log("アバター製造機:ID" + aData.serverMachineID + "レシピＩＤ：" + rIndexData.id);

        yield return UIManager.SetCoroutine(ModelManager.MenuDataModel.StartProduction(
            ModelManager.UserDataModel.uParam.id,
            ModelManager.UserDataModel.uParam.token,
            aData.serverMachineID,
            rIndexData.id,
            true,
            useItemID,
            (res) =>
            {
                Debug.Log("アバター製造機ID:" + aData.serverMachineID);
                // On the server response, the machine records the recipe and its action time, and
                // the local currencies and material counts are overwritten from the response so
                // the header and slider show server values.
                aData.recipeID = rIndexData.id;

                aData.setActionTime(res.product_cost);

                UserParam userParam = ModelManager.UserDataModel.uParam;
                userParam.magic_stone = res.magic_stone;
                userParam.aether = res.aether;
                userParam.dark_aether = res.dark_aether;
                userParam.gold = res.gold;

                DefaultHeader.HeaderUpdate();
                FactoryMenu.updateEtherSlider();

                int materialLen = res.materials.Length;

                for (int i = 0; i < materialLen; i++)
                {
                    UserMaterialParam mData = res.materials[i];
                    // Each returned material must already exist in materialDic, because the entry
                    // is indexed directly rather than added.
                    ModelManager.UserDataModel.materialDic[mData.material_id].number = mData.number;
                }

                UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) =>
                {
                    MstRecipe mRecipe = ModelManager.MasterDataModel.GetMstRecipe(rIndexData.id);
                    // The popup's close callback turns object tapping back on and removes the
                    // overlay.
                    obj.GetComponent<PopUpMenu>().setPopMenu(() =>
                    {
                        FactoryObjectBase.objectTapEnable = true;
                        UIManager.DestroyOverlay("Overlay");
                    }, mRecipe.name+ "\n\nの製造を開始しました", "閉じる", true, 350);

                    UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
                    UIManager.ClearButtonCallback(FooterBase.FooterButtonEnum.Back);
                });

                UIManager.ConnectingMask(false);

                if (useItemID != 0)
                {
                    UserItemParam itemData = ModelManager.UserDataModel.itemDic[(UserItemType)useItemID];
                    itemData.number = res.item_number;
                }
            }
        ));
        yield return 0;
    }

    public void OnClickCloseButton()
    {
        // Locked recipes ignore close clicks. This path calls the menu directly without taking the
        // animation lock.
        if (isEnableButton == false)
        {
            return;
        }

        FactoryRecipeListMenu.closeRecipeDetaile(this);
    }

    public void OnClickButton()
    {
        if (isEnableButton == false)
        {
            Debug.Log("enable");
            return;
        }

        // Ignores clicks while any entry's open or close animation holds the shared lock.
        if (isAnimationPlay == true)
        {
            Debug.Log("ani play");
            return;
        }
        isAnimationPlay = true;

        if (isOpenDetaile == true)
        {
            SoundManager.PlaySEWithSeNo(SeNo.Cancel);
            FactoryRecipeListMenu.closeRecipeDetaile(this);
        }
        else
        {
            SoundManager.PlaySEWithSeNo(SeNo.Select);
            // The detail content is built only once. isReadDetaile stops the avatar from being
            // rebuilt and a second create button from being enabled.
            if (isReadDetaile == false)
            {
                StartCoroutine(changeAvatar(rIndexData));
                setDetaileMenu(missingEventMedalFlg, missingJewelFlg, missinHighgLineFlg, missingLineFlg);
                isReadDetaile = true;
            }
            FactoryRecipeListMenu.openRecipeDetaile(this);
        }
    }

    public IEnumerator openItemListDetail(float completeTime)
    {
        // Returns at once if the panel is already open, without clearing the lock.
        if (isOpenDetaile == true)
        {
            yield break;
        }

        Vector3 pos = bgUnderSprite.transform.localPosition;
        Vector2 size = bgUnderSprite.localSize;
        UIRect rect = bgUnderSprite.GetComponent<UIRect>();

        float persents = 0.0f;

        float timer = 0.0f;

        // Grows the panel linearly over completeTime while moving the arrow down by detaileHeight.
        // The saved position is restored after each SetRect, so resizing does not move the sprite.
        while (timer < completeTime)
        {
            timer += Time.deltaTime;
            persents = timer / completeTime;
            size.y = Mathf.Lerp(DEFAULT_RECIPE_HEIGHT, DEFAULT_RECIPE_HEIGHT + DETAILE_LENGTH, persents);
            rect.SetRect(0.0f, 0.0f, size.x, size.y);
            bgUnderSprite.transform.localPosition = pos;
            float arrowPosY = Mathf.Lerp(0.0f, -detaileHeight, persents);
            arrowSprite.transform.localPosition = defaultArrowPos + new Vector3(0.0f, arrowPosY, 0.0f);
            // On the last frame the panel snaps to its exact final height and arrow position, so
            // frame timing cannot leave it short.
            if (timer >= completeTime)
            {
                rect.SetRect(0.0f, 0.0f, size.x, detaileHeight + DEFAULT_RECIPE_HEIGHT);
                bgUnderSprite.transform.localPosition = pos;
                arrowSprite.transform.localPosition = defaultArrowPos + new Vector3(0.0f, -detaileHeight, 0.0f);
                break; 
            }
            yield return null;
        }

        // Only after the growth finishes are the lock released, the open state set and the detail
        // content shown.
        isAnimationPlay = false;
        isOpenDetaile = true;
        detaileObj.SetActive(true);

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator closeItemListDetail(float completeTime)
    {

        if (isOpenDetaile == false)
        {
            yield break;
        }

        // The content is hidden before shrinking, so it never overflows the shrinking frame.
        detaileObj.SetActive(false);

        Vector3 pos = bgUnderSprite.transform.localPosition;
        Vector2 size = bgUnderSprite.localSize;
        UIRect rect = bgUnderSprite.GetComponent<UIRect>();

        float timer = 0.0f;

        while (timer < completeTime)
        {
            timer += Time.deltaTime;
            float parsent = timer / completeTime;
            // The angle runs from 90 to 0 degrees, so the sine falls from 1 to 0: the shrink
            // starts slowly and speeds up. At half time, sin 45° ≈ 0.707 gives a height of
            // (int)(0.707 * 500) + 75 = 428.
            float sinParsent = 90.0f - 90.0f * parsent;
            rect.SetRect(0.0f, 0.0f, size.x, (int)(Mathf.Sin(sinParsent * Mathf.Deg2Rad) * detaileHeight) + DEFAULT_RECIPE_HEIGHT);
            bgUnderSprite.transform.localPosition = pos;

            arrowSprite.transform.localPosition = defaultArrowPos + Mathf.Sin(sinParsent * Mathf.Deg2Rad)
                * new Vector3(0.0f, -detaileHeight, 0.0f);
            // Snaps to the collapsed height and the default arrow position on the final frame.
            if (timer >= completeTime)
            {
                rect.SetRect(0.0f, 0.0f, size.x, DEFAULT_RECIPE_HEIGHT);
                bgUnderSprite.transform.localPosition = pos;
                arrowSprite.transform.localPosition = defaultArrowPos;
                break;
            }
            yield return null;
        }

        isOpenDetaile = false;
        isAnimationPlay = false;
    }

    public void OnClickedViewButton()
    {
        // Hands this entry's preview model to the menu's view mode. Update then skips this entry
        // while that model is the view-mode model.
        FactoryRecipeListMenu.openViewMode(preview3DModelObj.gameObject);
    }
}
