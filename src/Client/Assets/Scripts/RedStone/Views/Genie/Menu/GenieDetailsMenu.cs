/*
 * Shows a detail overlay for one genie, filled by one of four loaders: GetGenieData,
 * GetGenieDataForMajinParam, GetGenieParamForOtherUser and GetGenieParamForMstMajin. They take, in
 * turn, a list entry, a user's own parameters, another user's parameters, or a master row alone.
 * Each loader first fetches the limit-level master row and computes the current level cap, then
 * writes through the property setters, which redraw their widgets. It then sets the static
 * nowGenie that the icon, texture, comment and callback steps read. OnOpenUI stacks the panel
 * depths, hides the effect camera and fades the main panel in; the back and close buttons fade it
 * out and close the overlay, and OnDestroy restores what was hidden and fires an optional
 * SendMessage callback. A scroll view centred on either the status page or the comment page
 * decides each frame which arrow is shown.
 */
using System;
using System.Collections;
using UnityEngine;

public class GenieDetailsMenu : UIBase
{
	/// <summary>
	/// メインのパネル
	/// </summary>
	[SerializeField]
	GameObject mainObj;

	/// <summary>
	/// フェードインさせるイメージのオブジェクト
	/// </summary>
	[SerializeField]
	GameObject fadeInImg;

	/// <summary>
	/// ジーニーが装備しているオブジェクト
	/// </summary>
	[SerializeField]
	GameObject     equipObject;
	
	/// <summary>
	/// レベルのラベル
	/// </summary>
	[SerializeField]
	GameObject     level;
	/// <summary>
	/// Backing fields like this one hold the value a property setter stores before it redraws its
	/// widget; the getters read them back.
	/// </summary>
	int            _Level;
	
	/// <summary>
	/// レアリティのラベル
	/// </summary>
	[SerializeField]
	GameObject     rarity;
	int            _Rarity;
	
	/// <summary>
	/// 攻撃力のラベル
	/// </summary>
	[SerializeField]
	GameObject     attack;
	int            _Attack;

	/// <summary>
	/// 名前のラベル
	/// </summary>
	[SerializeField]
	UILabel   nameLabel;
	string         _Name;

	/// <summary>
	/// 限界突破ずみアイコンの配列⇒ﾀﾞﾝｼﾞｮﾝ限界ｱｲｺﾝの配列
	/// </summary>
	[SerializeField] GameObject[] limitBreakIcon;
	/// <summary>
	/// Number of limit breaks; it is also how many entries of limitBreakIcon are switched on.
	/// </summary>
	int _LimitBreak;
	
	/// <summary>
	/// 武器のオブジェクト
	/// </summary>
	[SerializeField]
	GameObject     weapon;
	/// <summary>
	/// Weapon type code; SetWeapon maps 0 to 5 onto a sprite name.
	/// </summary>
	int            _WeaponID;
	
	/// <summary>
	/// ジーニーパワーアップ⇒所持者ステータスの次のレベルへ必要な宝石
	/// </summary>
	[SerializeField]
	UILabel nextLevelUpLabel;
	
	/// <summary>
	/// 属性のラベル
	/// </summary>
	[SerializeField]
	UILabel attributeLabel;

	/// <summary>
	/// スキル名のラベル
	/// </summary>
	[SerializeField]
	UILabel skillNameLabel;
	
	/// <summary>
	/// スキルの説明ラベル
	/// </summary>
	[SerializeField]
	UILabel descriptionLabel;
	
	[SerializeField]
	UITexture genieTexFull;
	
	/// <summary>
	/// ジーニーのテクスチャ設定
	/// </summary>
	[SerializeField]
	GenieTextureSetting setting;
	
	/// <summary>
	/// 表示するジーニーの情報
	/// </summary>
	[SerializeField]
	GenieListContent dummy;

	/// <summary>
	/// バックボタン
	/// </summary>
	[SerializeField]
	GameObject backButton;

	/// <summary>
	/// 閉じるボタン
	/// </summary>
	[SerializeField]
	GameObject closeButton;

	/// <summary>
	/// Seconds for each half of a fade; opening or closing runs two halves, so 0.15 gives 0.3
	/// seconds in total.
	/// </summary>
	public float FADE_IN_TIME = 0.15f;

