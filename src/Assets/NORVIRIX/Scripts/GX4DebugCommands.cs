/*
 * Each command acts on GX4DebugConsole: help writes every entry of DebugCommandlist to the log one
 * per line, and close hides the console by clearing DispState.
 */
using UnityEngine;

/// <summary>
/// デバッグコンソールのコマンド. public staticなメソッドがそのままコマンドになる（引数は入力を空白で区切ったもの）
/// </summary>
public static class GX4DebugCommands
{
	/// <summary>コマンド一覧を表示</summary>
	public static void help(string[] _args)
	{
		foreach (string command in GX4DebugConsole.DebugCommandlist)
		{
			GX4DebugConsole.Log(command);
		}
	}

	/// <summary>コンソールを閉じる</summary>
	public static void close(string[] _args)
	{
		GX4DebugConsole.DispState = false;
	}
}
