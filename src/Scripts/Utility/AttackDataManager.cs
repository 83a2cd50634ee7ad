/*
 * Loads a skill name list from an asset bundle into a name-to-bundle-path map, then loads attack
 * data assets by name into a dictionary keyed by attack name. StartLoadingList must finish
 * (FinishLoadingList true) before Load or LoadAll, because LoadData looks names up in PathDic.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single対応のアタックデータマネージャー
/// </summary>
public class AttackDataManager : SingletonBehaviourBase<AttackDataManager>
{
	public bool FinishLoadingList;
	Dictionary<string, string> PathDic = new Dictionary<string, string>();
	Dictionary<string, AttackData> AttackDataDic = new Dictionary<string, AttackData>();

	public void StartLoadingList()
	{
		Instance.StartCoroutine(LoadingList());
	}

	IEnumerator LoadingList()
	{
		FinishLoadingList = false;

		yield return AssetBundleManager.LoadAssetStart("SkillDataList", (Action<UnityEngine.Object>)((obj) =>
		{
			// 名前リスト
			var so_name_list = obj as SOStringList;
			PathDic.Clear();
			foreach (var file_name in so_name_list.name_list)
			{
				// 例)Resources/DataMain/SkillList/Player/NormalDouble.asset
				var name = System.IO.Path.GetFileName(file_name);
				// With the example above, the key is "NormalDouble.asset" and the value becomes
				// "Skill_Resources_DataMain_SkillList_Player_NormalDouble.asset".
				var path = file_name.Replace("/", "_");

				// Add throws if two entries share a file name.
				PathDic.Add(name, "Skill_" + path);
			}

			// 技のリストのロード完了
			FinishLoadingList = true;
		}));

		yield break;
	}

	public AttackData GetData(string _name)
	{
		if (AttackDataDic.ContainsKey(_name) == false)
		{
			return null;
		}

		return AttackDataDic[_name];
	}

	public void Clean()
	{
		AttackDataDic.Clear();
	}

	public Coroutine Load(List<string> _nameList)
	{
		return StartCoroutine( LoadData(_nameList));
	}

	public Coroutine LoadAll()
	{
		var name_list = new List<string>();
		foreach (var data in PathDic)
		{
			name_list.Add(data.Key);
		}
		return StartCoroutine(LoadData(name_list));
	}

	public IEnumerator LoadData(List<string> _nameList)
	{
		var coroutineList = new List<Coroutine>();

		foreach (var name in _nameList)
		{
			// Every load is started before any is awaited, so the loads overlap. An unknown name
			// throws here.
			coroutineList.Add(
				AssetBundleManager.LoadAssetStart(PathDic[name], (Action<List<UnityEngine.Object>>)((objList) =>
				{
					for (int i = 0; i < objList.Count; i++)
					{
						// 攻撃データ
						var attack_data = objList[i] as AttackData;
						// If two assets share an AttackName, the one loaded first is kept.
						if (AttackDataDic.ContainsKey(attack_data.AttackName) == false)
						{
							AttackDataDic.Add(attack_data.AttackName, attack_data);
						}
					}
				}))
			);
		}

		for (int i = 0; i < coroutineList.Count; i++ )
		{
			yield return coroutineList[i];
		}
	}
}
