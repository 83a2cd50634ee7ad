using UnityEngine;

/// <summary>
/// レシピのアセットデータ（アセットバンドル SO_Recipe、RecipeManager が読み込む）
/// 中身はどこからも読まれていない
/// </summary>
public class SO_Recipe : ScriptableObject
{
}
