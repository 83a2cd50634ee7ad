/*
 * Serializable voice file name and delay time, editable in the Unity inspector through private
 * SerializeField fields.
 */
using System;
using UnityEngine;

[Serializable]
public class VoiceData
{
	[SerializeField]
	private string _Voice;
	[SerializeField]
	private float _DelayTime;

	/// <summary>
	/// ボイスファイルネーム.
	/// </summary>
	public string Voice {
		get { return _Voice; }
		set { _Voice = value; }
	}

	/// <summary>
	///ディレイタイム.  
	/// </summary>
	public float DelayTime {
		get { return _DelayTime; }
		set { _DelayTime = value; }
	}
}
