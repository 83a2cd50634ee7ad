/*
 * Fills a dungeon challenge panel with tabs for item-use buttons, first-clear rewards, rare and
 * normal drops, and a fourth tab that shows either event clear bonuses or details for item 19.
 * setUp reads the dungeon's master record and decides whether it is an event dungeon. It then
 * waits in turn on the material, map and recipe fetches, and only after that calls getItemNum,
 * which reads those stored results to find owned counts. Each reward slot is a DropItemIcon, which
 * takes its sprite name from the static helpers. For material type 6 it starts
 * createEventMedalIcon, which loads a texture and swaps the sprite for a sized UITexture.
 * onPressTab swaps the active and inactive child sprites between the old tab and the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonChallangeTabManager : MonoBehaviour {

	/// <summary>
	/// Tab that is shown as active now; onPressTab reads it on the first press, so it has to be set
	/// before then.
	/// </summary>
	[SerializeField]private GameObject activeTagObj;// アクティブなやつ
	/// <summary>
	/// Filled from the first slot onward by setUp; only buttons whose setButtonData returns true
	/// take a slot.
	/// </summary>
	[SerializeField]private DungeonChallangeItemButton[] useItemButtons;
	[SerializeField]private DungeonChallangeItemButton useEventItemButtons;

	[SerializeField]private DropItemIcon[] firstPresentIcons;
	/// <summary>
	/// Shown when setUp is called with isClear true.
	/// </summary>
	[SerializeField]private GameObject initItemClearFlag;// 入手済みクリアフラグ

	[SerializeField]private DropItemIcon[] rareDropItems;
	[SerializeField]private FactoryMaterialIcon[] dropMaterials;

	// いべんとだんじょんよう
	[SerializeField]private GameObject tab4_normalObj;
	[SerializeField]private GameObject tab4_eventObj;
	[SerializeField]private UILabel[] tab4_labels;
	[SerializeField]private UILabel eventItemCntLabel;
	[SerializeField]private UILabel eventItemTextLabel;
	[SerializeField]private DropItemIcon[] clearBonusItems;

	/// <summary>
	/// Set by setUp's fetches; getItemNum reads it for MATERIAL counts.
	/// </summary>
	private MaterialPageParam materialArray;
	private RecipeParam[] recipeArray;
	private MapGenreParam[] mapArray;

	/// <summary>
	/// Slot positions indexed by the same counter as useItemButtons; applied only in event
	/// dungeons.
	/// </summary>
	private Vector2[] itemButtonPos = new Vector2[]
	{
		new Vector2(-175.0f,0.0f),
		new Vector2(-57.0f,0.0f),
		new Vector2(61.0f,0.0f),
		new Vector2(178.0f,0.0f),
	};

	void Start () {
	
	}

	void Update () {
	
	}

	/// <summary>
	/// Coroutine that builds the whole panel for one dungeon; if the dungeon id is not in master
	/// data it logs and stops before touching any widget.
	/// </summary>
	public IEnumerator setUp(int dungeonID,bool isClear)
	{
		int cnt = 0;
		bool isEventDungeon = false;// 通常
		var mDungeon = ModelManager.MasterDataModel.GetMstDungeon(dungeonID);
		if(mDungeon == null)
		{
			Debug.LogError("存在しないダンジョンID" + dungeonID);
			yield break;
		}

		// Integer division takes the leading digit of an eight-digit id, e.g. 80000123 / 10000000
		// = 8 makes it an event candidate, while 70000123 gives 7 and stays normal.
		if(mDungeon.id / 10000000 == 8)
		{
			Debug.Log("いべんとだ！");
			isEventDungeon = true;
			// The event layout is kept only when master item 19 exists and is for sale; otherwise
			// the dungeon falls back to the normal layout.
			var mItem = ModelManager.MasterDataModel.GetMstItem(19);
			if(mItem != null)
			{
				if(!mItem.for_sale)
				{
					Debug.Log("イベントアイテム売ってない");
					isEventDungeon = false;
				}
			}
			else
			{
				// おかしい、イベントデータはできているのにイベントアイテムがデータにない
				isEventDungeon = false;
			}
		}

		// --- アイテム消費ボタン ---
		useEventItemButtons.gameObject.SetActive(isEventDungeon);
		if(isEventDungeon)
		{
			useEventItemButtons.setButtonData(UserItemType.EVENT_TURBO,false);

		}
		
		// Walks UserItemType upward from RARE_DROP_TURBO while its int value is below 5. Only
		// created buttons advance cnt, so buttons fill from the first slot with no gaps. The loop
		// stops once every button has a slot.
		for(UserItemType i = UserItemType.RARE_DROP_TURBO; 
			(int)i < 5; i++)
		{
			bool isCreate = useItemButtons[cnt].setButtonData(i,isEventDungeon);
			if(isCreate)
			{
				if(isEventDungeon)
				{
					// Uses cnt before it is incremented, so the k-th created button moves to
					// itemButtonPos[k].
					useItemButtons[cnt].transform.localPosition = itemButtonPos[cnt];
				}
				
				cnt ++;
				if(cnt >= this.useItemButtons.Length)
				{
					break;
				}
			}
		}
		
		// --- 埋まっているかどうかわからないマテリアル、レシピ、マップ取得 ---
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetMaterials(ModelManager.UserDataModel.uParam.id,
		                                        ModelManager.UserDataModel.uParam.token,
		                                        (res) =>
		 										{
													// Each fetch is waited on with yield return before
													// the next starts, so materials, maps and recipes
													// are all stored before any getItemNum call below.
													materialArray = res;
												}));
	
		// マップ
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetMaps(
				(res) =>
				{
					mapArray = res.map_info;
				}));
		
		// レシピ
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.GetRecipes(
				ModelManager.UserDataModel.uParam.id,
		        ModelManager.UserDataModel.uParam.token,
				1,
		        (res) =>
				{
					recipeArray = res.recipes;
				}));
		
		// --- 初回ボーナス ---
		this.initItemClearFlag.SetActive(isClear);
		// ３つあります
		MstDungeonDropItem[] drops = mDungeon.init_clear_items;
		int len = drops.Length;
		for(int i = 0; i < len; i ++)
		{
			cnt = getItemNum(drops[i].type,drops[i].id);
			firstPresentIcons[i].setIcon(drops[i].type,drops[i].id,64,cnt);
		}
		for(int i = len; i < this.firstPresentIcons.Length; i ++)
		{
			firstPresentIcons[i].setVisible(false);
		}

		// --- 半額ドロップアイテム ---
		MstDungeonDropItem[] Drops = mDungeon.rare_drops;
		len = Drops.Length;
		for(int i = 0; i < len; i ++)
		{
			cnt = getItemNum(Drops[i].type,Drops[i].id);
			rareDropItems[i].setIcon(Drops[i].type,Drops[i].id,54,cnt);
		}
		for(int i = len; i < this.rareDropItems.Length; i ++)
		{
			rareDropItems[i].setVisible(false);
		}

		// --- 通常ドロップアイテム ---
		Drops = mDungeon.normal_drops;
		// Normal drops show the material from master data without a count, and unused slots are
		// deactivated entirely rather than blanked.
		len = Drops.Length;
		for(int i = 0; i < len; i ++)
		{
			var mMat = ModelManager.MasterDataModel.GetMstMaterial(Drops[i].id);
			dropMaterials[i].setIcon(mMat,false);
		}
		for(int i = len; i < this.dropMaterials.Length; i ++)
		{
			dropMaterials[i].gameObject.SetActive(false);
		}

		// -- いべんと用に４つめのタブ作る ---
		tab4_eventObj.SetActive(isEventDungeon);
		// Exactly one of the two fourth-tab layouts is active, chosen by the final isEventDungeon
		// value.
		tab4_normalObj.SetActive(!isEventDungeon);

		if(isEventDungeon)
		{
			// Event dungeons list their clear bonuses here in the same fill-then-blank way as the
			// other reward rows.
			drops = mDungeon.clear_items;
			len = drops.Length;
			for(int i = 0; i < len; i ++)
			{
				cnt = getItemNum(drops[i].type,drops[i].id);
				clearBonusItems[i].setIcon(drops[i].type,drops[i].id,64,cnt);
			}
			for(int i = len; i < this.clearBonusItems.Length; i ++)
			{
				clearBonusItems[i].setVisible(false);
			}
			// Every fourth-tab label gets the same fixed text; the normal branch below writes a
			// different fixed text.
			len = tab4_labels.Length;
			for(int i = 0; i < len; i ++)
			{
				tab4_labels[i].text = "毎回";
			}
		}
		else
		{
			// Normal dungeons show item 19's message and owned count. If the item is missing from
			// master data, the normal object is also hidden, so the fourth tab shows neither
			// layout.
			var mItem = ModelManager.MasterDataModel.GetMstItem(19);
			if(mItem != null)
			{
				// いべんと
				eventItemTextLabel.text = mItem.message;
				eventItemCntLabel.text = getItemNum(PresentType.ITEM,19).ToString();
				len = tab4_labels.Length;
				for(int i = 0; i < len; i ++)
				{
					tab4_labels[i].text = "他";
				}
			}
			else
			{
				// いべんと
				tab4_normalObj.SetActive(false);
				Debug.Log("イベントアイテムなし2");
			}
		}

		yield return 0;
	}

	// PresentTypeによって個数のとりかたが違う
	public int getItemNum(PresentType _type,int id)
	{
		int num = 0;
		switch(_type)
		{
		case PresentType.MATERIAL:
			foreach(UserMaterialParam mat in this.materialArray.materials)
			{
				if(mat.material_id == id)
				{
					num = mat.number;
					break;
				}
			}
			break;
		case PresentType.RECIPE:
			foreach(var recipe in this.recipeArray)
			{
				if(recipe.id == id && recipe.has)
				{
					// 所持数はわからないのでとりあえず
					num = 1;
				}
			}
			break;

		case PresentType.MAP:
			foreach(var gMap in this.mapArray)
			{
				for(int i = 0; i < gMap.maps.Length; i ++)
				{
					if(gMap.maps[i].map_id == id)
					{
						num = gMap.maps[i].count;
					}
				}
			} 
			break;
		case PresentType.ITEM:
			var itemDic  = ModelManager.UserDataModel.itemDic;
			if( itemDic.ContainsKey((UserItemType)id))
			{
				num = itemDic[(UserItemType)id].number;
			}
			break;
		}

		return num;
	}

	//　タブ押されたとき
	public void onPressTab(GameObject obj)
	{
		string activeSpriteName = "activeTab";
		string nonActiveSpriteName = "nonActiveTab";

		if(this.activeTagObj == obj)
		{
			//　既に押されてるのと一緒の場合
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Select,0,1);
		// 前にアクティブ
		this.activeTagObj.transform.FindChild(activeSpriteName).gameObject.SetActive(false);
		this.activeTagObj.transform.FindChild(nonActiveSpriteName).gameObject.SetActive(true);
		
		// 今押したの
		obj.transform.FindChild(activeSpriteName).gameObject.SetActive(true);
		obj.transform.FindChild(nonActiveSpriteName).gameObject.SetActive(false);
		
		this.activeTagObj = obj;
	}

	// 素材の画像とかを文字列で返す
	static public string getIconSpriteName(PresentType type,int id)
	{
		string str = string.Empty;
		
		switch(type)
		{
		case PresentType.GOLD:
			str = "shop_item_icon_02";
			break;
			
		case PresentType.MAJIN_POINT:
			str = "shop_item_icon_01";
			break;
			
		case PresentType.MAGIC_STONE:
			str = "makoseki001";
			break;
			
		case PresentType.MATERIAL:
			var mat = ModelManager.MasterDataModel.GetMstMaterial(id);
			str = getMaterialSpriteName((MaterialType)mat.type);
			break;
		case PresentType.RECIPE:
			str = "quest_icon_recipe";
			break;
			
		case PresentType.MAP:
			var map = ModelManager.MasterDataModel.GetMstMap(id);
			var genre = ModelManager.MasterDataModel.GetMstMapGenre(map.map_genre);
			str = getMapSpriteName((int)genre.quest_genre);
			break;
		}
		
		return str;
	}
	
	/// <summary>
	/// Only KEY and EVENT have names; any other material type gives an empty string.
	/// </summary>
	static public string getMaterialSpriteName(MaterialType mType)
	{
		string str = string.Empty;
		
		switch(mType)
		{
		case MaterialType.KEY:
			str = "work_material_jewel";
			break;
		case MaterialType.EVENT:
			str = "work_material_medal";
			break;
		}
		
		return str;
	}
	
	/// <summary>
	/// Ids 2 to 7 append their own two-digit number, while ids 0, 1 and 8 to 15 append 01. Any
	/// other id returns the bare prefix: 3 gives quest_icon_map03, 12 gives quest_icon_map01 and 20
	/// gives quest_icon_map.
	/// </summary>
	static public string getMapSpriteName(int mapIconId)
	{
		string retName = "quest_icon_map";
		switch(mapIconId)
		{
		case 0:
		case 1:
			retName += "01";
			break;
		case 2:
			retName += "02";
			break;
			
		case 3:
			retName += "03";
			break;
			
		case 4:
			retName += "04";
			break;
			
		case 5:
			retName += "05";
			break;

		case 6:
			retName += "06";
			break;

		case 7:
			retName += "07";
			break;

		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
			retName += "01";
			break;
		}
		return retName;
	}

	/// <summary>
	/// Creates a sibling UITexture at the sprite's position and depth, then waits for the texture
	/// asset to load. It scales the texture to the requested width, or to the sprite's width when
	/// size is 0 or below, keeping its aspect ratio, and then hides the original sprite.
	/// </summary>
	static public IEnumerator createEventMedalIcon(MstMaterial mMat,
	                                               UISprite iconSprite,
	                                               int size = -1,
	                                               bool isMissing = false)
	{
		UITexture iconUITexture = null;
		var obj = new GameObject("UITextureIcon");
		iconUITexture = obj.AddComponent<UITexture>();
		obj.transform.parent = iconSprite.transform.parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = iconSprite.transform.localPosition;
		iconUITexture.depth = iconSprite.depth;
		
		Texture iconTex = null;
		
		// ファイル名を決める
		if(string.IsNullOrEmpty(mMat.file))
		{
			Debug.LogError(mMat.name + "のファイル名が指定されてません");
		}
		
		// Rarity is padded to two digits, so file x at rarity 3 loads asset EventMedal_x_03, or
		// EventMedal_x_03_off when isMissing is true.
		string fileName = mMat.file + "_" + mMat.rarity.ToString("00");
		if(isMissing)
			fileName += "_off";
		
		string firstPath = "EventMedal_";
		string filePath = firstPath + fileName;

		yield return AssetBundleManager.LoadAssetStartEX(filePath,(ab) =>
		                                                 {
			//ここでテクチャ取得
			iconTex = ab as Texture;
		});
		
		iconUITexture.mainTexture = iconTex;
		// The position is saved here and written back after SetRect, so only the size changes.
		Vector3 lPos = iconSprite.transform.localPosition;
		
		float widthRate = 0.0f;
		if(size > 0)
		{
			// Example: size 64 with a 128x96 texture gives a rate of 0.5 and a 64x48 rect.
			widthRate = (float)size / iconTex.width;
		}
		else
		{
			widthRate = (float)iconSprite.width / iconTex.width;
		}

		UIRect rect = iconUITexture.GetComponent<UIRect>();
		rect.SetRect(
			0.0f,
			0.0f,
			iconTex.width * widthRate,
			iconTex.height * widthRate);
		
		obj.transform.localPosition = lPos;
		iconSprite.gameObject.SetActive(false);

		yield break;
	}

	//　ドロップ取得素材のアイコン文字情報など
	[System.Serializable]
	private class DropItemIcon
	{
		/// <summary>
		/// Inspector-set widgets for one reward slot; setVisible allows cntLabel to be null.
		/// </summary>
		[SerializeField]private UILabel nameLabel;
		[SerializeField]private UILabel cntLabel;
		[SerializeField]private UISprite iconSprite;
		
		/// <summary>
		/// Whatever isVisible is, the name label always gets the fixed placeholder text and is
		/// centred at x 165, so this is used to mark an empty slot.
		/// </summary>
		public void setVisible(bool isVisible)
		{
			if(this.cntLabel != null)
			{
				this.cntLabel.gameObject.SetActive(isVisible);
			}
			
			this.iconSprite.gameObject.SetActive(isVisible);
			this.nameLabel.text = "なし";
			this.nameLabel.pivot = UIWidget.Pivot.Center;
			this.nameLabel.transform.localPosition = new Vector3(165f,0f,0f);
		}
		
		//　素材の個数指定無し=-1
		public void setIcon(PresentType _type,int id,int size,int num = -1)
		{
			// サイズ指定あったほうがいいのでテクスチャで指定の時するやつやってみる
			bool isTexture = false;

			// Sets the icon first, then the labels. num -1 leaves the count label untouched.
			MstMaterial mat = null;// マテリアルの場合、すでに作ってあるのでそれ取っとく
			if(_type == PresentType.MATERIAL)
			{
				mat = ModelManager.MasterDataModel.GetMstMaterial(id);
				if(mat == null)
				{
					Debug.Log("知らないデータがセットされています" + id);
				}
				
				// Material type 6 switches to the texture path instead of an atlas sprite.
				if(mat.type == 6)
				{
					// メダル
					isTexture = true;
				}
			}

			if(isTexture)
			{
				// イベントメダルアイコン作成
				// あと回
				ModelManager.SetCoroutine(DungeonChallangeTabManager.createEventMedalIcon(mat,this.iconSprite,size));
			}
			else
			{
				// スプライト
				string spriteName = DungeonChallangeTabManager.getIconSpriteName(_type,id); 
				this.iconSprite.spriteName = spriteName;
	
				var lPos = iconSprite.transform.localPosition;
	
				UISpriteData atlasSp = this.iconSprite.GetAtlasSprite();
				UIRect rect = this.iconSprite.GetComponent<UIRect>();
				// Scales the atlas sprite to the requested width and keeps its aspect, e.g. size
				// 64 on a 128x128 sprite gives a rate of 0.5 and a 64x64 rect.
				float widthRate = (float)size / atlasSp.width;
				rect.SetRect(
					0.0f,
					0.0f,
					atlasSp.width * widthRate,
					atlasSp.height * widthRate);
	
				this.iconSprite.transform.localPosition = lPos;
		}
			
			// GOLD, MAJIN_POINT and MAGIC_STONE put id into the name as an amount and hide the
			// count. MATERIAL, RECIPE and MAP take their name from master data. Any other type,
			// ITEM included, logs an error and blanks the slot.
			switch(_type)
			{
			case PresentType.GOLD:
				this.nameLabel.text = id.ToString() + "グラ";
				// 個数なし
				this.disableNum();
				break;
				
			case PresentType.MAJIN_POINT:
				this.nameLabel.text = id.ToString() + "ポイント";
				// 個数なし
				this.disableNum();
				break;
				
			case PresentType.MAGIC_STONE:
				this.nameLabel.text = "魔光石" + id.ToString() + "個";
				// 個数なし
				this.disableNum();
				break;
				
			case PresentType.MATERIAL:
				var material = ModelManager.MasterDataModel.GetMstMaterial(id);
				this.nameLabel.text = material.name;
				if(num >= 0)
				{
					this.cntLabel.text = num.ToString();
				}
				break;
			case PresentType.RECIPE:
				var re = ModelManager.MasterDataModel.GetMstRecipe(id);
				this.nameLabel.text = re.name;
				if(num >= 0)
				{
					this.cntLabel.text = num.ToString();
				}
				break;
			case PresentType.MAP:
				var m = ModelManager.MasterDataModel.GetMstMap(id);
				var genre = ModelManager.MasterDataModel.GetMstMapGenre(m.map_genre);
				this.nameLabel.text = m.name;
				if(num >= 0)
				{
					this.cntLabel.text = num.ToString();
				}
				break;
			default:
				Debug.LogError("存在しないタイプ : " + _type + "id : " + id);
				this.setVisible(false);
				break;
			}
		}
		
		/// <summary>
		/// Hides the count and moves the name label to y 0 while keeping its x.
		/// </summary>
		void disableNum()
		{
			this.cntLabel.gameObject.SetActive(false);
			Vector3 pos = this.nameLabel.transform.localPosition;
			pos.y = 0.0f;
			this.nameLabel.transform.localPosition = pos;
		}
	}	
}
