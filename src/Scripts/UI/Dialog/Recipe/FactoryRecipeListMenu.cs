/*
 * Shows the player's recipes as a paged, sortable scroll list, and offers a view mode that
 * enlarges one model so it can be spun by dragging. OnOpenUI builds the recipe data from the user
 * model. sortRecipe orders that data through SortRecipe, stores the choice in Config, and has
 * setDataList clone one page of rows from a hidden template row. Every frame, Update rotates the
 * viewed model and calls listControll, which keeps at most twelve rows active by swapping rows in
 * and out as they scroll past the top. openViewMode and the static detail methods reach the menu
 * through the instance field set in Start, so Start must run before they are called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// レシピ図鑑/レシピ一覧view
/// </summary>
public class FactoryRecipeListMenu : UIBase
{
		#region VIEW MODE

		/// <summary>
		/// Turns a drag into degrees: a drag across the full screen width rotates the model 360
		/// degrees.
		/// </summary>
		const float DragSpeedCoefficient = 360.0f;

		/// <summary>マウスポインタの位置を保存</summary>
	Vector3 mousePos;

		/// <summary>ビューモードのカメラ</summary>
	[SerializeField]
	Camera viewModeCam;

		/// <summary>カメラの描画エリアの高さ</summary>
	float cameraHeight;

		/// <summary>viewModeModelの初期位置</summary>
	Vector3 defaultModelLocalPos;

		/// <summary>viewModeをやってるかどうか</summary>
	public static bool IsViewMode { get; private set; }

		/// <summary>viewModeで見てる被写体</summary>
	public static GameObject ViewModeModel { get; private set; }

		/// <summary>viewModeのon/offボタン</summary>
	[SerializeField]
	GameObject viewModeObj;
	/// <summary>
	/// Shown only after the open animation ends and hidden first thing when closing, so a close
	/// cannot begin while the open animation is still running.
	/// </summary>
	[SerializeField]
	GameObject viewModeCloseButton;

		/// <summary>viewModeにした時にTweenalphaのPlayForwardをする</summary>
	[SerializeField]
	TweenAlpha bgTweenAlph;

		// <summary>
	// ビュー切り替え開始
	// </summary>
	public static void openViewMode (GameObject targetModel)
	{
				//すでにやってる時は何もしない
		if (ViewModeModel != null)
						return;

		// The guard above checks this field, so any further call is ignored until
		// closeViewModeAnimation clears it at its very end.
		ViewModeModel = targetModel;
		IsViewMode = true;

		// Goes through the instance stored in Start; before any menu's Start has run, instance is
		// null and this call throws.
		instance.OnClickedViewModeButton ();
	}

		/// <summary>
	/// viewModeボタンを押した時
	/// </summary>
	public void OnClickedViewModeButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);

		viewModeObj.SetActive (true);

		// The open and close animations both use RecipeDefine.AnimationSpeed as their duration,
		// counted against Time.deltaTime.
		StartCoroutine (openViewModeAnimation (RecipeDefine.AnimationSpeed));
	}

		/// <summary>
	/// viewModeを開くためのアニメーション
	/// </summary>
	IEnumerator openViewModeAnimation (float completeTime)
	{
		float timer = 0f;

		//暗くする
		bgTweenAlph.PlayForward ();

		//拡大する
		TweenScale.Begin (ViewModeModel, completeTime, Vector3.one * 3.0f);

		// The starting rect is kept so that each frame adds its eased share of the extra height to
		// the same base, rather than adding onto the previous frame's rect.
		Rect r = viewModeCam.rect;
		cameraHeight = r.height;

		defaultModelLocalPos = ViewModeModel.transform.localPosition;
		// The target is the bottom centre of the view camera's viewport, converted into the model
		// parent's local space so it can be compared with localPosition.
		Vector3 targetWorldPos = viewModeCam.ViewportToWorldPoint (new Vector3 (0.5f, 0.0f, 0.0f));
		Vector3 targetLocalPos = ViewModeModel.transform.parent.InverseTransformPoint (targetWorldPos);

		Vector3 targetMove = targetLocalPos - defaultModelLocalPos;

		// Brings the rect height to 0.8 by the end; for example, a starting height of 0.5 gets 0.3
		// added.
		float targetCamRectH = 0.8f - r.height;

		while (timer < completeTime) {
			timer += Time.deltaTime;
			float parsent = timer / completeTime;
			// Eases out with sin(90° × progress): about 0.71 at half time and 1 at the end, so
			// most of the movement happens early.
			float sinParsent = Mathf.Sin (90f * parsent * Mathf.Deg2Rad);

			//被写体を移動しつつ
			ViewModeModel.transform.localPosition = defaultModelLocalPos + sinParsent * targetMove;

			//カメラエリアの高さを広げる
			Rect newRect = r;
			newRect.height += sinParsent * targetCamRectH;
			viewModeCam.rect = newRect;

			// The last frame usually passes the duration, which pushes progress above 1 and the
			// sine slightly below 1, so the exact end position and rect are written here.
			if (timer >= completeTime) {
				ViewModeModel.transform.localPosition = targetLocalPos;

				r.height += targetCamRectH;
				viewModeCam.rect = r;

				break;
			}
			// Both yield return 0 and yield return null simply wait one frame.
			yield return 0;
		}

		viewModeCloseButton.SetActive (true);
	}

		/// <summary>
	/// viewModeを閉じるボタンを押した時
	/// </summary>
	public void OnClickedCloseViewButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Cancel);

		StartCoroutine (closeViewModeAnimation (RecipeDefine.AnimationSpeed));
	}

		/// <summary>
	/// viewModeを閉じるためのアニメーション
	/// </summary>
	IEnumerator closeViewModeAnimation (float completeTime)
	{
		viewModeCloseButton.SetActive (false);

		float timer = 0f;

		//明るにする
		bgTweenAlph.PlayReverse ();

		//縮小する
		TweenScale.Begin (ViewModeModel, completeTime, Vector3.one * 1f);
		TweenRotation.Begin (ViewModeModel, completeTime, new Quaternion ());

		Vector3 targetLocalPos = defaultModelLocalPos;
		// The move back is measured from where the model is now, not from the open animation's
		// target.
		Vector3 targetMove = ViewModeModel.transform.localPosition - targetLocalPos;

		// The extra height comes from the current rect, while r is reset to the height saved at
		// open, so each frame puts a shrinking share of the extra height on top of that saved
		// height.
		float targetCamRectH = viewModeCam.rect.height - cameraHeight;


		Rect r = viewModeCam.rect;

		r.height = cameraHeight;

		while (timer < completeTime) {
			timer += Time.deltaTime;
			float parsent = timer / completeTime;
			// The sine runs from 1 down to 0, so the model and rect start at their open values and
			// ease back to the saved ones.
			float sinParsent = Mathf.Sin ((90f - 90f * parsent) * Mathf.Deg2Rad);

			//被写体を移動しつつ
			ViewModeModel.transform.localPosition = defaultModelLocalPos + sinParsent * targetMove;

			//カメラエリアの高さを広げる
			Rect newRect = r;
			newRect.height += sinParsent * targetCamRectH;
			viewModeCam.rect = newRect;

			if (timer >= completeTime) {
				ViewModeModel.transform.localPosition = defaultModelLocalPos;

				r.height = cameraHeight;
				viewModeCam.rect = r;

				break;
			}
			yield return null;
		}

		// Cleared only after the animation, so Update still takes drag rotation during the close
		// and openViewMode stays blocked until this point.
		ViewModeModel = null;
		IsViewMode = false;
		viewModeObj.SetActive (false);
	}
		#endregion
		/// <summary>Updateでやる処理</summary>
	protected override void Update ()
	{
			//Viewモードの場合
		if (ViewModeModel != null) {
						//ドラッグ開始時
			if (Input.GetMouseButtonDown (0)) {
				// The delta is taken against the previous pointer position, so storing the press
				// position here keeps the first drag frame from jumping.
				mousePos = Input.mousePosition;
			}

						//ドラッグ中
			if (Input.GetMouseButton (0)) {
				Vector3 pointerDelta = Input.mousePosition - mousePos;

				float offsetLength = pointerDelta.magnitude;

				if (offsetLength > 0) {
					// Example: on a screen 1080 pixels wide, a 30-pixel move gives 30 / 1080 × 360
					// = 10 degrees.
					pointerDelta.x = pointerDelta.x / Screen.width * DragSpeedCoefficient;
					pointerDelta.y = pointerDelta.y / Screen.width * DragSpeedCoefficient;

					//回転する
					Quaternion arctan = ViewModeModel.transform.rotation;
					// Multiplying on the left rotates about the world up axis, so a horizontal
					// drag spins the model around the vertical however it is already turned;
					// dragging right gives a negative angle.
					arctan = Quaternion.AngleAxis (-pointerDelta.x, Vector3.up) * arctan;
					ViewModeModel.transform.rotation = arctan;
				}
				// Updated every frame the button is held, so rotation follows each frame's
				// movement rather than the total distance from the press point.
				mousePos = Input.mousePosition;
			}
		}
		
		//リスト位置調整
		listControll ();
	}


		/// <summary>
	/// ソートボタンのタッチエリアを押した時
	/// </summary>
	public void OnClickedSortButton ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Select);

		// Toggles the sort panel open and shut; closeSortPanel only hides it.
		sortDetaileObject.SetActive (!sortDetaileObject.activeSelf);

		//アニメーション
		UIAnimationManager.play (sortAniObj, null, UIAnimationType.Overlay_Popup1);
	}

		/// <summary>
	/// ソートボタンのタッチエリアを押した時
	/// </summary>
	public void OnClickSortButton_Recipe ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);
		selectMarkSprite.localPosition = sortAllButton.localPosition;
		// Sorting leaves pageIndex unchanged, so the rebuilt list shows the same page number of
		// the newly ordered data.
		StartCoroutine (sortRecipe (RECIPE_SORT.DEFAULT));

	}

		/// <summary>
	/// ソートボタンのタッチエリアを押した時
	/// </summary>
	public void OnClickSortButton_NoGet ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);
		selectMarkSprite.localPosition = sortNogetButton.localPosition;
		StartCoroutine (sortRecipe (RECIPE_SORT.NO_HAS));
	}

		/// <summary>
	/// ソートボタンのタッチエリアを押した時
	/// </summary>
	public void OnClickSortButton_CanCreate ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);
		selectMarkSprite.localPosition = sortCanCreateButton.localPosition;
		StartCoroutine (sortRecipe (RECIPE_SORT.CAN_CREATE));

	}

		/// <summary>
	/// ソートボタンのタッチエリアを押した時
	/// </summary>
	public void OnClickSortButton_New ()
	{
		SoundManager.PlaySEWithSeNo (SeNo.Decide);
		selectMarkSprite.localPosition = sortNewButton.localPosition;
		StartCoroutine (sortRecipe (RECIPE_SORT.GET_TIME));
	}


		/// <summary>
	/// ソートパラメーターをクローズ
	/// </summary>
	public void closeSortPanel ()
	{
		sortDetaileObject.SetActive (false); 	
	}

		#region 生成関係
		/// <summary>生成されたコンポ</summary>
	List<RecipeListObject> rListAll = new List<RecipeListObject> ();

		/// <summary>生成されたコンポの内、アクティブなコンポ</summary>
	List<RecipeListObject> rActiveList = new List<RecipeListObject> ();

		/// <summary>シーンに表示するアクティブなオブジェクトの総数</summary>
	int activeListLimit = 12;

		/// <summary>リストに表示するレシピのコンポ</summary>
	[SerializeField]
	RecipeListObject rListPrefab;

		/// <summary>リスト上端 値が大きい方が上端になる</summary>
	float limitViewTop = 1.5f;
		#endregion

		#region 表示するレシピ表示関係
		/// <summary>表示するレシピののデータリストすべて</summary>
	List<RecipeIndexData> recipeDataList;

		/// <summary>今のページのIndex</summary>
	int pageIndex;

		/// <summary>一ページあたりの表示最大レシピ数</summary>
	int pageMaxCnt = 20;

		/// <summary>ページ切り替え時に戻らないためのフラグ</summary>
	bool isAnimationRecipeFlg;

		/// <summary>ダミーになるリストアイテムのオブジェクト</summary>
	[SerializeField]
	GameObject scroolDummyObj;

		/// <summary>スクロールビューのパネルのコンポ</summary>
	[SerializeField]
	UIPanel scroolViewRecipePanel;

		/// <summary>スクロールビューのパネルのデフォルトのポジション</summary>
	float defalutPanelPosY;

		/// <summary>スクロールビューのパネルのデフォルトの左上座標</summary>
	float defalutPanelOffsetY;
	#endregion

		#region ページング
		/// <summary>自分の持ってるエーテル数のラベル</summary>
	[SerializeField]
	UILabel etherNumLabel;

		/// <summary>暗黒エーテル数表示用のラベル</summary>
	[SerializeField]
	UILabel darkEtherNumLabel;

		/// <summary>どこのページか分かるようにラベル構成用</summary>
	[SerializeField]
	UILabel pageingLabel;

	/// <summary>
	/// setDataList enables this only when the page does not start at the first recipe.
	/// </summary>
	[SerializeField]
	UIButton pagePrevButton;
	/// <summary>
	/// Enabled only while recipes remain after the current page.
	/// </summary>
	[SerializeField]
	UIButton pageNextButton;
		#endregion

		#region ソート用
		/// <summary>ソートをクリックしたときに出て来るパネル</summary>
	[SerializeField]
	GameObject sortDetaileObject;

		/// <summary>矢印を表示するためのオブジェクト群</summary>
	[SerializeField]
	GameObject sortAniObj;

		/// <summary>全て表示をクリックしたその座標</summary>
	[SerializeField]
	Transform sortAllButton;

		/// <summary>作れるのをクリックしたその座標</summary>
	[SerializeField]
	Transform sortNogetButton;

		/// <summary>作れるのをクリックしたその座標</summary>
	[SerializeField]
	Transform sortCanCreateButton;

		/// <summary>作れるのをクリックしたその座標</summary>
	[SerializeField]
	Transform sortNewButton;

		/// <summary>ソートしてるぽい感じを出すためのひし形の印</summary>
	[SerializeField]
	Transform selectMarkSprite;
		#endregion

		/// <summary>静的なインスタンス見る用</summary>
	static FactoryRecipeListMenu instance;

		/// <summary>床レベルオブジェクトのデータ</summary>
	public static AvatarMachineData aMachineData;

		/// <summary>破棄時</summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		AvatarPartsManager.ReqReleaseUnusedAssets ();
	}

		/// <summary>閉じるアニメーション</summary>
	public override IEnumerator OnCloseUI ()
	{

		// Config holds recipeSortID, which sortRecipe wrote, so saving here brings the last sort
		// back on the next open.
		Config.SaveConfig ();

		return base.OnCloseUI ();
	}
	
		/// <summary>開くアニメーション</summary>
	public override IEnumerator OnOpenUI ()
	{
		//元の処理はやらない
		base.OnOpenUI ();

		UserParam uParam = ModelManager.UserDataModel.uParam;
		etherNumLabel.text = uParam.aether.ToString ();
		darkEtherNumLabel.text = uParam.dark_aether.ToString ();

		// Read once per open; setDataList resets the panel to these values, and openRecipeID
		// measures its scroll target from them.
		this.defalutPanelPosY = scroolViewRecipePanel.transform.localPosition.y;
		this.defalutPanelOffsetY = scroolViewRecipePanel.clipOffset.y;

		//必要リストを作る処理
		Dictionary<int,RecipeParam> recipeDic = ModelManager.UserDataModel.recipeDic;
		recipeDataList = new List<RecipeIndexData> ();

		// When RecipeIndexData.get returns null for an entry, the entry is logged and left out, so
		// the list can be shorter than the dictionary.
		foreach (int recipeID in recipeDic.Keys) {
			RecipeIndexData rData = RecipeIndexData.get (recipeDic [recipeID]);
			if (rData != null) {
				recipeDataList.Add (rData);
			} else {
				Debug.Log ("nullがあった" + recipeID);
			} 
		}

		//イニシャライズが呼ばれる前に呼ばれる記述でなければならない
		sortDetaileObject.SetActive (false);
		// Runs while Initialized is still false, so this first sort does not show the connecting
		// mask when it starts.
		StartCoroutine (sortRecipe (Config.recipeSortID));
		switch (Config.recipeSortID) {
		case RECIPE_SORT.DEFAULT:
			this.selectMarkSprite.localPosition = this.sortAllButton.localPosition;
			break;
		case RECIPE_SORT.GET_TIME:
			this.selectMarkSprite.localPosition = this.sortNewButton.localPosition;
			break;
		case RECIPE_SORT.CAN_CREATE:
			this.selectMarkSprite.localPosition = this.sortCanCreateButton.localPosition;
			break;
		case RECIPE_SORT.NO_HAS:
			this.selectMarkSprite.localPosition = this.sortNogetButton.localPosition;
			break;
		}
		// From here on, re-sorts from the sort buttons show the connecting mask while the list is
		// rebuilt.
		Initialized = true;

		yield break;
	}

		/// <summary>Start</summary>
	protected override void Start ()
	{
		base.Start ();

		viewModeObj.SetActive (false);
		viewModeCloseButton.SetActive (false);

		//ボタンファンクションの登録
		UIManager.SetButtonCallback (FooterBase.FooterButtonEnum.Back, this.gameObject, "callBack_backButton");
		// The back button is bound by the method name callBack_backButton, so renaming that method
		// breaks the binding; taps on factory objects stay off until closeOverLay turns them back
		// on.
		FactoryObjectBase.objectTapEnable = false;

		// Hides the template so that only the clones made in setDataList appear.
		rListPrefab.gameObject.SetActive (false);

		IsViewMode = false;

		instance = this;

	}


		/// <summary>
	/// リストの中のアイテムデータをセット
	/// </summary>
	public IEnumerator setDataList (List<RecipeIndexData> list)
	{
		//スクロールの惰性中に開くと調子が狂うので強制ストップ
		scroolViewRecipePanel.GetComponent<UIScrollView> ().currentMomentum = Vector3.zero;
		scroolViewRecipePanel.GetComponent<UIScrollView> ().DisableSpring ();

		//リセット処理
		if (rListAll != null) {
			int len = rListAll.Count;
			for (int i = 0; i < len; i++) {
				Destroy (rListAll [i].gameObject);
			}
		}

		//アニメーションで変更してるかもしれない値を初期値に戻してから処理を行う
		Vector3 pos = scroolViewRecipePanel.transform.localPosition;
		// Returns the panel to its default position and clip offset, because openRecipeID may have
		// moved both.
		pos.y = this.defalutPanelPosY;
		scroolViewRecipePanel.transform.localPosition = pos;

		Vector2 p = scroolViewRecipePanel.clipOffset;
		p.y = this.defalutPanelOffsetY;
		scroolViewRecipePanel.clipOffset = p;

		rActiveList.Clear ();
		rListAll.Clear ();

		scroolDummyObj.SetActive (false);

		int cnt = 0; //レシピリストにつけるID

		// Example: 45 recipes on page index 1 use list indices 20 to 39, and the label reads 021
		// to 040 with a total of 045; on page index 2 the end number is clamped to 45.
		int startIndex = pageIndex * pageMaxCnt;
		int endIndex = startIndex + pageMaxCnt;
		int dataLen = list.Count;

		int nowPageStartNum = pageIndex * pageMaxCnt + 1;
		int nowPageEndNum = (pageIndex + 1) * pageMaxCnt;
		nowPageEndNum = Mathf.Min (nowPageEndNum, dataLen);

		//ページ部分 表記    001～00X(全X件)という感じ
		pageingLabel.text = nowPageStartNum.ToString ("000") + " ～" + nowPageEndNum.ToString ("000") + "\n(全" + dataLen.ToString ("000") + ")";
		// With an empty list the label reads 001 to 000 and both paging buttons are disabled.
		pagePrevButton.isEnabled = startIndex > 0;
		pageNextButton.isEnabled = nowPageEndNum < dataLen;


		for (int i = startIndex; i<endIndex; i++) {
			if (dataLen <= i)
				break;

			RecipeIndexData rIndexData = list [i];

			GameObject obj = Instantiate (rListPrefab.gameObject) as GameObject;
			obj.SetActive (false);
			Vector3 scale = rListPrefab.transform.localScale;
			obj.transform.parent = rListPrefab.transform.parent;
			obj.transform.localScale = scale;
			// Rows are stacked downward one ScroolInterval apart, and cnt gives both the row's
			// slot and its index in rListAll.
			obj.transform.localPosition = new Vector3 (0, -RecipeDefine.ScroolInterval * cnt, 0);

			RecipeListObject rListObj = obj.GetComponent<RecipeListObject> ();

			rListAll.Add (rListObj);

			// recipeObjID equals the row's index in rListAll; listControll and the detail
			// coroutines use it to find neighbouring rows.
			rListObj.recipeObjID = cnt;

			rListObj.setData (rIndexData);

			cnt++;

			//制限を超えたら表示しないようにする
			if (rActiveList.Count < activeListLimit) {
				// Only the first twelve rows start active; the rest stay hidden until listControll
				// swaps them in.
				rActiveList.Add (rListObj);
				rListObj.gameObject.SetActive (true);
			}
			// One row is built per frame, so a page fills in over up to twenty frames;
			// StopAllCoroutines in the paging handlers cuts short a page that is still being
			// built.
			yield return null;
		}

		//一番下が止まる位置になる
		scroolDummyObj.SetActive (true);
		// Placed one interval below the last row, which makes it the scroll view's bottom stop.
		scroolDummyObj.transform.localPosition = new Vector3 (0, -RecipeDefine.ScroolInterval * cnt, 0);
	}



		/// <summary>
	/// リスト制御
	/// </summary>
	void listControll ()
	{
		int length = rActiveList.Count;
			
		//表示アクティブな制限数以下だったら処理不要
		if (length < activeListLimit)
						return;

		// Marks that a row was swapped out downward this frame; when set, the upward check below
		// is skipped.
		bool isSlipFlg = false;

		//アクティブ下方向調整
		for (int i=0; i < length;) {
			RecipeListObject nowObject = rActiveList [i];
			Vector3 viewportPos = UICamera.mainCamera.WorldToViewportPoint (nowObject.transform.position);
			// A row counts as out of view once its viewport y reaches 1.5, which is half a
			// viewport height above the top edge.
			if (viewportPos.y >= limitViewTop) {
				RecipeListObject lastObject = rActiveList [(rActiveList.Count - 1)];
				// Stops when the last active row is already the page's final row, since no row
				// exists to bring in below it.
				if (rListAll.Count - 1 <= lastObject.recipeObjID) 
					break;
				RecipeListObject nextActiveObject = rListAll [lastObject.recipeObjID + 1];
				nextActiveObject.gameObject.SetActive (true);
				rActiveList.Add (nextActiveObject);

				// A row with an open detail is taller, so the incoming row goes ScroolLongInterval
				// below it instead of ScroolInterval.
				if (lastObject.isOpenDetaile) {
					nextActiveObject.transform.localPosition = lastObject.transform.localPosition + new Vector3 (0, -RecipeDefine.ScroolLongInterval, 0);
				} else {
					nextActiveObject.transform.localPosition = lastObject.transform.localPosition + new Vector3 (0, -RecipeDefine.ScroolInterval, 0);
				}
				nowObject.gameObject.SetActive (false);
				// Removal shifts the next row into index i, which is why i is not increased in
				// this branch.
				rActiveList.Remove (nowObject);
				isSlipFlg = true;
			} else {

				//下方向に動かしてないから上に動かして大丈夫かチェック
				if (isSlipFlg == false) {
					//現在一番上にあるアクティブではないオブジェクトが無いかチェック
					int uCnt = nowObject.recipeObjID - 1;

					// Walks upward from the first visible row. Each hidden row that is back below
					// the limit is reactivated, and the bottom active row is dropped for each, so
					// the active count stays the same. Hidden rows keep their transforms, so their
					// positions are still meaningful.
					while (0 <= uCnt) {
						RecipeListObject uUpdateObject = rListAll [uCnt];
						Vector3 uViewportPos = UICamera.mainCamera.WorldToViewportPoint (uUpdateObject.transform.position);
						if (uViewportPos.y < limitViewTop) {
							//アクティブを非アクティブに
							rActiveList [rActiveList.Count - 1].gameObject.SetActive (false);
							rActiveList.RemoveAt (rActiveList.Count - 1);
							//非アクティブをアクティブに
							uUpdateObject.gameObject.SetActive (true);
							rActiveList.Insert (0, uUpdateObject);
							uCnt--;
						} else {
							break;
						}
					}


					// Only the first row inside the limit is examined, because every row after it
					// is lower down.
					break;
				}
				// After a downward swap, the remaining rows are only stepped over.
				i++;
			}
		}
			
	}
		/// <summary>
	/// 作成するアイテム一覧を押した時
	/// </summary>
	public void materialListButton ()
	{
		UIManager.LoadOverlay ("FactoryMaterialListMenu", "Overlay", null, false);
	}

		/// <summary>
	/// もどをクリック
	/// </summary>
	public void callBack_backButton ()
	{
		StartCoroutine (closeOverLay ());
	}

		/// <summary>
	/// 閉じるアニメ
	/// </summary>
	IEnumerator closeOverLay ()
	{
		// Waits for the end of the frame before re-enabling factory taps and closing the overlay.
		yield return new WaitForEndOfFrame ();
		FactoryObjectBase.objectTapEnable = true;
		UIManager.CloseOverlay ("Overlay");
	}
	
		/// <summary>
	/// ページを進める
	/// </summary>
	public void OnClickPageingNext ()
	{

		//アニメーション中は飛ばさない
		if (isAnimationRecipeFlg)
			return;

		pageIndex++;
		// Example: with 45 recipes the last page index is 45 / 20 = 2. Pressing next on page 2
		// raises pageIndex to 3, the clamp gives 2, the values differ so nothing reloads, and
		// pageIndex is set back to 2.
		int maxPageIndex = Mathf.Min (pageIndex, recipeDataList.Count / pageMaxCnt);
		SoundManager.PlaySEWithSeNo (SeNo.Select);
		//再度設定
		if (pageIndex == maxPageIndex) {
			// Stops any unfinished coroutine on this menu, including an earlier setDataList,
			// before the page is rebuilt.
			StopAllCoroutines ();
			StartCoroutine (setDataList (recipeDataList));
		}
		pageIndex = maxPageIndex;

	}

		/// <summary>
	/// ページを戻す
	/// </summary>
	public void OnClickPageingPrev ()
	{

		//アニメーション中は飛ばさない
		if (isAnimationRecipeFlg)
			return;

		pageIndex--;
		// Pressing prev on page 0 gives -1, which clamps to 0; the values differ, so nothing
		// reloads.
		int minPageIndex = Mathf.Max (pageIndex, 0);
		SoundManager.PlaySEWithSeNo (SeNo.Select);
		//再度設定
		
		if (pageIndex == minPageIndex) {
			StopAllCoroutines ();
			StartCoroutine (setDataList (recipeDataList));
		}
		pageIndex = minPageIndex;

	}
	/// <summary>
	/// レシピをソートする
	/// </summary>
	IEnumerator sortRecipe (RECIPE_SORT sortIndex)
	{
		if (Initialized) {
			UIManager.ConnectingMask (true);
			
		}
		// Always orders by id first, so the other sorts start from id order.
		recipeDataList = SortRecipe.defaultSort (recipeDataList);
		if (sortIndex != RECIPE_SORT.DEFAULT) {
			recipeDataList = SortRecipe.sort (recipeDataList, sortIndex);
		}
		Config.recipeSortID = sortIndex;
		// Waits until the whole page is built before the mask is removed.
		yield return StartCoroutine (setDataList (recipeDataList));	
		if (Initialized) {
			UIManager.ConnectingMask (false);
		}
	}


		

		#region リスト詳細開閉製
		/// <summary>
	/// リストを閉じる
	/// </summary>
	public static void closeRecipeDetaile (RecipeListObject selectObj)
	{
		instance.StartCoroutine (instance.closeRecipeID (selectObj));
	}

		/// <summary>
	/// リスト詳細を閉じる
	/// </summary>
	IEnumerator closeRecipeID (RecipeListObject selectObj)
	{
		//アニメーション中
		isAnimationRecipeFlg = true;

		int recipeID = selectObj.recipeObjID;

		//自分より後ろにあるアイテムのポジションをずらす
		for (int j = recipeID + 1; j < rListAll.Count; j++) {
			Transform nextT = rListAll [j].transform;
			// Each following active row moves up by the closing row's detail height over 0.15
			// seconds, stopping at the first inactive row; rows past that point get their position
			// from listControll when it activates them below the last active row.
			if (nextT.gameObject.activeSelf) {
				TweenPosition.Begin (nextT.gameObject, 0.15f, nextT.localPosition + new Vector3 (0, rListAll [recipeID].detaileHeight, 0));
			} else {
				break;
			}
		}

		//閉じた時詳細から上にきた時の為の必要素材アイテムコンポ削除
		yield return rListAll [recipeID].StartCoroutine (rListAll [recipeID].closeItemListDetail (0.15f));

		// The dummy is left in place for the page's last row, the same as in openRecipeID.
		if (recipeID != rListAll.Count - 1) {
			scroolDummyObj.transform.localPosition += new Vector3 (0, rListAll [recipeID].detaileHeight, 0);
		}

		// Paging is allowed again only once the detail has finished closing.
		isAnimationRecipeFlg = false;

		yield break;
		
	}

		/// <summary>
	/// レシピ詳細を開く
	/// </summary>
	public static void openRecipeDetaile (RecipeListObject selectObj)
	{
		instance.StartCoroutine (instance.openRecipeID (selectObj));
	}

		/// <summary>
	/// リスト詳細を開く
	/// </summary>
	IEnumerator openRecipeID (RecipeListObject selectObj)
	{
		//アニメーション中
		isAnimationRecipeFlg = true;

		int selectID = selectObj.recipeObjID;


		SpringPanel sPanel = scroolViewRecipePanel.GetComponent<SpringPanel> ();

		// GetComponent returns null when the panel has no SpringPanel; when one exists it is
		// disabled so it cannot pull the panel while this coroutine moves it.
		if (sPanel != null) {
			//スプリングパネルのアニメーションも一時的に止める
			sPanel.enabled = false;
		}

		//開くアニメーションの完了時間
		float completeTime = RecipeDefine.AnimationSpeed;
		// openSpeed keeps the unscaled duration for the row tweens, while completeTime is rescaled
		// below for the scroll move.
		float openSpeed = completeTime;

		//元のオブジェクトの高さ
		int objSizeY = RecipeDefine.ScroolInterval;

		//表示を詳細にしたアイテム分のリストの開きなどの考慮
		int offsetY = 0;
		// Adds up the detail heights of open rows from the selected row up to the first, so the
		// scroll target allows for the extra space they take above it.
		for (int i=selectID; 0 <= i; i--) {
			if ((rListAll [i] as RecipeListObject).isOpenDetaile) {
				offsetY += (rListAll [i] as RecipeListObject).detaileHeight;
			}
		}

		//ダミーになるオブジェクトを後ろにずらす
		if (selectID != rListAll.Count - 1) {
			// Moves the scroll stop down by the new detail height so it stays below the last row.
			scroolDummyObj.transform.localPosition += new Vector3 (0, -rListAll [selectID].detaileHeight, 0);
		}

		//移動目的
		float targetPosY = objSizeY * selectID + this.defalutPanelPosY + offsetY;
		// The panel moves up and the clip offset down by the same amount, which scrolls the
		// content by the height of everything above the selected row. Example: with an interval of
		// 100, selectID 3 and one open detail of 200 above it, the panel goes to its default plus
		// 500 and the offset to its default minus 500.
		float targetOffsetY = (objSizeY * selectID * -1) + (int)this.defalutPanelOffsetY + (-offsetY); 

		//今の座標
		float nowPosY = scroolViewRecipePanel.transform.localPosition.y;
		float nowOffsetY = scroolViewRecipePanel.clipOffset.y;			

		//目的までの移動量
		float moveY = targetPosY - nowPosY;
		float moveOffsetY = targetOffsetY - nowOffsetY;

			
		//ドラッグ中動いているとおかしくなるので強制終了
		scroolViewRecipePanel.GetComponent<UIScrollView> ().enabled = false;

		//中心から端まで移動できる時間
		completeTime *= Mathf.Abs (moveY) / (scroolViewRecipePanel.GetViewSize ().y / 2);

		// The duration was scaled so that a move of half the view height takes AnimationSpeed. For
		// example, a 200 move in a view 800 high takes half of it, and a move of zero skips the
		// loop entirely.
		float timer = 0f;

		while (timer < completeTime) {
			timer += Time.deltaTime;
			float parsent = timer / completeTime;
			float sinParsent = 90f * parsent;

			////リストのポジション
			float newPosY = nowPosY + Mathf.Sin (sinParsent * Mathf.Deg2Rad) * moveY;
			scroolViewRecipePanel.transform.localPosition = new Vector3 (0, newPosY, 0);

			////リストの開き具合
			float newOffsetY = nowOffsetY + Mathf.Sin (sinParsent * Mathf.Deg2Rad) * moveOffsetY;
			scroolViewRecipePanel.clipOffset = new Vector2 (0, newOffsetY);

			yield return null;
		}

			
		// Snaps to the exact target, because the last eased frame can overshoot it.
		scroolViewRecipePanel.transform.localPosition = new Vector3 (0, targetPosY, 0);
		scroolViewRecipePanel.clipOffset = new Vector2 (0, targetOffsetY);

		yield return null;
		yield return null;
		//詳細部分にくるやつらのポジションを調整
		for (int j = selectID + 1; j < rListAll.Count; j++) {
			RecipeListObject nextObj = rListAll [j];
			Transform nextT = nextObj.transform;

			if (nextObj.gameObject.activeSelf) {
				// Following active rows are pushed down by the detail height, tweened over
				// openSpeed; the first inactive row is moved at once and the loop stops there.
				TweenPosition.Begin (nextT.gameObject, openSpeed, nextT.localPosition + new Vector3 (0, -rListAll [selectID].detaileHeight, 0));
			} else {
				nextT.localPosition = nextT.localPosition + new Vector3 (0, -rListAll [selectID].detaileHeight, 0);
				break;
			}
		}


		//アイテムを表示する処理
		yield return rListAll [selectID].StartCoroutine (rListAll [selectID].openItemListDetail (openSpeed));
		//詳細部分の描画が終わったら次のフレームで処理する	
		yield return new WaitForEndOfFrame ();

		//ドラッグ中動いているとおかしくなるので強制終了
		scroolViewRecipePanel.GetComponent<UIScrollView> ().enabled = true;
		// Scrolling is back on; paging is allowed again only from this point.
		isAnimationRecipeFlg = false;
		yield break;
	}

		#endregion
}

/// <summary>
/// A node of the binary tree that orders owned recipes by created_at for GET_TIME, together with
/// static lists that sort fills to split the data into two groups.
/// </summary>
public class SortRecipe
{
	private RecipeIndexData mainData;

	/// <summary>
	/// leftData holds nodes whose created_at is not later than mainData's, and rightData holds
	/// later ones.
	/// </summary>
	private SortRecipe leftData;
	private SortRecipe rightData;

	public SortRecipe (RecipeIndexData rData)
	{
		this.mainData = rData;
	}

	/// <summary>
	/// Root of the tree for the sort in progress; set back to null at the end of every sort call.
	/// </summary>
	private static SortRecipe baseData;

	/// <summary>
	/// Items in positiveList come first in NO_HAS and CAN_CREATE; items in negativeList come last
	/// in every sort that uses them.
	/// </summary>
	private static List<RecipeIndexData> positiveList;
	private static List<RecipeIndexData> negativeList;


	public static List<RecipeIndexData> defaultSort (List<RecipeIndexData> rDataList)
	{

		rDataList.Sort (delegate(RecipeIndexData a, RecipeIndexData b) {
			// Ascending id; the passed list itself is sorted and returned.
			return a.id - b.id;
		});

	
		return rDataList;
	}

	public static List<RecipeIndexData> sort (List<RecipeIndexData> rDataList, RECIPE_SORT sortID)
	{


		//初期ソートだったら元のデータを返す
		if (sortID == RECIPE_SORT.DEFAULT) {
			return defaultSort (rDataList);
		}

		int length = rDataList.Count;
		for (int i = 0; i < length; i++) {

			RecipeIndexData rData = rDataList [i];

			// The first item becomes the root through firstCheck. For GET_TIME, an unowned item
			// goes to negativeList and resets the root, so the root ends up being the first owned
			// item.
			if (baseData == null) {
				baseData = new SortRecipe (rData);
				baseData.firstCheck (sortID);
			} else {
				//図鑑登録されていないやつは先に排除してから処理
				baseData.checkData (rData, sortID, true);
			}
		}

		List<RecipeIndexData> backList = null;
		switch (sortID) {
		case RECIPE_SORT.GET_TIME:
			
			// With no owned items the tree is empty, and only the unowned items are returned, in
			// id order; otherwise owned items come first in created_at order.
			backList = baseData != null ? baseData.getList () : new List<RecipeIndexData> ();
			if (negativeList != null) {
				backList.AddRange (negativeList);
			}
			break;
		case RECIPE_SORT.NO_HAS:
			backList = new List<RecipeIndexData> ();
			// Items are appended in the id order they arrived in, so each group keeps id order.
			if (positiveList != null) {
				backList.AddRange (positiveList);
			}

			if (negativeList != null) {
				backList.AddRange (negativeList);
			}
			break;
		case RECIPE_SORT.CAN_CREATE:
			backList = new List<RecipeIndexData> ();
			if (positiveList != null) {
				backList.AddRange (positiveList);
			}
			
			if (negativeList != null) {
				backList.AddRange (negativeList);
			}
			break;
		default:
			backList = baseData.getList ();
			break;
		}

		// Clearing the statics lets the next sort start from an empty state.
		baseData = null;
		negativeList = null;
		positiveList = null;

		return backList;
	}

	public void firstCheck (RECIPE_SORT sortID)
	{
		switch (sortID) {
		case RECIPE_SORT.GET_TIME:
			if (!mainData.has) {
				if (negativeList == null) {
					negativeList = new List<RecipeIndexData> ();
				}
				negativeList.Add (mainData);
				baseData = null;
			}
			break;

		case RECIPE_SORT.NO_HAS:
			if (mainData.has) {
				// The lists are created here without a null check because this is the sort's first
				// item and sort cleared them at the end of the previous call.
				negativeList = new List<RecipeIndexData> ();
				negativeList.Add (mainData);
			} else {
				positiveList = new List<RecipeIndexData> ();
				positiveList.Add (mainData);
			}
			break;
		case RECIPE_SORT.CAN_CREATE:
			// For CAN_CREATE, a can_product of 0 goes in the front group and any other value in
			// the back group.
			if (mainData.can_product == 0) {
				if (positiveList == null) {
					positiveList = new List<RecipeIndexData> ();
				}
				positiveList.Add (mainData);
			} else {
				if (negativeList == null) {
					negativeList = new List<RecipeIndexData> ();
				}
				negativeList.Add (mainData);
			}
			break;		
		}	
	}


	public List<RecipeIndexData> getList (List<RecipeIndexData> list = null)
	{
		if (list == null) {
			list = new List<RecipeIndexData> ();
		}
		//if left and right are created attempt
		if (this.leftData != null) {
			// In-order traversal (left subtree, this node, right subtree) gives ascending
			// created_at, and every call appends to the single list passed down.
			this.leftData.getList (list);
		}

		//added main data
		list.Add (this.mainData);

		//if left and right are created attempt
		if (this.rightData != null) {
			this.rightData.getList (list);
		}

		return list;
	}

	public void checkData (RecipeIndexData rData, RECIPE_SORT sortID, bool acs = true)
	{
		switch (sortID) {
		//check Data  with get time 
		case RECIPE_SORT.GET_TIME:
			
			if (!rData.has) {
				if (negativeList == null) {
					negativeList = new List<RecipeIndexData> ();
				}

				negativeList.Add (rData);
				return;
			}

			// Ties go left. Example: inserting ids 1, 2 and 3 with the same created_at chains each
			// one to the left of the one before, so the traversal returns 3, 2, 1.
			if (mainData.created_at.Value < rData.created_at.Value) {
				if (rightData == null) {
					rightData = new SortRecipe (rData);
				} else {
					rightData.checkData (rData, sortID);
				}
			} else {
				if (leftData == null) {
					leftData = new SortRecipe (rData);
				} else {
					leftData.checkData (rData, sortID);
				}
			}

			break;

		case RECIPE_SORT.NO_HAS:
			// For NO_HAS, unowned recipes go in the front group and owned ones after.
			if (!rData.has) {
				if (positiveList == null) {
					positiveList = new List<RecipeIndexData> ();
				}
				positiveList.Add (rData);
			} else {
				if (negativeList == null) {
					negativeList = new List<RecipeIndexData> ();
				}
				negativeList.Add (rData);
			}
			break;

		case RECIPE_SORT.CAN_CREATE:
			if (rData.can_product == 0) {
				if (positiveList == null) {
					positiveList = new List<RecipeIndexData> ();
				}
				positiveList.Add (rData);
			} else {
				if (negativeList == null) {
					negativeList = new List<RecipeIndexData> ();
				}
				negativeList.Add (rData);
			}
			break;
		}
	}




}
