/*
 * Holds one serializable sound effect entry, a string SE value and a float DelayTime, exposed
 * through plain get/set properties.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SoundEffectData
{
	[SerializeField]
	private string _SE;				//SEのデータ
	[SerializeField]
	private float _DelayTime;		//SEを鳴らす時間

	public string SE {
		get { return this._SE; } 
		set { this._SE = value; }
	}
	public float DelayTime {
		get { return this._DelayTime; } 
		set { this._DelayTime = value; }
	}
}
