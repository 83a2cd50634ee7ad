/*
 * Plays the reveal animation for a gacha result and then sends the player to the result screens.
 * Update runs a small state machine. It waits for the data from setMajinData and its full texture,
 * picks an effect from the rarity, and launches the startAnimation coroutine, which moves from a
 * curtain animator to a smoke animator and then reveals the picture, stars and rarity label. A
 * click during the animation jumps to its end state. A click afterwards opens a detail overlay for
 * a single pull, or hands the data to GachaMultipleResultMenu through its static properties for a
 * multiple pull.
 */
using UnityEngine;
using System.Collections;

public class GachaAnimationMenu : UIBase {
	private enum Mode {
		Effect,
		Result,
		Message,
		MessageWait,
		End,
	}

	private enum EffectKind {
		Blue,
		BlueStarS,
		BlueStarL,
		RedStarS,
		RedStarL,
		RedRibbon,
		Gold,
		Max,
	}

	private enum EffectCurtain {
		Blue,
		Red,
		Gold,
	}

	private enum EffectSmoke {
		None,
		StarS,
		StarL,
		Ribbon,
	}

	private const int StarMax = 6;
	private const float StarPosInterval = 60f;
	private const float StarEffectTimeNormal = 0.4f;
	private const float StarEffectTimeRare = 0.6f;
	private const float StartIntervalNormal = 0.1f;
	private const float StartIntervalRare = 0.3f;

	/// <summary>
	/// The row is the clamped rarity (0 to 5) and the column is an EffectKind in declaration order.
	/// SelectEffect adds a row's entries left to right and takes the first kind whose running total
	/// reaches the random roll.
	/// </summary>
	private readonly float[,] EffectProbabilityTable = {
//BL	BL-S	BL-L	R-S		R-L		R-R		G
{1.0f,	0.0f,	0.0f,	0.0f,	0.0f,	0.0f,	0.0f},	// ★1
{1.0f,	0.0f,	0.0f,	0.0f,	0.0f,	0.0f,	0.0f},	// ★2
{0.25f,	0.50f,	0.25f,	0.0f,	0.0f,	0.0f,	0.0f},	// ★3
{0.00f,	0.20f,	0.50f,	0.30f,	0.0f,	0.0f,	0.0f},	// ★4
{0.00f,	0.00f,	0.10f,	0.10f,	0.40f,	0.40f,	0.0f},	// ★5
{0.00f,	0.00f,	0.00f,	0.00f,	0.00f,	0.01f,	0.99f},	// ★6
	};

	/// <summary>
	/// Used in place of the random table for multiple pulls, so each rarity always gets the same
	/// effect.
	/// </summary>
	private readonly EffectKind[] MultiEffectTable = {
		EffectKind.Blue,	// ★1
		EffectKind.Blue,	// ★2
		EffectKind.Blue,	// ★3
		EffectKind.RedStarS,// ★4
		EffectKind.RedStarL,// ★5
		EffectKind.Gold,	// ★6
	};

	/// <summary>
	/// Indexed by the clamped rarity. Labels are only set when rarity is at least 3, so the empty
	/// entries are not read.
	/// </summary>
	private readonly string[] RareLabelTable = {
		string.Empty,		// ★1
		string.Empty,		// ★2
		string.Empty,		// ★3
		"gacha3_Rare",		// ★4
		"gacha3_SRare",		// ★5
		"gacha3_URare",		// ★6
	};

	/// <summary>
	/// Animator state names indexed by EffectSmoke. SkipAnimation plays the entry for the current
	/// effect near its end.
	/// </summary>
	private readonly string[] EffectSmokeAnimName = {
		"gacha2_smoke",
		"gacha2_starS",
		"gacha2_starM",
		"gacha2_all",
	};