	/// <summary>
	/// Static, so the genie last loaded stays reachable after this overlay is closed;
	/// GeniePowerUpCallback and SetGenieExecuteData read it from callbacks that run after a scene
	/// change.
	/// </summary>
	private static GenieListContent nowGenie;
	/// <summary>
	/// Name of the scene that was active before this overlay opened, taken from UIManager in
	/// OnOpenUI.
	/// </summary>
	private string prevSceneName = string.Empty;
	/// <summary>
	/// 前のシーンの何ページ目にいたか
	/// </summary>
	private int prevPageNum;
	/// <summary>
	/// 一時停止させているオブジェクト
	/// </summary>
	private GameObject dungeonCharaObject;
	
	/// <summary>
	/// 破棄される時に反応を起こさせるオブジェクト
	/// </summary>
	private GameObject destroyCallbackObject;
	/// <summary>
	/// 反応させる関数名
	/// </summary>
	private string destroyCallback;

	/// <summary>
	/// 閉じる時に反応を起こさせるオブジェクト
	/// </summary>
	private GameObject closeCallbackObject;
	/// <summary>
	/// 反応させる関数名
	/// </summary>
	private string closeCallback;

	/// <summary>
	/// エフェクト用のカメラをキャッシュしとく
	/// </summary>
	GameObject effectCameraCash;

	/// <summary>
	/// MstJoker_Limit_Levelのマスターテキスト
	/// </summary>
	private MstMajinLimitLevel majin_Limit_Level;
	
	
	/// <summary>
	/// 今がジョーカーの限界レベル
	/// </summary>
	private int nowLimitLevel = -1;
	
	/// <summary>
	/// ジーニーのステータス
	/// </summary>
	[SerializeField]
	GameObject majinStatus;
	
	/// <summary>
	/// ジーニーのコメント＆説明
	/// </summary>
	[SerializeField]
	GameObject majinComments;
	
	/// <summary>
	/// ジーニーのセリフ
	/// </summary>
	[SerializeField]
	UILabel majinVoiceLabel;
	
	/// <summary>
	/// ジーニーの殻表示
	/// </summary>
	[SerializeField]
	UILabel majinDataLabel;
	
	/// <summary>
	/// ジーニーの文字
	/// </summary>
	[SerializeField]
	UILabel illustratorLabel;
		
	
	/// <summary>
	/// スクロールビューオブジェクト
	/// </summary>
	[SerializeField]
	UIScrollView scroolView;
	
	/// <summary>
	/// 中央オブジェクトを動かす為のコンポーネント
	/// </summary>
	[SerializeField]
	UICenterOnChild centerOnChild;
	
	/// <summary>
	/// アローアイコンを表示させるパネル
	/// </summary>
	[SerializeField]
	UIPanel                  arrorPanel;
	/// <summary>
	/// 左のアロー表示と非表示スイッチ
	/// </summary>
	[SerializeField]
	GameObject leftArrorButton;
	/// <summary>
	/// 右のアロー表示と非表示スイッチ
	/// </summary>
	[SerializeField]
	GameObject rightArrorButton;

	/// <summary>
	/// 四面の黒枠のパネル
	/// </summary>
	[SerializeField]
	UIPanel blackImgPanel;
	
	
	/// <summary>
	/// Cross-fades through fadeInImg: the image fades to opaque over FADE_IN_TIME, the main panel
	/// is switched while hidden behind it, then the image fades back out. Opening ends by disabling
	/// the image; closing also re-enables the cached effect camera and then closes the overlay, so
	/// the close path must run to its end for the overlay to go away.
	/// </summary>
	private IEnumerator fadeInAnimation(bool isOpen)
	{
		if(isOpen)
		{
			fadeInImg.SetActive(true);
			
			TweenAlpha.Begin(fadeInImg, FADE_IN_TIME, 1f);
			yield return new WaitForSeconds(FADE_IN_TIME);
			// Switched on only once the image is fully opaque, so the panel appears unseen.
			mainObj.SetActive(true);

			TweenAlpha.Begin(fadeInImg, FADE_IN_TIME, 0f);
			
			yield return new WaitForSeconds(FADE_IN_TIME);
			fadeInImg.SetActive(false);
		}
		else
		{
			//交代時の黒がちらっと表示されるので、ここでも処理をしておく
			// フェードイン・アウトを応用してオブジェクトアクティブを切り替える
			// 0.15f：フェードインにかかる時間
			// 0.00f：フェードインの開始アルファ値
			// 1.00f：フェードインの終了アルファ値
			fadeInImg.SetActive(true);
			
			// Snapping the alpha to 0 first makes the close fade start from transparent even if an
			// earlier tween left the image opaque.
			TweenAlpha.Begin(fadeInImg, 0f, 0f);
			
			TweenAlpha.Begin(fadeInImg, FADE_IN_TIME, 1f);
			yield return new WaitForSeconds(FADE_IN_TIME);
			if(effectCameraCash != null)
			{
				effectCameraCash.SetActive(true);
			}
			mainObj.SetActive(false);
			
			TweenAlpha.Begin(fadeInImg, FADE_IN_TIME, 0f);
			
			yield return new WaitForSeconds(FADE_IN_TIME);
			// Reached 2 × FADE_IN_TIME after the click; if the coroutine is stopped before this,
			// the overlay stays open.
			UIManager.CloseOverlay("Overlay");
		}
	}
	
