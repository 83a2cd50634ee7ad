/*
 * Drives the popup shown when a factory machine is tapped, which holds a name, a level and two
 * action buttons. setButtonLabel chooses what each button does from the machine's kind and state,
 * stores the choices in leftFlg and rightFlg, and sets the matching icons and frame layout. A
 * button tap runs closeLayer, which briefly blocks object taps and performs the stored action for
 * that side, such as opening an overlay, spending stones or cancelling production. It then closes
 * the menu through FactoryMenu.
 */
using UnityEngine;
using System.Collections;
using System;

public class FactoryObjectTapMenu : MonoBehaviour {

	//ユーザー押下時ページ分割用(ボタンのフラグ設定)
	private enum pushButtonID {
		INFO,				//情報
		LEVEL_UP,			//レベルアップ
		LEVEL_MAX,			//レベルMAX
		CREATE_AVATER,		//製造
		CREATE_CANCEL,		//製造キャンセル
		USE_STONE,			//石を使う
	}


	//ボタン
	[Serializable]
	private class IconButton {

		[SerializeField]
		private UISprite iconSprite;
		
		//設定するスプライト設定
		public void setSprite(pushButtonID id) {
			// LEVEL_MAX clears the sprite name and skips the resize; every other ID goes on to the
			// resize below.
			bool isActive = true;
			switch(id) {
			case pushButtonID.INFO:
				iconSprite.spriteName = "work_nformation";
				break;
			case pushButtonID.LEVEL_UP:
				iconSprite.spriteName = "work_levelup";
				break;
			case pushButtonID.LEVEL_MAX:
				iconSprite.spriteName = "";
				isActive = false;
				break;
			case pushButtonID.CREATE_AVATER:
				iconSprite.spriteName = "work_make";
				break;
			case pushButtonID.CREATE_CANCEL:
				iconSprite.spriteName = "work_cancel";
				break;
			case pushButtonID.USE_STONE:
				iconSprite.spriteName = "work_make_now";
				break;
			default:
				break;
			}

			if (!isActive) {
				return;
			}
			//スプライトの名前が変更されたので座標など設定し直し
			var pos = iconSprite.transform.localPosition;
			// The widget is resized to the new atlas sprite's pixel size; its position is saved
			// first and restored after SetRect so the resize does not move the icon.
			var atlasData = iconSprite.GetAtlasSprite();
			var sprRect = iconSprite.GetComponent<UIRect>();
			sprRect.SetRect(0,0,atlasData.width,atlasData.height);
			iconSprite.transform.localPosition = pos;
		}
	}
	[SerializeField]
	private IconButton leftButton;
	/// <summary>
	/// Action for the left button, written by setButtonLabel and read by closeLayer.
	/// </summary>
	private pushButtonID leftFlg;
	[SerializeField]
	private IconButton rightButton;
	private pushButtonID rightFlg;

	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel avatarTextLabel;
	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UISprite frameSprite;
	/// <summary>
	/// setLayOut applies the HIGHER pair of sizes to avatar machines and the NORMAL pair to other
	/// machines.
	/// </summary>
	private const int FRAME_NORMAL_HEIGHT = 265;
	private const int FRAME_HIGHER_HEIGHT = 265;
	private const int NAME_LABEL_NORMAL_HEIGHT = 223;
	private const int NAME_LABEL_HIGHER_HEIGHT = 223;

	[SerializeField]
	private GameObject levelUpMaskObj;

	[SerializeField]
	private TweenScale tween;
	/// <summary>
	/// Machine the menu currently shows; setButtonLabel compares against it to detect a newly
	/// opened target.
	/// </summary>
	private FactoryMachineBase selectMachine;



	private void Start () {
	}

	private void Update () {
	}

	//タップ時
	public void OnClickedLeftButton() {
		StartCoroutine(closeLayer(true));
	}

	public void OnClickedRightButton() {
		StartCoroutine(closeLayer(false));
	}