	private class EffectContents {
		public EffectCurtain curtain;
		public EffectSmoke smoke;
		public EffectContents(EffectCurtain _curtain, EffectSmoke _smoke) {
			curtain = _curtain;
			smoke = _smoke;
		}
	}
	/// <summary>
	/// Every EffectKind except Max has an entry. The curtain and smoke values are cast to int and
	/// used as indices into the two prefab arrays, so those arrays follow the enum order.
	/// </summary>
	private System.Collections.Generic.Dictionary<EffectKind, EffectContents> EffectTable =
		new System.Collections.Generic.Dictionary<EffectKind, EffectContents>() {
			{EffectKind.Blue,		new EffectContents(EffectCurtain.Blue,	EffectSmoke.None)},
			{EffectKind.BlueStarS,	new EffectContents(EffectCurtain.Blue,	EffectSmoke.StarS)},
			{EffectKind.BlueStarL,	new EffectContents(EffectCurtain.Blue,	EffectSmoke.StarL)},
			{EffectKind.RedStarS,	new EffectContents(EffectCurtain.Red,	EffectSmoke.StarS)},
			{EffectKind.RedStarL,	new EffectContents(EffectCurtain.Red,	EffectSmoke.StarL)},
			{EffectKind.RedRibbon,	new EffectContents(EffectCurtain.Red,	EffectSmoke.Ribbon)},
			{EffectKind.Gold,		new EffectContents(EffectCurtain.Gold,	EffectSmoke.Ribbon)},
		};

	[SerializeField] private UITexture majinTex = null;
	/// <summary>
	/// StartEffect clones one curtain and one smoke prefab, chosen through EffectTable, under
	/// objParent.
	/// </summary>
	[SerializeField] private GameObject[] animationCurtainObjArray = null;
	[SerializeField] private GameObject[] animationSmokeObjArray = null;
	/// <summary>
	/// The prefab itself is used as the first star. Start clones it for the other five under the
	/// same parent.
	/// </summary>
	[SerializeField] private GameObject starObjectPrefab = null;
	/// <summary>
	/// The animation shows every label object, while a skip shows only the first.
	/// </summary>
	[SerializeField] private GameObject[] rareObject = null;
	[SerializeField] private GameObject touchLabel = null;

	private ActorGachaAnimStar[] starObject = null;
	/// <summary>
	/// animation1 and animation2 are the cloned curtain and smoke for the current effect. animator
	/// points at whichever one the coroutine is waiting on.
	/// </summary>
	private Animator animation1 = null;
	private Animator animation2 = null;
	private Animator animator = null;
	/// <summary>
	/// initializedEffect makes Update start the effect only once. setMajinData resets loadedTexture
	/// so the texture is polled again.
	/// </summary>
	private bool initializedEffect = false;
	private bool loadedTexture = false;
	private EffectKind effectKind = EffectKind.Blue;
	/// <summary>
	/// Clamped to 0..5 before use. It indexes the tables and also sets how many stars light up and
	/// which jingle plays.
	/// </summary>
	private int rarity = 1;
	private Mode nowMode = Mode.Effect;
	/// <summary>
	/// Kept so that a skip can stop the jingle.
	/// </summary>
	private AudioSource gachaJingle = null;	
	[SerializeField] private Transform objParent = null;

	/// <summary>
	/// True from StartEffect until the coroutine finishes or the animation is skipped. Update uses
	/// it to choose between skipping and advancing.
	/// </summary>
	public bool IsAnimation { get; set; }
	private GameObject HUDCamera = null;
	private int CullingMaskBackup = 0;

	/// <summary>
	/// Limits the HUD camera to layer 9 alone (1 &lt;&lt; 9 sets one bit) while this menu exists.
	/// The mask is restored in OnDestroy.
	/// </summary>
	public override IEnumerator OnOpenUI() {
		base.OnOpenUI();
		HUDCamera = GameObject.Find("HUDCamera");
		if (HUDCamera) {
			CullingMaskBackup	 = HUDCamera.camera.cullingMask;
			HUDCamera.camera.cullingMask = 1 << 9;
		}
		majinTex.gameObject.SetActive(false);
		Initialized = true;
		yield break;
	}

	public override IEnumerator OnCloseUI() {
		// Removes any detail or popup overlay opened under the "Overlay" name.
		UIManager.DestroyOverlay("Overlay");
		base.OnCloseUI();
		yield break;
	}

	protected override void OnDestroy() {
		// If no HUD camera was found on open, the mask was never changed and nothing is restored.
		if (HUDCamera) {
			HUDCamera.camera.cullingMask = CullingMaskBackup;
		}
	}

