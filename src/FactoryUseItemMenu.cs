/*
 * A popup on the factory screen for the ETHER_TURBO item: it shows how many the user owns and
 * either uses one or buys one with magic stones. OnOpenUI calls setData, which fills the labels
 * and caches itemNum and iParam; the button handlers read both later. Start turns off taps on
 * factory objects and OnDestroy turns them back on, so the factory can't be tapped while the menu
 * is open. The use button does one of three things: it shows a not-enough-stones popup, asks to
 * confirm a purchase that runs buyItem, or runs useTurboItem. Each server request is covered by
 * the connecting mask, and the user data and factory are updated from the response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 
 * クラス用途：ターボアイテムを使用して、工房の生産数に倍率をかけるメニュー
 * 機能：アイテムを購入、アイテムを１つ消費して、生産数倍加書き換え命令をサーバに送信する
 */ 

public class FactoryUseItemMenu : UIBase {
	/// <summary>
	/// UIBaseはUIクラスの親クラス
	/// 親クラスでOnOpenUI,Start,OnDestroy,Updateなどの処理を行なっています
	/// </summary>


	[SerializeField]
	private GameObject parentObj;

	//アイテム名
	[SerializeField]
	private UILabel itemNameLabel;
	//説明テキスト
	[SerializeField]
	private UILabel mainTextLabel;
	//ボタンのラベル
	[SerializeField]
	private UILabel buttonLabel;
	//アイテム個数
	private int itemNum;
	//アイテム情報
	private UserItemParam iParam;

	/// <summary>
	/// setData runs before Initialized is set, so itemNum and iParam are filled before any button
	/// can be clicked.
	/// </summary>
	public override IEnumerator OnOpenUI(){
		base.OnOpenUI();
		setData();	//データ初期設定
		//親クラスの変数で、Initializedを変更する変数、trueになると初期化が完成し
		//アニメーションの再生と同時にAppearStateをAppeared変えて
		//endTweenの受け取り待ちに入ります
		Initialized = true;
		yield break;
	}

	/// <summary>
	/// Taps outside the frame stay ignored until the opening tween ends, because canOutOfFrameTouch
	/// starts out false.
	/// </summary>
	public override void endTween(){
		canOutOfFrameTouch = true;
	}


	protected override void Start () {
		base.Start ();
		// OnDestroy sets this flag back to true.
		FactoryObjectBase.objectTapEnable = false;
	}

	protected override void OnDestroy () {
		base.OnDestroy();
		FactoryObjectBase.objectTapEnable = true;
	}

	/// <summary>
	/// Base.Update is not called, so the base class's per-frame work does not run for this menu.
	/// </summary>
	protected override void Update () {
	
	}

	/// <summary>
	/// 所持数に応じて表示する文章とボタンのラベルを設定するメソッド．
	/// </summary>
	public void setData(){
		// ターボアイテム
		iParam = ModelManager.UserDataModel.itemDic[UserItemType.ETHER_TURBO];
		MstItem mit = ModelManager.MasterDataModel.GetMstItem(iParam.id);
		Debug.Log("name: " + mit.description);
		//データを持っていたら
		if (iParam != null) {
			// OnClickedUseButton reads itemNum to choose between using and buying; it changes only
			// when setData runs again.
			itemNum = iParam.number; //個数記録
			itemNameLabel.color = Color.white;	//文字の色を白にしたい
			string itemNumText;
			// For example, with number 3 the label shows ×3 with the use prompt and "使用する". With
			// number 0 the count uses the other color tag, and the text shows the price and
			// "購入する".
			if (itemNum > 0) {	//個数が１以上ある場合と、ない場合で個数のテキストの色を変更し、表示文を適切に変更していく
				itemNumText = "[0050aa]×" + iParam.number + "[-]";
				mainTextLabel.text = mit.description + "\nアイテムを1つ使用しますか?";
				buttonLabel.text = "使用する";
			} else {
				itemNumText = "[fa401e]×" + iParam.number + "[-]";
				mainTextLabel.text = mit.description + "\n魔光石" + iParam.price + "個で1個購入できます";
				buttonLabel.text = "購入する";
			}
			//現在持っているアイテム個数を表示名の末尾に追加する
			itemNameLabel.text = "[1e0a00]" + iParam.name + "[-]" + itemNumText;
		} else {
			Debug.Log("存在しないアイテムＩＤです");
		}
	}

