/*
 * Runs a yes/no confirmation overlay with three board layouts: plain text, a before/after stone
 * count, and an item purchase. A caller picks one setPopMenu_* variant. Each variant shows exactly
 * one board, fills it, stores a closeFunc in cFunc and plays the popup animation. When the
 * animation completes, a tap outside the frame counts as a negative answer. Both buttons play a
 * sound, pass POSITIVE or NEGATIVE to cFunc, then close the overlay. The item-shop variant routes
 * the answer through itemShopCallBack, which either opens a second popup with the not-enough-stone
 * prompt or runs the purchase request and shows a result popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopUpSelectMenu : UIBase
{
	public enum EPopUpEnum
	{
		POSITIVE,
		NEGATIVE
	}

	/// <summary>
	/// Receives the button that closed the popup; the setPopMenu variants store it in cFunc.
	/// </summary>
	public delegate void closeFunc(PopUpSelectMenu.EPopUpEnum num);

	[Serializable]
	private class DefaultBoard
	{
		[SerializeField]
		private UILabel mainTextLabel;

		[SerializeField]
		private GameObject boardObj;

		public virtual void setMainText(string str)
		{
			this.mainTextLabel.text = str;
		}

		public void setEnable(bool flg)
		{
			this.boardObj.SetActive(flg);
		}

		public void setColor(Color _color)
		{
			this.mainTextLabel.color = _color;
		}
	}

	[Serializable]
	private class UseStoneBorad : PopUpSelectMenu.DefaultBoard
	{
		[SerializeField]
		private UILabel beforeStoneNumLabel;

		[SerializeField]
		private UILabel afterStoneNumLabel;

		public void setData(int beforeNum, int afterNum)
		{
			this.beforeStoneNumLabel.text = beforeNum.ToString();
			this.afterStoneNumLabel.text = afterNum.ToString();
		}
	}

	[Serializable]
	private class ItemShopBorad : PopUpSelectMenu.DefaultBoard
	{
		[SerializeField]
		private UILabel beforeStoneNumLabel;

		[SerializeField]
		private UILabel afterStoneNumLabel;

		[SerializeField]
		private UISprite iconSprite;

		/// <summary>
		/// Read by itemShopCallBack to choose between the not-enough-stone prompt and the purchase
		/// request.
		/// </summary>
		public bool isNotEnough;

		public void setData(UserItemParam iParam)
		{
			MstItem mstItem = ModelManager.MasterDataModel.GetMstItem(iParam.id);
			this.setMainText(iParam.name + "\nを購入しますか？");
			int magic_stone = ModelManager.UserDataModel.uParam.magic_stone;
			// Stones left after paying the item's price; for example, 30 stones and a price of 50
			// give -20, which sets isNotEnough.
			int num = magic_stone - iParam.price;
			if (num < 0)
			{
				this.isNotEnough = true;
			}
			this.beforeStoneNumLabel.text = magic_stone.ToString();
			// The after-purchase figure subtracts the master record's price; for example, 100
			// stones and a price of 30 show 70.
			this.afterStoneNumLabel.text = (magic_stone - mstItem.price).ToString();
			this.iconSprite.spriteName = UserItemParam.GetFileName(iParam.itemType);
		}
	}

	/// <summary>
	/// Base layout height; SetLayout offsets the buttons and the camera by the difference from it.
	/// </summary>
	private const int DEFAULT_HEIGHT = 350;

	public bool enableOutOfFrameTouch = true;

	[SerializeField]
	private PopUpSelectMenu.DefaultBoard defaultBorad;

	[SerializeField]
	private PopUpSelectMenu.UseStoneBorad stoneBorad;

	[SerializeField]
	private GameObject objParent;

	[SerializeField]
	private UILabel positiveBtnLabel;

	[SerializeField]
	private UILabel negativeBtnLabel;

	/// <summary>
	/// Set true only in the popup animation's completion callback, so taps outside the frame are
	/// ignored until the animation ends.
	/// </summary>
	private bool canOutOfFrameTouch;

	[SerializeField]
	private GameObject backImg;

	/// <summary>
	/// Stored by setPopMenu and read by SetLayout.
	/// </summary>
	private int layoutHeight;

	private PopUpSelectMenu.closeFunc cFunc;

	private Transform __PositiveButton;

	private Transform __NegativeButton;

	private UISprite __Background;

	private Transform __HUDCamera;

	[SerializeField]
	private PopUpSelectMenu.ItemShopBorad shopBorad;

	[SerializeField]
	private GameObject objParent_shop;

	private Action<UserItemParam> act;

	/// <summary>
	/// The item kept for connectShoping after the user confirms.
	/// </summary>
	private UserItemParam selectParam;

	/// <summary>
	/// These four lazy properties search the child path once, then return the cached reference.
	/// </summary>
	private Transform PositiveButton
	{
		get
		{
			if (this.__PositiveButton == null)
			{
				this.__PositiveButton = base.MyTransform.FindChild("objParent/base/positiveButton");
			}
			return this.__PositiveButton;
		}
	}

	private Transform NegativeButton
	{
		get
		{
			if (this.__NegativeButton == null)
			{
				this.__NegativeButton = base.MyTransform.FindChild("objParent/base/negativeButton");
			}
			return this.__NegativeButton;
		}
	}

	private UISprite Background
	{
		get
		{
			if (this.__Background == null)
			{
				this.__Background = base.MyTransform.FindChild("objParent/base/bg").GetComponent<UISprite>();
			}
			return this.__Background;
		}
	}

	private Transform HUDCamera
	{
		get
		{
			if (this.__HUDCamera == null)
			{
				this.__HUDCamera = base.MyTransform.FindChild("objParent/base/HUDCamera");
			}
			return this.__HUDCamera;
		}
	}

	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();
		this.Initialized = true;
		UIManager.setEnable2DCam(true);
		// The panel depth rises with the overlay count; for example, a count of 2 gives depth 93.
		base.GetComponent<UIPanel>().depth = 91 + UIManager.overLayCnt;
		yield break;
	}

	protected override void Start()
	{
		base.Start();
		// The dim background and the board container stay hidden until a setPopMenu variant shows
		// them.
		this.backImg.SetActive(false);
		this.objParent.SetActive(false);
	}

	protected override void Update()
	{
	}

	public void OnClickedPositiveButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Decide, 0f, 1f, false);
		// The callback runs before the overlay closes, so it can request a further overlay.
		if (this.cFunc != null)
		{
			this.cFunc(PopUpSelectMenu.EPopUpEnum.POSITIVE);
		}
		UIManager.CloseOverlay("Overlay");
	}

	public void OnClickedNegativeButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo.Cancel, 0f, 1f, false);
		if (this.cFunc != null)
		{
			this.cFunc(PopUpSelectMenu.EPopUpEnum.NEGATIVE);
		}
		UIManager.CloseOverlay("Overlay");
	}

	/// <summary>
	/// Shared tail of the plain and stone variants: stores the callback, sets the button captions,
	/// shows the container and enables outside taps once the animation ends.
	/// </summary>
	private void setPopMenu(PopUpSelectMenu.closeFunc in_func, string positiveBtnText, string negativeBtnText, bool backImgOn = true, int height = 350)
	{
		this.cFunc = in_func;
		this.positiveBtnLabel.text = positiveBtnText;
		this.negativeBtnLabel.text = negativeBtnText;
		this.layoutHeight = height;
		this.backImg.SetActive(backImgOn);
		this.objParent.SetActive(true);
		UIAnimationManager.play(this.objParent, delegate
		{
			this.canOutOfFrameTouch = true;
		}, UIAnimationType.Overlay_Popup1);
	}

	public void setPopMenu_simple(PopUpSelectMenu.closeFunc in_func, string mainText = "メインテキスト", string positiveBtnText = "はい", string negativeBtnText = "いいえ")
	{
		// Only the default board is visible in this variant.
		this.stoneBorad.setEnable(false);
		this.defaultBorad.setEnable(true);
		this.shopBorad.setEnable(false);
		this.defaultBorad.setMainText(mainText);
		this.setPopMenu(in_func, positiveBtnText, negativeBtnText, true, 350);
	}

	public void setPopMenu_useStone(PopUpSelectMenu.closeFunc in_func, string mainText, int beforeNum, int afterNum)
	{
		this.stoneBorad.setEnable(true);
		this.defaultBorad.setEnable(false);
		this.shopBorad.setEnable(false);
		this.stoneBorad.setData(beforeNum, afterNum);
		this.stoneBorad.setMainText(mainText);
		this.setPopMenu(in_func, "はい", "いいえ", true, 350);
	}

	public void setPopMenu_NotEnoughStone()
	{
		this.stoneBorad.setEnable(false);
		this.defaultBorad.setEnable(true);
		this.shopBorad.setEnable(false);
		this.defaultBorad.setMainText("魔光石が足りません\nショップで購入しますか？");
		// A positive answer opens the stone shop overlay; a negative answer does nothing beyond
		// the close.
		this.setPopMenu(delegate(PopUpSelectMenu.EPopUpEnum num)
		{
			if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
			{
				UIManager.LoadOverlay("StoneShopMenu", "Overlay", null, false);
			}
		}, "はい", "いいえ", true, 350);
	}

	public void setPopMenu_NotEnoughStoneIngame(Action<PopUpSelectMenu.EPopUpEnum> _callBack)
	{
		this.stoneBorad.setEnable(false);
		this.defaultBorad.setEnable(true);
		this.shopBorad.setEnable(false);
		// White label color lets the inline [RRGGBB] tags in the text render in their own colors.
		this.defaultBorad.setColor(Color.white);
		this.defaultBorad.setMainText("[000000]魔光石が足りません\nショップで購入しますか？\n[ff2600]※マルチプレイ時は自動的に切断され\nソロプレイに移行します。");
		this.setPopMenu(delegate(PopUpSelectMenu.EPopUpEnum num)
		{
			if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
			{
				UIManager.LoadOverlay("StoneShopMenu", "Overlay", null, false);
			}
			// Runs for either answer, after the shop overlay has been requested on a positive one.
			if (_callBack != null)
			{
				_callBack(num);
			}
		}, "はい", "いいえ", true, 350);
	}

	private void SetLayout()
	{
		// Offset from the 350 base; for example, a height of 450 moves both buttons down 100,
		// makes the background 450 tall and moves the camera down 50.
		int num = this.layoutHeight - 350;
		this.PositiveButton.localPosition -= new Vector3(0f, (float)num, 0f);
		this.NegativeButton.localPosition -= new Vector3(0f, (float)num, 0f);
		this.Background.height = this.layoutHeight;
		// Integer halving, so an offset of 101 moves the camera by 50.
		this.HUDCamera.localPosition -= new Vector3(0f, (float)(num / 2), 0f);
	}

	/// <summary>
	/// Acts only when the public switch is on and the open animation has finished.
	/// </summary>
	public void OnTapedOutOfFrame()
	{
		if (!this.enableOutOfFrameTouch)
		{
			return;
		}
		if (!this.canOutOfFrameTouch)
		{
			return;
		}
		this.OnClickedNegativeButton();
	}

	public void setPopMenu_ItemShop(Action<UserItemParam> _act, UserItemParam itemParam)
	{
		this.stoneBorad.setEnable(false);
		this.defaultBorad.setEnable(false);
		this.shopBorad.setEnable(true);
		this.selectParam = itemParam;
		this.shopBorad.setData(itemParam);
		this.backImg.SetActive(true);
		// cFunc is assigned directly instead of through setPopMenu, so the button captions and
		// objParent are left as they were, and objParent_shop is animated instead.
		this.cFunc = new PopUpSelectMenu.closeFunc(this.itemShopCallBack);
		this.act = _act;
		UIAnimationManager.play(this.objParent_shop, delegate
		{
			this.canOutOfFrameTouch = true;
		}, UIAnimationType.Overlay_Popup1);
	}

	/// <summary>
	/// A negative answer needs no handling beyond the close done by the button.
	/// </summary>
	public void itemShopCallBack(PopUpSelectMenu.EPopUpEnum num)
	{
		if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE)
		{
			if (this.shopBorad.isNotEnough)
			{
				// Opens a second PopUpSelectMenu instance and switches it to the not-enough-stone
				// prompt.
				UIManager.LoadOverlay("PopUpSelectMenu", "Overlay", delegate(GameObject obj)
				{
					obj.GetComponent<PopUpSelectMenu>().setPopMenu_NotEnoughStone();
				}, false);
			}
			else
			{
				base.StartCoroutine(this.connectShoping(this.selectParam));
			}
		}
	}

	/// <summary>
	/// Buys one unit of the item. The response callback stores the new stone count and item list,
	/// clears the mask and refreshes the header. It then opens a result popup whose close passes
	/// the updated item from itemDic to act.
	/// </summary>
	private IEnumerator connectShoping(UserItemParam param)
	{
		int[] itemID = new int[1];
		int[] num = new int[1];
		itemID[0] = param.id;
		num[0] = 1;
		UIManager.ConnectingMask(true);
		// Captured before the request so the callback writes the returned stone count into this
		// same user object.
		UserParam uParam = ModelManager.UserDataModel.uParam;
		yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.PurchaseItem(itemID, num, delegate(PurchaseItemResponseParam res)
		{
			uParam.magic_stone = res.magic_stone;
			ModelManager.UserDataModel.setItemList(res.items);
			UIManager.ConnectingMask(false);
			DefaultHeader.HeaderUpdate();
			UIManager.LoadOverlay("PopUpMenu", "Overlay", delegate(GameObject obj)
			{
				obj.GetComponent<PopUpMenu>().setPopMenu(delegate
				{
					this.act(ModelManager.UserDataModel.itemDic[param.itemType]);
				}, param.name + "\nを購入しました", "閉じる", true, 350);
			}, false);
		}));
		yield break;
	}
}
