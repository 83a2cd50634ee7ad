/*
 * Holds a quest's generator data in static lists and runs a warning countdown. LoadData clears
 * both lists, then adds each loaded generator and the name of every entry in its GeneratData.
 * StartWarning sets the timer to WarningTime, and Update counts it down by frame time, so
 * IsWarning stays true for about three seconds by default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ジェネレーター管理
/// </summary>
public class GeneratorManager : SingletonBehaviourBase<GeneratorManager>
{
	public static float WarningTime = 3.0f;	// 警告後発生時間
	private static float warningTimer = 0f;	// 警告中

	public static List<SO_Generator> GeneratorDataList = new List<SO_Generator>();
	public static List<ActorName> GenerateActorList = new List<ActorName>();

	public static Vector3 BossPosition = Vector3.zero;
	
	public static bool IsWarning { get { return warningTimer > 0f; } }

	public static void StartWarning () { warningTimer = WarningTime; }
	
	public void Load(int _questID)
	{
		StartCoroutine(LoadData(_questID));
	}

	public IEnumerator LoadData(int _questID)
	{
		GeneratorDataList.Clear();
		GenerateActorList.Clear();

		// For quest 5 the asset name is "GeneratorData_5".
		string path = "GeneratorData_" + _questID;

		yield return StartCoroutine(AssetBundleManager.LoadAsset(path, (List<UnityEngine.Object> _objList) =>
		{
			for (int i = 0; i < _objList.Count; ++i)
			{
				SO_Generator _data = (SO_Generator)_objList[i];
				
				GeneratorDataList.Add(_data);
				
				for (int j = 0; j < _data.GeneratData.Length; ++j)
				{
					GenerateActorList.Add(_data.GeneratData[j].name);
				}
			}
		}));
	}

	void Start ()
	{
	}

	void Update () 
	{
		if (warningTimer > 0f)
		{
			warningTimer -= Time.deltaTime;
		}
	}
}
