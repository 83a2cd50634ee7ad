/*
 * Builds the adventure selection overlay: Start creates one AdventureSelectButton for each story
 * id in a fixed list and scrolls to the start, two buttons open fixed stories directly, and the
 * others go home or close the overlay.
 */
using System;
using UnityEngine;
using System.Collections;
using SRDebugger.UI.Controls;

public class SelectAdvMenu : UIBase {
	
	[SerializeField]
	public GameObject itemPrefab;
	[SerializeField]
	public UIScrollView ScrollView;
	[SerializeField]
	public Transform view;

    /// <summary>
    /// Sizes obj and sets the loop count, so it must not exceed the number of ids in androidStr.
    /// </summary>
    public const int objectNun = 33;
	private GameObject[] obj = new GameObject[objectNun];
	
	public override IEnumerator OnOpenUI()
	{
		base.OnOpenUI();

		Initialized = true;
		yield break;
	}

	/// <summary>
	/// 「A空間57番地I」ボタン。
	/// </summary>
	public void OnClickedStory122DataButton()
	{	
		// Loads story 122 into AdventurePartMenu, then switches to that scene; the 121 button does
		// the same with 121.
		AdventurePartMenu.changeClassData(122);
		UIManager.NextScene("AdventurePartMenu");
	}

	/// <summary>
	/// 「00：00の約束」ボタン。
	/// </summary>
	public void OnClickedStory121DataButton()
	{	
		AdventurePartMenu.changeClassData(121);
		UIManager.NextScene("AdventurePartMenu");
	}

	/// <summary>
	/// ホームボタン。
	/// </summary>
	public void OnClickedHomeButton()
	{
		UIManager.NextScene("HomeMenu");
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected override void Start () { 
		int nCnt = objectNun;
	    float addPosY = 100f;
		string[] androidStr = new string[]{"101", "102", "103",	"111", "112", "113","114",	"121", "122", "123", "124", "125", "131", "132","133",
										"134", "135", "141", "142", "143", "144", "145", "146", "147", "148", "149", "151", "152", "161", "162", "163",
										"164", "165"}; 
									

		for(int i = 0; i < nCnt; i++){	
				
			obj[i] = Instantiate(itemPrefab) as GameObject;
			obj[i].transform.parent = view;
			obj[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		    // Buttons stack upward 64 units apart from y = 250, and button i shows id nCnt - i -
		    // 1, so "165" is lowest at y 250 and "101" is highest at 250 + 32 * 64 = 2298.
		    obj[i].transform.localPosition = new Vector3(0, addPosY+150.0f + i * 64.0f, 0);

			obj[i].GetComponent<AdventureSelectButton>().setData(i, androidStr[nCnt - i-1]);
			
			obj[i].SetActive(true);
		}

		ScrollView.SetDragAmount(0f, 0f, false);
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
		UIManager.CloseOverlay("Overlay");
	}
}
