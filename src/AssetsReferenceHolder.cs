/*
 * Puts common textures onto widgets by looking each name up in a CommonResourceHolder, pairing
 * targets and textureNames by index.
 */
using UnityEngine;

/// <summary>
/// 画面のウィジェットが使う共通テクスチャの参照（CommonResourceHolder から差し込む）
/// </summary>
public class AssetsReferenceHolder : MonoBehaviour
{
	[SerializeField]
	private UITexture[] targets;		// 共通テクスチャを貼るウィジェット
	[SerializeField]
	private string[] textureNames;		// 貼るテクスチャ名（targets と同じ並び）

	/// <summary>
	/// 共通テクスチャを差し込む
	/// </summary>
	public void SetAssets(CommonResourceHolder holder)
	{
		if (holder == null || targets == null || textureNames == null) return;
		// Stops at the shorter of the two arrays, so unpaired entries on either side are skipped.
		for (int i = 0; i < targets.Length && i < textureNames.Length; i++)
		{
			if (targets[i] != null)
			{
				targets[i].mainTexture = holder.GetTexture(textureNames[i]);
			}
		}
	}
}
