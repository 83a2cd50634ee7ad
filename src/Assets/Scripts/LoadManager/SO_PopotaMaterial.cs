using UnityEngine;

/// <summary>
/// Popota（ファクトリー）で使うマテリアルのアセットデータ（アセットバンドル SO_PopotaMaterial、MaterialManager が読み込む）
/// 中身はどこからも読まれていない
/// </summary>
public class SO_PopotaMaterial : ScriptableObject
{
}
