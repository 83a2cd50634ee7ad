/*
 * Tracks the player's stamina, items, genies and avatar equipment, and keeps a play log that is
 * saved locally and pushed to the server. Stamina is not a ticking counter: it is derived from the
 * last known value plus the whole 300-second intervals since uParam or the stamina values were
 * last set. StartPlayLog loads the log and starts a 5-second loop. Logging calls mark the log
 * dirty, a tick saves it, and only one send runs at a time; the part being sent waits in
 * sendingPlayLog until the server answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using uPromise;

// 例えば、user とか .
public class UserDataModel : APIBase {

	public const int HEAL_INTERVAL = 300;		// 5分回復

	public const string PLAYLOG_FILENAME = "playlog";

	private static UserDataModel _instance = null;
	public static UserDataModel Instance { get { return _instance; } }

	public Dictionary<int, UserMaterialParam> materialDic = new Dictionary<int, UserMaterialParam>();		// IDでひく
	public Dictionary<int, RecipeParam> recipeDic = new Dictionary<int, RecipeParam>();						// IDでひく
	public Dictionary<int, UserEquipParam> cloakDic = new Dictionary<int, UserEquipParam>();

	/// <summary>
	/// 上限時間から換算する実際のスタミナ
	/// </summary>
	public int stamina
	{
		get {
			// One point heals per full interval; e.g. elapsedTime 750 gives healed 2, so stamina
			// 10 with max 12 returns the cap 12.
			var healed = elapsedTime / HEAL_INTERVAL;
			if (healed + uParam.stamina >= uParam.max_stamina) {
				return uParam.max_stamina;
			}
			return healed + uParam.stamina;
		}
	}

	/// <summary>
	/// 次に回復するまでの時間
	/// </summary>
	public int remainTime
	{
		get {
			// Seconds until the next point; at elapsedTime 750, 750 % 300 = 150 leaves 150.
			return HEAL_INTERVAL - (elapsedTime % HEAL_INTERVAL);
		}
	}
	/// <summary>
	/// 回復開始時刻からの経過時間
	/// </summary>
	public int elapsedTime
	{
		get {
			if (uParam == null) return 0;
			// Seconds since the clock was reset plus stamina_time_second, so a part-interval
			// already counted on the server carries over.
			return (int)DateTime.Now.Subtract(lastUpdateTime).TotalSeconds + uParam.stamina_time_second;
		}
	}

	public void setNewStaminaParam(int staminaNum , int stamina_time_second = 0,int max_Stamina = -1)
	{
		// -1 keeps the current max_stamina.
		if (max_Stamina != -1)
		{
			uParam.max_stamina = max_Stamina;
		}
		uParam.stamina = staminaNum;
		uParam.stamina_time_second = stamina_time_second;
		// Restarting the clock makes elapsedTime count again from stamina_time_second.
		lastUpdateTime = DateTime.Now;
	}

	/// <summary>
	/// ユーザー基本データ
	/// </summary>
	private UserParam _uParam;
	public UserParam uParam {
		get { return _uParam; }
		set {
			_uParam = value;
			// Assigning a new user also restarts the stamina clock.
			lastUpdateTime = DateTime.Now;
		}
	}

	private DateTime lastUpdateTime;

	public Dictionary<ActorName, AvatarSetting> AvatarEquipDict;

	//装備
	public FactoryUserData uFactoryData = new FactoryUserData();

	/// <summary>
	/// キャラクターリスト／装備を毎回取得するか！
	/// </summary>
	private bool isNeedGetCharacters = true;
	public bool IsNeedGetCharacters {
		set {
			isNeedGetCharacters = value;
		}
		get {
			return isNeedGetCharacters;
		}
	}

	public List<UserMajinParam> GenieList = new List<UserMajinParam>();

	private PlayLog playLog;
	private PlayLog sendingPlayLog;
	private System.Collections.IEnumerator sendPlayLogCoroutine;
	/// <summary>
	/// Null until the first send starts, so the first tick with a logged-in user sends at once.
	/// </summary>
	private DateTime? preSendTime;
	private bool isDirtyPlayLog;

	public Dictionary <UserItemType, UserItemParam> itemDic = new Dictionary<UserItemType, UserItemParam>();

	public UserDataModel()
	{
		// Only the first instance becomes the singleton; later ones leave Instance unchanged.
		if (_instance != null) return;
		_instance = this;
		GenieList.Clear();
	}

	public void StartPlayLog()
	{
		LoadPlayLog();
		// Loading comes first because updatePlayLog and the Log methods work on playLog.
		ModelManager.Instance.StartCoroutine(logPlayData());
	}

	public void LoadPlayLog()
	{
		PlayLogData data = null;
		if( this.LoadData<PlayLogData>(PLAYLOG_FILENAME, ref data) ) {
			playLog = new PlayLog(data);
		} else {
			playLog = new PlayLog();
		}
	}

	public void SavePlayLog()
	{
		// Merging in the in-flight log keeps entries the server has not yet accepted on disk.
		var data = PlayLog.Combine(sendingPlayLog, playLog).ToData();
		this.SaveData<PlayLogData>(PLAYLOG_FILENAME, ref data);
	}

	public IEnumerator logPlayData()
	{
		bool done = false;
		// The loop runs for the coroutine's lifetime; exceptions from a tick are caught so later
		// ticks still run.
		while (!done) {
			try {
				updatePlayLog();
			} catch {
			}
			yield return new WaitForSeconds(5);
		}
	}

	private void updatePlayLog()
	{
		if (isDirtyPlayLog) {
			SavePlayLog();
			isDirtyPlayLog = false;
		}

		var now = DateTime.Now;
		// Compares the TimeSpan's Minutes component; e.g. 12 minutes since the last send gives 12,
		// so a send starts.
		if (!preSendTime.HasValue || (now - preSendTime.Value).Minutes >= 10) {

			// Needs a user with guid and token, and no send already in flight.
			if (ModelManager.UserDataModel.uParam != null &&
				ModelManager.UserDataModel.uParam.guid != null &&
				ModelManager.UserDataModel.uParam.token != null &&
				sendPlayLogCoroutine == null)
			{
				preSendTime = now;
				sendingPlayLog = new PlayLog();
				// After the swap, sendingPlayLog holds what is sent; the dirty flag makes the next
				// tick save this split state.
				playLog.Swap(sendingPlayLog);
				sendPlayLogCoroutine = this.sendPlayLog();
				ModelManager.Instance.StartCoroutine(sendPlayLogCoroutine);
				isDirtyPlayLog = true;
			}
		}
	}

	private IEnumerator sendPlayLog()
	{
		PlayLogData data = sendingPlayLog.ToData();
		yield return ModelManager.SetCoroutine(
			ModelManager.MenuDataModel.PushLog(
				LitJson.JsonMapper.ToJson(data),
				(reponse) => {
					// On success the sent part is dropped and the rest saved.
					sendingPlayLog = null;
					this.SavePlayLog();
				},
				(error) => {
					//エラーの場合はsendingPlayLogの内容を戻す。
					playLog = PlayLog.Combine(sendingPlayLog, playLog);
					sendingPlayLog = null;
				}));

		// Clearing the handle lets updatePlayLog start the next send.
		sendPlayLogCoroutine = null;
	}

	public void LogShowMenu(string menu_name)
	{
		if (playLog == null) return;
		playLog.ShowMenu(menu_name);
		// The next tick saves the log.
		isDirtyPlayLog = true;
	}

	public void LogPlayTutorial(TutorialKind kind, bool skip) 
	{
		if (playLog == null) return;
		playLog.PlayTutorial(kind, skip);
		isDirtyPlayLog = true;
	}

	public void LogShowMenuAfterTutorial(FirstHomeLog menuID) 
	{
		HomeMenu.closeFinishTutorialFlg();
		playLog.ShowMenuAfterTutorial((int)menuID);
		isDirtyPlayLog = true;
	}

	public void ChangeEquipID(List<GenieListContent> _contentList)
	{
		for( int i = 0; i < _contentList.Count; i++ ){
			for( int j = 0; j < GenieList.Count; j++ ){
				// Every GenieList entry with a matching majin_id gets the new owner, not just the
				// first.
				if( _contentList[i].CharaID == GenieList[j].majin_id ){
					Debug.Log("ChangeID ***** " + GenieList[j].id);
					GenieList[j].owner = _contentList[i].EquipCharaID;
				}
			}
		}
	}

	public void GenieListReset(List<UserMajinParam> _list)
	{
		GenieList = _list;
	}

	public void SetAvatarEquipDict(UserCharacterParam[] characters)
	{
		AvatarEquipDict = new Dictionary<ActorName, AvatarSetting>();

		if (characters == null)
		{
			// Without server data, actors 1 to 6 get their default parts.
			for (int i = 1; i < 7; i++)
			{
				var actorname = (ActorName)i;
				var defalut = AvatarPartsManager.GetAvatarDefaultSetting(actorname);
				AvatarEquipDict.Add(
					actorname,
					new AvatarSetting((int)defalut.faceAcc,(int)defalut.headAcc, (int)defalut.body, (int)defalut.leg, (int)defalut.bodyAcc, (int)defalut.waistAcc));
			}
			return;
		}

		for (int i = 0; i < characters.Length; i++)
		{
			var actorname = (ActorName)characters[i].character_id;
			var defalut = AvatarPartsManager.GetAvatarDefaultSetting(actorname);
			var face_equip = characters[i].face_equip != null ? characters[i].face_equip.equip_id : -1;
			var head_equip = characters[i].head_equip != null ? characters[i].head_equip.equip_id : -1;
			// A missing slot means -1, except the top, which falls back to the actor's default
			// body.
			var top_equip = characters[i].top_equip != null ? characters[i].top_equip.equip_id : (int)defalut.body;
			// A missing bottom is -1 when the top covers body and leg, otherwise the default leg.
			var bottom_equip = characters[i].bottom_equip != null
				? characters[i].bottom_equip.equip_id
				: (AvatarPartsManager.GetData((AvatarParts)top_equip).AvatarEquipPart == AvatarPartsType.BODY_AND_LEG? -1 : (int)defalut.leg);
			var back_equip = characters[i].back_equip != null ? characters[i].back_equip.equip_id : -1;
			var waist_equip = characters[i].waist_equip != null ? characters[i].waist_equip.equip_id : -1;

			// Add throws if two characters share a character_id.
			AvatarEquipDict.Add(actorname, new AvatarSetting(face_equip, head_equip, top_equip, bottom_equip, back_equip, waist_equip));
		}
	}


	public void setItemList(UserItemParam[] list) {

		if (list == null) return;
		int count = list.Length;

		for (int i = 0; i < count; i++) {
			var data = list[i];
			// The indexer overwrites, so for a repeated id the later entry wins; items absent from
			// the list stay.
			itemDic[(UserItemType)data.id] = data;
		}
	}
}