	protected override void Start() {
		base.Start();
		// Builds six stars at x = -150 + 60 * i, that is -150 to 150. StartEffect recentres them
		// for the actual rarity.
		starObject = new ActorGachaAnimStar[StarMax];
		starObject[0] = starObjectPrefab.GetComponent<ActorGachaAnimStar>();
		for (int i=1; i<StarMax; ++i) {
			starObject[i] = (Instantiate(starObjectPrefab) as GameObject).GetComponent<ActorGachaAnimStar>();
			starObject[i].transform.parent = starObjectPrefab.transform.parent;
		}
		for (int i=0; i<StarMax; ++i) {
			starObject[i].transform.localScale = Vector3.one;
			starObject[i].transform.localPosition = new Vector3((-150f+StarPosInterval*(float)i), 0, 0);
		}
	}

	protected override void Update() {
		switch (nowMode) {
		case Mode.Effect:
			// Setup waits for setMajinData. TextureCreate is retried every frame while it returns
			// null.
			if (!initializedEffect) {
				if (mData == null) return;
				if (!loadedTexture) {
					Texture texture = GenieTextureManager.Instance.TextureCreate(mData.id, GenieTextureManager.LoadTextureType.Full);
					if (texture != null) {
						majinTex.mainTexture = texture;
						loadedTexture = true;
					}
				}
				if (loadedTexture) {
					// SelectEffect must run first because it sets the rarity and effectKind that
					// StartEffect reads.
					SelectEffect();
					StartEffect();
					initializedEffect = true;
				}
			}
			if (Input.GetMouseButtonDown(0)) {
				// Once the animation has ended, a click resumes the BGM paused in StartEffect and
				// leaves the reveal.
				if (IsAnimation) {
					SoundManager.PlaySEWithSeNo(SeNo.Decide);
					SkipAnimation();
				}
				else {
					SoundManager.UnPauseBGM();
					touchLabel.SetActive(false);
					SoundManager.PlaySEWithSeNo(SeNo.Decide);
					if (gachaMode == GachaCheckMenu.LayoutMode.SINGLE_GACHA)
					{
						nowMode = Mode.Result;
						// Result mode idles until the detail overlay's close callback switches to
						// Message.
						UIManager.LoadOverlay("GenieDetailsMenu", "Overlay", SetGenieDetailData);
					}
					else
					{
						nowMode = Mode.Result;
						// The multiple result menu reads the data and the overflow flag from
						// statics, so they are set before the scene change.
						GachaMultipleResultMenu.MajinDataArray = mDataArray;
						GachaMultipleResultMenu.IsOverflow = IsOverflow;
						UIManager.NextScene("GachaMultipleResultMenu");
					}
				}
			}
			break;
		case Mode.Result:
			break;
		case Mode.Message:
			if (IsOverflow) {
				GachaMultipleResultMenu.IsOverflowPopup = true;
				UIManager.LoadOverlay("PopUpMenu", "Overlay", GachaMultipleResultMenu.PopupInit);
			}
			nowMode = Mode.MessageWait;
			break;
		case Mode.MessageWait:
			// Proceeds once IsOverflowPopup is false; PopupEnd clears it when the popup closes.
			if (!GachaMultipleResultMenu.IsOverflowPopup) {
				// キャラ選択中チュートリアルから来ていたら戻る
				if (TutorialManager.IsTutorial) {
					TutorialManager.NextScene();
				}
				else {
					UIManager.NextScene("GachaTopMenu");
				}
				// End stops the scene change from being requested again.
				nowMode = Mode.End;
			}
			break;
		case Mode.End:
			break;
		}

	}


