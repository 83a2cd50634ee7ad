/*
 * Builds and runs the menu where the player picks an optional search-cloak item before starting
 * production of a recipe on an avatar machine. OnOpenUI resets the view, and setRecipeData then
 * fills the list with one button per matching equip slot, plus a trailing no-item button. The
 * select handlers share selectbutton, createButton and selectMarkObj to track a single choice. The
 * create handler either starts right away or first asks to cover missing materials with magic
 * stones. connectAvaterMachineApi sends the request, writes the response back into user data and
 * opens startBoard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecipeItemSelectMenu : UIBase
{

	const int ItemButtonHeight = 150;
	[SerializeField]
	GameObject noUseItemButton;
	[SerializeField]
	GameObject objParent;
	[SerializeField]
	ItemShopButton buttonPre; //練成アイテム一覧生成用
	[SerializeField]
	UIPanel scroolView;
	public ItemShopButton selectbutton;
	[SerializeField]
	GameObject selectMarkObj;
	[SerializeField]
	UIButton createButton;
	int recipeID;
	int missingMaterialNum;

	[SerializeField]
	CreateStartBorad startBoard;

	[System.Serializable]
	class CreateStartBorad
	{
		[SerializeField]
		UISprite iconSprite;
		[SerializeField]
		UILabel mainTextLabel;
		[SerializeField]
		UILabel subTextLabel;
		[SerializeField]
		GameObject animationParent;
		[SerializeField]
		GameObject boradParent;
		public void openBoard(string recipeName, UserItemParam iParam=null )
		{
			UIAnimationManager.play(animationParent);
			boradParent.SetActive(true);
			this.mainTextLabel.text = recipeName + "\nの製造を開始しました！";
			if(iParam != null)
			{
				iconSprite.spriteName = UserItemParam.GetFileName(iParam.itemType);
				subTextLabel.text = "(アイテム使用中)";
			}
			else
			{
				this.iconSprite.gameObject.SetActive(false);
				subTextLabel.text = "(アイテム使用なし)";
			}
		}
		public void close()
		{
			boradParent.gameObject.SetActive(false);
		}
	}


	//===========================================================


	public override IEnumerator OnOpenUI()
	{
		UIManager.setEnable2DCam(true);
		noUseItemButton.SetActive(false);
		buttonPre.gameObject.SetActive(false);
		// Draws the scroll view's panel one depth above this menu's panel.
		this.scroolView.depth = this.GetComponent<UIPanel>().depth + 1;
		this.selectMarkObj.SetActive(false);
		// Production cannot start until either an item or the no-item option is chosen.
		this.createButton.isEnabled = false;
		this.startBoard.close();
		yield break;
	}

	protected override void OnDestroy() { }

	//MaterialsMenu側で呼び出してもらう、ボタンを生成してメニューツリーを展開する。
	public void setRecipeData(int _missingMaterialNum, int _recipeID)
	{
		this.missingMaterialNum = _missingMaterialNum;
		this.recipeID = _recipeID;

		MstRecipe mRecipe = ModelManager.MasterDataModel.GetMstRecipe(_recipeID);
		int itemNum = mRecipe.items.Length;
		int counter = 0;
		
		// Only recipes with two or more items get item buttons. A one-item recipe shows just the
		// no-item button at y = 0.
		if (itemNum > 1)
		{
			for (int i = 0; i < itemNum; i++)
			{
				MstEquip mEquip = ModelManager.MasterDataModel.GetMstEquip(mRecipe.items[i]);
				UserItemParam itemParam = null;
				// Maps each equip slot to its search-cloak item. Any other type adds no button.
				switch ((EquipType)mEquip.type)
				{
					case EquipType.HEAD:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_HEAD]; break;
					case EquipType.FACE:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_FACE]; break;
					case EquipType.TOP:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_TOP]; break;
					case EquipType.BOTTOM:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_BOTTOM]; break;
					case EquipType.WAIST:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_WAIST];break;
					case EquipType.BACK:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_BACK]; break;
					case EquipType.SET:
						itemParam = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_SET]; break;
					default:
						Debug.Log("defo defo");
						break;

				}


				if (itemParam != null)
				{
					GameObject targetBox = GameObject.Instantiate(buttonPre.gameObject) as GameObject;
					targetBox.SetActive(true);
					targetBox.transform.parent = this.buttonPre.transform.parent;
					targetBox.GetComponent<ItemShopButton>().setData_recipe(itemParam);
					targetBox.GetComponent<ItemShopButton>().setEnable(true);
					// Buttons stack downward by ItemButtonHeight, so the third button (counter 2)
					// sits at y = -300.
					targetBox.transform.localPosition = new Vector3(0, counter * -(ItemButtonHeight), 0);
					targetBox.transform.localScale = new Vector3(1, 1, 1);
					counter++;
				}
			}

		}



		// The template is destroyed once cloning is done, so the list is built once per opening.
		GameObject.Destroy(this.buttonPre.gameObject);
		this.noUseItemButton.SetActive(true);
		// The no-item button goes below the last item button. After three item buttons it sits at
		// y = -450.
		this.noUseItemButton.transform.localPosition = new Vector3(0, counter * -(ItemButtonHeight), 0);
		// Scrolling is turned off when there are fewer than five item buttons.
		if(counter < 5)
		{
			this.scroolView.GetComponent<UIScrollView>().enabled = false;
		}
	}

	protected override void Start() { }

	protected override void Update() { }

	public void OnClickedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}

	public void OnClickedNonUseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		// Clears any item selection so that at most one option is marked at a time.
		if (selectbutton != null)
		{
			selectbutton.isSelectButton(false);
			selectbutton.GetComponent<UIButton>().enabled = true;
			selectbutton = null;
		}
		// Disabling the chosen option's UIButton keeps it from being clicked again until something
		// else is chosen.
		noUseItemButton.GetComponent<UIButton>().enabled = false;
		createButton.isEnabled = true;
		selectMarkObj.SetActive(true);
	}


	public void OnClickedSelectButton(ItemShopButton button)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Select);
		// An item can only be chosen while the player holds at least one of it.
		if (button.itemParam.number > 0)
		{
			createButton.isEnabled = true;
			if (selectbutton != null)
			{
				selectbutton.isSelectButton(false);
				selectbutton.GetComponent<UIButton>().enabled = true;
			}
			selectMarkObj.SetActive(false);
			selectbutton = button;
			selectbutton.isSelectButton(true);
			selectbutton.GetComponent<UIButton>().enabled = false;
			noUseItemButton.GetComponent<UIButton>().enabled = true;
		}
		else
		{
			// With none held, a purchase popup opens above this menu. Its callback refreshes the
			// button's data and runs this handler again, which selects the item if the count is
			// now above zero.
			UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj) =>
			{
				obj.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 5;
				obj.GetComponent<PopUpSelectMenu>().setPopMenu_ItemShop(
						(UserItemParam param) =>
						{
							button.setData_recipe(param);
							OnClickedSelectButton(button);
						}, button.itemParam);
			});

		}

	}


	public void OnClickedCreateButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		//レシピとアイテムを送って製造作業開始

		int useItemID = 0;
		if (selectbutton != null)
		{
			useItemID = selectbutton.itemParam.id;
		}
		else
		{
			useItemID = 0;
		}

		int myStone = ModelManager.UserDataModel.uParam.magic_stone;

		if (missingMaterialNum == 0)
		{
			StartCoroutine(this.connectAvaterMachineApi(useItemID));
		}
		else
		{
			UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj) =>
			{
				obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone(
					 (PopUpSelectMenu.EPopUpEnum num)
					 =>
					 {
						 if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
						 {
							 // Stones are spent one per missing material. With 10 stones and 3
							 // missing, the popup shows 10 and 7, and production goes ahead. With
							 // 2 stones, the not-enough-stone popup opens instead.
							 if (missingMaterialNum <= myStone)
							 {
								 StartCoroutine(connectAvaterMachineApi(useItemID));
							 }
							 else
							 {
								 //お金がないですメニュー
								 UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj1) =>
								 {
									 obj1.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
								 });
							 }
						 }

					 },
					 "足りない素材を魔光石で補い\nアバターを製造しますか",
					 myStone,
					 (myStone - missingMaterialNum));

			});

		}
	}

	IEnumerator connectAvaterMachineApi(int useItemID)
	{
		// The machine data is taken from FactoryRecipeListMenu's static field. The response
		// callback changes it so the machine shows this recipe as in production.
		AvatarMachineData aData = FactoryRecipeListMenu.aMachineData;


		UIManager.ConnectingMask(true);
		yield return UIManager.SetCoroutine(ModelManager.MenuDataModel.StartProduction(
			ModelManager.UserDataModel.uParam.id,
			ModelManager.UserDataModel.uParam.token,
			aData.serverMachineID,
			recipeID,
			true,
			useItemID,
			(StartProductionResponseParam res) => {
				//生成を開始したら、ファクトリー上に配置されているアバターマシーンをレシピ製造中のモデルにする
				aData.recipeID = recipeID;
				aData.setActionTime(res.product_cost);


				//引き換えにもらったのを置き換える
				//魔光石、アイテム（引いた場合）、材料アイテム、
				UserParam uParam = ModelManager.UserDataModel.uParam;
				// The server's currency totals replace the local ones, and then the header and the
				// ether slider are redrawn.
				uParam.magic_stone = res.magic_stone;
				uParam.aether = res.aether;
				uParam.dark_aether = res.dark_aether;
				uParam.gold = res.gold;
				DefaultHeader.HeaderUpdate();
				FactoryMenu.updateEtherSlider();

				int num = res.materials.Length;
				for (int i = 0; i < num; i++)
				{

					UserMaterialParam haveMaterial = res.materials[i];
					UserMaterialParam myMaterial = null;
					// Only materials already in materialDic are updated. Ids missing from the
					// dictionary are skipped.
					if (ModelManager.UserDataModel.materialDic.TryGetValue(haveMaterial.material_id, out myMaterial))
					{
						myMaterial.number = haveMaterial.number;
					}
				}

				//レシピ名のBORAD
				MstRecipe mRecipe = ModelManager.MasterDataModel.GetMstRecipe(recipeID);

				UIManager.ConnectingMask(false);
				SoundManager.PlayJingle_BgmHarfVol(SeNo.FactoryStart);
				float volume = SoundManager.GetCharaVoiceVolume(1005);
				SoundManager.PlayVoiceRand("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_1, volume);

				if (useItemID != 0)
				{
					// The item id is used directly as the UserItemType key, and its count is set
					// from the server's item_number.
					UserItemParam iparam = ModelManager.UserDataModel.itemDic[(UserItemType)useItemID];
					iparam.number = res.item_number;
					startBoard.openBoard(mRecipe.name, iparam);
				}
				else
				{
					startBoard.openBoard(mRecipe.name);
				}

			}));

		yield return 0;
	}

	public void startBoardCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		// Factory objects become tappable again, the Back footer callback is cleared and the
		// overlay is destroyed, which ends the whole selection flow.
		FactoryObjectBase.objectTapEnable = true;
		UIManager.ClearButtonCallback(FooterBase.FooterButtonEnum.Back);
		UIManager.DestroyOverlay("Overlay");
	}

}
