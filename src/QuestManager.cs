/*
 * Loads a quest's data asset by id and exposes its scene name, BGM names and title, each an empty
 * string until the asset has loaded. Load starts LoadData, which sets QuestID at once and fills
 * MyQuestData only when the bundle returns a non-null object. The BGM methods parse the stored
 * names into BgmNo values for SoundManager.
 */
using UnityEngine;
using System.Collections;

public class QuestManager : SingletonBehaviourBase<QuestManager> {

	public int QuestID = 0;
	private QuestData MyQuestData = null;
	

	/// <summary>
	/// クエストのシーン名を返す
	/// </summary>
	public string SceneName
	{
		get
		{
			if( MyQuestData == null)
			{
				return string.Empty;
			}
			else
			{
				return MyQuestData.questScenes;
			}
		}
	}
	public string StageBGM
	{
		get
		{
			if( MyQuestData == null)
			{
				return string.Empty;
			}
			else
			{
				return MyQuestData.stageBGM;
			}
		}
	}
	public string BossBGM
	{
		get
		{
			if( MyQuestData == null)
			{
				return string.Empty;
			}
			else
			{
				return MyQuestData.bossBGM;
			}
		}
	}
	public string QuestName
	{
		get
		{
			if( MyQuestData == null)
			{
				return string.Empty;
			}
			else
			{
				return MyQuestData.questName;
			}
		}
	}

	public void PlayQuestBGM()
	{
		// A QuestID of 0 plays nothing.
		if(QuestID == 0)
		{
			return;
		}
		else
		{
			// A name matching no BgmNo member, ignoring case, or data not yet loaded throws here
			// and is swallowed, so the music does not change.
			try {
				BgmNo no = ( BgmNo )System.Enum.Parse( System.Type.GetType( "BgmNo" ), MyQuestData.stageBGM, true );
				SoundManager.PlayBGM( no, 0, 0.0F, 1.0F, 1.0F, 0.0F, 1.0F, 0.0F );
			}
			catch
			{
			}
		}
	}

	public void PlayBossBGM()
	{
		if(QuestID == 0)
		{
			return;
		}
		else
		{
			try {
				BgmNo no = ( BgmNo )System.Enum.Parse( System.Type.GetType( "BgmNo" ), MyQuestData.bossBGM, true );
				SoundManager.FadeStopPlayBGM( no, 2.0f, 0, 1.0F, 1.0F, 0.0F, 1.0F, 0.0F );
			}
			catch {
			}
		}
	}
	/// <summary>
	/// クエストIDからロード。
	/// </summary>
	public void Load( int _questID )
	{
		 StartCoroutine( LoadData( _questID ) );
	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	/// <param name="_questID">Quest ID.</param>
	public IEnumerator LoadData( int _questID )
	{
		string path = string.Empty;

		// QuestID changes before the load finishes, so the properties still return the previous
		// quest's data until the callback runs.
		QuestID = _questID;

		// Quest 12 loads the asset named QuestData12.
		path = "QuestData" + QuestID.ToString();

		yield return StartCoroutine( 
			AssetBundleManager.LoadAsset( path, 
				( obj ) => 
				{
					if( obj != null)
					{
						MyQuestData = ( ( SO_QuestData ) obj ).questData;
					}
				}) );

		//ロードがおわったらUIがデータを取りに来る
	}

}

[System.Serializable]
public class QuestData
{
	//使用シーン
	public string questScenes;

	//BGM
	public string stageBGM;
	public string bossBGM;

	//クエスト名
	public string questName;
}
