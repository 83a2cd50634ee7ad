using UnityEngine;

/// <summary>
/// アプリのバージョン
/// </summary>
public static class VersionCheck
{
	// 通信で送るバージョンと同じ
	public const string APP_VERSION = "2.0.0";

	/// <summary>
	/// タイトルに表示するバージョン文字列
	/// </summary>
	public static string GetAppVersion()
	{
		return "Ver." + APP_VERSION;
	}
}
