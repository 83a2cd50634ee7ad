/*
 * Fills one mission row of the result screen with a description and a "×n" reward count. SetData
 * loads the dungeon master record for the quest and then formats the chosen mission from it. The
 * first-clear methods instead write fixed text with a count of 1, or 5 for the map.
 */
using UnityEngine;

public class MissionResultObject : MonoBehaviour {

	[SerializeField]
	private UILabel missionRewardLabel;
	[SerializeField]
	private UILabel getRewardNumLabel;
	[SerializeField]
	private UISprite rewardSprite;

	private MstDungeon mst_DungeonData;

	/// <summary>
	///	ミッションごとの表記（ミッションタイプ－1 が添字）
	/// </summary>
	private string[] missionTexts = new string[]
	{
		"魔神のスキル{0}種類以上使った" ,
		"壷を{0}個以上壊した",
		"いっぺんに{0}体同時に倒した",
		"敵を全滅させた",
		"コンボ数が{0}を超えた",
		"宝箱を全て開けた",
		"",
		"魔神のスキルを使用せずにクリア",
		"魔神を１体のみ装備でクリア",
		"",
		"{0}種類以下の魔神でクリア",
	};

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData( EndGameResponseParam _param , int _achievmentParam )
	{
		// Must run before SetTextData, which reads the record loaded here.
		mst_DungeonData = ModelManager.MasterDataModel.GetMstDungeon( _param.quest_id );

		//-- ミッションのタイプ・型をMstDungeonから参照
		SetTextData( _achievmentParam , missionRewardLabel , getRewardNumLabel );
	}

	public void SetDataForFirstClear()
	{
		missionRewardLabel.text = "初回クリアボーナス";
		getRewardNumLabel.text = "×1";
	}

	public void SetDataFirstClearForMap()
	{
		missionRewardLabel.text = "初回クリアボーナス";
		getRewardNumLabel.text = "×5";
	}

	
	/// <summary>
	/// ミッションオブジェクトのラベルを初期化
	/// </summary>
	/// <param name="_missionId">
	///  ミッション番号(1～3)。タイプ・パラメータ・報酬はMstDungeonの該当番号の項目を参照する
	/// </param>
	private void SetTextData( int _missionId , UILabel _label , UILabel _rewardLabel )
	{
		if( _missionId == 1 )
			//　奥のnは回数が入ります。（コード側で対応）
		{
			// The mission type is 1-based, so type 2 reads missionTexts[1]; its parameter fills
			// {0}, and texts without {0} ignore it. Ids other than 1 to 3 leave both labels
			// unchanged.
			_label.text = string.Format( missionTexts[(mst_DungeonData.mission_type1 - 1)] , mst_DungeonData.mission_parameter1 );
			_rewardLabel.text = "×" + mst_DungeonData.mission_reward1.ToString();
		}
		else if( _missionId == 2 )
		{
			_label.text = string.Format (missionTexts [(mst_DungeonData.mission_type2 - 1)] , mst_DungeonData.mission_parameter2);
			_rewardLabel.text = "×" + mst_DungeonData.mission_reward2.ToString();

		}
		else if( _missionId == 3 )
		{
			_label.text = string.Format (missionTexts [(mst_DungeonData.mission_type3 - 1)] , mst_DungeonData.mission_parameter3);
			_rewardLabel.text = "×" + mst_DungeonData.mission_reward3.ToString();
		}
	}



}