	/// <summary>
	/// The setter redraws only when the label object is assigned; SetLevel prints Level against
	/// nowLimitLevel, so CheckNowLimitLevel must run before this is set, as every loader does.
	/// </summary>
	public int Level {
		get {
			return this._Level;
		}
		set {
			_Level = value;
			if(level != null) SetLevel();
			return;
		}
	}
	
	/// <summary>
	/// Setting Rarity switches on the first Rarity star children through SetRarity.
	/// </summary>
	public int Rarity {
		get {
			return this._Rarity;
		}
		set {
			_Rarity = value;
			if(rarity != null) SetRarity();
			return;
		}
	}

	/// <summary>
	/// Private, unlike the other display properties; its setter writes the number into the attack
	/// label.
	/// </summary>
	int Attack {
		get {
			return this._Attack;
		}
		set {
			_Attack = value;
			if(attack != null) SetBeforeAttack();
			return;
		}
	}
	
	public string Name {
		get {
			return this._Name;
		}
		set {
			_Name = value;
			if(nameLabel != null) SetGenieName();
			return;
		}
	}
	
	public int LimitBreak {
		get {
			return this._LimitBreak;
		}
		set {
			_LimitBreak = value;
			if(limitBreakIcon != null) SetLimitBreakIcon();
			return;
		}
	}
	
	public int WeaponID {
		get {
			return this._WeaponID;
		}
		set {
			_WeaponID = value;
			if(weapon != null) SetWeapon();
			return;
		}
	}

	/// <summary>
	/// Starts hidden: the main panel is off and the fade image is forced to alpha 0 and disabled,
	/// so the first fade in OnOpenUI starts from transparent.
	/// </summary>
	protected override void Awake(){
		base.Awake();
		this.mainObj.SetActive(false);
		TweenAlpha.Begin(fadeInImg, 0f, 0f);
		this.fadeInImg.SetActive(false);
	}

	/// <summary>
	/// Four panels are put on consecutive depths offset by the overlay count, so each later overlay
	/// sits higher: with overLayCnt 2 the base panel gets 93, the scroll view 94, the arrows 95 and
	/// the black frame 96. The effect camera is cached before it is disabled because
	/// GameObject.Find only finds active objects, and the close path and OnDestroy need the
	/// reference to turn it back on.
	/// </summary>
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		Initialized = true;

		prevSceneName = UIManager.GetPrevSceneName();
		GetComponent<UIPanel>().depth = 91 + UIManager.overLayCnt;
		scroolView.GetComponent<UIPanel>().depth = 91 + UIManager.overLayCnt + 1;
		arrorPanel.GetComponent<UIPanel>().depth = 91 + UIManager.overLayCnt + 2;
		blackImgPanel.GetComponent<UIPanel>().depth = 91 + UIManager.overLayCnt + 3;
		// エフェクト用のカメラをキャッシュ
		if(GameObject.Find("EffectCamera"))
		{
			effectCameraCash = GameObject.Find("EffectCamera");
			GameObject.Find("EffectCamera").SetActive(false);
		}
		
		// The fade runs as its own coroutine; OnOpenUI returns at once.
		StartCoroutine(fadeInAnimation(true));
		
