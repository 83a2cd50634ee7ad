/*
 * Shows one search item's icon, name and owned count as a button and, when tapped, hands itself to
 * the menu above it that handles the choice. That menu fills it with setData_recipe and then
 * toggles setEnable and isSelectButton; the chosen item is read back from itemParam.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アイテム1つ分のボタン（アバター製造時に使うサーチアイテムの選択）
/// アイコン・名前・所持数を出し、選ばれているときは選択マークを出す
/// </summary>
public class ItemShopButton : MonoBehaviour
{
	[SerializeField]
	UISprite iconSprite;		// アイテムアイコン
	[SerializeField]
	UILabel nameLabel;			// アイテム名
	[SerializeField]
	UILabel numberLabel;		// 所持数
	[SerializeField]
	GameObject selectMark;		// 選択中マーク

	public UserItemParam itemParam;	// 表示中のアイテム

	// レシピ製造用のアイテムを設定
	public void setData_recipe(UserItemParam param)
	{
		itemParam = param;
		// A null item is still stored, but the icon and labels keep whatever they showed before.
		if (param == null)
		{
			return;
		}
		iconSprite.spriteName = UserItemParam.GetFileName(param.itemType);
		nameLabel.text = param.name;
		numberLabel.text = "×" + param.number;
		isSelectButton(false);
	}

	// 押せるかどうか
	public void setEnable(bool enable)
	{
		GetComponent<UIButton>().isEnabled = enable;
	}

	// 選択状態の切り替え
	public void isSelectButton(bool select)
	{
		selectMark.SetActive(select);
	}

	// タップで親のメニューに選択を伝える
	void OnClick()
	{
		RecipeItemSelectMenu selectMenu = NGUITools.FindInParents<RecipeItemSelectMenu>(gameObject);
		if (selectMenu != null)
		{
			selectMenu.OnClickedSelectButton(this);
			return;
		}
		RecipeCheckMenu checkMenu = NGUITools.FindInParents<RecipeCheckMenu>(gameObject);
		if (checkMenu != null)
		{
			checkMenu.selectItemButton(this);
		}
	}
}