	// X押下でレイヤー閉じる
	private IEnumerator closeLayer(bool pushLeftButton)
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1.0f, false);
		// Object taps stay blocked until the end of this frame, so the button click does not also
		// hit a machine behind the menu.
		FactoryObjectBase.objectTapEnable = false;
		yield return new WaitForEndOfFrame();
		FactoryObjectBase.objectTapEnable = true;

		// The stored flag for the pressed side selects the action; LEVEL_MAX has no case and only
		// closes the menu.
		var buttonId = pushLeftButton ? leftFlg : rightFlg;
		switch (buttonId) {
		case pushButtonID.INFO://情報
			UIManager.LoadOverlay("FactoryMachineDetailMenu", "Overlay", (obj) => {
				obj.GetComponent<FactoryMachineDetailMenu>().setData(selectMachine);
			}, false);
			break;
		case pushButtonID.USE_STONE://石を使う
			int useCnt;
			if(selectMachine.type == MachineType.AvaterMachine) {
				var aData = (AvatarMachineData)selectMachine;
				// The stone cost is whole minutes plus one, with the time taken in seconds: 119 s
				// gives 119/60 + 1 = 2, and 0 s still costs 1. Avatar machines use their creation
				// time instead of remainingTime.
				useCnt = aData.getCreateTime()/60 + 1;
			}else {
				useCnt = selectMachine.remainingTime/60 + 1;
			}
			selectMachine.useStoneConstruction(useCnt);
			break;

		case pushButtonID.CREATE_CANCEL://製造キャンセル
			// Cancelling takes effect only for avatar machines; for other types this branch does
			// nothing.
			if(selectMachine.type != MachineType.AvaterMachine){
			}else {
				selectMachine.cancelConstruction();
			}
			break;

		case pushButtonID.LEVEL_UP://レベルアップ
			UIManager.LoadOverlay("FactoryMachineLevelUpMenu", "Overlay", (obj) => {
				obj.GetComponent<FactoryMachineLevelUpMenu>().setMachineData(selectMachine);
			}, false);
			break;

		case pushButtonID.CREATE_AVATER://製造
			// The recipe list reads its target machine from this static field, so the field is set
			// before the overlay loads.
			FactoryRecipeListMenu.aMachineData = (AvatarMachineData)selectMachine;
			UIManager.LoadOverlay("FactoryRecipeListMenu", "Overlay", null, false);
			break;

		default:
			break;
		}
		// Runs after every branch, including the default, so any button press closes the menu.
		FactoryMenu.closeObjectTapMenu();
	}

	/// <summary>
	/// アバターマシンか調べたあと製造ボタンテキスト設定
	/// </summary>
	public void setButtonLabel(FactoryMachineBase mBaseData, bool isAvatarMachineData = false) {

		//タップ時に新しく開いているかのチェック
		if(selectMachine != mBaseData) {
			// A different machine restarts the opening tween from scale one; tapping the same
			// machine again keeps the current animation.
			transform.localScale = Vector3.one;
			tween.enabled = true;
			tween.ResetToBeginning();
		}

		selectMachine = mBaseData;
		setLayOut(selectMachine);
		// The mask starts hidden and is shown again only when a non-avatar machine cannot level
		// up.
		levelUpMaskObj.SetActive(false);

		if(isAvatarMachineData) {
			//アバターマシンの時の処理
			var aMachine = (AvatarMachineData)mBaseData;
			nameLabel.text = FactoryManager.getMachineName(MachineType.AvaterMachine);
			avatarTextLabel.gameObject.SetActive(true);

			// An idle avatar machine offers info and produce; a busy one offers cancel and
			// finish-with-stones, and its label names the recipe in progress.
			if(aMachine.isUsing == false) {
				//アバターマシンが使用中ではないとき
				leftFlg = pushButtonID.INFO;
				rightFlg = pushButtonID.CREATE_AVATER;
				avatarTextLabel.text = "製造から衣装が作れます";
			}else {
				//アバターマシンが使用中の時
				leftFlg = pushButtonID.CREATE_CANCEL;
				rightFlg = pushButtonID.USE_STONE;
				var recipeData = ModelManager.MasterDataModel.GetMstRecipe(aMachine.recipeID);
				avatarTextLabel.text = recipeData.name + "を製造中";
			}


		}else {
			avatarTextLabel.gameObject.SetActive(false);

			//アバターマシンでない場合
			if(mBaseData.isConstruction == false) {

				//建設中でない場合
				leftFlg = pushButtonID.INFO;
				if(checkCanLevelUp(mBaseData) == true) {
					rightFlg = pushButtonID.LEVEL_UP;
				}else {
					rightFlg = pushButtonID.LEVEL_MAX;
					levelUpMaskObj.SetActive(true);
				}

			}else {
				//建設中の時
				leftFlg = pushButtonID.INFO;
				rightFlg = pushButtonID.USE_STONE;
			}
			nameLabel.text = FactoryManager.getMachineName(mBaseData.type);
		}

		leftButton.setSprite(leftFlg);
		rightButton.setSprite(rightFlg);
	}

	//ボタンにあったレイアウトの調節
	private void setLayOut(FactoryMachineBase baseMachine) {
		int frameNewHeight = 0;
		// Only the y coordinate of the name label changes; x and z keep their current values.
		Vector3 newNamePos = nameLabel.transform.localPosition;
		//アバターマシンかどうか
		if(baseMachine.type == MachineType.AvaterMachine) {
			levelLabel.gameObject.SetActive(false);
			frameNewHeight = FRAME_HIGHER_HEIGHT;
			newNamePos.y = NAME_LABEL_HIGHER_HEIGHT;
		}else {
			levelLabel.gameObject.SetActive(true);
			levelLabel.text = baseMachine.level.ToString();
			frameNewHeight = FRAME_NORMAL_HEIGHT;
			newNamePos.y = NAME_LABEL_NORMAL_HEIGHT;
		}
		//タイトルの座標が変更されることがあったので対応
		nameLabel.transform.localPosition = newNamePos;

		var pos = frameSprite.transform.localPosition;
		var sprRect = frameSprite.GetComponent<UIRect>();
		// The frame keeps its width and takes the chosen height; its position is restored after
		// SetRect so the frame stays in place.
		sprRect.SetRect(0, 0, frameSprite.localSize.x, frameNewHeight);
		frameSprite.transform.localPosition = pos;
		
	}

	//レベルアップができるかどうか調べる
	private bool checkCanLevelUp(FactoryMachineBase baseMachine) {
		// The cap comes from the atelier master row for the current factory level, so a cap of 5
		// allows levelling at level 4 but not at 5. Types without a case keep a cap of 0, so they
		// can never level up.
		int factoryLv = FactoryManager.getSingleton().factoryLevel;
		var atelierData = ModelManager.MasterDataModel.GetMstAtelier(factoryLv);
		int canLevelMax = 0;
		switch(baseMachine.type) {
		case MachineType.EtherMachine:			canLevelMax = atelierData.aether_generators_level;		break;
		case MachineType.DarkEtherMachine:		canLevelMax = atelierData.dark_aether_generators_level;	break;
		case MachineType.EtherTank:				canLevelMax = atelierData.aether_tank_level;			break;
		case MachineType.DarkEtherTank:			canLevelMax = atelierData.dark_aether_tank_level;		break;
		default:																								break;
		}
		return baseMachine.level < canLevelMax ;
	}

	public void OnTapframe() {
		StartCoroutine(frameTap());
	}

	private IEnumerator frameTap() {
		// Blocks object taps for one frame so a tap on the menu frame does not reach a machine
		// behind it.
		FactoryObjectBase.objectTapEnable = false;
		yield return null;
		FactoryObjectBase.objectTapEnable = true;
	}
}