		yield break;
	}

	public override IEnumerator OnCloseUI() {
		base.OnCloseUI();
		Initialized = false;

		UIManager.FooterController(false, FooterBase.FooterState.BackDelete);
		
		yield break;
	}
	
	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// Every frame shows the arrow that points to the page not in view: right while the status page
	/// is centred, left otherwise, including while no page is centred.
	/// </summary>
	protected override void Update() {
		if(centerOnChild.centeredObject == majinStatus)
		{
			rightArrorButton.SetActive(true);
			leftArrorButton.SetActive(false);
		}
		else
		{
			rightArrorButton.SetActive(false);
			leftArrorButton.SetActive(true);
		}
	}

	/// <summary>
	/// Undoes what this overlay changed: the cached effect camera and any object parked with
	/// GetDungeonObject are reactivated, then the name set through SetDestroyCallback is sent to
	/// its object if one was given.
	/// </summary>
	protected override void OnDestroy() {
		if(effectCameraCash != null)
		{
			effectCameraCash.SetActive(true);
		}
		if(dungeonCharaObject != null)
		{
			dungeonCharaObject.SetActive(true);
			dungeonCharaObject = null;
		}

		if(destroyCallbackObject)
		{
			destroyCallbackObject.SendMessage(destroyCallback);
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Plays the cancel sound and closes with the fade-out; the close callback is not consulted
	/// here.
	/// </summary>
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		StartCoroutine(fadeInAnimation(false));
	}

	/// <summary>
	/// When a close callback is set it replaces the fade-out: the message is sent and this method
	/// neither fades nor closes the overlay, and no sound is played.
	/// </summary>
	public void OnClickCloseButton()
	{
		if(closeCallbackObject)
		{
			closeCallbackObject.SendMessage(closeCallback);
		}
		else
		{
			StartCoroutine(fadeInAnimation(false));
		}
	}
	
	public void OnClickStrengthening()
	{
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// NextScene receives GeniePowerUpCallback, which hands the static nowGenie to the new menu, so
	/// nowGenie must already hold the genie loaded here.
	/// </summary>
	public void OnClickPowerUpButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		UIManager.NextScene("GeniePowerUpExecuteMenu", true, false, GeniePowerUpCallback);
		UIManager.CloseOverlay("Overlay");
	}

	private void GeniePowerUpCallback(UIBase obj) {
		GeniePowerUpExecuteMenu component = obj.GetComponent<GeniePowerUpExecuteMenu> ();
		component.GetGenieData(nowGenie);
	}

	/// <summary>
	/// Takes an entry that is already a list item. The limit-level row is fetched and the cap
	/// computed before any property is set, because the Level setter prints the cap; nowGenie is
	/// stored before SetEquipIcon and CheckLimitLevel, which read it.
	/// </summary>
	public void GetGenieData(GenieListContent content){
		majin_Limit_Level = ModelManager.MasterDataModel.GetMstMajinLimitLevel(content.Rarity);
		CheckNowLimitLevel(content.LimitBreakNum);
		
		nowGenie = content;
		Rarity = content.Rarity;
		Level = content.Level;
		Attack = content.Attack;
		Name = content.CharaName;
		WeaponID = content.WeaponID;
		LimitBreak = content.LimitBreakNum;
		
		SetEquipIcon(content);
		SetEquipIcon();
		
		skillNameLabel.text = "スキル: " + nowGenie.SkillName;
		descriptionLabel.text = nowGenie.SkillDescription;
		
		CheckLimitLevel();
		
		setting.SetGenieIconTexture(nowGenie.CharaID, GenieTextureManager.LoadTextureType.Full);

		SetAttribute(nowGenie.Attribute);
		setMajinComments(nowGenie.CharaID);
	}

	/// <summary>
	/// Wraps a user's own genie parameters in the serialized dummy list item so the later steps can
	/// read nowGenie as usual. The limit-level row and the built item use the master rarity, while
	/// the Rarity property shows param.rarity.
	/// </summary>
	public void GetGenieDataForMajinParam(UserMajinParam param){
		MstMajin mstMajin = ModelManager.MasterDataModel.GetMstMajin(param.majin_id);
		majin_Limit_Level = ModelManager.MasterDataModel.GetMstMajinLimitLevel(mstMajin.rarity);
		CheckNowLimitLevel(param.limit_break);

		Rarity = param.rarity;
		Level = param.level;
		Attack = param.attack;
		Name = param.name;
		WeaponID = param.type;
		LimitBreak = param.limit_break;
		
		GenieListContentBuider Builder = new GenieListContentBuider();
		// param.id is a string; int.Parse throws if it is not a whole number.
		Builder.id = int.Parse(param.id);
		Builder.charaID = param.majin_id;
		Builder.charaName = param.name;
		Builder.attribute = param.attribute;
		Builder.skillName = mstMajin.skill_name;
		Builder.skillDescription = mstMajin.skill_description;
		Builder.equipCharaID = param.owner;
		Builder.level = param.level;
		Builder.rarity = mstMajin.rarity;
		Builder.weaponID = param.type;
		// Sell price is level times the rarity's base_gold, e.g. level 5 with base_gold 100 gives
		// 500.
		Builder.sellPrice = param.level * majin_Limit_Level.base_gold;
		Builder.attack = param.attack;
		Builder.limitBreak = param.limit_break;

		// The same dummy instance is reused by this and the next two loaders, so each such load
		// overwrites the object nowGenie points to.
		this.dummy.GenieContentInitialize(Builder);

		nowGenie = this.dummy;
		SetEquipIcon(nowGenie);
		SetEquipIcon();
		
		skillNameLabel.text = "スキル: " + nowGenie.SkillName;
		descriptionLabel.text = nowGenie.SkillDescription;
		
		CheckLimitLevel();
		
		setting.SetGenieIconTexture(nowGenie.CharaID, GenieTextureManager.LoadTextureType.Full);
		
		SetAttribute(nowGenie.Attribute);

		setMajinComments(nowGenie.CharaID);
	}

	/// <summary>
	/// Same flow for another user's genie; name, weapon type and rarity come from master data, and
	/// equip_chara gives the equipping character for the equip icon. The item id is left unset.
	/// </summary>
	public void GetGenieParamForOtherUser(OtherUserMajinParam param, int equip_chara) {
		MstMajin mstMajin = ModelManager.MasterDataModel.GetMstMajin (param.majin_id);
		majin_Limit_Level = ModelManager.MasterDataModel.GetMstMajinLimitLevel(mstMajin.rarity);
		CheckNowLimitLevel(param.limit_break);

		Rarity = mstMajin.rarity;
		Level = param.level;
		Attack = param.attack;
		Name = mstMajin.name;
		WeaponID = mstMajin.type;
		LimitBreak = param.limit_break;
		
		GenieListContentBuider Builder = new GenieListContentBuider();
		Builder.charaID = mstMajin.id;
		Builder.charaName = mstMajin.name;
		Builder.attribute = mstMajin.attribute;
		Builder.skillName = mstMajin.skill_name;
		Builder.skillDescription = mstMajin.skill_description;
		Builder.equipCharaID = equip_chara;
		Builder.level = param.level;
		Builder.rarity = mstMajin.rarity;
		Builder.weaponID = mstMajin.type;
		Builder.sellPrice = param.level * majin_Limit_Level.base_gold;
		Builder.attack = param.attack;
		Builder.limitBreak = param.limit_break;

		this.dummy.GenieContentInitialize(Builder);
		
		nowGenie = this.dummy;
		SetEquipIcon(nowGenie);
		SetEquipIcon();
		
		skillNameLabel.text = "スキル: " + nowGenie.SkillName;
		descriptionLabel.text = nowGenie.SkillDescription;
		
		CheckLimitLevel();
		
		setting.SetGenieIconTexture(nowGenie.CharaID, GenieTextureManager.LoadTextureType.Full);
		
		SetAttribute(nowGenie.Attribute);

		setMajinComments(nowGenie.CharaID);
	}
	
	/// <summary>
	/// Shows a genie from master data alone as a fresh one: level 1 and no limit breaks, so the cap
	/// is limit_level1 and the sell price is one times base_gold.
	/// </summary>
	public void GetGenieParamForMstMajin (MstMajin mst_majin) {
		majin_Limit_Level = ModelManager.MasterDataModel.GetMstMajinLimitLevel(mst_majin.rarity);
		CheckNowLimitLevel(0);

		Rarity = mst_majin.rarity;
		Level = 1;
		Attack = mst_majin.attack;
		Name = mst_majin.name;
		WeaponID = mst_majin.type;
		LimitBreak = 0;
		
		GenieListContentBuider Builder = new GenieListContentBuider();
		Builder.charaID = mst_majin.id;
		Builder.charaName = mst_majin.name;
		Builder.attribute = mst_majin.attribute;
		Builder.skillName = mst_majin.skill_name;
		Builder.skillDescription = mst_majin.skill_description;
		Builder.equipCharaID = 0;
		Builder.level = 1;
		Builder.rarity = mst_majin.rarity;
		Builder.weaponID = mst_majin.type;
		Builder.sellPrice = 1 * majin_Limit_Level.base_gold;
		Builder.attack = mst_majin.attack;
		Builder.limitBreak = 0;

		this.dummy.GenieContentInitialize(Builder);
		
		nowGenie = this.dummy;
		SetEquipIcon(nowGenie);
		SetEquipIcon();
		
		skillNameLabel.text = "スキル: " + nowGenie.SkillName;
		descriptionLabel.text = nowGenie.SkillDescription;
		
		CheckLimitLevel();
		
		setting.SetGenieIconTexture(nowGenie.CharaID, GenieTextureManager.LoadTextureType.Full);
		
		SetAttribute(nowGenie.Attribute);

		setMajinComments(nowGenie.CharaID);
	}

	/// <summary>
	/// true shows the close button and hides the back button; false does the opposite.
	/// </summary>
	public void SetEnableCloseButton(bool sw) {
		backButton.SetActive(!sw);
		closeButton.SetActive(sw);
	}
	
	/// <summary>
	/// オブジェクトを一時停止させて、引き渡し
	/// </summary>
	public void GetDungeonObject(GameObject obj) {
		// The object stays inactive until OnDestroy reactivates it.
		dungeonCharaObject = obj;
		dungeonCharaObject.SetActive(false);
	}

	/// <summary>
	/// The function name is sent with SendMessage from OnDestroy.
	/// </summary>
	public void SetDestroyCallback(GameObject obj, string _funcName) {
		destroyCallbackObject = obj;
		destroyCallback = _funcName;
	}
	
	/// <summary>
	/// 閉じるコールバックの関数呼び出し
	/// </summary>
	public void SetCloseCallback(GameObject obj, string _funcName) {
		closeCallbackObject = obj;
		closeCallback = _funcName;
	}

	/// <summary>
	/// Limit_Levelの現在値とマスターデータの数値チェック
	/// </summary>
	private void CheckLimitLevel () {
		// Recomputes the cap from nowGenie instead of reusing nowLimitLevel, then shows the gems
		// needed for the next level. Below the cap the label shows need_majin_point of the growth
		// row for Level + 1; at the cap it shows 0; above it the label keeps its previous text. A
		// limit-break count outside 0 to 4 leaves the cap at 0. E.g. one limit break uses
		// limit_level2, and with that at 40 and Level 39 the row for level 40 is read.
		MstMajinLimitLevel LimitLevelMaster = null;
		
		int maxLimitLevel = 0;
		LimitLevelMaster = ModelManager.MasterDataModel.GetMstMajinLimitLevel(nowGenie.Rarity);
		
		switch (nowGenie.LimitBreakNum)
		{
		case 0:
			maxLimitLevel = LimitLevelMaster.limit_level1;
			break;
		case 1:
			maxLimitLevel = LimitLevelMaster.limit_level2;
			break;
		case 2:
			maxLimitLevel = LimitLevelMaster.limit_level3;
			break;
		case 3:
			maxLimitLevel = LimitLevelMaster.limit_level4;
			break;
		case 4:
			maxLimitLevel = LimitLevelMaster.limit_level5;
			break;
		}
		
		if(nowGenie.Level < maxLimitLevel)
		{
			nextLevelUpLabel.text = ModelManager.MasterDataModel.GetMstMajinGrowth(nowGenie.Level + 1).need_majin_point.ToString();
		}
		else if(nowGenie.Level == maxLimitLevel)
		{
			nextLevelUpLabel.text = "0";
		}
	}
	
	/// <summary>
	/// Attribute codes are single bit values, and each recognised code maps to label text; any
	/// other value, including combined bits, leaves the label empty.
	/// </summary>
	private void SetAttribute (int attribute) {
		string attributeText = string.Empty;

		Debug.Log("Attribute *** " + attribute + " ****** " + 128);

		switch (attribute)
		{
		case 0:
			attributeText = "なし";
			break;
		case 4:
			attributeText = "毒";
			break;
		case 8:
			attributeText = "沈黙";
			break;
		case 16:
			attributeText = "魅了";
			break;
		case 32:
			attributeText = "怒り";
			break;
		case 64:
			attributeText = "無気力";
			break;
		case 128:
			attributeText = "ちくわ";
			break;
		case 256:
			attributeText = "火傷";
			break;
		case 512:
			attributeText = "感電";
			break;
		case 1024:
			attributeText = "氷結";
			break;
		}
		
		attributeLabel.text = attributeText;
	}

	/// <summary>
	/// Stores the page number that the prev-scene helpers below hand back.
	/// </summary>
	public void GetPrevPageNum(int num)	{
		prevPageNum = num;
		Debug.Log("PrevPage ********* "+prevPageNum);
	}

	/// <summary>
	/// Goes back one scene and, in the callback, returns the equipment menu to the stored page; if
	/// that component is missing, nothing is passed.
	/// </summary>
	private void SetGenieEquipMentData() {
		// ジーニー装備メニューの場合、ページ番号を引き渡した後
		UIManager.PrevScene(1, true, (UIBase uiBase)=>{
			var ss = uiBase.GetComponent<GenieEquipmentMenu>();
			Debug.Log("SMenu ********** " + ss);
			if(ss != null)
			{
				ss.GetPrevScenePage(prevPageNum);
			}
		});
	}

	/// <summary>
	/// Same as SetGenieEquipMentData, for the power-up list menu.
	/// </summary>
	private void SetGeniePowerUpData() {
		// ジーニーパワーアップメニューの場合、ページ番号を引き渡した後
		UIManager.PrevScene(1, true, (UIBase uiBase)=>{
			var ss = uiBase.GetComponent<GeniePowerUpMenu>();
			Debug.Log("SMenu ********** " + ss);
			if(ss != null)
			{
				ss.GetPrevScenePage(prevPageNum);
			}
		});
	}

	/// <summary>
	/// Same as SetGenieEquipMentData, for the sell menu.
	/// </summary>
	private void SetGenieSellData() {
		// ジーニー売却メニューの場合、ページ番号を引き渡した後
		UIManager.PrevScene(1, true, (UIBase uiBase)=>{
			var ss = uiBase.GetComponent<GenieSellMenu>();
			Debug.Log("SMenu ********** " + ss);
			if(ss != null)
			{
				ss.GetPrevScenePage(prevPageNum);
			}
		});
	}

	/// <summary>
	/// Passes back the static nowGenie instead of a page number.
	/// </summary>
	private void SetGenieExecuteData() {
		// ジーニーパワーアップ実行メニューの場合、現在のジーニーデータを引き渡した後
		UIManager.PrevScene(1, true, (UIBase uiBase)=>{
			var ss = uiBase.GetComponent<GeniePowerUpExecuteMenu>();
			Debug.Log("SMenu ********** " + ss);
			if(ss != null)
			{
				ss.GeniePrevData(nowGenie);
			}
		});
	}

	/// <summary>
	/// Turns on the first Rarity children of the rarity object; with Rarity 3, children 0 to 2 are
	/// activated. There must be at least Rarity children, or GetChild throws.
	/// </summary>
	private void SetRarity(){
		for(int i = 0; i < Rarity; i++)
		{
			rarity.transform.GetChild(i).gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Maps a limit-break count of 0 to 4 onto limit_level1 to limit_level5, e.g. 2 gives
	/// limit_level3. With no master row, or with a count outside that range, the previous cap stays
	/// in place, which is -1 until the first match.
	/// </summary>
	private void CheckNowLimitLevel(int nowLimitBreakNum) {
		Debug.Log("MstData ******** " + majin_Limit_Level);
		if(majin_Limit_Level != null)
		{
			switch (nowLimitBreakNum) {
			case 0:
				nowLimitLevel = majin_Limit_Level.limit_level1;
				break;
			case 1:
				nowLimitLevel = majin_Limit_Level.limit_level2;
				break;
			case 2:
				nowLimitLevel = majin_Limit_Level.limit_level3;
				break;
			case 3:
				nowLimitLevel = majin_Limit_Level.limit_level4;
				break;
			case 4:
				nowLimitLevel = majin_Limit_Level.limit_level5;
				break;
			}
		}
	}

	/// <summary>
	/// E.g. Level 12 with a cap of 30 shows 12 / 30.
	/// </summary>
	private void SetLevel()	{
		level.GetComponent<UILabel>().text = Level + " / " + nowLimitLevel;
	}

	private void SetBeforeAttack() {
		Debug.Log("Attack *** " + Attack);
		attack.GetComponent<UILabel>().text = Attack.ToString();
	}
	
	/// <summary>
	/// Shows the equip marker only when EquipCharaID is non-zero.
	/// </summary>
	private void SetEquipIcon (GenieListContent content) {
		if(content.EquipCharaID != 0)
		{
			equipObject.SetActive(true);
		}
		else
		{
			equipObject.SetActive(false);
		}
	}
	
	private void SetGenieName()	{
		nameLabel.text = Name;
	}
	
	/// <summary>
	/// Icons with an index below LimitBreak are switched on and the rest off; LimitBreak 2 with
	/// four icons lights the first two.
	/// </summary>
	private void SetLimitBreakIcon() {
		for(int i = 0; i < limitBreakIcon.Length; i++)
		{
			if(i < LimitBreak)
			{
				limitBreakIcon[i].SetActive(true);
			}
			else
			{
				limitBreakIcon[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Builds the sprite name from a fixed prefix plus a suffix per weapon type, e.g. 1 gives
	/// action_skill_sword; an unknown type leaves the bare prefix. The weapon object needs a child
	/// named Mark that holds a UISprite.
	/// </summary>
	private void SetWeapon() {
		string imgStr = "action_skill_";
		Debug.Log("WeaponID *** " + WeaponID);
		switch (WeaponID)
		{
		case 0:
			imgStr += "hammer";
			break;
		case 1:
			imgStr += "sword";
			break;
		case 2:
			imgStr += "axe";
			break;
		case 3:
			imgStr += "punch";
			break;
		case 4:
			imgStr += "arrow";
			break;
		case 5:
			imgStr += "gun";
			break;
		}
		
		weapon.transform.FindChild("Mark").GetComponent<UISprite>().spriteName = imgStr;
	}
	
	/// <summary>
	/// Sets the icon sprite from nowGenie's EquipCharaID, e.g. 7 gives chara_icon7; the Icon child
	/// is updated even when the ID is 0 and the marker is hidden.
	/// </summary>
	private void SetEquipIcon () {
		string CharaStr = string.Empty;
		CharaStr = "chara_icon" + nowGenie.EquipCharaID;

		if(CharaStr != string.Empty)
		{
			equipObject.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = CharaStr;
		}
	}

	/// <summary>
	/// Looks up the master row by genie id and hands it to the overload below, which clears the
	/// labels when the lookup returns null.
	/// </summary>
	public void setMajinComments(int genieID) {
		Debug.Log("majinID" + genieID);
		
		MstMajin oMajin;
		oMajin = ModelManager.MasterDataModel.GetMstMajin(genieID);

		this.setMajinComments (oMajin);
	}
	
	/// <summary>
	/// Fills the voice, description and illustrator labels, with fallback text when the description
	/// or illustrator is empty; a null row clears all three labels.
	/// </summary>
	public void setMajinComments(MstMajin mMajin) {
		if (mMajin != null) Debug.Log("majinID" + mMajin.id);

		if (mMajin != null) {
			
			majinVoiceLabel.text = "「"+ mMajin.message+"」";
			
			if(!String.IsNullOrEmpty(mMajin.description))
			{
				majinDataLabel.text = mMajin.description;
			}
			else
			{
				majinDataLabel.text = "瀬戸内の塩でひきたつ\nレモン果皮まるごと濃い味わい\n左詰め4行16文字";
			}

			if(!String.IsNullOrEmpty(mMajin.illustrator))
			{
				illustratorLabel.text = "イラスト：" + mMajin.illustrator;
			}
			else 
			{
				illustratorLabel.text = "イラスト：不明";
			}

		}
		else
		{
			majinVoiceLabel.text = String.Empty;
			majinDataLabel.text = String.Empty;
			illustratorLabel.text = String.Empty;
		}
	}

	/// <summary>
	/// Centres the comment page; Update then switches the arrows on the next frame.
	/// </summary>
	public void onClickedRightButton() {
		centerOnChild.CenterOn(majinComments.transform);
	}
	
	/// <summary>
	/// Centres the status page again, which brings back the right arrow.
	/// </summary>
	public void onClickedLeftButton() {
		centerOnChild.CenterOn(majinStatus.transform);
	}
}
