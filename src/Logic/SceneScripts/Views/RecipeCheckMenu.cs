/*
 * Confirms a recipe before production starts. It lists the search-cloak items matching the
 * recipe's equipment slots as selectable buttons and can show the stone cost. The create button
 * closes the overlay and sends the production request with the selected item, if any. The reply
 * updates the machine data, currencies, materials and item count, then opens a popup whose close
 * re-enables object taps.
 */
using System;
using System.Collections;
using UnityEngine;

public class RecipeCheckMenu : UIBase
{
	[SerializeField]
	private UILabel label;

	[SerializeField]
	private ItemShopButton[] sButtonArray;

	private RecipeIndexData rIndexData;

	private ItemShopButton selectButton;

	/// <summary>
	/// Hides every button, then shows one per recipe item up to the number of buttons; for example,
	/// 3 items and 2 buttons show 2.
	/// </summary>
	public void setRecipeData(RecipeIndexData _rIndexData, int useMagicStone = 0)
	{
		this.rIndexData = _rIndexData;
		MstRecipe mstRecipe = ModelManager.MasterDataModel.GetMstRecipe(this.rIndexData.id);
		int num = mstRecipe.items.Length;
		int num2 = this.sButtonArray.Length;
		for (int i = 0; i < num2; i++)
		{
			this.sButtonArray[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < num; i++)
		{
			if (num2 <= i)
			{
				break;
			}
			UserItemParam param = null;
			MstEquip mstEquip = ModelManager.MasterDataModel.GetMstEquip(mstRecipe.items[i]);
			EquipType type = (EquipType)mstEquip.type;
			switch (type)
			{
			case EquipType.HEAD:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_HEAD];
				break;
			case EquipType.FACE:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_FACE];
				break;
			case EquipType.TOP:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_TOP];
				break;
			case EquipType.BOTTOM:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_BOTTOM];
				break;
			case EquipType.WAIST:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_WAIST];
				break;
			case EquipType.BACK:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_BACK];
				break;
			case EquipType.SET:
				param = ModelManager.UserDataModel.itemDic[UserItemType.SEARCH_CLOAK_SET];
				break;
			// An unlisted equipment type passes a null item to setData_recipe.
			default:
				Debug.Log("defo defo");
				break;
			}
			this.sButtonArray[i].setData_recipe(param);
			this.sButtonArray[i].gameObject.SetActive(true);
		}
		// A zero stone cost hides the cost label.
		if (useMagicStone != 0)
		{
			this.label.gameObject.SetActive(true);
			this.label.text = "魔光石を" + useMagicStone + "個つかいます！！";
		}
		else
		{
			this.label.gameObject.SetActive(false);
		}
	}

	private void changeIcon(EquipType type)
	{
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		this.Initialized = true;
		yield break;
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
	}

	/// <summary>
	/// Clicking the selected button again clears the selection; clicking another one moves the
	/// highlight to it.
	/// </summary>
	public void selectItemButton(ItemShopButton button)
	{
		if (this.selectButton != null)
		{
			this.selectButton.isSelectButton(false);
		}
		if (this.selectButton != button)
		{
			this.selectButton = button;
			this.selectButton.isSelectButton(true);
			SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
		}
		else
		{
			this.selectButton = null;
			SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0f, 1f, false);
		}
	}

	public void OnClickedCreateButton()
	{
		UIManager.CloseOverlay("Overlay");
		base.StartCoroutine(this.connectAvaterMachineApi());
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
	}

	public void OnClickedCloseButton()
	{
		UIManager.CloseOverlay("Overlay");
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0f, 1f, false);
	}

	private IEnumerator connectAvaterMachineApi()
	{
		// Stays 0 when no button is selected, and the same 0 later skips the item-count update.
		int useItemID = 0;
		if (this.selectButton != null)
		{
			useItemID = this.selectButton.itemParam.id;
		}
		AvatarMachineData aData = FactoryRecipeListMenu.aMachineData;
		UIManager.ConnectingMask(true);
		Debug.Log("アバター製造機:ID" + aData.serverMachineID + "レシピＩＤ：" + this.rIndexData.id);
		yield return UIManager.SetCoroutine(ModelManager.MenuDataModel.StartProduction(ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, aData.serverMachineID, this.rIndexData.id, true, useItemID, delegate(StartProductionResponseParam res)
		{
			Debug.Log("アバター製造機ID:" + aData.serverMachineID);
			aData.recipeID = this.rIndexData.id;
			aData.setActionTime(res.product_cost);
			UserParam uParam = ModelManager.UserDataModel.uParam;
			uParam.magic_stone = res.magic_stone;
			uParam.aether = res.aether;
			uParam.dark_aether = res.dark_aether;
			uParam.gold = res.gold;
			DefaultHeader.HeaderUpdate();
			FactoryMenu.updateEtherSlider();
			int num = res.materials.Length;
			for (int i = 0; i < num; i++)
			{
				UserMaterialParam userMaterialParam = res.materials[i];
				// Overwrites held counts for only the materials the reply lists.
				ModelManager.UserDataModel.materialDic[userMaterialParam.material_id].number = userMaterialParam.number;
			}
			UIManager.LoadOverlay("PopUpMenu", "Overlay", new Action<GameObject>(this.callBack_popUp_start), false);
			UIManager.ConnectingMask(false);
			// The used item's entry is found by casting its id to UserItemType and takes the count
			// from the reply.
			if (useItemID != 0)
			{
				UserItemParam userItemParam = ModelManager.UserDataModel.itemDic[(UserItemType)useItemID];
				userItemParam.number = res.item_number;
			}
		}));
		yield return 0;
		yield break;
	}

	/// <summary>
	/// Fills the popup with the recipe name, hides the footer and clears its back-button callback.
	/// </summary>
	public void callBack_popUp_start(GameObject obj)
	{
		MstRecipe mstRecipe = ModelManager.MasterDataModel.GetMstRecipe(this.rIndexData.id);
		obj.GetComponent<PopUpMenu>().setPopMenu(new PopUpMenu.closeFunc(this.callBack_closePopUp_start), mstRecipe.name + "\n\nの製造を開始しました", "閉じる", true, 350);
		UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
		UIManager.ClearButtonCallback(FooterBase.FooterButtonEnum.Back);
	}

	/// <summary>
	/// Re-enables factory object taps and destroys the overlay.
	/// </summary>
	public void callBack_closePopUp_start()
	{
		FactoryObjectBase.objectTapEnable = true;
		UIManager.DestroyOverlay("Overlay");
	}
}
