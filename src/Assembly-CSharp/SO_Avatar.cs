using UnityEngine;

/// <summary>
/// 着替えDB（アセットバンドル AvatarParts_Data_SO_Avatar）
/// </summary>
public class SO_Avatar : ScriptableObject
{
	[SerializeField]
	public AvatarData[] AvatarDataArray = new AvatarData[0];

	// メニュー用のプレイヤーマテリアル
	[SerializeField]
	public Material AvatarMenuMaterial;

	// インゲームでステージに PlayerMaterialHolder が無いときのマテリアル
	[SerializeField]
	public Material InGameDefaultMaterial;
}
