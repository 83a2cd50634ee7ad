using UnityEngine;

/// <summary>
/// AssetBundle 内のアセット名一覧（バンドルの mainAsset）
/// </summary>
public class SOStringList : ScriptableObject
{
	public string[] name_list;
}