	/// <summary>
	/// 結果画面からアイコンを押した時のウィンドウ表示
	/// </summary>
	/// <param name="obj"></param>
	void SetGenieDetailData(GameObject obj)
	{
		// The close callback is given by method name, so GenieDetailsCloseCallback must keep that
		// name. Both effect clones are hidden while the detail is shown.
		obj.GetComponent<GenieDetailsMenu>().GetGenieParamForMstMajin(mData);
		obj.GetComponent<GenieDetailsMenu>().SetCloseCallback(MyGameObject, "GenieDetailsCloseCallback");
		obj.GetComponent<GenieDetailsMenu>().SetEnableCloseButton(true);
		if (animation1)
			animation1.gameObject.SetActive(false);
		if (animation2)
			animation2.gameObject.SetActive(false);
	}
	void GenieDetailsCloseCallback()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		// Update then shows the overflow popup if one is needed.
		nowMode = Mode.Message;
	}




	private void SelectEffect() {
		// Example: rarity 3 with roll 0.6 gives totals of 0 (skipped), 0.2 and 0.7, so BlueStarL
		// is chosen. A roll of 0.95 goes on to RedStarS at index 3. If no total reaches the roll,
		// the choice stays Blue.
		rarity = mData.rarity;
		if (rarity < 0) rarity = 0;
		if (rarity > 5) rarity = StarMax - 1;
		if (gachaMode == GachaCheckMenu.LayoutMode.SINGLE_GACHA)
		{
			float lowProbability = 0;
			float roll = UnityEngine.Random.value;
			EffectKind selectKind = EffectKind.Blue;
			for (int i=0; i<(int)EffectKind.Max; ++i) {
				lowProbability += EffectProbabilityTable[rarity,i];
				if (lowProbability <= 0) continue;
				// Once the total reaches 1, the kind is taken without comparing, which also covers
				// a roll of exactly 1.
				if (lowProbability >= 1.0f) {
					selectKind = (EffectKind)i;
					break;
				}
				if (roll <= lowProbability) {
					selectKind = (EffectKind)i;
					break;
				}
			}
			effectKind = selectKind;
		}
		else
		{
			effectKind = MultiEffectTable[rarity];
		}
	}

	private void StartEffect() {
		for (int i=0; i<starObject.Length; ++i) {
			starObject[i].gameObject.SetActive(false);
		}
		// Centres the lit stars on 0. For even rarity 4: (4/2-1) * -60 - 30 = -90, giving -90,
		// -30, 30, 90. Odd rarity 3 takes the branch below: -(3/2) * 60 = -60, giving -60, 0, 60.
		float offsetX = ((float)(rarity/2-1))*(-StarPosInterval) - StarPosInterval/2f;
		if (rarity%2 == 1) {	//奇数なら
			offsetX = -(rarity/2)*StarPosInterval;
		}
		for (int i=0; i<starObject.Length; ++i) {
			starObject[i].transform.localPosition = new Vector3(offsetX + StarPosInterval*(float)i, 0f, 0f);
		}

		for (int i=0; i<rareObject.Length; ++i) {
			rareObject[i].SetActive(false);
		}

		// Every call clones new objects. StartEffect(int, Texture) and EndEffect destroy the
		// earlier pair.
		GameObject gameObj = Instantiate(animationCurtainObjArray[(int)EffectTable[effectKind].curtain]) as GameObject;
		gameObj.transform.parent = objParent;
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localScale = Vector3.one;
		gameObj.SetActive(true);
		animation1 = gameObj.GetComponent<Animator>();

		gameObj = Instantiate(animationSmokeObjArray[(int)EffectTable[effectKind].smoke]) as GameObject;
		gameObj.transform.parent = objParent;
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localScale = Vector3.one;
		gameObj.SetActive(false);
		animation2 = gameObj.GetComponent<Animator>();

		animator = animation1;
	
		majinTex.gameObject.SetActive(false);
		animator.enabled = true;

		SoundManager.PauseBGM();

		IsAnimation = true;

		// Started by name so that StopCoroutine("startAnimation") can stop it, because the string
		// form only stops coroutines started by name.
		animCoroutine = StartCoroutine("startAnimation");
	}

	public void StartEffect(int kind, Texture _tex) {
		// Rarity is kind + 1 capped at 5, so kind 2 gives 3 stars and kind 6 (Gold) gives 5.
		rarity = kind+1;
		if (rarity >= (int)StarMax) rarity = StarMax-1;
		if (animation1) Destroy(animation1.gameObject);
		if (animation2) Destroy(animation2.gameObject);
		effectKind = (EffectKind)kind;
		majinTex.mainTexture = _tex;

		StartEffect();
	}

	private void EffectSkip(Transform _t) {
		// Recursive walk. Children on layer 25 lose their start delay, start playing and have
		// their own children visited. Children on layer 17 are hidden. Children on other layers,
		// with their subtrees, are left as they are.
		for (int i=0; i<_t.childCount; ++i) {
	 		Transform child = _t.GetChild(i);
			if (child.gameObject.layer == 25) {
				ParticleSystem particle = child.gameObject.GetComponent<ParticleSystem>();
				if (particle != null) {
					particle.startDelay = 0;
					particle.Play(false);
				}
				EffectSkip(child);
			}
			else if (child.gameObject.layer == 17) {
				child.gameObject.SetActive(false);
			}
		}
	}

	private void TweenSkip() {
		// Forces the final state of startAnimation: the scale tween is disabled and its end scale
		// applied, each lit star jumps to its end, and for rarity 3 or more only the first label
		// is shown at full size and alpha.
		majinTex.gameObject.SetActive(true);
		TweenScale ts = majinTex.gameObject.GetComponent<TweenScale>();
		ts.enabled = false;
		majinTex.cachedTransform.localScale = ts.to;
		for (int i=0; i<rarity; ++i) {
			starObject[i].gameObject.SetActive(true);
			starObject[i].SkipEffect();
		}
		if (rarity >= 3) {
			GameObject rareObj = rareObject[0];
			rareObj.SetActive(true);
			rareObj.transform.localScale = Vector3.one;
			UISprite rareSprite = rareObj.GetComponent<UISprite>();
			rareSprite.spriteName = RareLabelTable[rarity];
			rareSprite.MakePixelPerfect();
			rareSprite.alpha = 1;
			TweenScale rareTs = rareObj.GetComponent<TweenScale>();
			rareTs.enabled = false;
			TweenAlpha rareTa = rareObj.GetComponent<TweenAlpha>();
			rareTa.enabled = false;
		}
	}

	public void SkipAnimation() {
		// The smoke is played from normalized time 0.99 so it lands on its last frame. The
		// coroutine is stopped before the end state is forced, so it cannot later restart tweens
		// or swap the animator.
		if (IsAnimation) {
			animation1.gameObject.SetActive(false);
			animation2.gameObject.SetActive(true);
			animation2.enabled = true;
			animation2.Play(EffectSmokeAnimName[(int)EffectTable[effectKind].smoke], -1, 0.99f);
			IsAnimation = false;
			if (animCoroutine != null) {
				StopCoroutine("startAnimation");
				animCoroutine = null;
			}
			EffectSkip(animation2.transform);
			TweenSkip();

			touchLabel.SetActive(true);
			if (gachaJingle != null) gachaJingle.Stop();
		}
	}

	public void EndEffect() {
		// Stops the reveal and destroys both clones. The checks cover the case before the first
		// StartEffect.
		if (animCoroutine != null) {
			StopCoroutine("startAnimation");
			animCoroutine = null;
		}
		IsAnimation = false;
		if (animation1) Destroy(animation1.gameObject);
		if (animation2) Destroy(animation2.gameObject);
	}

	/// <summary>
	/// Set when startAnimation is launched and cleared when it is stopped early.
	/// </summary>
	private Coroutine animCoroutine = null;


	private MstMajin mData = null;
	private MstMajin[] mDataArray = null;
	public void setMajinData(MstMajin _mainData, MstMajin[] _dataArray) {
		// Update cannot get past setup until this is called. _dataArray is passed on for multiple
		// pulls.
		mData = _mainData;
		mDataArray = _dataArray;
		// 全画面テクスチャを読んでおく
		GenieTextureManager.Instance.LoadTexture(mData.id, GenieTextureManager.LoadTextureType.Full);
		loadedTexture = false;
	}

	/// <summary>
	/// Timeline: a 0.6 s wait, the jingle, a 0.4 s wait, the curtain to its end, the smoke to 97%,
	/// then the picture, stars, labels and optional voice.
	/// </summary>
	private IEnumerator startAnimation() {
		// 星初出しタイミングまで待つ
		yield return new WaitForSeconds(StarEffectTimeRare);

		// Jingle by rarity: 3 or less uses Gacha3, 4 uses Gacha4, and 5 uses Gacha5.
		if (rarity <= 3) {
			gachaJingle = SoundManager.PlaySEWithSeNo(SeNo.Gacha3);
		}
		else if (rarity == 4) {
			gachaJingle = SoundManager.PlaySEWithSeNo(SeNo.Gacha4);
		}
		else {
			gachaJingle = SoundManager.PlaySEWithSeNo(SeNo.Gacha5);
		}

		// 星初出しまで待つ
		yield return new WaitForSeconds(StarEffectTimeNormal);

		// Polls layer 0 of the curtain until its state has played once (normalized time 1), then
		// swaps to the smoke clone.
		while (true) {
			var animInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (animInfo.normalizedTime >= 1.0f) {
				animator.gameObject.SetActive(false);
				animator = animation2;
				animator.gameObject.SetActive(true);
				break;
			}
			yield return null;
		}

		animator.enabled = true;
		while (true) {
			var animInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (animInfo.normalizedTime >= 0.97f) {
				majinTex.gameObject.SetActive(true);
				TweenScale ts = majinTex.gameObject.GetComponent<TweenScale>();
				ts.enabled = true;
				ts.ResetToBeginning();
				break;
			}
			yield return null;
		}

		// Stars appear 0.1 s apart with a 0.4 s effect and shot 2. For rarity 4 or more the values
		// switch after star rarity-2. So with rarity 5, stars 0 to 3 are normal and star 4 follows
		// a 0.3 s pause with a 0.6 s effect and shot 5.
		float interval = StartIntervalNormal;
		float effectTime = StarEffectTimeNormal;
		int shotNo = 2;

		for (int i=0; i<rarity; ++i) {
			starObject[i].gameObject.SetActive(true);
			starObject[i].StartEffect(shotNo, effectTime);
			SoundManager.PlaySEWithSeNo(SeNo.DeathEnemyc);
			if (rarity >= 4 && i == rarity-2) {
				interval = StartIntervalRare;
				effectTime = StarEffectTimeRare;
				shotNo = 5;
			}
			yield return new WaitForSeconds(interval);
		}
		// Shows every label object, sets its sprite by rarity and restarts its scale and alpha
		// tweens.
		if (rarity >= 3) {
			for (int i=0; i<rareObject.Length; ++i) {
				GameObject rareObj = rareObject[i];
				rareObj.SetActive(true);
				UISprite rareSprite = rareObj.GetComponent<UISprite>();
				rareSprite.spriteName = RareLabelTable[rarity];
				rareSprite.MakePixelPerfect();
				TweenScale rareTs = rareObj.GetComponent<TweenScale>();
				rareTs.enabled = true;
				rareTs.ResetToBeginning();
				TweenAlpha rareTa = rareObj.GetComponent<TweenAlpha>();
				rareTa.enabled = true;
				rareTa.ResetToBeginning();
			}
		}
		yield return new WaitForSeconds(StartIntervalNormal);
		// Only rarity 5, the clamped maximum, plays the voice line.
		if (rarity >= 5) {
			float bgmVolume = SoundManager.GetCharaVoiceVolume(1003);//名前の再生
			SoundManager.PlayVoiceAssetBundleStringPath("npcMenu", "xena", "sys_00003_05.mp3", bgmVolume);
		}
		yield return new WaitForSeconds(0.8f);
		touchLabel.SetActive(true);
		// Clearing the flag makes the next click in Update leave the reveal instead of skipping.
		IsAnimation = false;
	}


	private GachaCheckMenu.LayoutMode _gachaMode;
	/// <summary>
	/// Read by SelectEffect and by the click handling in Update.
	/// </summary>
	public GachaCheckMenu.LayoutMode gachaMode {
		get { return _gachaMode; }
		set { _gachaMode = value; }
	}
	bool _isOverflow;
	/// <summary>
	/// Handed to the multiple result menu and checked in Message mode.
	/// </summary>
	public bool IsOverflow
	{
		get { return _isOverflow; }
		set { _isOverflow = value; }
	}
}
