/*
 * Drives a Unity menu that shows the genies equipped on each of the player's characters, one
 * character per page, with swipe and arrow paging between pages. Update first runs a load
 * sequence: fetch characters, then fetch genies, then build the first page, with isConnecting
 * holding each step until its request callback clears it. PageChange runs every frame to handle
 * dragging, flicks, spring-back and the eased page slide. When a slide ends, selectPage and
 * nowPage change, and UpdateGenieIcon rebuilds the Genie list, icons and labels through
 * CreateGenie. The static nowPage and prevPage keep the page across scene changes, so reopening
 * the menu returns to the same character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ReinforcementMenu : UIBase
{
	/// <summary>
	/// Same count as the literal 6 that CreateGenie uses when it hides every rarity child.
	/// </summary>
	private const int maxRarity = 6;

	/// <summary>
	/// Step of the load sequence that Update advances. Only Start, LoadCharacterData and
	/// LoadGenieData have cases there.
	/// </summary>
	private ReinforcementMenu.Mode nowMode;

	/// <summary>
	/// Set to true just before a request coroutine starts and cleared by its callback. Update does
	/// not move to the next load step while it is true.
	/// </summary>
	private bool isConnecting;

	[SerializeField]
	private GameObject _EquipPanel;

	private ReinforcementMenu.ViewMode nowViewMode;

	[SerializeField]
	private GameObject Status;

	[SerializeField]
	private UISprite _PageBarButton;

	[SerializeField]
	private GameObject[] _GenieIconCenter;

	[SerializeField]
	private GameObject[] _GenieIconRight;

	[SerializeField]
	private GameObject[] _GenieIconLeft;

	[SerializeField]
	private GameObject arrowObject;

	[SerializeField]
	private GameObject[] equipGenie;

	private List<GenieListContent> haveGenieList = new List<GenieListContent>();

	/// <summary>
	/// Indexed by character_id - 1, so ids 1 to 6 map to these entries. For example, id 3 gives
	/// "chara3_256".
	/// </summary>
	private readonly string[] charaSpriteName = new string[]
	{
		"chara1_256",
		"chara2_256",
		"chara3_256",
		"chara4_256",
		"chara5_256",
		"chara6_256"
	};

	[SerializeField]
	private UISprite[] nowCharaName;

	[SerializeField]
	private GameObject scrollCollider;

	[SerializeField]
	private GameObject charaFaceObject;

	/// <summary>
	/// PageChange compares pressEquipTimer against this same 0.2-second value, written there as a
	/// literal.
	/// </summary>
	private const float FlickTimeThreshold = 0.2f;

	/// <summary>
	/// Fraction of screen width a quick release must move to count as a flick.
	/// </summary>
	private const float FlickMoveShreshold = 0.15f;

	private const float PageBarWidth = 512f;

	private const float ViewModeChangeTime = 0.2f;

	private const float PageChangeTime = 0.15f;

	private const float ModeChangeTime = 0.15f;

	private const float CharaChangeTime = 0.15f;

	/// <summary>
	/// Drag clamp on the panel's x offset, applied as a literal in PageChange.
	/// </summary>
	private const float PageDragPosMax = 200f;

	/// <summary>
	/// On a slow release, panel offset beyond which a slide to the next page starts.
	/// </summary>
	private const float PageChangePosThreshold = 150f;

	/// <summary>
	/// Rate at which the idle panel's offset decays back to zero each second.
	/// </summary>
	private const float PanelSpringPower = 10f;

	private const int GenieIconMax = 12;

	[SerializeField]
	private GenieListContent dummyGenie;

	/// <summary>
	/// Genies equipped on the current page's character, in slot order. This list has no gaps,
	/// because a slot is added only if every earlier slot is filled.
	/// </summary>
	private List<UserMajinParam> Genie;

	/// <summary>
	/// Number of entries in Genie. It sets how many icons are shown and how many times CreateGenie
	/// and SetStatus loop.
	/// </summary>
	private int equipNum;

	private UserCharacterParam[] characterParam;

	/// <summary>
	/// Index into characterParam of the character on screen. It is static so its value outlasts
	/// this menu instance.
	/// </summary>
	public static int nowPage;

	private GenieListContent content;

	/// <summary>
	/// Press state from the previous frame. Comparing it with onPressEquip shows the frame on which
	/// the press was released.
	/// </summary>
	private bool oldPressEquip;

	private bool onPressEquip;

	private bool pageChanging;

	/// <summary>
	/// True slides the panel toward +1024 and decrements selectPage; false slides it toward -1024
	/// and increments.
	/// </summary>
	private bool pageChangeMinus;

	private Vector3 equipMousePos;

	private Vector3 startEquipMousePos;

	private float pressEquipTimer;

	/// <summary>
	/// Seconds elapsed in the current slide, divided by 0.15 to get the easing parameter.
	/// </summary>
	private float moveParam;

	private float moveStartX;

	private float moveTargetX;

	/// <summary>
	/// -1 means no saved page. Any other value is restored by ChangeGenieTab on the next load.
	/// </summary>
	public static int prevPage = -1;

	/// <summary>
	/// Zero when there is only one character, which makes PageChange cancel every slide. Otherwise
	/// it holds the character count and bounds the wraparound.
	/// </summary>
	private int pageMax;

	private int selectPage;

	private GameObject EquipPanel
	{
		get
		{
			return this._EquipPanel;
		}
	}

	private UISprite PageBarButton
	{
		get
		{
			return this._PageBarButton;
		}
	}

	public GameObject[] GenieIconCenter
	{
		get
		{
			return this._GenieIconCenter;
		}
	}

	public GameObject[] GenieIconRight
	{
		get
		{
			return this._GenieIconRight;
		}
	}

	public GameObject[] GenieIconLeft
	{
		get
		{
			return this._GenieIconLeft;
		}
	}

	private enum Mode
	{
		Start,
		WaitGetGenieData,
		LoadCharacterData,
		LoadGenieData,
		Genie
	}

	private enum ViewMode
	{
		Attack,
		Level
	}

	/// <summary>
	/// Sound loading in fadeTime has to finish before the greeting voice plays, so the voice comes
	/// after the yield.
	/// </summary>
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		SoundManager.PlayBGM(BgmNo.HOME, 0, 0f, 1f, 1f, 0f, 1f, 0f);
		this.Initialized = true;
		DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Devil);
		yield return base.StartCoroutine(this.fadeTime());
		float volume = SoundManager.GetCharaVoiceVolume(1002);
		SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "gaudi", "sys_00001_05.mp3", volume);
		yield break;
	}

	/// <summary>
	/// Waits for any copy in progress to clear, then resets the voice set and starts a new load,
	/// polling LoadEnd once per frame until it reports done.
	/// </summary>
	private IEnumerator fadeTime()
	{
		while (SoundManager.CopyNowLoading)
		{
			yield return null;
		}
		SoundManager.voiceDataSet = string.Empty;
		SoundManager.setStart(60);
		while (!SoundManager.LoadEnd())
		{
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Waits at most 30 seconds for sound loading, so closing cannot stall forever if LoadEnd never
	/// turns true.
	/// </summary>
	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();
		this.Initialized = false;
		float timer = 30f;
		while (!SoundManager.LoadEnd())
		{
			timer -= Time.deltaTime;
			if (timer < 0f)
			{
				break;
			}
			yield return null;
		}
		yield break;
	}

	protected override void OnDestroy()
	{
		GenieTextureManager.UnLoadAsset();
		base.OnDestroy();
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Hides the slots, arrow and face until data arrives. The dummy genie's component is reused
	/// later as the one detail record passed to the overlay.
	/// </summary>
	private void InitMenuFirst()
	{
		this.Genie = new List<UserMajinParam>(3);
		this.Genie.Clear();
		for (int i = 0; i < this.equipGenie.Length; i++)
		{
			this.equipGenie[i].SetActive(false);
		}
		this.content = this.dummyGenie.GetComponent<GenieListContent>();
		this.arrowObject.SetActive(false);
		this.charaFaceObject.SetActive(false);
	}

	private IEnumerator Test()
	{
		Debug.Log("Test");
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.GetCharacters(ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, delegate(GetCharactersResponseParam res)
		{
		}));
		yield break;
	}

	/// <summary>
	/// PageChange runs before the state switch on every frame, including while data is still
	/// loading.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		this.PageChange();
		ReinforcementMenu.Mode mode = this.nowMode;
		switch (mode)
		{
		case ReinforcementMenu.Mode.Start:
			// The connecting mask stays up from here until both requests finish and the first page
			// is built.
			UIManager.ConnectingMask(true);
			this.InitMenuFirst();
			this.GetCharacterAPI();
			this.nowMode = ReinforcementMenu.Mode.LoadCharacterData;
			break;
		case ReinforcementMenu.Mode.LoadCharacterData:
			if (!this.isConnecting)
			{
				this.GetGenieAPI();
				this.nowMode = ReinforcementMenu.Mode.LoadGenieData;
			}
			break;
		case ReinforcementMenu.Mode.LoadGenieData:
			if (!this.isConnecting)
			{
				this.InitMenu();
				UIManager.ConnectingMask(false);
				this.nowMode = ReinforcementMenu.Mode.Genie;
			}
			break;
		}
	}

	/// <summary>
	/// With a single character there is nowhere to page to, so the arrows and the swipe collider
	/// are hidden.
	/// </summary>
	private void InitMenu()
	{
		if (this.characterParam.Length == 1)
		{
			this.arrowObject.SetActive(false);
			this.scrollCollider.SetActive(false);
		}
		else
		{
			this.arrowObject.SetActive(true);
			this.scrollCollider.SetActive(true);
		}
		this.ChangeGenieTab();
	}

	public void GetPrevScenePage(int page)
	{
		ReinforcementMenu.prevPage = page;
		Debug.Log("PageGet ******** " + ReinforcementMenu.prevPage);
	}

	/// <summary>
	/// For each filled slot i, finds the child "Genie{i+1}" under Status and fills its thumbnail,
	/// weapon mark, stat label and rarity stars.
	/// </summary>
	private void CreateGenie()
	{
		for (int i = 0; i < this.equipNum; i++)
		{
			this.equipGenie[i].SetActive(true);
			this.GenieIconCenter[i].SetActive(true);
			Transform transform;
			base.TryGetChild(this.Status.transform, "Genie" + (i + 1).ToString(), out transform);
			GenieTextureSetting genieTextureSetting;
			base.TryGetChildComponent<GenieTextureSetting>(transform, "Chara", out genieTextureSetting);
			genieTextureSetting.SetGenieIconTexture(this.Genie[i].majin_id, GenieTextureManager.LoadTextureType.Thumbnail);
			UISprite uisprite2;
			base.TryGetChildComponent<UISprite>(transform, "Weapon/Mark", out uisprite2);
			this.SetWeaponIcon(this.Genie[i].type, uisprite2);
			UILabel uilabel;
			if (this.nowViewMode == ReinforcementMenu.ViewMode.Attack)
			{
				base.TryGetChildComponent<UILabel>(transform, "Attack/Atk", out uilabel);
				uilabel.text = "攻撃力";
				base.TryGetChildComponent<UILabel>(transform, "Attack/Num", out uilabel);
				uilabel.text = this.Genie[i].attack.ToString();
			}
			else if (this.nowViewMode == ReinforcementMenu.ViewMode.Level)
			{
				base.TryGetChildComponent<UILabel>(transform, "Attack/Atk", out uilabel);
				uilabel.text = "Lv.";
				base.TryGetChildComponent<UILabel>(transform, "Attack/Num", out uilabel);
				uilabel.text = this.Genie[i].level.ToString();
			}
			Transform transform2;
			base.TryGetChild(transform, "Rarity", out transform2);
			// All six stars are hidden first, then the first rarity stars are shown. For example,
			// rarity 4 leaves children 0 to 3 active.
			for (int j = 0; j < 6; j++)
			{
				transform2.GetChild(j).gameObject.SetActive(false);
			}
			for (int k = 0; k < ModelManager.MasterDataModel.GetMstMajin(this.Genie[i].majin_id).rarity; k++)
			{
				transform2.GetChild(k).gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Weapon types 0 to 5 each add a suffix. Any other value leaves the sprite name as the bare
	/// "action_skill_" prefix.
	/// </summary>
	private void SetWeaponIcon(int weponId, UISprite icon)
	{
		string str = "action_skill_";
		switch (weponId)
		{
		case 0:
			str += "hammer";
			break;
		case 1:
			str += "sword";
			break;
		case 2:
			str += "axe";
			break;
		case 3:
			str += "punch";
			break;
		case 4:
			str += "arrow";
			break;
		case 5:
			str += "gun";
			break;
		}
		icon.spriteName = str;
	}

	public void OnClickGenieSellButton()
	{
		Debug.Log("魔神売却");
		// Stores the current page before the scene change so that ChangeGenieTab can restore it
		// when this menu loads again.
		ReinforcementMenu.prevPage = ReinforcementMenu.nowPage;
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		UIManager.NextScene("GenieSellMenu", true, false, null);
	}

	public void OnClickGeniePowerUpButton()
	{
		Debug.Log("魔神強化");
		ReinforcementMenu.prevPage = ReinforcementMenu.nowPage;
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		UIManager.NextScene("GeniePowerUpMenu", true, false, null);
	}

	public void OnClickEquipmentReinforcementButton()
	{
		Debug.Log("魔神装備");
		ReinforcementMenu.prevPage = ReinforcementMenu.nowPage;
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		UIManager.NextScene("GenieEquipmentMenu", true, false, null);
	}

	/// <summary>
	/// Ignored while a slide is running. It starts a slide toward +1024, meaning the previous page,
	/// and calls PageChange at once so the slide starts on this frame.
	/// </summary>
	public void OnClickRightArrow()
	{
		if (this.pageChanging)
		{
			return;
		}
		this.pageChanging = true;
		this.pageChangeMinus = true;
		this.moveTargetX = 1024f;
		this.moveStartX = this.EquipPanel.transform.localPosition.x;
		this.moveParam = 0f;
		this.PageChange();
	}

	/// <summary>
	/// Mirror of OnClickRightArrow: slides toward -1024 and moves to the next page.
	/// </summary>
	public void OnClickLeftArrow()
	{
		if (this.pageChanging)
		{
			return;
		}
		this.pageChanging = true;
		this.pageChangeMinus = false;
		this.moveTargetX = -1024f;
		this.moveStartX = this.EquipPanel.transform.localPosition.x;
		this.moveParam = 0f;
		this.PageChange();
	}

	/// <summary>
	/// Hands the current page to the menu that was opened, through its GetPrevScenePage.
	/// </summary>
	private void EquipCallBack(UIBase menu)
	{
		GenieEquipmentMenu component = menu.GetComponent<GenieEquipmentMenu>();
		component.GetPrevScenePage(ReinforcementMenu.nowPage);
	}

	private void PowerUpCallBack(UIBase menu)
	{
		GeniePowerUpMenu component = menu.GetComponent<GeniePowerUpMenu>();
		component.GetPrevScenePage(ReinforcementMenu.nowPage);
	}

	private void SellCallBack(UIBase menu)
	{
		GenieSellMenu component = menu.GetComponent<GenieSellMenu>();
		component.GetPrevScenePage(ReinforcementMenu.nowPage);
	}

	/// <summary>
	/// Presses that arrive during a slide are dropped, so a drag cannot begin in the middle of the
	/// animation.
	/// </summary>
	public void OnPressEquipPanel()
	{
		if (this.pageChanging)
		{
			return;
		}
		this.onPressEquip = true;
	}

	public void OnReleaseEquipPanel()
	{
		this.onPressEquip = false;
	}

	/// <summary>
	/// Left icon is slot majin1. Clearing onPressEquip makes PageChange treat the press as released
	/// on its next call. Ids are compared as parsed integers, so int.Parse throws if either id is
	/// not numeric.
	/// </summary>
	public void OnLongPressLeft()
	{
		Debug.Log("LongPressLeft *********** ");
		if (this.characterParam[ReinforcementMenu.nowPage].majin1 != null)
		{
			this.onPressEquip = false;
			SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
			for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
			{
				if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == int.Parse(this.characterParam[ReinforcementMenu.nowPage].majin1.id))
				{
					this.CreateGenieContent(ModelManager.UserDataModel.GenieList[i]);
					UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", new Action<GameObject>(this.SetGenieDetailData), false);
				}
			}
		}
	}

	/// <summary>
	/// Same lookup as OnLongPressLeft, for the center icon, which is slot majin2.
	/// </summary>
	public void OnLongPressCenter()
	{
		Debug.Log("LongPressCenter ********* ");
		if (this.characterParam[ReinforcementMenu.nowPage].majin2 != null)
		{
			this.onPressEquip = false;
			SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
			for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
			{
				if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == int.Parse(this.characterParam[ReinforcementMenu.nowPage].majin2.id))
				{
					this.CreateGenieContent(ModelManager.UserDataModel.GenieList[i]);
					UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", new Action<GameObject>(this.SetGenieDetailData), false);
				}
			}
		}
	}

	/// <summary>
	/// Same lookup as OnLongPressLeft, for the right icon, which is slot majin3.
	/// </summary>
	public void OnLongPressRight()
	{
		Debug.Log("LongPressRight ********* ");
		if (this.characterParam[ReinforcementMenu.nowPage].majin3 != null)
		{
			this.onPressEquip = false;
			SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
			for (int i = 0; i < ModelManager.UserDataModel.GenieList.Count; i++)
			{
				if (int.Parse(ModelManager.UserDataModel.GenieList[i].id) == int.Parse(this.characterParam[ReinforcementMenu.nowPage].majin3.id))
				{
					this.CreateGenieContent(ModelManager.UserDataModel.GenieList[i]);
					UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", new Action<GameObject>(this.SetGenieDetailData), false);
				}
			}
		}
	}

	/// <summary>
	/// Toggles between attack and level display, then rewrites only the stat labels through
	/// SetStatus.
	/// </summary>
	public void OnClickViewButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		if (this.nowViewMode == ReinforcementMenu.ViewMode.Attack)
		{
			this.nowViewMode = ReinforcementMenu.ViewMode.Level;
		}
		else if (this.nowViewMode == ReinforcementMenu.ViewMode.Level)
		{
			this.nowViewMode = ReinforcementMenu.ViewMode.Attack;
		}
		this.SetStatus();
	}

	/// <summary>
	/// Does the same label work as CreateGenie, without reloading textures, weapon marks or rarity
	/// stars.
	/// </summary>
	private void SetStatus()
	{
		for (int i = 0; i < this.equipNum; i++)
		{
			this.equipGenie[i].SetActive(true);
			this.GenieIconCenter[i].SetActive(true);
			Transform transform;
			base.TryGetChild(this.Status.transform, "Genie" + (i + 1).ToString(), out transform);
			UILabel uilabel;
			if (this.nowViewMode == ReinforcementMenu.ViewMode.Attack)
			{
				base.TryGetChildComponent<UILabel>(transform, "Attack/Atk", out uilabel);
				uilabel.text = "攻撃力";
				base.TryGetChildComponent<UILabel>(transform, "Attack/Num", out uilabel);
				uilabel.text = this.Genie[i].attack.ToString();
			}
			else if (this.nowViewMode == ReinforcementMenu.ViewMode.Level)
			{
				base.TryGetChildComponent<UILabel>(transform, "Attack/Atk", out uilabel);
				uilabel.text = "Lv.";
				base.TryGetChildComponent<UILabel>(transform, "Attack/Num", out uilabel);
				uilabel.text = this.Genie[i].level.ToString();
			}
		}
	}

	/// <summary>
	/// Runs when the detail overlay has loaded. It passes the record filled by CreateGenieContent
	/// and the page to return to.
	/// </summary>
	private void SetGenieDetailData(GameObject obj)
	{
		obj.GetComponent<GenieDetailsMenu>().GetGenieData(this.content);
		obj.GetComponent<GenieDetailsMenu>().GetPrevPageNum(ReinforcementMenu.nowPage);
	}

	/// <summary>
	/// Combines the user's genie with master data. Sell price is level times base_gold from the
	/// limit-level row for the master rarity; for example, level 10 with base_gold 50 gives 500.
	/// </summary>
	private void CreateGenieContent(UserMajinParam param)
	{
		MstMajin mstMajin = ModelManager.MasterDataModel.GetMstMajin(param.majin_id);
		MstMajinLimitLevel mstMajinLimitLevel = ModelManager.MasterDataModel.GetMstMajinLimitLevel(mstMajin.rarity);
		GenieListContentBuider genieListContentBuider;
		genieListContentBuider = new GenieListContentBuider();
		genieListContentBuider.id = int.Parse(param.id);
		genieListContentBuider.charaID = param.majin_id;
		genieListContentBuider.charaName = mstMajin.name;
		genieListContentBuider.attribute = mstMajin.attribute;
		genieListContentBuider.skillName = mstMajin.skill_name;
		genieListContentBuider.skillDescription = mstMajin.skill_description;
		genieListContentBuider.equipCharaID = param.owner;
		genieListContentBuider.level = param.level;
		genieListContentBuider.rarity = param.rarity;
		genieListContentBuider.weaponID = param.type;
		genieListContentBuider.sellPrice = param.level * mstMajinLimitLevel.base_gold;
		genieListContentBuider.attack = param.attack;
		genieListContentBuider.limitBreak = param.limit_break;
		this.content.GenieContentInitialize(genieListContentBuider);
	}

	/// <summary>
	/// Smoothstep easing t²(3−2t) between start and end. For example, start 0, end 1024 and t 0.5
	/// give 0.25 × 2 × 1024 + 0 = 512. The input is not clamped, but PageChange snaps the panel
	/// once t reaches 1.
	/// </summary>
	private float MoveFunc(float _start, float _end, float _t)
	{
		float num = _end - _start;
		return _t * _t * (3f - 2f * _t) * num + _start;
	}

	private void ChangePage()
	{
		this.UpdateGenieIcon();
	}

	/// <summary>
	/// Picks the first page in this order: the saved prevPage, then the index of the user's current
	/// character_id, then 0. If that character id is not found, num stays 0.
	/// </summary>
	private void ChangeGenieTab()
	{
		if (ReinforcementMenu.prevPage != -1)
		{
			this.selectPage = ReinforcementMenu.prevPage;
		}
		else if (ModelManager.UserDataModel.uParam.character_id != 0)
		{
			int num = 0;
			for (int i = 0; i < this.characterParam.Length; i++)
			{
				if (this.characterParam[i].character_id == ModelManager.UserDataModel.uParam.character_id)
				{
					num = i;
					break;
				}
			}
			this.selectPage = num;
		}
		else
		{
			this.selectPage = 0;
		}
		// prevPage takes the shown page, so later page changes start from a known value.
		ReinforcementMenu.nowPage = this.selectPage;
		ReinforcementMenu.prevPage = ReinforcementMenu.nowPage;
		if (this.characterParam.Length == 1)
		{
			this.pageMax = 0;
		}
		else
		{
			this.pageMax = this.characterParam.Length;
		}
		this.UpdateGenieIcon();
	}

	/// <summary>
	/// Rebuilds the current page's slots from majin1 to majin3. If majin1 and majin3 are set but
	/// majin2 is null, equipNum is 1 and majin3 is not shown.
	/// </summary>
	private void UpdateGenieIcon()
	{
		GameObject[][] array = new GameObject[][]
		{
			this.GenieIconCenter,
			this.GenieIconLeft,
			this.GenieIconRight
		};
		this.equipNum = 0;
		this.Genie.Clear();
		this.haveGenieList.Clear();
		if (this.characterParam[ReinforcementMenu.nowPage].majin1 != null)
		{
			this.Genie.Add(this.characterParam[ReinforcementMenu.nowPage].majin1);
			this.equipNum++;
		}
		if (this.characterParam[ReinforcementMenu.nowPage].majin1 != null && this.characterParam[ReinforcementMenu.nowPage].majin2 != null)
		{
			this.Genie.Add(this.characterParam[ReinforcementMenu.nowPage].majin2);
			this.equipNum++;
		}
		if (this.characterParam[ReinforcementMenu.nowPage].majin1 != null && this.characterParam[ReinforcementMenu.nowPage].majin2 != null && this.characterParam[ReinforcementMenu.nowPage].majin3 != null)
		{
			this.Genie.Add(this.characterParam[ReinforcementMenu.nowPage].majin3);
			this.equipNum++;
		}
		int character_id = this.characterParam[ReinforcementMenu.nowPage].character_id;
		this.charaFaceObject.SetActive(true);
		// Throws if character_id is outside 1 to 6, because the index runs past charaSpriteName.
		this.charaFaceObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName = this.charaSpriteName[character_id - 1];
		for (int i = 0; i < 3; i++)
		{
			GameObject[] array2 = array[i];
			for (int j = 0; j < array2.Length; j++)
			{
				array2[j].SetActive(false);
			}
			// Each of the center, left and right icon sets shows only its first equipNum icons.
			for (int k = 0; k < array2.Length; k++)
			{
				if (k < this.equipNum)
				{
					array2[k].SetActive(true);
				}
				else
				{
					array2[k].SetActive(false);
				}
			}
			// The name sprite is "name0" plus the id; for example, id 2 gives "name02". The rect
			// is then resized to the atlas sprite's size and moved to a fixed spot.
			this.nowCharaName[i].spriteName = "name0" + this.characterParam[ReinforcementMenu.nowPage].character_id;
			UISprite uisprite = this.nowCharaName[i];
			UISpriteData atlasSprite = uisprite.GetAtlasSprite();
			UIRect component = uisprite.GetComponent<UIRect>();
			component.SetRect(0f, 0f, (float)atlasSprite.width, (float)atlasSprite.height);
			uisprite.transform.localPosition = new Vector3(-202f, -126f, 0f);
		}
		this.CreateGenie();
	}

	/// <summary>
	/// Handles three cases each frame: the release frame decides whether to slide, a held press
	/// drags the panel, and an idle panel springs back. A running slide then advances.
	/// </summary>
	private void PageChange()
	{
		// Runs only on the frame the press ends, and only if no slide is already running.
		if (this.oldPressEquip && !this.onPressEquip && !this.pageChanging)
		{
			// A release within 0.2 seconds is a flick, measured as horizontal travel from the
			// press start as a fraction of screen width. For example, 200 px on a 1000 px screen
			// gives 0.2, which is above 0.15, so the slide goes to the previous page.
			if (this.pressEquipTimer < 0.2f)
			{
				Vector3 vector = Input.mousePosition - this.startEquipMousePos;
				float num = vector.x / (float)Screen.width;
				if (num > 0.15f)
				{
					this.pageChanging = true;
					this.pageChangeMinus = true;
					this.moveTargetX = 1024f;
					this.moveStartX = this.EquipPanel.transform.localPosition.x;
					this.moveParam = 0f;
				}
				else if (num < -0.15f)
				{
					this.pageChanging = true;
					this.pageChangeMinus = false;
					this.moveTargetX = -1024f;
					this.moveStartX = this.EquipPanel.transform.localPosition.x;
					this.moveParam = 0f;
				}
			}
			else
			{
				// A slower release depends on how far the panel was dragged: past ±150 it pages,
				// otherwise the idle branch springs it back.
				float x = this.EquipPanel.transform.localPosition.x;
				if (x > 150f)
				{
					this.pageChanging = true;
					this.pageChangeMinus = true;
					this.moveTargetX = 1024f;
					this.moveStartX = x;
					this.moveParam = 0f;
				}
				else if (x < -150f)
				{
					this.pageChanging = true;
					this.pageChangeMinus = false;
					this.moveTargetX = -1024f;
					this.moveStartX = x;
					this.moveParam = 0f;
				}
			}
			if (this.pageChanging)
			{
				// With one character, pageMax is 0, so any slide started above is cancelled here.
				if (this.pageMax == 0)
				{
					this.pageChanging = false;
				}
				else if (this.pageChangeMinus)
				{
					if (this.selectPage == 0)
					{
						this.pageChanging = true;
					}
				}
				else if (this.selectPage >= this.pageMax)
				{
					this.pageChanging = true;
				}
			}
		}
		else if (this.onPressEquip)
		{
			// Dragging starts after 0.05 seconds of holding. Mouse movement is scaled to 768 units
			// per screen width; for example, 30 px on a 1536 px screen moves the panel 15 units.
			// The offset is clamped to ±200.
			if (this.oldPressEquip)
			{
				this.pressEquipTimer += Time.deltaTime;
				if (this.pressEquipTimer > 0.05f)
				{
					float num2 = Input.mousePosition.x - this.equipMousePos.x;
					num2 /= (float)Screen.width;
					num2 *= 768f;
					Vector3 localPosition = this.EquipPanel.transform.localPosition;
					localPosition.x += num2;
					if (localPosition.x >= 200f)
					{
						localPosition.x = 200f;
					}
					else if (localPosition.x <= -200f)
					{
						localPosition.x = -200f;
					}
					this.EquipPanel.transform.localPosition = localPosition;
				}
			}
			else
			{
				// On the first frame of a press, the timer resets and the start position that the
				// flick test measures from is recorded.
				this.pressEquipTimer = 0f;
				this.startEquipMousePos = Input.mousePosition;
			}
			this.equipMousePos = Input.mousePosition;
		}
		else if (!this.pageChanging)
		{
			Vector3 localPosition2 = this.EquipPanel.transform.localPosition;
			// Shrinks the offset by 1 - 10·dt each frame. For example, dt 0.016 gives a factor of
			// 0.84. A frame of 0.1 seconds or longer gives a factor of 0, which snaps the panel to
			// center.
			float num3 = 1f - Time.deltaTime * 10f;
			if (num3 < 0f)
			{
				num3 = 0f;
			}
			localPosition2.x *= num3;
			this.EquipPanel.transform.localPosition = localPosition2;
		}
		// The press state is stored after the branches so that the next frame can see the release.
		this.oldPressEquip = this.onPressEquip;
		if (this.pageChanging)
		{
			this.moveParam += Time.deltaTime;
			// The slide lasts 0.15 seconds; num4 runs from 0 to 1 over that time.
			float num4 = this.moveParam / 0.15f;
			Vector3 localPosition3 = this.EquipPanel.transform.localPosition;
			localPosition3.x = this.MoveFunc(this.moveStartX, this.moveTargetX, num4);
			float num5 = (float)this.selectPage;
			if (this.pageChangeMinus)
			{
				num5 -= localPosition3.x / this.moveTargetX;
			}
			else
			{
				num5 += localPosition3.x / this.moveTargetX;
			}
			// At the end the panel snaps to 0 and the page wraps. For example, with pageMax 3,
			// going back from page 0 gives page 2, and going forward from page 2 gives page 0.
			if (num4 >= 1f)
			{
				SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
				localPosition3.x = 0f;
				this.pageChanging = false;
				if (this.pageChangeMinus)
				{
					this.selectPage--;
					if (this.selectPage < 0)
					{
						this.selectPage = this.pageMax - 1;
					}
				}
				else
				{
					this.selectPage++;
					if (this.selectPage >= this.pageMax)
					{
						this.selectPage = 0;
					}
				}
				ReinforcementMenu.nowPage = this.selectPage;
				// Rebuilds the icons for the new page while the panel is back at center.
				this.ChangePage();
			}
			this.EquipPanel.transform.localPosition = localPosition3;
		}
	}

	/// <summary>
	/// If uParam is null, no request starts and isConnecting stays false, so Update moves straight
	/// on.
	/// </summary>
	private void GetCharacterAPI()
	{
		if (ModelManager.UserDataModel.uParam != null)
		{
			this.isConnecting = true;
			base.StartCoroutine(ModelManager.MenuDataModel.GetCharacters(ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, new Action<GetCharactersResponseParam>(this.GetCharacterCallback)));
		}
	}

	private void GetCharacterCallback(GetCharactersResponseParam param)
	{
		this.isConnecting = false;
		// Each element is one page. nowPage and selectPage index into this array.
		this.characterParam = param.characters;
	}

	private void GetGenieAPI()
	{
		if (ModelManager.UserDataModel.uParam != null)
		{
			this.isConnecting = true;
			base.StartCoroutine(ModelManager.MenuDataModel.GetMajins(new Action<GetMajinsResponseParam>(this.GetGenieCallback)));
		}
	}

	/// <summary>
	/// Replaces the shared GenieList that the long-press lookups search. On a null response the
	/// list is left empty. isConnecting is cleared in both cases so that Update can continue.
	/// </summary>
	private void GetGenieCallback(GetMajinsResponseParam param)
	{
		ModelManager.UserDataModel.GenieList.Clear();
		if (param != null)
		{
			ModelManager.UserDataModel.GenieList.Clear();
			for (int i = 0; i < param.majins.Length; i++)
			{
				ModelManager.UserDataModel.GenieList.Add(param.majins[i]);
			}
		}
		else
		{
			Debug.Log("魔神データがないです.");
		}
		this.isConnecting = false;
	}
}
