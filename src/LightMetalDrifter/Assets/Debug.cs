/*
 * Replaces logging and debug drawing with empty methods, so code that resolves Debug to this
 * global class writes and draws nothing; isDebugBuild alone still forwards to UnityEngine.Debug.
 */
using System;
using UnityEngine;

/// <summary>
/// ログ出力を無効化するデバッグ用クラス
/// </summary>
public class Debug{
	public static void Log(object _message){

	}
	
	public static void LogError(object _message){
	
	}
	
	public static void LogError(object _message, UnityEngine.Object context){
	
	}
	
	public static void LogWarning(object _message){
	
	}
	
	public static void LogWarning(object _message, UnityEngine.Object context){

	}
	
	public static void LogException(System.Exception exception){
	
	}
	
	public static void Break(){
	
	}
	
	public static void DrawRay(Vector3 start, Vector3 dir, Color? color = null, float duration = 0, bool depthTest = true){
	
	}
	
	public static void DrawLine(Vector3 start, Vector3 end, Color? color = null, float duration = 0, bool depthTest = true){
	
	}
	
	/// <summary>
	/// GX4DebugConsole.Start branches on this, so it must keep returning Unity's real value.
	/// </summary>
	public static bool isDebugBuild{
		get{
			return UnityEngine.Debug.isDebugBuild;
		}
	}
}
