/*
 * Runs the quest result screen. InitMenu fills the quest title, character sprite, level,
 * experience, HP, defence, money, point and drop icons from the before and after character params
 * and the end-game response, then writes the new gold and point totals into the user model.
 * StartAnim starts a coroutine that waits one second, starts the digit roll of the new money and
 * point totals in Update, and fills the experience gauge, spawning a level-up effect each time the
 * gauge becomes full. A click after StartAnim sets isSkip, which stops the rolls and the gauge
 * loops, and SkipAnim writes the final values at once. The next button appears once both rolls are
 * marked finished.
 */
using UnityEngine;
using System.Collections;

using Random = UnityEngine.Random;

public class FirstResult : MonoBehaviour 
{
	[SerializeField] UILabel QuestNameLabel;

	[SerializeField] UISprite ExpSprite;

	[SerializeField] UILabel LevelLabel;

	[SerializeField] UILabel ExpLabel;

	[SerializeField] UILabel NextExpLabel;

	[SerializeField] UILabel BeforeHpLabel;
	
	[SerializeField] UILabel AfterHpLabel;

	[SerializeField] UILabel BeforeDefenceLabel;
	
	[SerializeField] UILabel AfterDefenceLabel;

	[SerializeField] UILabel BeforeMoneyLabel;

	[SerializeField] UILabel AfterMoneyLabel;

	[SerializeField] UILabel BeforePointLabel;
	
	[SerializeField] UILabel AfterPointLabel;

	[SerializeField] UISprite CharaSprite;

	[SerializeField] TweenAlpha alphaObject;

	[SerializeField] TweenPosition tpFirst;
	
	[SerializeField] UILabel levelUpLabel;
	
	[SerializeField] GameObject levelUpAnim;
	
	[SerializeField] GameObject levelUpAnimContainer;

	[SerializeField] FactoryMaterialIcon[] materialIcons;

	[SerializeField] GameObject nextButton;

	/// <summary>
	/// Seconds each digit keeps rolling before it locks to its final value; the money and point
	/// rolls share it.
	/// </summary>
	[SerializeField] float numberRollTime;

	/// <summary>
	/// The four rare-drop arrays are parallel, one entry per slot; InitMenu indexes slots 0 to 2.
	/// </summary>
	[SerializeField] GameObject[] rareItemObjects;
	[SerializeField] FactoryMaterialIcon[] rareItemIconsForFactory;
	[SerializeField] UISprite[] rareItemIconsForMap;
	[SerializeField] UILabel[] rareItemTexts;

	private EndGameResponseParam LastResult;

	private UserCharacterParam beforeCharacterParam;

	private UserCharacterParam afterCharacterParam;
	
	private GameObject levelUpAnimObject;

	private bool isEndAnim = false;

	private bool isFirstLevelUp = false;

	/// <summary>
	/// Digit count of the final gold total, e.g. 4521 gives 4; the roll ends when nowMoneyLength
	/// reaches it.
	/// </summary>
	private int moneyRandLength;

	private int genieRandLength;

	/// <summary>
	/// Number of rightmost digits already locked to the final gold value.
	/// </summary>
	private int nowMoneyLength;

	private int nowGenieLength;

	private int nowMoneyResult;

	private int nowGenieResult;

	private bool isMoneyAnimation;

	private bool isGenieAnimation;

	private bool isMoneyAnimeFinish;

	private bool isGenieAnimeFinish;

	private float moneyWaitTime;

	private float genieWaitTime;
	
	/// <summary>
	/// Once set by a click it stays true, so the rolls, the gauge loops and the skip itself all
	/// stop for the rest of this screen.
	/// </summary>
	private bool isSkip = false;
	
	/// <summary>
	/// Makes the level-up voice play at most once, whether it comes from the gauge coroutine or
	/// from SkipAnim.
	/// </summary>
	private bool onece = false;
	
	void Start()
	{
		// Start hides every material icon, so icons shown by InitMenu stay visible only if
		// InitMenu runs after Start.
		onece = false;
		for (int i = 0; i < materialIcons.Length; i++)
		{
			materialIcons[i].gameObject.SetActive(false);
		}
	}
	