	/// <summary>
	/// ×ボタンか枠外のクリック時のメソッド。これを押すとメニューを閉じる
	/// </summary>
	public void OnClickedCloseButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		UIManager.CloseOverlay("Overlay");
	}

	private bool canOutOfFrameTouch;
	public void OnTapedOutOfFrame() {
		if(!canOutOfFrameTouch) return;
		OnClickedCloseButton();
	}	
	/// <summary>
	/// 画面下にある決定ボタンのアクション
	/// </summary>
	public void OnClickedUseButton(){
		SoundManager.PlaySEWithSeNo(SeNo.Decide);
		int myStone = ModelManager.UserDataModel.uParam.magic_stone;
		// The stone check applies only when no item is owned. With price 50, 30 stones and zero
		// items, the shortage popup opens; with one item owned, the item is used whatever the
		// stone count.
		if (itemNum <= 0 && myStone < iParam.price) {	//魔光石が足りない場合
			UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (pop) => {
				pop.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
			});
			return;
		}
		if (itemNum <= 0) {	//アイテムを所持していない
			//所持していない場合は、購入するかどうかを確認する。
			UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", (obj) => {	//ポップアップメニューを設置
				obj.GetComponent<PopUpSelectMenu>().setPopMenu_useStone(
					(PopUpSelectMenu.EPopUpEnum num)  => {	//答え方に対して場合わけ
						if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE) StartCoroutine(buyItem());	//shop購入
						else {}
					},
					"魔光石を使って\n" + iParam.name + "を1つ購入しますか？",	//本文
					myStone,
					myStone - iParam.price);	//余ったコインを計算
			});
		} else {
			StartCoroutine(useTurboItem());
		}
	}

	/// <summary>
	/// 魔光石を使ってアイテムを1つ購入し、結果をポップアップで表示する
	/// </summary>
	private IEnumerator buyItem() {
		UIManager.ConnectingMask(true);
		//送る値
		int[] id = new int[1];
		int[] cnt = new int[1];
		id[0] = iParam.id;
		cnt[0] = 1;
		//サーバから値を受信する...
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.PurchaseItem(id, cnt, (PurchaseItemResponseParam res) => {
				//魔光石減らす
				UserParam uparam = ModelManager.UserDataModel.uParam;
				uparam.magic_stone = res.magic_stone;
				//アイテムリストセット
				ModelManager.UserDataModel.setItemList(res.items);
				//ヘッダ更新
				DefaultHeader.HeaderUpdate();
				UIManager.ConnectingMask(false);
				//サーバから購入に成功したらpopup画面表示
				UIManager.LoadOverlay("PopUpMenu", "Overlay", (objs) => {
					objs.GetComponent<PopUpMenu>().setPopMenu(() => {
						// Reloading this menu runs setData on the updated counts, so the label and
						// button switch to the use case.
						UIManager.DestroyOverlay("Overlay");
						UIManager.LoadOverlay("FactoryUseItemMenu", "Overlay");
					},
						iParam.name + "を購入しました",
						"閉じる",
						true,
						350);
				});
			})
		);
	}

	/// <summary>
	/// ターボアイテムを使用したときの処理を行なっています
	/// </summary>
	private IEnumerator useTurboItem() {
		UIManager.ConnectingMask(true);
		//サーバから値を受信する...
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.UseItem(iParam.id, (UseItemResponseParam res) => {
				//アイテム使用
				//工房生産数に倍率をかける
				List<EtherMachineData> eml = FactoryManager.getSingleton().eMachineList;
				int sizeEML = eml.Count;
				for (int i = 0; i < sizeEML; i++) {
					 // For every machine in both lists, produciton is set from lookEtherNum and
					 // the action timer is reset to 0.
					 eml[i].produciton
						= eml[i].lookEtherNum();
					eml[i].setActionTime(0);
				}
				List<DarkEtherMachineData> dml = FactoryManager.getSingleton().dMachineList;
				sizeEML = dml.Count;
				for (int i = 0; i < sizeEML; i++) {
					dml[i].produciton
						= dml[i].lookEtherNum();
					dml[i].setActionTime(0);
				}
				//itemセット
				ModelManager.UserDataModel.itemDic[(UserItemType)res.item.id].number = res.item.number;
				//ターボ時間の設定
				FactoryManager.getSingleton().setTurboData(res.aether_buff_second);
			}));
		UIManager.ConnectingMask(false);
		// The completion popup opens after the server coroutine returns; closing it destroys the
		// whole overlay.
		UIManager.LoadOverlay("PopUpMenu", "Overlay", (obj) => {
			obj.GetComponent<PopUpMenu>().setPopMenu(() => {
				UIManager.DestroyOverlay("Overlay");
			},
				"工房生産量ＵＰを使用しました。",
				"閉じる",
				true,
				350);
		});
		UIManager.ConnectingMask(false);
	}
}
