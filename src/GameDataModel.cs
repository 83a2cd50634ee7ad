/*
 * Loads shared game data once through LoadGameDataModel. It fetches the actor prefab asset from
 * ActorManager and reloads it. It then copies the avatar materials into AvatarPartsManager and
 * indexes the avatar entries by part. The first constructed object becomes Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataModel : APIBase  {

	//アクタープリファブDB
	public SO_ActorPrefabModel ActorPrefabModel;
	//着替えDB
	public Dictionary <AvatarParts, AvatarData> AvatarDataDictionary;

	bool isLoadedGameDataModel = false;
	private static GameDataModel _instance = null;
	public static GameDataModel Instance {
	    get { return _instance; }
	}
	
	/// <summary>
	/// Only the first constructed object is stored in Instance; later objects are still created but
	/// cannot be reached through it.
	/// </summary>
	public GameDataModel() {
		if (_instance != null)
			return;
		
		_instance = this;
	}
	
	//ゲーム内データ管理用
	public void LoadGameDataModel(){
		if(isLoadedGameDataModel){
			return;
		}
		LoadActorPrefab();
		LoadAvatarPartsPrefab();
		// The flag is set even when either asset came back null, so a later call does not retry
		// the loads.
		isLoadedGameDataModel = true;
	}
	
	//アクタープリファブの取得
	public void LoadActorPrefab()
	{
		ActorPrefabModel = ActorManager.Instance.GetData();
		if(ActorPrefabModel != null)
		{
			ActorPrefabModel.Reload();
		}
	}
	//アクタープリファブの保存
	public void SaveActorPrefab()
	{
		
	}
	//アバタープリファブの取得
	public void LoadAvatarPartsPrefab()
	{
		SO_Avatar avatarSO = AvatarPartsManager.Instance.GetSOData();
		if(avatarSO != null)
		{
			AvatarPartsManager.PlayerMenuMaterial = avatarSO.AvatarMenuMaterial;
			AvatarPartsManager.PlayerInGameDefaultMaterial = avatarSO.InGameDefaultMaterial;
			AvatarDataDictionary = new Dictionary<AvatarParts, AvatarData>();
			foreach (AvatarData datum in avatarSO.AvatarDataArray) {
				// Dictionary.Add throws on a repeated AvatarID, so each entry in AvatarDataArray
				// needs a distinct part.
				AvatarDataDictionary.Add(datum.AvatarID, datum);
			}
		}
	}
	//アバタープリファブの保存
	public void SaveAvatarPartsPrefab()
	{
		
	}
}