	void Update()
	{
		if (isMoneyAnimation && !isSkip)
		{
			// This return leaves the whole Update for this frame, so the point roll, the button
			// check and the skip check resume on the next frame.
			if (nowMoneyLength == moneyRandLength)
			{
				isMoneyAnimation = false;
				isMoneyAnimeFinish = true;
				return;
			}

			// Random number with the same digit count as the total. With 4 digits, Range(1001,
			// 9999) on ints gives 1001 to 9998.
			int goldRand = Random.Range((int)Mathf.Pow(10, moneyRandLength-1) + 1, (int)Mathf.Pow(10, moneyRandLength) - 1);
			// Dividing by 10^locked drops as many random digits as are locked. E.g. gold 4521 with
			// one locked digit: a random 7384 becomes 738, goldMod is 4521 % 10 = 1, and the label
			// shows "7381".
			goldRand = goldRand / (int)Mathf.Pow(10, nowMoneyLength);
			int goldMod = nowMoneyResult % (int)Mathf.Pow(10, nowMoneyLength);
			if (nowMoneyLength == 0)
			{
				AfterMoneyLabel.text = "" + goldRand;
			}
			else 
			{
				AfterMoneyLabel.text = "" + goldRand + "" + goldMod;
			}

			moneyWaitTime += Time.deltaTime;
			// After numberRollTime seconds one more digit locks; once all are locked the exact
			// total is shown, and the next frame marks the roll finished.
			if (moneyWaitTime >= numberRollTime)
			{
				nowMoneyLength++;
				moneyWaitTime = 0.0f;

				if (nowMoneyLength == moneyRandLength)
				{
					AfterMoneyLabel.text = nowMoneyResult.ToString();
				}
			}
		}

		// Same digit roll as the money block above, applied to the point total and
		// AfterPointLabel.
		if (isGenieAnimation && !isSkip)
		{
			if (nowGenieLength == genieRandLength)
			{
				isGenieAnimation = false;
				isGenieAnimeFinish = true;
				return;
			}
			
			int genieRand = Random.Range((int)Mathf.Pow(10, genieRandLength-1) + 1, (int)Mathf.Pow(10, genieRandLength) - 1);
			genieRand = genieRand / (int)Mathf.Pow(10, nowGenieLength);
			int genieMod = nowGenieResult % (int)Mathf.Pow(10, nowGenieLength);
			if (nowGenieLength == 0)
			{
				AfterPointLabel.text = "" + genieRand;
			}
			else 
			{
				AfterPointLabel.text = "" + genieRand + "" + genieMod;
			}

			genieWaitTime += Time.deltaTime;
			if (genieWaitTime >= numberRollTime)
			{
				nowGenieLength++;
				genieWaitTime = 0.0f;

				if (nowGenieLength == genieRandLength)
				{
					AfterPointLabel.text = nowGenieResult.ToString();
				}
			}
		}

		// The button appears only when both rolls are finished, either naturally or through a
		// skip.
		if (isMoneyAnimeFinish && isGenieAnimeFinish)
		{
			nextButton.SetActive(true);
		}
		
		// The skip needs StartAnim to have run (isEndAnim) and fires only once, because isSkip is
		// never cleared.
		if (isEndAnim && !isSkip && Input.GetMouseButtonDown(0))
		{		
			Debug.Log("Skip *********** ");
			
			// スキップ（スキップし終わったらbuttonのenabledをtrueにする
			isSkip = true;
			// Marking both rolls finished lets the check above show the next button on the
			// following frame.
			isMoneyAnimation = false;
			isGenieAnimation = false;
			isMoneyAnimeFinish = true;
			isGenieAnimeFinish = true;
			
			SkipAnim();
		}
	}
	
