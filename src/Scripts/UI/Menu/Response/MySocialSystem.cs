/*
 * Opens the device mail app through a mailto link, with the address, subject and body filled in.
 */
using UnityEngine;

/// <summary>
/// 端末の外部アプリ連携（メーラー）
/// </summary>
public class MySocialSystem
{
	/// <summary>
	/// 宛先・件名・本文を入れてメーラーを開く
	/// </summary>
	public static void e_Mail(string address, string subject, string body)
	{
		Application.OpenURL("mailto:" + address + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body));
	}
}
