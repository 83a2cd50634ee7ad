/*
 * Shows GameManager.RareDropNum in a label and rewrites the text only when the number changes.
 * Start waits one frame before enabling updates, and never enables them if no label is assigned.
 */
using UnityEngine;
using System.Collections;

public class IngameRareDropNumViewController : MonoBehaviour
{
	/// <summary>
	/// 初期化フラグ
	/// </summary>
	private bool Initialized = false;

	/// <summary>
	/// 表示しているドロップ数
	/// </summary>
	private int PrevNum = 0;
	
	/// <summary>
	/// 表示ラベル
	/// </summary>
	[SerializeField]
	private UILabel Label = null;

	/// <summary>
	/// 表示更新
	/// </summary>
	private void UpdateView()
	{
		if(GameManager.RareDropNum == PrevNum)
		{
			return;
		}

		Label.text = GameManager.RareDropNum.ToString();
		PrevNum = GameManager.RareDropNum;
	}

	private IEnumerator Start()
	{
		// Starting at 0 means a count of 0 never writes the label, so it keeps its prefab text
		// until the count changes.
		PrevNum = 0;

		if(Label == null)
		{
			yield break;
		}
		
		// 初期化終了
		yield return null;
		Initialized = true;
	}

	private void Update()
	{
		if(Initialized == false)
		{
			return;
		}

		UpdateView();
	}
}
