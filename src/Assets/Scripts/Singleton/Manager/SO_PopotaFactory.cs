using UnityEngine;

/// <summary>
/// ファクトリーのアセットデータ（アセットバンドル SO_PopotaFactory、FactoryAssetManager が読み込む）
/// 中身はどこからも読まれていない
/// </summary>
public class SO_PopotaFactory : ScriptableObject
{
}
