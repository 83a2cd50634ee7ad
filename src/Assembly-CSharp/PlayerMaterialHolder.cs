using UnityEngine;

/// <summary>
/// ステージのライトに付ける、そのステージでのプレイヤー用マテリアルと環境光
/// （AvatarPartsManager.FindActorMaterial / SetActorMaterial が読む）
/// </summary>
public class PlayerMaterialHolder : MonoBehaviour
{
	public Material PlayerMaterial;
	public Color AmbientColor;
}
