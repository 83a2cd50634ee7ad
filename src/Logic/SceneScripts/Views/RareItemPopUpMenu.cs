/*
 * Shows up to three rare drops of a dungeon, each with an icon, a name and how many the user
 * holds. SetRareItemData reads the dungeon's master record. For each slot it shows either a
 * material icon or a map sprite chosen by SetMapIcon, and takes counts from the material and
 * map-genre arrays the caller passes. The close button plays a cancel sound and closes the
 * overlay.
 */
using UnityEngine;

public class RareItemPopUpMenu : UIBase
{
	[SerializeField]
	private GameObject[] materialObjects;

	[SerializeField]
	private FactoryMaterialIcon[] materialIcons;

	[SerializeField]
	private UISprite[] mapIcons;

	[SerializeField]
	private UILabel[] rareItemTexts;

	[SerializeField]
	private UILabel[] haveItemNumTexts;

	public override System.Collections.IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		this.Initialized = true;
		yield break;
	}

	public void OnClickCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0f, 1f, false);
		UIManager.CloseOverlay("Overlay");
	}

	public void SetRareItemData(int dungeonID, UserMaterialParam[] materialParam, MapGenreParam[] mapGenreParam)
	{
		// An id of -1 leaves every slot as the prefab set it.
		if (dungeonID != -1)
		{
			MstDungeon mstDungeon = ModelManager.MasterDataModel.GetMstDungeon(dungeonID);
			Debug.Log("MstDungeon *********** " + mstDungeon.rare_drops.Length);
			// Three fixed slots, so each serialized array needs at least three entries; slots past
			// the dungeon's drop count are hidden.
			for (int i = 0; i < 3; i++)
			{
				if (i < mstDungeon.rare_drops.Length)
				{
					Debug.Log("RareType ****** " + mstDungeon.rare_drops[i].type);
					if (mstDungeon.rare_drops[i].type == PresentType.MATERIAL)
					{
						MstMaterial mstMaterial = ModelManager.MasterDataModel.GetMstMaterial(mstDungeon.rare_drops[i].id);
						this.materialIcons[i].gameObject.SetActive(true);
						this.mapIcons[i].gameObject.SetActive(false);
						this.materialIcons[i].setIcon(mstMaterial, false);
						this.rareItemTexts[i].text = mstMaterial.name;
						// Shows "0" unless a matching material entry is found; if several entries
						// match, the last one wins.
						this.haveItemNumTexts[i].text = "0";
						for (int j = 0; j < materialParam.Length; j++)
						{
							if (mstMaterial.id == materialParam[j].material_id)
							{
								this.haveItemNumTexts[i].text = materialParam[j].number.ToString();
							}
						}
					}
					else if (mstDungeon.rare_drops[i].type == PresentType.MAP)
					{
						MstMap mstMap = ModelManager.MasterDataModel.GetMstMap(mstDungeon.rare_drops[i].id);
						MstMapGenre mstMapGenre = ModelManager.MasterDataModel.GetMstMapGenre(mstMap.map_genre);
						this.materialIcons[i].gameObject.SetActive(false);
						this.mapIcons[i].gameObject.SetActive(true);
						this.SetMapIcon((int)mstMapGenre.quest_genre, this.mapIcons[i]);
						this.rareItemTexts[i].text = mstMap.name;
						// The held count sums nothing; it shows the last map entry across all
						// genres whose id matches.
						this.haveItemNumTexts[i].text = "0";
						for (int k = 0; k < mapGenreParam.Length; k++)
						{
							for (int l = 0; l < mapGenreParam[k].maps.Length; l++)
							{
								if (mstMap.id == mapGenreParam[k].maps[l].map_id)
								{
									this.haveItemNumTexts[i].text = mapGenreParam[k].maps[l].count.ToString();
								}
							}
						}
					}
				}
				else
				{
					// A drop whose type is neither MATERIAL nor MAP leaves its slot unchanged,
					// while a slot with no drop is hidden.
					this.materialObjects[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Builds the sprite name from a fixed prefix and two digits taken from the quest genre.
	/// </summary>
	private void SetMapIcon(int id, UISprite mapIcon)
	{
		string text = "quest_icon_map";
		Debug.Log(string.Concat(new object[]
		{
			"QuestGenre ******** ",
			id,
			" *** ",
			(QuestGenre)id
		}));
		// Genres 2 through 7 use their own number, for example 5 gives quest_icon_map05. Genres 0,
		// 1 and 8 through 15 use 01. Any other value leaves the bare prefix.
		switch (id)
		{
		case 0:
			text += "01";
			break;
		case 1:
			text += "01";
			break;
		case 2:
			text += "02";
			break;
		case 3:
			text += "03";
			break;
		case 4:
			text += "04";
			break;
		case 5:
			text += "05";
			break;
		case 6:
			text += "06";
			break;
		case 7:
			text += "07";
			break;
		case 8:
			text += "01";
			break;
		case 9:
			text += "01";
			break;
		case 10:
			text += "01";
			break;
		case 11:
			text += "01";
			break;
		case 12:
			text += "01";
			break;
		case 13:
			text += "01";
			break;
		case 14:
			text += "01";
			break;
		case 15:
			text += "01";
			break;
		}
		mapIcon.spriteName = text;
	}
}
