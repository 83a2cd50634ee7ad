using UnityEngine;

/// <summary>
/// クエスト1つ分のデータ（アセットバンドル "QuestData" + クエストID、QuestManager が読み込む）
/// </summary>
public class SO_QuestData : ScriptableObject
{
	/// <summary>
	/// The initializer gives a new instance a non-null questData.
	/// </summary>
	[SerializeField]
	public QuestData questData = new QuestData();
}
