/*
 * Builds the backlog overlay: on Start it makes one row for each logged line up to index
 * AdventurePartMenu.countNun, taking text from strData and the speaker from strNameData, then
 * turns scrolling on only when there are enough rows; the back button plays a cancel sound and
 * closes the overlay.
 */
using System;
using UnityEngine;
using System.Collections;
using SRDebugger.UI.Controls;

public class BackLogMenu : UIBase {
	/// <summary>
	/// Compared with countNun, so scrolling is off when there are at most five rows (countNun below
	/// 5).
	/// </summary>
	private const int ScroolDisableLimitLine = 5;
	GameObject[] obj;
	
	[SerializeField]
	public GameObject itemPrefab;
	[SerializeField]
	public UIScrollView ScrollView;
	[SerializeField]
	public Transform view;
	
	private int numCount;
	
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		Initialized = true;
		yield break;
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected override void Start () {

		// Sized by the whole log, though only countNun + 1 slots are filled; countNun + 1 must not
		// exceed the length of strData or strNameData.
		obj = new GameObject[AdventurePartMenu.strData.Length];
		numCount = 0;

		int nCnt = AdventurePartMenu.countNun + 1;
		float addPosY = 100f;

		// countNun+1の行数だけオブジェクトを作る
		for(int i = 0; i < nCnt; i++){

			obj[i] = Instantiate(itemPrefab) as GameObject;
			obj[i].transform.parent = view;
			obj[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Rows stack upward 140 units apart from y = 250 and row i reads entry nCnt - i - 1,
			// so the newest entry is lowest: with countNun = 2, entry 2 sits at y 250 and entry 0
			// at y 530.
			obj[i].transform.localPosition = new Vector3(0, addPosY + 150.0f + i * 140.0f, 0);

			//アンダースコアの区切りで分ける
			string[] texts = AdventurePartMenu.strData[nCnt - i - 1].Split('_');
		
			GameObject obj_text = obj[i].transform.GetChild(0).gameObject;
			obj_text.GetComponent<UILabel>().text = texts[0];
			obj_text.GetComponent<UILabel>().alpha = 10f;

			GameObject obj_text2 = obj[i].transform.GetChild(1).gameObject;
			// Only the first two underscore-separated parts are shown; further parts are dropped,
			// and a line with no underscore leaves the second label empty.
			if(texts.Length > 1){
				obj_text2.GetComponent<UILabel>().text = texts[1];
			}else{
				obj_text2.GetComponent<UILabel>().text = string.Empty;
			}
			obj_text2.GetComponent<UILabel>().alpha = 10f;

			GameObject obj_nameText = obj[i].transform.GetChild(2).gameObject;
			// A non-empty speaker name is wrapped in 【】; an empty one is written as is, so the
			// label stays blank.
			if(AdventurePartMenu.strNameData[nCnt - i - 1] != string.Empty){
				obj_nameText.GetComponent<UILabel>().text = "【" + AdventurePartMenu.strNameData[nCnt - i - 1] + "】";
			}else{
				obj_nameText.GetComponent<UILabel>().text = AdventurePartMenu.strNameData[nCnt - i - 1];
			}
			obj_nameText.GetComponent<UILabel>().alpha = 10f;

			obj[i].SetActive(true);
		}

		//バックログ画面が初期化されるときにスクロール可能かどうかチェック
		ScrollInitalize();
	}

	/// <summary>
	/// バックログ画面が初期化されるときにスクロールが可能かどうかのチェック
	/// </summary>
	void ScrollInitalize()
	{
		//表示行数に応じてスクロールを初期化（表示行数が少ない場合）
		if (AdventurePartMenu.countNun < ScroolDisableLimitLine)
		{
			//スクロールを一番下に移動
		    ScrollView.SetDragAmount(0f, 0f, false);

			// スクロールを無効にする
			ScrollView.enabled = false;
		}
		else
		{
			//スクロールを一番上に移動
		    ScrollView.SetDragAmount(0f, 1f, false);
			
			// スクロールを有効にする
			ScrollView.enabled = true;
		}
	}

	

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	protected override void Update () {

	}

	/// <summary>
	/// もどるボタン。
	/// </summary>
	public void OnClickedBackButton()
	{
		// キャンセル音を再生する。
		SoundManager.PlaySEWithSeNo(SeNo.Cancel);
		
		UIManager.CloseOverlay("Overlay");
	}
}
