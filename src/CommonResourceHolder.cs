/*
 * Indexes the textures assigned in the inspector by name for lookup. Prepare must run before
 * GetTexture, which returns null for names not found.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 各画面で共通に使うテクスチャを持つ（CommonAssetsHolder のプレハブに付く）
/// </summary>
public class CommonResourceHolder : MonoBehaviour
{
	[SerializeField]
	private Texture[] textures;

	private Dictionary<string, Texture> textureDic = new Dictionary<string, Texture>();

	/// <summary>
	/// 名前で引けるように準備する
	/// </summary>
	public void Prepare()
	{
		textureDic.Clear();
		if (textures == null) return;
		foreach (Texture tex in textures)
		{
			if (tex != null)
			{
				// Textures with the same name overwrite each other, so the last one in the array
				// wins.
				textureDic[tex.name] = tex;
			}
		}
	}

	public Texture GetTexture(string name)
	{
		Texture tex = null;
		textureDic.TryGetValue(name, out tex);
		return tex;
	}
}