	/// <summary>
	/// True only after InitMenu has received both non-null character params.
	/// </summary>
	public bool CheckData()
	{
		if (beforeCharacterParam != null && afterCharacterParam != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Must run before StartAnim. The before params drive the labels, and the end-game response
	/// gives the final gold and point totals and the drops.
	/// </summary>
	public void InitMenu(UserCharacterParam _before, UserCharacterParam _after, EndGameResponseParam _result)
	{
		alphaObject.PlayForward();
		
		beforeCharacterParam = _before;
		afterCharacterParam = _after;
		LastResult = _result;

		QuestNameLabel.text = GetQuestTitle(_result.quest_id);
		SetCharacterSprite(_result.user.character.character_id);

		LevelLabel.text = beforeCharacterParam.level.ToString();
		// The brackets are NGUI colour markup; "[-]" ends the colour.
		ExpLabel.text =  "[f0e608]" + beforeCharacterParam.exp.ToString() + "[-]";

		// Chooses the "to next level" value. If the new next_level_exp is 0 but current_level_exp
		// is above the old exp, it shows that gap. Otherwise a positive next_level_exp gives next
		// minus old exp, e.g. 300 - 150 = "150". A next_level_exp of 0 gives "0", and a negative
		// one leaves the label unchanged.
		if (afterCharacterParam.current_level_exp - beforeCharacterParam.exp > 0 && afterCharacterParam.next_level_exp == 0)
		{
			NextExpLabel.text = (afterCharacterParam.current_level_exp - beforeCharacterParam.exp).ToString();
		}
		else if (afterCharacterParam.next_level_exp > 0)
		{
			NextExpLabel.text = (afterCharacterParam.next_level_exp - beforeCharacterParam.exp).ToString();
		}
		else if (afterCharacterParam.next_level_exp == 0)
		{
			NextExpLabel.text = "0"; 
		}
		BeforeHpLabel.text = beforeCharacterParam.hp.ToString();
		AfterHpLabel.text = afterCharacterParam.hp.ToString();

		BeforeDefenceLabel.text = beforeCharacterParam.defense.ToString();
		AfterDefenceLabel.text = afterCharacterParam.defense.ToString();

		// The before values are read from the user model here, before lines further down overwrite
		// it with the new totals.
		BeforeMoneyLabel.text = ModelManager.UserDataModel.uParam.gold.ToString();
		AfterMoneyLabel.text = string.Empty;

		BeforePointLabel.text = ModelManager.UserDataModel.uParam.majin_point.ToString();
		AfterPointLabel.text = string.Empty;

		// Gauge share of the current level. E.g. exp 150, level start 100, next 200 gives
		// (150-100)/(200-100) = 0.5.
		ExpSprite.fillAmount = (((float)beforeCharacterParam.exp - (float)beforeCharacterParam.current_level_exp) / ((float)beforeCharacterParam.next_level_exp - (float)beforeCharacterParam.current_level_exp));

		nowMoneyResult = LastResult.user.gold;
		nowGenieResult = LastResult.user.majin_point;

		// Digit counts that set how many rolling steps Update takes for each total.
		moneyRandLength = LastResult.user.gold.ToString().Length;
		genieRandLength = LastResult.user.majin_point.ToString().Length;

		ModelManager.UserDataModel.uParam.gold = LastResult.user.gold;
		ModelManager.UserDataModel.uParam.majin_point = LastResult.user.majin_point;

		// ここからレアドロの入力
		bool isFound;
		MstDungeon dungeon = ModelManager.MasterDataModel.GetMstDungeon(_result.quest_id);
		MstDungeonDropItem[] questRareItems = dungeon.rare_drops;
		// Shows the first min(3, drop count) slot containers and hides the rest.
		for (int i = 0; i < 3; i++)
		{
			if (i < questRareItems.Length)
			{
				rareItemObjects[i].SetActive(true);
			}
			else
			{
				rareItemObjects[i].SetActive(false);
			}
		}

		// Slot index for the next found drop. A drop skipped by continue does not consume a slot,
		// so shown drops are packed from slot 0.
		int normalItemCount = 0;
		foreach (MstDungeonDropItem item in questRareItems)
		{
			Debug.LogError("puretype " + item.type);

			switch (item.type)
			{
			case PresentType.MATERIAL:
				MstMaterial material = ModelManager.MasterDataModel.GetMstMaterial(item.id);
				
				if (material == null)
				{
					// A continue inside the switch moves on to the next drop and skips the slot
					// increment below.
					continue;
				}

				isFound = false;
				int materialQuantity = 0;
				// A material counts as dropped only if the result holds the same id with a number
				// above 0; the first such entry gives the quantity.
				foreach (InventoryParam material_item in _result.materials)
				{
					if (material_item.id == item.id)
					{
						if (material_item.number > 0)
						{
							materialQuantity = material_item.number;
							isFound = true;
							break;
						}
					}
				}

				if (!isFound)
				{
					continue;
				}

				rareItemIconsForFactory[normalItemCount].gameObject.SetActive(true);
				rareItemIconsForMap[normalItemCount].gameObject.SetActive(false);

				rareItemIconsForFactory[normalItemCount].setIcon(material, false);
				rareItemTexts[normalItemCount].text = material.name + "\n×" + materialQuantity;
				break;
			// Recipes are shown without checking the result inventory, so every recipe drop takes
			// a slot.
			case PresentType.RECIPE:
				MstRecipe recipe = ModelManager.MasterDataModel.GetMstRecipe(item.id);
				rareItemIconsForFactory[normalItemCount].gameObject.SetActive(false);
				rareItemIconsForMap[normalItemCount].gameObject.SetActive(true);

				rareItemTexts[normalItemCount].text = recipe.name;
				rareItemIconsForMap[normalItemCount].spriteName = "quest_icon_recipe";

				// SetRect resizes the widget to the atlas sprite's size; the saved local position
				// is then restored so the icon stays in place.
				Vector3 iconMapPosition = rareItemIconsForMap[normalItemCount].transform.localPosition;
				UISpriteData spriteMapData = rareItemIconsForMap[normalItemCount].GetAtlasSprite();
				UIRect spriteRect = rareItemIconsForMap[normalItemCount].GetComponent<UIRect>();
				spriteRect.SetRect(0f, 0f, spriteMapData.width, spriteMapData.height);
				rareItemIconsForMap[normalItemCount].transform.localPosition = iconMapPosition;
				break;
			case PresentType.MAP:
				MstMap map = ModelManager.MasterDataModel.GetMstMap(item.id);
				if (map == null)
				{
					continue;
				}

				// The map's genre picks which map icon SetMapIcon uses.
				MstMapGenre mapType = ModelManager.MasterDataModel.GetMstMapGenre(map.map_genre);
				
				if (mapType == null)
				{
					continue;
				}

				isFound = false;
				int mapQuantity = 0;
				foreach (InventoryParam map_item in _result.maps)
				{
					if (map_item.id == item.id)
					{
						if (map_item.number > 0)
						{
							isFound = true;
							mapQuantity = map_item.number;
							break;
						}
					}
				}

				if (!isFound)
				{
					continue;
				}

				rareItemIconsForFactory[normalItemCount].gameObject.SetActive(false);
				rareItemIconsForMap[normalItemCount].gameObject.SetActive(true);

				SetMapIcon((int)mapType.quest_genre, rareItemIconsForMap[normalItemCount]);
				rareItemTexts[normalItemCount].text = map.name + "\n×" + mapQuantity;
				break;
			}
			normalItemCount++;
		}

		
		// Slots left without a found drop show "なし", centred at x = 200, with both icons hidden.
		for (int i = normalItemCount; i < 3; i++) 
		{
			rareItemIconsForFactory[i].gameObject.SetActive(false);
			rareItemIconsForMap[i].gameObject.SetActive(false);
			rareItemTexts[i].pivot = UIWidget.Pivot.Center;
			rareItemTexts[i].gameObject.transform.localPosition = new Vector3(200.0f, rareItemTexts[i].gameObject.transform.localPosition.y, rareItemTexts[i].gameObject.transform.localPosition.z);
			rareItemTexts[i].text = "なし";
		}

		// ここからマットの入力
		System.Collections.Generic.List<MstMaterial> material_list = new System.Collections.Generic.List<MstMaterial>();
		System.Collections.Generic.List<InventoryParam> inventory_list = new System.Collections.Generic.List<InventoryParam>();

		// Only the first six entries of the result materials are examined, by index, even if some
		// of them are skipped.
		for (int i = 0; i < _result.materials.Length; i++)
		{
			if (i < 6)
			{
				var isUseful = true;
				// Materials that are listed as rare drops are left out here, because the rare-drop
				// slots already show them.
				foreach (MstDungeonDropItem item in questRareItems)
				{
					if (item.type == PresentType.MATERIAL && item.id == _result.materials[i].id)
					{
						isUseful = false;
					}
				}

				if(!isUseful) continue;

				{
					if (isUseful)
					{
						MstMaterial param_material = ModelManager.MasterDataModel.GetMstMaterial(_result.materials[i].id);
						if(material_list.Count == 0)
						{
							material_list.Add(param_material);
							inventory_list.Add(_result.materials[i]);
						}
						else
						{
							// Duplicate material ids keep only the first inventory entry;
							// material_list and inventory_list stay parallel by index.
							bool isAdd = true;

							for(int j = 0; j < material_list.Count; j++)
							{
								if(param_material.id == material_list[j].id)
								{
									isAdd = false;
								}
							}

							if(isAdd)
							{
								material_list.Add(param_material);
								inventory_list.Add(_result.materials[i]);
							}
						}
					}
				}
			}
		}

		// The icons are filled in list order, so icon i shows the i-th distinct non-rare material.
		for (int i = 0; i < material_list.Count; i++)
		{
			if (material_list[i] != null && inventory_list[i] != null)
			{
				materialIcons[i].gameObject.SetActive(true);
				materialIcons[i].setIcon(material_list[i], false);
				materialIcons[i].setNum(inventory_list[i].number, false);
			}
		}
	}

	/// <summary>
	/// Maps character ids 1 to 6 to their normal sprite; any other id sets an empty sprite name.
	/// </summary>
	private void SetCharacterSprite(int _lastID)
	{
		string charaPath = string.Empty;
		switch (_lastID)
		{
		case 1:
			charaPath = "chara1a_256";
			break;
		case 2:
			charaPath = "chara2a_256";
			break;
		case 3:
			charaPath = "chara3a_256";
			break;
		case 4:
			charaPath = "chara4_256";
			break;
		case 5:
			charaPath = "chara5a_256";
			break;
		case 6:
			charaPath = "chara6a_256";
			break;
		}
		CharaSprite.spriteName = charaPath;
		CharaSprite.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sprite swapped in on a level-up, for ids 1 to 6; other ids get an empty name.
	/// </summary>
	private void SetCharacterSmileSprite(int _lastID)
	{
		string charaPath = string.Empty;
		switch (_lastID)
		{
		case 1:
			charaPath = "chara1b_256";
			break;
		case 2:
			charaPath = "chara2g_256";
			break;
		case 3:
			charaPath = "chara3_256";
			break;
		case 4:
			charaPath = "chara4b_256";
			break;
		case 5:
			charaPath = "chara5b_256";
			break;
		case 6:
			charaPath = "chara6g_256";
			break;
		}
		CharaSprite.spriteName = charaPath;
	}

	/// <summary>
	/// Genres 2 to 7 have their own icon suffix; 0, 1 and 8 to 15 share "01"; any other id leaves
	/// the bare "quest_icon_map" name.
	/// </summary>
	private void SetMapIcon(int id, UISprite mapIcon)
	{
		string iconPath = "quest_icon_map";
		Debug.Log ("QuestGenre ******** " + id + " *** " + (QuestGenre)id);
		switch (id)
		{
		case 0:
			iconPath += "01";
			break;
		case 1:
			iconPath += "01";
			break;
		case 2:
			iconPath += "02";
			break;
		case 3:
			iconPath += "03";
			break;
		case 4:
			iconPath += "04";
			break;
		case 5:
			iconPath += "05";
			break;
		case 6:
			iconPath += "06";
			break;
		case 7:
			iconPath += "07";
			break;
		case 8:
			iconPath += "01";
			break;
		case 9:
			iconPath += "01";
			break;
		case 10:
			iconPath += "01";
			break;
		case 11:
			iconPath += "01";
			break;
		case 12:
			iconPath += "01";
			break;
		case 13:
			iconPath += "01";
			break;
		case 14:
			iconPath += "01";
			break;
		case 15:
			iconPath += "01";
			break;
		}

		mapIcon.spriteName = iconPath;
	}

	//エンド演出
	public void StartAnim() 
	{
		// The isEndAnim guard makes repeated calls do nothing; setting it also enables the click
		// skip in Update.
		if (!isEndAnim)
		{		
			 isEndAnim = true;

			Debug.Log("EndAnim ************ " + isEndAnim + " *** " + beforeCharacterParam + " *** " + afterCharacterParam);

			Debug.LogWarning("beforeCharacterParam：" + beforeCharacterParam);
			Debug.LogWarning("afterCharacterParam：" + afterCharacterParam);
			if (beforeCharacterParam != null && afterCharacterParam != null)
			{
				StartCoroutine(PlayGaugeAnimation());
			}
		}
	}

	// ゲージアニメ
	private IEnumerator PlayGaugeAnimation()
	{
		// The rolls and the gauge start together after a one-second delay.
		yield return new WaitForSeconds(1.0f);
		
		isMoneyAnimation = true;
		isGenieAnimation = true;
		
		// 前、後のパラメータ
		int beforeLevel = beforeCharacterParam.level;
		float beforeExp = beforeCharacterParam.exp;
		float beforeLevelExp = beforeCharacterParam.current_level_exp;
		
		int afterLevel = afterCharacterParam.level;
		float afterExp = afterCharacterParam.exp;
		float afterLevelExp = afterCharacterParam.current_level_exp;
		float afterNextLevelExp = afterCharacterParam.next_level_exp;
		// Gauge target inside the new level, e.g. exp 260, level start 200, next 300 gives 0.6. It
		// is forced to 0 below when next is below 1.
		float afterExpFillAmount = (afterExp - afterLevelExp)/(afterNextLevelExp - afterLevelExp);

		Debug.Log("EXPValue *** " + beforeExp + " *** " + afterExp + " *** " + (int)(afterNextLevelExp - beforeExp) + " *** " + (int)(afterNextLevelExp - afterExp) + " *** " + afterNextLevelExp);
		
		// ループのチェッカー
		float lerp = 0.0f;

		if (afterNextLevelExp < 1)
		{
			afterExpFillAmount = 0;
		}

		AudioSource audio = SoundManager.PlaySEWithSeNo(SeNo.Enter, 0.0f, 1.0f, false);

		// 前後レベルの比較ループ
		while (beforeLevel < afterLevel)
		{
			if (isSkip)
			{
				break;
			}
			
			ExpSprite.fillAmount += Time.deltaTime;
			lerp += Time.deltaTime;

			ExpLabel.text = "[f0e608]" + beforeExp + "[-]" ;

			// ランダム系の値計算とセット
			int length = 0;
			if (afterCharacterParam.current_level_exp - beforeCharacterParam.exp > 0 && afterCharacterParam.next_level_exp == 0)
			{
				length = (afterCharacterParam.current_level_exp - beforeCharacterParam.exp).ToString().Length;
				NextExpLabel.text = ((int)Random.Range(0, afterNextLevelExp - beforeCharacterParam.exp)).ToString();
				
				// Pads the random number with zeros to the digit count of the final remaining exp,
				// e.g. length 3 and 7 give "007"; it replaces the value written on the line above.
				NextExpLabel.text = string.Format("{0:D" + length + "}", (int)Random.Range(0, afterNextLevelExp));
				
				Debug.Log("TOP *** " + NextExpLabel.text);
			}
			else if (afterCharacterParam.next_level_exp > 0)
			{
				length = ((int)(afterNextLevelExp - afterExp)).ToString().Length;
				NextExpLabel.text = ((int)Random.Range(0, afterNextLevelExp - beforeCharacterParam.exp)).ToString();
				
				NextExpLabel.text = string.Format("{0:D" + length + "}", (int)Random.Range(0, afterNextLevelExp));
				
				Debug.Log("Middle *** " + NextExpLabel.text);
			}
			else if (afterCharacterParam.next_level_exp == 0)
			{
				NextExpLabel.text = "0";
				
				Debug.Log("Bottom *** ");
			}

			// Random exp shown on the next frame while the gauge moves.
			beforeExp = (int)Random.Range(beforeLevelExp, afterNextLevelExp);

			// 100%になったらレベルアップなので、一旦リセットする
			if (ExpSprite.fillAmount >= 1)
			{
				if (audio != null)
				{
					audio.Play();			
				}

				if (levelUpAnimObject != null)
				{
					Destroy(levelUpAnimObject);
				}

				if(!onece)
				{
					string CharName = string.Empty;
					
					switch(afterCharacterParam.character_id)
					{
						
					case 1:
						CharName = "lily";
						break;
						
					case 6:
						CharName = "alber";
						break;
						
					case 2:
						CharName = "dasen";
						break;
						
					case 4:
						CharName = "sing";
						break;
						
					case 3:
						CharName = "ranat";
						break;
						
					case 5:
						CharName = "noel";
						break;
					}
					
					SoundManager.PlayVoiceAssetBundleStringPath("result", CharName, "sys_00086_00.mp3", 1.0f);
					onece = true;
					
				}
				
				SoundManager.PlaySEWithSeNo(SeNo.QuestMap, 0.0f, 1.0f, false);
				beforeLevel++;
				ExpSprite.fillAmount = 0;
				LevelLabel.text = beforeLevel.ToString();

				levelUpAnimObject = Instantiate(levelUpAnim) as GameObject;
				levelUpAnimObject.transform.parent = levelUpAnimContainer.transform;
				levelUpAnimObject.transform.localPosition = Vector3.zero;
				levelUpAnimObject.transform.localScale = Vector3.one;
				levelUpAnimObject.SetActive(true);
				levelUpAnimObject.GetComponent<LevelUpAnimContent>().TweenTriggerPlay();
				SetCharacterSmileSprite(LastResult.user.character.character_id);
				isFirstLevelUp = true;			
			}
			
			yield return null;
		}

		// Fills the gauge from 0 up to the target inside the final level; audio.Play restarts the
		// enter sound on every frame.
		while (ExpSprite.fillAmount < afterExpFillAmount)
		{
			if (isSkip)
			{
				break;
			}
			
			if (audio != null)
			{
				audio.Play();			
			}
			
			ExpSprite.fillAmount += Time.deltaTime;

			// ランダム系の値計算とセット
			int length = ((int)(afterNextLevelExp - afterExp)).ToString().Length;

			ExpLabel.text = "[f0e608]" + beforeExp + "[-]" ;

			if (afterCharacterParam.current_level_exp - beforeCharacterParam.exp > 0 && afterCharacterParam.next_level_exp == 0)
			{
				NextExpLabel.text = ((int)Random.Range(0, afterNextLevelExp - beforeCharacterParam.exp)).ToString();
				
				NextExpLabel.text = string.Format("{0:D" + length + "}", (int)Random.Range(0, afterNextLevelExp));

				Debug.Log("TOP *** " + NextExpLabel.text);
			}
			else if (afterCharacterParam.next_level_exp > 0)
			{
				NextExpLabel.text = ((int)Random.Range(0, afterNextLevelExp - beforeCharacterParam.exp)).ToString();
				
				NextExpLabel.text = string.Format("{0:D" + length + "}", (int)Random.Range(0, afterNextLevelExp));

				Debug.Log("Middle *** " + NextExpLabel.text);
			}
			else if (afterCharacterParam.next_level_exp == 0)
			{
				NextExpLabel.text = "0";

				Debug.Log("Bottom *** ");
			}

			beforeExp = (int)Random.Range(beforeLevelExp, afterNextLevelExp);
			yield return null;
		}

		// 最後の最後に値のリセット
		ExpLabel.text = "[f0e608]" + (int)(afterExp) + "[-]";
		ExpSprite.fillAmount = afterExpFillAmount;

		if (afterNextLevelExp > 0)
		{
			NextExpLabel.text = ((int)(afterNextLevelExp - afterExp)).ToString();
		}
		else
		{
			NextExpLabel.text = "0";
		}

		yield break;
	}

	/// <summary>
	/// Removes the level-up effect instance currently shown, if any.
	/// </summary>
	public void DestroyLevelUpAnim()
	{
		if (levelUpAnimObject != null)
		{
			Destroy(levelUpAnimObject);
		}
	}
	
	/// <summary>
	/// Writes every final value at once. The fill is only computed when next_level_exp is positive,
	/// otherwise it stays 0.
	/// </summary>
	private void SkipAnim()
	{
		int beforeLevel = beforeCharacterParam.level;
		
		int afterLevel = afterCharacterParam.level;
		float afterExp = afterCharacterParam.exp;
		float afterLevelExp = afterCharacterParam.current_level_exp;
		float afterNextLevelExp = afterCharacterParam.next_level_exp;
		float afterExpFillAmount = 0;
		if (afterNextLevelExp > 0)
		{
			afterExpFillAmount = (afterExp - afterLevelExp)/(afterNextLevelExp - afterLevelExp);
		}

		LevelLabel.text = afterLevel.ToString();
		AfterMoneyLabel.text = LastResult.user.gold.ToString();
		AfterPointLabel.text = LastResult.user.majin_point.ToString();
		
		ExpLabel.text = "[f0e608]" + (int)(afterExp) + "[-]" ;
		if (afterNextLevelExp > 0)
		{
			NextExpLabel.text = ((int)afterNextLevelExp - (int)afterExp).ToString();
		}
		else 
		{
			NextExpLabel.text = "0";
		}
		ExpSprite.fillAmount = afterExpFillAmount;

		// The level-up effect and sound play here only if the gauge coroutine has not already
		// shown one; the voice is still limited by onece.
		if(afterLevel > beforeLevel && !isFirstLevelUp)
		{
				SoundManager.PlaySEWithSeNo(SeNo.QuestMap, 0.0f, 1.0f, false);
				
				if(!onece)
				{
					string CharName = string.Empty;
					switch(afterCharacterParam.character_id)
					{
						
					case 1:
						CharName = "lily";
						break;
						
					case 6:
						CharName = "alber";
						break;
						
					case 2:
						CharName = "dasen";
						break;
						
					case 4:
						CharName = "sing";
						break;
						
					case 3:
						CharName = "ranat";
						break;
						
					case 5:
						CharName = "noel";
						break;
					}
					
					SoundManager.PlayVoiceAssetBundleStringPath("result", CharName, "sys_00086_00.mp3", 1.0f);
					
					onece = true;
					
				}

				levelUpAnimObject = Instantiate(levelUpAnim) as GameObject;
				levelUpAnimObject.transform.parent = levelUpAnimContainer.transform;
				levelUpAnimObject.transform.localPosition = Vector3.zero;
				levelUpAnimObject.transform.localScale = Vector3.one;
				levelUpAnimObject.SetActive(true);
				levelUpAnimObject.GetComponent<LevelUpAnimContent>().TweenTriggerPlay();
				SetCharacterSmileSprite(LastResult.user.character.character_id);
		}
	}

	public void FirstTweenPosition()
	{
		tpFirst.PlayForward();
	}

	/// <summary>
	/// Writes num into the label and sets a fixed frame sprite name; the other parameters are not
	/// read.
	/// </summary>
	public void setIconDataBase(int count, MaterialType iconID, int rareLevel, int num, UISprite icon, UISprite frame, UILabel numLabel) {
		numLabel.text = "" + num;
		string star = "a";
		frame.spriteName = star;
	}

	/// <summary>
	/// Returns an empty string for an unknown dungeon. Dungeon type 1 prefers the quest title and
	/// type 2 prefers the map name, both looked up with the same id; any other case or missing
	/// entry falls back to the dungeon name.
	/// </summary>
	public static string GetQuestTitle(int quest_id)
	{
		MstDungeon dungeon = ModelManager.MasterDataModel.GetMstDungeon(quest_id);
		if (dungeon == null)
		{
			return string.Empty;
		}

		switch (dungeon.type)
		{
		case 1:
			MstQuest quest = ModelManager.MasterDataModel.GetMstQuest(quest_id);
			if (quest != null)
			{
				return quest.title;
			}
			return dungeon.name;
		case 2:
			MstMap map = ModelManager.MasterDataModel.GetMstMap(quest_id);
			if (map != null)
			{
				return map.name;
			}
			return dungeon.name;
		case 3:
		default:
			return dungeon.name;
		}
	}
}
