/*
 * Drives the workshop screen. On open it dims the ambient light, routes NGUI fall-through input to
 * itself, then fetches workshop, material, recipe and equipment data one request after another,
 * waits for sound and pending 3D model loads, and only then marks itself initialized. Each frame
 * Update allows swipe and pinch only while no overlay is open, and feeds the level-up state and
 * turbo time into two nested display helpers. LateUpdate turns a short press and release over a
 * collider into a tap on that object's parent. The level-up button either opens the upgrade menu,
 * finishes a completed upgrade, or offers to finish early with stones.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FactoryMenu: UIBase
{

	#region SerializeField
	[SerializeField]
	RankRenderObj rankObj;

	[SerializeField]
	TurboInfoObj turboInfo;
	#endregion
	#region PrivateField
	/// <summary>
	/// Set in OnOpenUI. The static helpers, apart from updateEtherSlider, read it without a null
	/// check, so they need the menu to have been opened first.
	/// </summary>
	public static FactoryMenu		instance;
	private UserParam				uParam;

	[SerializeField]
	FactoryObjectTapMenu			tapMenu;

	[SerializeField]
	Transform 		patentTrans;

	[SerializeField]
	Camera 			cam3D;

	[SerializeField]
	FactorySwipe	fSwipe;

	[SerializeField]
	PinchSystem		pSystem;

	[SerializeField]
	FactoryPopota	popota;

	/// <summary>
	/// Applied to patentTrans only after all pending model loads have finished in OnOpenUI.
	/// </summary>
	Vector3			StartPos = new Vector3(0,4335,0);

	/// <summary>
	/// True while an early finish with stones is being decided or sent. While it is set, Update
	/// does not switch the rank display to Completion, so the completion popup cannot open over the
	/// flow.
	/// </summary>
	bool			isConnect;

	/// <summary>
	/// Makes the first-run tutorial check happen once, on the first Update after Initialized
	/// becomes true.
	/// </summary>
	bool			tutorialChecked;
	#endregion

	#region MonoBehaviour
	public void OnClickedTutorialButton()
	{
		closeObjectTapMenu();
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		TutorialManager.OpenTutorialMenu(TutorialKind.Factory, false);
	}
	#endregion


	#region UIBase
	public override IEnumerator OnCloseUI()
	{
		base.OnCloseUI();

		// Waits at most about 30 seconds for sound loading. After that the loop breaks and the
		// assets are released anyway.
		float timer = 30;
		while(!SoundManager.LoadEnd())
		{
			timer -= Time.deltaTime;
			if(timer < 0)
			{
				break;
			}
			yield return null;
		}
		
		UICamera.fallThrough = null;
		Factory3DModelAssetManager.Release();
		AvatarPartsManager.ReqReleaseUnusedAssets();
		// Restores the ambient colour saved at the start of OnOpenUI.
		RenderSettings.ambientLight = prevColor;
		yield break;
	}


	bool fallThroughEnable;
	/// <summary>
	/// Reached through UICamera.fallThrough. A release sets the flag that LateUpdate reads and then
	/// clears at the end of every frame, so only a release from this same frame counts as a tap.
	/// </summary>
	void OnPress(bool pressed)
	{
		if(pressed){}
		else{
			fallThroughEnable = true;
		}
	}

	Color prevColor;
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		prevColor = RenderSettings.ambientLight;
		// Gives a mid grey of about 0.376 per channel for the workshop scene.
		float rgb = 96/255f;
		RenderSettings.ambientLight = new Color(rgb,rgb,rgb);

		UICamera.fallThrough = gameObject;

		SoundManager.PlayBGM(BgmNo.FACTORY, 0, 0.0f, 1.0f, 1, 0.0f, 1.0f, 0.0f );

		DefaultFooter.changeFooterButton(FooterBase.FooterButtonEnum.Factory);
		instance			= this;
		// Must come after instance is assigned, because closeObjectTapMenu goes through the static
		// instance.
		closeObjectTapMenu();
		rankObj.init();
		FactoryRecipeListMenu.aMachineData	= null;

		FactoryObjectBase.objectTapEnable	= true;

		FactoryObjectBase.cam3D				= cam3D;

		uParam	= ModelManager.UserDataModel.uParam;


		//工房データ
		yield return ModelManager.SetCoroutine( ModelManager.MenuDataModel.GetAtelier(uParam.id, uParam.token, (AtelierParam res)=>
		{
			// Each request is yielded in turn, so this data is stored before the later requests
			// run and before the factory level is read below.
			FactoryManager.setServerData(res);
		} ) );

		//素材の全取得
		yield return ModelManager.SetCoroutine( ModelManager.MenuDataModel.GetMaterials(uParam.id, uParam.token, delegate (MaterialPageParam res) { 
			Dictionary<int, UserMaterialParam> materialDic = ModelManager.UserDataModel.materialDic;
			// Cleared and rebuilt on every open. If a material_id appears twice, the later entry
			// wins.
			materialDic.Clear();
			for(int i = 0, max = res.materials.Length; i < max; i++){
				materialDic[res.materials[i].material_id] = res.materials[i];
			}
		}) );
		
		//レシピの取得
		yield return ModelManager.SetCoroutine( ModelManager.MenuDataModel.GetRecipes(uParam.id, uParam.token, 1, delegate (GetRecipesResponseParam res) { 
			Dictionary<int, RecipeParam> recipeDic = ModelManager.UserDataModel.recipeDic;
			recipeDic.Clear();
			for(int i = 0, max = res.recipes.Length; i < max; i++){
				// Null entries and IDs missing from the master data are skipped, so recipeDic
				// holds only recipes that the master data knows.
				if( res.recipes[i] == null ){ //レシピがない場合は無視して次に
					Debug.Log("レシピない");
					continue;
				}
				int recipeId 					= res.recipes[i].id;
				MstRecipe mRecipe				= ModelManager.MasterDataModel.GetMstRecipe( recipeId );
				if( mRecipe == null ){ //レシピがマスタに存在しない場合は無視して次に
					Debug.Log("マスタに存在しないレシピＩＤです"+" : ID"+recipeId);
					continue;
				}
				recipeDic[res.recipes[i].id] = res.recipes[i];
			}
		}) );

		//所持している上着一覧を取得するリクエストを送る
		yield return ModelManager.SetCoroutine( ModelManager.MenuDataModel.GetEquips(uParam.id, uParam.token, delegate(GetEquipsResponseParam res) { //実行
			Dictionary<int, UserEquipParam> cloakDic = ModelManager.UserDataModel.cloakDic;
			cloakDic.Clear();
			for(int i = 0, max = res.equips.Length; i < max; i++){
				if( res.equips[i] == null ){ //上着がない場合は無視して次に
					Debug.Log("衣装ない");
					continue;
				}
				// Keyed by equip_id despite the local name.
				int recipeId = res.equips[i].equip_id;
				cloakDic[recipeId] = res.equips[i];
			}
		}) );


		// Read only after the workshop data above has been stored.
		int nowLevel = FactoryManager.getSingleton().factoryLevel;
		rankObj.setRank(nowLevel);


		yield return StartCoroutine(fadeTime());

		// Polls every 0.1 s until the model loader list is empty.
		while(Factory3DModelLoader.loadingList.Count != 0)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Unlocks the tutorial check and the Completion transition in Update.
		Initialized = true;
		patentTrans.localPosition = StartPos;
		popota.initPopota(cam3D);
	}

	IEnumerator fadeTime()
	{
		// Waits for any copy in progress before it clears the voice set and starts loading.
		while(SoundManager.CopyNowLoading)
		{
			yield return null;
		}
		SoundManager.voiceDataSet = string.Empty;
		SoundManager.setStart(20);
		while(!SoundManager.LoadEnd())
		{
			yield return null;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		if(Initialized && !tutorialChecked)
		{
			if(TutorialManager.IsFirst(TutorialKind.Factory))
			{
				TutorialManager.OpenTutorialMenu(TutorialKind.Factory, false);
			}
			tutorialChecked = true;
		}

		// Camera swipe and pinch are active only when no overlay is counted as open.
		if(UIManager.overLayCnt == 0){
			pSystem.isEnable = true;
			fSwipe.isEnable = true;
		}
		else{
			pSystem.isEnable = false;
			fSwipe.isEnable = false;
		}

		//レベルアップ中
		if(FactoryManager.getSingleton().isBulidingFlg){
			// While building, a finished upgrade shows Completion only when there is no overlay,
			// the screen is initialized and no stone flow is pending. Otherwise the remaining
			// seconds are shown. setState acts only on state changes, so the completion popup
			// opens once each time the display enters that state.
			if(FactoryManager.getSingleton().canOpenFlg){
				if(UIManager.overLayCnt == 0 && Initialized && !isConnect)
					rankObj.setState(RankRenderObj.FactoryLevelUpState.Completion);
			}
			else{
				rankObj.setState(RankRenderObj.FactoryLevelUpState.Construction, FactoryManager.getSingleton().remainTime);
			}
		}
		else{
			rankObj.setState(RankRenderObj.FactoryLevelUpState.Idle, FactoryManager.getSingleton().factoryLevel);
		}

		int remainTime = FactoryManager.getSingleton().turboRemainTime;
		turboInfo.checkRemainTime(remainTime);
	}


	Vector3			sTouchPos;
	GameObject 		touchObj; //押した場所のオブジェクトを格納する
	protected override void LateUpdate()
	{
		if (!FactoryObjectBase.objectTapEnable)
		{
			touchObj = null;
			return;
		}
		//押した場所のオクジェクトを取得
		if( Input.GetMouseButtonDown(0) )
		{
			// The press position is kept to tell a tap from a drag at release.
			sTouchPos = Input.mousePosition;
			Ray ray = cam3D.ScreenPointToRay( Input.mousePosition );
			//3DCollider判定用
			RaycastHit hit = new RaycastHit();
			//Collider有の場合
			if( Physics.Raycast(ray, out hit)){
				// If the ray misses, touchObj keeps its earlier value.
				touchObj = hit.collider.gameObject;
			}
		}
		if(Input.GetMouseButtonUp(0) && fallThroughEnable){
			// A release more than 30 pixels from the press counts as a swipe. For example, moving
			// from (100,100) to (120,125) is about 32 pixels, so no tap is made.
			if(Vector3.Distance(sTouchPos, Input.mousePosition) > 30){
				touchObj = null;
				return;
			}
			if (touchObj == null)
			{
				closeObjectTapMenu();
				return;
			}
			// The collider sits on a child object, so the tap handler is looked up on its parent.
			// A hit without one closes the tap menu.
			FactoryObjectBase mBase = touchObj.transform.parent.GetComponent<FactoryObjectBase>();
			if(mBase != null){
				mBase.OnClickObjectBase();
			}
			else{
				closeObjectTapMenu();
			}

			touchObj = null;
		}
		fallThroughEnable = false;
	}
	#endregion

	#region Control
	//!アイテム使用ボタンを押した場合
	public void OnCliekedUseItemButton()
	{
		closeObjectTapMenu();
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1.0f, false);
		UIManager.LoadOverlay("FactoryUseItemMenu", "Overlay");
	}
	//!レベルアップボタンを押した場合
	public void OnClickLevelUpButton()
	{
		closeObjectTapMenu();
		FactoryManager fManager		= FactoryManager.getSingleton();


		//現在レベルアップしていないかフラグをチェック
		if(!fManager.isBulidingFlg){
			SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
			UIManager.LoadOverlay("FactoryMachineLevelUpMenu", "Overlay", (GameObject obj)=>{
				obj.GetComponent<FactoryMachineLevelUpMenu>().setFactoryData( fManager.factoryLevel);
			});
			return;
		}
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0.0f, 1.0f, false);
		if(fManager.canOpenFlg){
			finishFactoryRankUp(false);
			return;
		}
		// Set before the popup opens so that Update does not raise the completion popup while the
		// choice is pending.
		isConnect = true;
		//レベルアップ中
		int useStoneNum 			= fManager.remainTime / 60 + 1;
		// Captured when the button is pressed. The popup callback compares against this snapshot.
		int myStoneNum				= ModelManager.UserDataModel.uParam.magic_stone;

		UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (GameObject obj)=>{

			obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone((PopUpSelectMenu.EPopUpEnum num)=>{
				if(num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
				{
					if(myStoneNum < useStoneNum)
					{
						isConnect = false;
						notHaveStone();
					}
					else
					{
						finishFactoryRankUp(true);
					}
				}
				else
				{
					// Cancelling clears the flag so the Completion state can show again.
					isConnect = false;
				}
			}, "魔光石を"+useStoneNum+"個使って\n工房の強化を完了させます。\nよろしいですか？", myStoneNum, myStoneNum-useStoneNum);
		});
	}

	void notHaveStone()
	{
		UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", pop=>
		{
			pop.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
		});
	}

	void finishFactoryRankUp(bool useStone)
	{
		FactoryManager fManager		= FactoryManager.getSingleton();
		// Shows the connecting mask and blocks object taps until the server replies.
		UIManager.ConnectingMask(true);
		FactoryObjectBase.objectTapEnable	= false;
		UIManager.SetCoroutine(ModelManager.MenuDataModel.EndUpgradeAtelier(uParam.id, uParam.token, true, ( AtelierParam res ) => {
			
			Dictionary<MachineType, int> machineKindLevelDic = FactoryManager.setServerData(res);
			fManager.setUpGradeTime(-1);
			UIManager.ConnectingMask(false);
			// The stone count is replaced by the server's value, then the header is refreshed.
			ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;
			DefaultHeader.HeaderUpdate();
			
			//アニメーションの表示
			UIManager.LoadOverlay("FactoryLevelUpAnimationMenu", "Overlay", (GameObject obj2)=>{
				obj2.GetComponent<FactoryLevelUpAnimationMenu>().setCompleteAnim( machineKindLevelDic);
				// isConnect is cleared only once the animation overlay has loaded.
				isConnect = false;
			} );
		} ) );
	}

	public static bool changeFactoryObject(int level)
	{
		// Builds a model loader for the given level and places it under patentTrans, so instance
		// must already be set.
		MainFactoryData bData 	= new MainFactoryData(level);

		Factory3DModelLoader l = Factory3DModelLoader.Create("Factory3DModelLoader factory", true);
		l.transform.parent 			= instance.patentTrans;
		l.transform.localScale 		= Vector3.one;
		l.transform.position		= Vector3.zero;

		l.setData(bData);

		return true;
	}
	#endregion

	public static void openObjectTapMenu(FactoryMachineBase mBaseData, bool isAvatarMachine = false)
	{
		instance.tapMenu.gameObject.SetActive(true);
		instance.tapMenu.setButtonLabel(mBaseData, isAvatarMachine);
	}

	public static void closeObjectTapMenu()
	{
		instance.tapMenu.gameObject.SetActive(false);
	}

	public static void updateEtherSlider(){
		// Lets callers ask for a gauge update even when the menu is not open.
		if(instance == null){
			return;
		}
		FactoryManager.getSingleton().gageUpdate();
	}

	/// <summary>
	/// Switches the rank panel between idle, construction and completion views, and keeps the
	/// construction timer, progress bar and rotating plates up to date.
	/// </summary>
	[System.Serializable]
	class RankRenderObj
	{
		public enum FactoryLevelUpState
		{
			None = 0, Idle, Construction, Completion
		}
		/// <summary>
		/// Starts as None so that the first setState call always runs the transition block.
		/// </summary>
		FactoryLevelUpState state = FactoryLevelUpState.None;
		GameObject selectObj;

		//----------（工房の説明）
		[SerializeField]
		GameObject 	idleObj;
		
		[SerializeField]
		GameObject	rankObj;

		[SerializeField]
		UISprite	ranksprite;

		[SerializeField]
		GameObject	maxRankObj;

		//----------（工房の拡張状態）

		[SerializeField]
		GameObject	constructionObj;

		[SerializeField]
		GameObject	constructionTimer;


		[SerializeField]
		UILabel		remainTimeLabel;

		[SerializeField]
		UISprite	remainTimeSlider;
	//--------------
		[SerializeField]
		GameObject 	completionObj;

		[SerializeField]
		GameObject constractionPlate;
		[SerializeField]
		Transform[] plate1;
		[SerializeField]
		Transform[] plate2;

		/// <summary>
		/// Tracks whether the plates are shown, so that the tweens restart only on a real open
		/// instead of every frame.
		/// </summary>
		bool		openConstractionPanel;
		MstAtelier 	atelier;

		public void init()
		{
			idleObj.gameObject.SetActive(false);
			constructionObj.gameObject.SetActive(false);
			completionObj.SetActive(false);
			constractionPlate.SetActive(false);
		}


		/* int argment
			レベル or 残り時間
		*/
		public void setState(FactoryLevelUpState _state, int argment = -1)
		{

			// This runs only on a state change. The Completion case opens the popup whose button
			// finishes the rank-up.
			if(state != _state)
			{
				if(selectObj != null)
				{
					selectObj.SetActive(false);
				}
				switch(_state)
				{
					case FactoryLevelUpState.Idle:
					{
						idleObj.SetActive(true);
						constructionObj.SetActive(false);
						constructionTimer.SetActive(false);
						completionObj.SetActive(false);
						setRank(argment);
						break;
					}
					case FactoryLevelUpState.Construction:
					{
						// Cleared so that the master data is read again, for the current level,
						// when construction starts.
						atelier = null;
						idleObj.SetActive(false);
						constructionObj.SetActive(true);
						constructionTimer.SetActive(true);
						completionObj.SetActive(false);
						break;
					}
					case FactoryLevelUpState.Completion:
					{
						idleObj.SetActive(false);
						constructionObj.SetActive(false);
						constructionTimer.SetActive(false);
						completionObj.SetActive(true);

						UIManager.LoadOverlay("PopUpMenu", "Overlay", (GameObject obj)=>{
							obj.GetComponent<PopUpMenu>().setPopMenu(()=>{
								FactoryMenu.instance.finishFactoryRankUp(false);
				
							}, "工房の拡張が完了しました\n工房をレベルアップします", "レベルアップ", true, 350);
						});
						break;
					}
				}
			}

			// This part runs on every call and refreshes the per-frame view.
			switch(_state)
			{
				case FactoryLevelUpState.Idle:
				{
					selectObj		= idleObj.gameObject;
					setConstractionPlate(false);
					break;
				}
				case FactoryLevelUpState.Construction:
				{
					//atelierがnullならセット
					if(atelier == null){
						// The master row for the current level supplies upgrade_cost, the total
						// duration used for the clamp and the bar.
						atelier	= ModelManager.MasterDataModel.GetMstAtelier( FactoryManager.getSingleton().factoryLevel );
					}

					selectObj		= constructionObj.gameObject;
					// The remaining time is clamped to the full cost. For example, 3725 s gives
					// sec 5, min 2 and hour 1, which displays as "01:02:05". With a cost of 7200
					// and 3600 s remaining, fillAmount is 0.5.
					argment			= Math.Min(atelier.upgrade_cost, argment);
					int sec		= argment % 60;
					int min		= (argment / 60) % 60;
					int hour	= (argment / 60) / 60;
					string sTimer	= hour.ToString("00")+":"+min.ToString("00")+":"+sec.ToString("00");
					remainTimeLabel.text		= sTimer;
					remainTimeSlider.fillAmount	= (float)(atelier.upgrade_cost-argment)/(float)atelier.upgrade_cost;

					setConstractionPlate(true);
					break;
				}
				case FactoryLevelUpState.Completion:
				{
					selectObj		= completionObj;
					break;
				}
				default:
				{
					Debug.Log("該当なし");
					setConstractionPlate(false);
					break;
				}
			}
			
			selectObj.SetActive(true);
			state			= _state;
		}

		public void setRank(int level)
		{
			// Level 10 and above shows the max-rank object. Lower levels pick the sprite whose
			// name ends with the level number.
			if(level >= 10)
			{
				rankObj.SetActive(false);
				maxRankObj.SetActive(true);
			}
			else
			{
				ranksprite.spriteName = "work_workrank_"+(level);
				rankObj.SetActive(true);
				maxRankObj.SetActive(false);
			}
		}

		void setConstractionPlate(bool isOpen)
		{
			if(openConstractionPanel == isOpen)
			{
				return;
			}
			openConstractionPanel		= isOpen;
			constractionPlate.SetActive(isOpen);
			if(isOpen)
			{
				int max 	= plate1.Length;
				for(int i = 0; i < max; i++)
				{
					TweenRotation tR = plate1[i].GetComponent<TweenRotation>();
					if(tR)
					tR.ResetToBeginning();
				}
				max = plate2.Length;
				// The second plate group is shown, with its tweens restarted, only when dark ether
				// tank data exists.
				if(FactoryManager.getSingleton().darkEtherTankData == null)
				{
					for(int i = 0; i < max; i++)
					{
						plate2[i].gameObject.SetActive(false);
					}
				}
				else
				{
					for(int i = 0; i < max; i++)
					{
						plate2[i].gameObject.SetActive(true);
						TweenRotation tR = plate2[i].GetComponent<TweenRotation>();
						if(tR)
						tR.ResetToBeginning();
					}
				}
			}
		}

	}

	/// <summary>
	/// Shows either the item-use button or the turbo message and boost effects, depending on
	/// whether turbo time remains.
	/// </summary>
	[System.Serializable]
	class TurboInfoObj
	{
		[SerializeField]
		GameObject itemUseButton;

		[SerializeField]
		GameObject turboMessage;

		[SerializeField]
		ParticleSystem bufEffect_ether;
		[SerializeField]
		ParticleSystem bufEffect_dEther;

		public void checkRemainTime(int remainTime)
		{
			if(remainTime > 0)
			{
				itemUseButton.SetActive(false);
				turboMessage.SetActive(true);
				// The dark-ether effect is turned on only when tank data exists. Both effects are
				// turned off once no time remains.
				if(FactoryManager.getSingleton().darkEtherTankData != null){
					bufEffect_dEther.gameObject.SetActive(true);
				}
				bufEffect_ether.gameObject.SetActive(true);
			}
			else
			{
				itemUseButton.SetActive(true);
				turboMessage.SetActive(false);
				bufEffect_dEther.gameObject.SetActive(false);
				bufEffect_ether.gameObject.SetActive(false);
			}
		}
	}
}
