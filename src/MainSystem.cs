/*
 * Holds app-wide settings. The API URL is read once from the environment when the class first
 * initializes, with a local fallback used when the variable is unset or empty.
 */
using UnityEngine;
using System;

/// <summary>
/// アプリ全体の設定値
/// </summary>
public static class MainSystem
{
	// APIサーバーのURL（環境変数 GAME_SERVER_URL で切り替え）
	public static readonly string SERVER_API_URL = GetServerApiUrl();

	// 公式サイト
	public const string OFFICIAL_SITE_URL = "https://official.example/";

	// ストアのアプリページ
	public const string APPLICATION_STORE_URL = "market://details?id=com.example.game";

	/// <summary>
	/// 共通シーン(UIシステム)が読み込み済みか
	/// </summary>
	public static bool Loaded
	{
		// True once the UI system's singleton exists.
		get { return UIManager.Instance != null; }
	}

	/// <summary>
	/// AssetBundle が使えるライセンスか
	/// </summary>
	public static bool IsUnityPro()
	{
		// Always returns true, so asset bundle paths are always allowed.
		return true;
	}

	private static string GetServerApiUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
		{
			url = "http://127.0.0.1:18080/";
		}
		// A trailing slash is added so that paths can be appended directly; a value ending in a
		// port number gets one added.
		if (!url.EndsWith("/"))
		{
			url += "/";
		}
		return url;
	}
}
