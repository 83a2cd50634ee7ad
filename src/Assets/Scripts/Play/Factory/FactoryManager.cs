/*
 * Keeps the client-side state of a workshop of machines in a Unity game and the icon used to show
 * crafting materials. A lazily created FactoryManager holds lists of generator and avatar-machine
 * records, plus at most one record for each of the two tank kinds. setServerData clears and
 * rebuilds all of them from a server AtelierParam. Timers are stored as absolute DateTime end
 * points built from second counts. Getters such as remainTime, turboRemainTime and remainingTime
 * compare these with DateTime.Now on every read, and set "can open" flags as a side effect once
 * time runs out. Level-up, finishing and cancelling go through server coroutines whose callbacks
 * update the records and refresh the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Master;

public class FactoryManager
{
	/// <summary>
	/// Created on first call to getSingleton and then reused for the rest of the session.
	/// </summary>
	private static FactoryManager instance;

	//マシン作成中のフラグ
	public bool isBulidingFlg {
		get;

		private set;
	}

	/// <summary>
	/// Set by remainTime once the workshop upgrade end has passed; it makes remainTime return 0
	/// from then on.
	/// </summary>
	public bool canOpenFlg {
		get { return _canOpenFlg; }
		private set { _canOpenFlg = value; }
	}

	private bool _canOpenFlg = false;

	/// <summary>
	/// Turns a server second count into an absolute end time. The extra second means 60 gives
	/// now+61s. A value of -1 means no upgrade is running, so both flags are cleared.
	/// </summary>
	public void setUpGradeTime (int sec)
	{
		if (sec != -1) {
			completeTime = System.DateTime.Now.AddSeconds (sec + 1);
			isBulidingFlg = true;
		} else {
			_canOpenFlg = false;
			isBulidingFlg = false;
		}
	}

	/// <summary>
	/// Reads as 0 when nothing is being built or the build is already openable. Otherwise it gives
	/// the seconds left, truncated toward zero.
	/// </summary>
	public int remainTime {
		get {
			if (!isBulidingFlg)
				return 0;
			if (canOpenFlg)
				return 0;

			System.DateTime nowTime = System.DateTime.Now;
			TimeSpan progressSpan = completeTime.Subtract (nowTime);
			
			int time = (int)progressSpan.TotalSeconds;
			// The int cast truncates, so -0.5s reads as 0 and the open flag is only set once the
			// end is at least one full second past.
			if (time < 0) {
				canOpenFlg = true;
			}
			return time;
		}
	}
	//設備の建設完了時間
	private System.DateTime completeTime;

	//工房の設備レベル
	public int factoryLevel {
		get;
		private set;
	}
	/// <summary>
	/// The moment the turbo seconds were received; turboRemainTime measures elapsed time from here.
	/// </summary>
	private System.DateTime lastUpdateTime_turbo;

	/// <summary>
	/// Rebuilt by setServerData; one entry per facility of each kind sent by the server.
	/// </summary>
	public List<EtherMachineData> eMachineList = new List<EtherMachineData> ();
	public List<DarkEtherMachineData> dMachineList = new List<DarkEtherMachineData> ();
	public List<AvatarMachineData> aMachineList = new List<AvatarMachineData> ();
	/// <summary>
	/// Gauge widgets registered by type; gageUpdate only touches the types that have an entry here.
	/// </summary>
	public Dictionary<MachineType, EtherGage> gageDic = new Dictionary<MachineType, EtherGage> ();

	//エーテルタンク取得
	public EtherTankData etherTankData {
		get;
		set;
	}
	//ダークエーテルタンク取得
	public DarkEtherTankData darkEtherTankData {
		get;
		set;
	}
	
	/// <summary>
	/// Stores the server's remaining turbo seconds with the time they arrived. For example, 600
	/// received and read 100 seconds later gives 500. A negative value leaves the turbo off.
	/// </summary>
	public void setTurboData (int remainTime)
	{
		lastUpdateTime_turbo = System.DateTime.Now;
		_turboRemainTime = remainTime;
	}
	
	/// <summary>
	/// Returns -1 when the turbo is off and the seconds left while it runs. On the first read that
	/// finds it finished, it banks each generator's output and then turns the turbo off.
	/// </summary>
	public int turboRemainTime {
		get {
			if (_turboRemainTime < 0)
				return -1;
			// Set only while the expiry loop below runs. lookEtherNum reads this property, so
			// during the loop it gets 0 instead of re-entering the expiry branch, and it still
			// counts at the doubled rate.
			if (turboExpiring)
				return 0;
			System.DateTime nowTime = System.DateTime.Now;
			TimeSpan progressSpan = nowTime.Subtract (lastUpdateTime_turbo);
			int resultTime = _turboRemainTime - (int)progressSpan.TotalSeconds;
			// Each generator's current doubled output is frozen into produciton, and
			// setActionTime(0) restarts accrual from now. Output made during the turbo is then
			// kept after the rate drops back.
			if (resultTime <= 0) {
				turboExpiring = true;
				List<EtherMachineData> eLIst = getSingleton ().eMachineList;
				int cnt2 = eLIst.Count;
				for (int i = 0; i < cnt2; i++) {
					eLIst [i].produciton = eLIst [i].lookEtherNum ();
					eLIst [i].setActionTime (0);
				}
				List<DarkEtherMachineData> dELIst = getSingleton ().dMachineList;
				cnt2 = dELIst.Count;
				for (int i = 0; i < cnt2; i++) {
					dELIst [i].produciton = dELIst [i].lookEtherNum ();
					dELIst [i].setActionTime (0);
				}
				// Clearing the guard and storing -1 makes later reads return -1 straight away.
				turboExpiring = false;
				_turboRemainTime = -1;
				return -1;
			}
			return resultTime;
		}
	}
	private int _turboRemainTime = -1;
	private bool turboExpiring = false;

	public static FactoryManager getSingleton ()
	{
		if (instance == null) {
			instance = new FactoryManager ();
		}
		return instance;
	}

	/// <summary>
	/// Looks up the master-data row for the given type and level; the bool argument picks the dark
	/// variant. Types not listed, such as AvaterMachine, return a cost with default values.
	/// </summary>
	public static MachineLevelupCost getLevelUpCost (MachineType type, int level)
	{
		MachineLevelupCost levelCost = new MachineLevelupCost ();
		switch (type) {
		case MachineType.EtherMachine:
			MstAetherGenerator generator = ModelManager.MasterDataModel.GetMstAetherGenerator (false, level);
			levelCost.needCoin = generator.upgrade_gold;
			levelCost.needTime = generator.upgrade_cost;
			break;
		case MachineType.DarkEtherMachine:
			MstAetherGenerator darkGenerator = ModelManager.MasterDataModel.GetMstAetherGenerator (true, level);
			levelCost.needCoin = darkGenerator.upgrade_gold;
			levelCost.needTime = darkGenerator.upgrade_cost;
			break;
		case MachineType.EtherTank:
			MstAetherTank tank = ModelManager.MasterDataModel.GetMstAetherTank (false, level);
			levelCost.needCoin = tank.upgrade_gold;
			levelCost.needTime = tank.upgrade_cost;
			break;
		case MachineType.DarkEtherTank:
			MstAetherTank darkTank = ModelManager.MasterDataModel.GetMstAetherTank (true, level);
			levelCost.needCoin = darkTank.upgrade_gold;
			levelCost.needTime = darkTank.upgrade_cost;
			break;
		case MachineType.Factory:
			MstAtelier atelier = ModelManager.MasterDataModel.GetMstAtelier (level);
			levelCost.needCoin = atelier.upgrade_gold;
			levelCost.needTime = atelier.upgrade_cost;
			break;
		}

		return levelCost;
	}

	/// <summary>
	/// Rebuilds the whole workshop from one server response and copies the user's currencies. It
	/// returns, for avatar machines, generators, dark generators and the dark tank, how many more
	/// exist than before the call.
	/// </summary>
	public static Dictionary<MachineType, int> setServerData (AtelierParam aParam)
	{
		FactoryManager fmanager = getSingleton ();
		// Counts are stored negated now and the new counts are added later, so each entry ends as
		// new minus old. For example, 2 generators before and 3 after gives 1.
		int eTr_preCnt = -fmanager.aMachineList.Count;
		int eM_preCnt = -fmanager.eMachineList.Count;
		int eM_dp_preCnt = -fmanager.dMachineList.Count;
		// The dark tank is tracked as presence: -1 if one existed, 0 otherwise. After the rebuild
		// it becomes 0 if there is none, 0 if one stayed, and 1 if one was added.
		int eS_dp_preCnt = (fmanager.darkEtherTankData == null) ? 0 : -1;
		// Clearing first keeps the lists from accumulating duplicates on each server sync.
		fmanager.factoryReset ();
		fmanager.factoryLevel = aParam.atelier_level;
		FacilityParam[] facilities = aParam.facilities;
		for (int j = 0, len = facilities.Length; j < len; j++) {
			
			FacilityParam facility = facilities [j];
			FactoryMachineBase mData = null;
			switch (facility.type) {
			case FacilityType.GENERATOR:
				AvatarMachineData amdata = new AvatarMachineData ();
				fmanager.aMachineList.Add (amdata);
				amdata.recipeID = facility.recipe_id;
				mData = amdata;
				break;
			case FacilityType.AETHER_GENERATOR:
				EtherMachineData emdata = new EtherMachineData ();
				fmanager.eMachineList.Add (emdata);
				mData = emdata;
				break;
			case FacilityType.AETHER_TANK:
				EtherTankData etd = new EtherTankData ();
				mData = etd;
				fmanager.etherTankData = etd;
				break;
			case FacilityType.DARK_AETHER_GENERATOR:
				DarkEtherMachineData demdata = new DarkEtherMachineData ();
				fmanager.dMachineList.Add (demdata);
				mData = demdata;
				break;
			case FacilityType.DARK_AETHER_TANK:
				DarkEtherTankData detdata = new DarkEtherTankData ();
				fmanager.darkEtherTankData = detdata;
				mData = detdata;
				break;
			}
			// The ID, level parameters, timers and stored production are applied in this order to
			// whichever record was just created. produciton is set last so the server's banked
			// amount is kept.
			mData.serverMachineID = facility.id;
			mData.setParameter (facility.level);
			mData.setActionTime (facility.action_second);
			mData.setUpGradeTime (facility.upgrade_second);
			mData.produciton = facility.production;
		}
		// Applied after the facility loop, because the slider and header refreshes that follow
		// read the rebuilt tanks and currencies.
		fmanager.setUpGradeTime (aParam.atelier_upgrade_second);

		FactoryMenu.changeFactoryObject (fmanager.factoryLevel);
		UserParam uParam = ModelManager.UserDataModel.uParam;
		uParam.aether = aParam.aether;
		uParam.dark_aether = aParam.dark_aether;
		uParam.gold = aParam.gold;
		uParam.magic_stone = aParam.magic_stone;
		DefaultHeader.HeaderUpdate ();
		FactoryMenu.updateEtherSlider ();
		// The turbo is restarted from the server value each sync. A negative value keeps it off,
		// and 0 makes the first read run the expiry path.
		fmanager.setTurboData (aParam.aether_buff_second);

		eTr_preCnt += fmanager.aMachineList.Count;
		eM_preCnt += fmanager.eMachineList.Count;
		eM_dp_preCnt += fmanager.dMachineList.Count;
		eS_dp_preCnt = (fmanager.darkEtherTankData == null) ? 0 : eS_dp_preCnt + 1;

		Dictionary<MachineType, int> resultData = new Dictionary<MachineType, int> ();
		resultData [MachineType.AvaterMachine] = eTr_preCnt;
		resultData [MachineType.EtherMachine] = eM_preCnt;
		resultData [MachineType.DarkEtherMachine] = eM_dp_preCnt;
		resultData [MachineType.DarkEtherTank] = eS_dp_preCnt;
		return resultData;
	}


	//マシンの表示を更新する
	public void gageUpdate ()
	{
		// Refreshes the tank gauges with the current amount against the capacity, then asks each
		// tank's scene object to pick its fill model.
		UserParam uParam = ModelManager.UserDataModel.uParam;

		if (etherTankData != null) {

			if (gageDic.ContainsKey (MachineType.EtherTank)) {
				gageDic [MachineType.EtherTank].setLabelData (uParam.aether, etherTankData.limitCapacity);
			}
			if (etherTankData.myObject != null) {
				// myObject is cast to the tank object type, so a tank record is expected to be
				// bound only to that kind of scene object.
				EtherTankObject eTr = (EtherTankObject)etherTankData.myObject;
				eTr.checkModelNo ();
			}
		}
		if (darkEtherTankData != null) {
			if (gageDic.ContainsKey (MachineType.DarkEtherTank)) {
				gageDic [MachineType.DarkEtherTank].setLabelData (uParam.dark_aether, darkEtherTankData.limitCapacity);
			}
			if (darkEtherTankData.myObject != null) {
				DarkEtherTankObject eTr = (DarkEtherTankObject)darkEtherTankData.myObject;
				eTr.checkModelNo ();
			}

		}
	}

	/// <summary>
	/// Drops every machine record and both tanks, and sets the level to 0; gageDic and the turbo
	/// state are left untouched.
	/// </summary>
	public void factoryReset ()
	{
		aMachineList.Clear ();
		dMachineList.Clear ();
		darkEtherTankData = null;
		eMachineList.Clear ();
		etherTankData = null;
		factoryLevel = 0;
	}

	/// <summary>
	/// Returns an empty string for types not listed, such as Ground or None.
	/// </summary>
	public static string getMachineName (MachineType type)
	{
		string machineName = string.Empty;
		switch (type) {
		case MachineType.EtherMachine:
			machineName = "リーンメーカー";
			break;
		case MachineType.DarkEtherMachine:
			machineName = "ハイリーンメーカー";
			break;
		case MachineType.EtherTank:
			machineName = "リーンストッカー";
			break;
		case MachineType.DarkEtherTank:
			machineName = "ハイリーンストッカー";
			break;
		case MachineType.AvaterMachine:
			machineName = "テーラーマシン";
			break;
		case MachineType.Factory:
			machineName = "工房";
			break;
		}
		return machineName;
	}
}


/// <summary>
/// Common state for every machine record: type, server ID, level, construction timer and the scene
/// object that draws it. Subclasses override setParameter and setActionTime to load their own data.
/// </summary>
public abstract class FactoryMachineBase
{
	public MachineType type { get; protected set; }

	public string serverMachineID { get; set; }

	public int level { get; protected set; }

	/// <summary>
	/// Output already banked for this machine; lookEtherNum adds it on top of what has accrued
	/// since actionTime.
	/// </summary>
	public int produciton;

	public FactoryObjectBase myObject = null;

	public System.DateTime bulidEndTime {
		get;
		private set;
	}

	public bool canOpenState { get; private set; }

	public bool isConstruction { get; private set; }


	public virtual void setParameter (int _level)
	{
		level = _level;
	}

	/// <summary>
	/// Sets the end time three seconds past the server count. A value of -1 leaves the construction
	/// state as it is.
	/// </summary>
	public void setUpGradeTime (int sec)
	{
		if (sec != -1) {
			System.DateTime t = System.DateTime.Now;
			bulidEndTime = t.AddSeconds (sec + 3);
			isConstruction = true;
		}
	}

	public virtual void setActionTime (int sec)
	{
		Debug.Log ("アクション時間の更新未設定;");
	}

	/// <summary>
	/// Only the four ether machine and tank types get a looked-up cost, and None gets an empty one.
	/// Any other type returns null.
	/// </summary>
	public MachineLevelupCost getLevelupCost ()
	{
		MachineLevelupCost result = null;
		switch (type) {
		case MachineType.EtherMachine:
		case MachineType.EtherTank:
		case MachineType.DarkEtherMachine:
		case MachineType.DarkEtherTank:
			result = FactoryManager.getLevelUpCost (type, level);
			break;

		case MachineType.None:
			Debug.Log ("machineの種類を設定してください");
			result = new MachineLevelupCost ();
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Marks the machine as under construction until dt; remainingTime then counts down to it.
	/// </summary>
	public virtual void startBulidingMachine (System.DateTime dt)
	{
		
		bulidEndTime = dt;
		isConstruction = true;
	}

	/// <summary>
	/// Converts a duration in seconds into an end time measured from now.
	/// </summary>
	public void startBulidingMachineF (float levelUpTime)
	{
		System.DateTime dt = System.DateTime.Now.AddSeconds (levelUpTime);
		startBulidingMachine (dt);
	}

	//treu 魔光石使用
	public virtual void levelUp (bool useStoneFlg = false)
	{
		// Closes the tap menu, masks the screen and blocks object taps before the request so no
		// second action can start while it runs.
		FactoryMenu.closeObjectTapMenu ();
		Debug.Log ("設備強化リクエスト送信前");
		UIManager.ConnectingMask (true);
		FactoryObjectBase.objectTapEnable = false;
		UserParam uParam = ModelManager.UserDataModel.uParam;

		UIManager.SetCoroutine (ModelManager.MenuDataModel.EndUpgradeFacility (uParam.id, uParam.token, serverMachineID, useStoneFlg, (EndUpgradeFacilityResponseParam res) => {
			// The response callback applies the server's level and ID, reloads the level data
			// through setParameter, clears the construction flags and swaps the model. myObject
			// must be set by the time it runs.
			level = res.level;
			serverMachineID = res.id;

			setActionTime (res.action_second);
			ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;
			DefaultHeader.HeaderUpdate ();
			setParameter (level);

			canOpenState = false;
			isConstruction = false;

			myObject.changeModel (type, level);

			FactoryMenu.updateEtherSlider ();
			UIManager.LoadOverlay ("FactoryAvaterCreatedMenu", "Overlay", callBack_levelUpMessage, false);
			UIManager.ConnectingMask (false);
        }));	
	}
	/// <summary>
	/// Plays the level-up jingle and voice, then fills the result overlay with the machine's
	/// display name; types not listed get an empty name.
	/// </summary>
	private void callBack_levelUpMessage (GameObject obj)
	{
        SoundManager.PlayJingle_BgmHarfVol (SeNo.GenieGet3);
		float useVolChara = SoundManager.GetCharaVoiceVolume (1005);
		SoundManager.PlayVoiceRand ("npcMenuPopo", 1005, 0, VOICEChannel.VoiceCategory.SPECIAL_PRODUCTION_RANDOM_4, useVolChara);
		string name = string.Empty;
		switch (type) {
			case MachineType.EtherMachine:
				name = "リーンメーカー";
				break;
			case MachineType.EtherTank:
				name = "リーンストッカー";
				break;
			case MachineType.DarkEtherMachine:
				name = "ハイリーンメーカー";
				break;
			case MachineType.DarkEtherTank:
				name = "ハイリーンストッカー";
				break;
			case MachineType.Factory:
				name = "工房";
				break;
		}
		obj.GetComponent<FactoryAvaterCreatedMenu>().setData_machine(name+"\nがレベルアップしました！");
	}


	//建築完了時間を返します
	public int remainingTime {
		// Returns the seconds until bulidEndTime, negative once past. It sets canOpenState when
		// the count reaches 0 or less.
		get {
			System.DateTime t = System.DateTime.Now;
			TimeSpan progressSpan = bulidEndTime.Subtract (t);
			int restTime = (int)progressSpan.TotalSeconds;
			if (restTime <= 0) {
				canOpenState = true;
			}
			return restTime;
		}
	}

	/// <summary>
	/// Clears only the local flags; subclasses add their own clean-up or a server call.
	/// </summary>
	public virtual void cancelConstruction ()
	{
		isConstruction = false;
		canOpenState = false;
	}

	/// <summary>
	/// Opens a confirmation showing the current stone count and the count after use. On confirm it
	/// rechecks the stones at that moment, because the count may have changed while the popup was
	/// open.
	/// </summary>
	public virtual void useStoneConstruction (int useCnt)
	{
		int myStone = ModelManager.UserDataModel.uParam.magic_stone;
		UIManager.LoadOverlay ("PopUpSelectMenu", "Overlay", delegate(GameObject obj) {
			FactoryObjectBase.objectTapEnable = false;
			obj.GetComponent<PopUpSelectMenu> ().setPopMenu_useStone (delegate(PopUpSelectMenu.EPopUpEnum num) {
				if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE) {
					
					// With too few stones, the error popup is shown and taps are turned back on;
					// otherwise the level-up is finished with stones.
					if (ModelManager.UserDataModel.uParam.magic_stone < useCnt) {
						stoneError ();
						FactoryObjectBase.objectTapEnable = true;
					} else {
						levelUp (true);	
					}
					
				} else {
					FactoryObjectBase.objectTapEnable = true;
				}
			}
			, "魔光石を"+useCnt+"個使って\n今すぐに完成させます。\nよろしいですか？"
				,myStone
				,myStone - useCnt);
		}, false);
	}

	/// <summary>
	/// Shows the not-enough-stones popup and nothing else.
	/// </summary>
	private void stoneError ()
	{
		UIManager.LoadOverlay ("PopUpSelectMenu", "Overlay", delegate(GameObject obj2) {
			obj2.GetComponent<PopUpSelectMenu> ().setPopMenu_NotEnoughStone ();
		}, false);
	}
}

//マシンごとの説明
public class MainFactoryData : FactoryMachineBase
{
	/// <summary>
	/// Workshop record; only its type and level are set, and it has no timers of its own.
	/// </summary>
	public MainFactoryData (int _level = 1)
	{
		type = MachineType.Factory;	
		level = _level;
	}
}

//エーテル発生マシン
public class EtherMachineData : FactoryMachineBase
{

	/// <summary>
	/// Production rate from master data in thousandths per second, so 500 means 0.5 units a second.
	/// </summary>
	public int purification { get; protected set; }
	
	/// <summary>
	/// etherClear runs before setParameter so accrual starts at construction time.
	/// </summary>
	public EtherMachineData (int _level = 1)
	{
		type = MachineType.EtherMachine;
		etherClear ();
		level = _level;
		setParameter (level);
	}

	public int limitCapacity { get; protected set; }

	/// <summary>
	/// Start of the current accrual period; setActionTime moves it back to count time already run
	/// on the server.
	/// </summary>
	protected System.DateTime actionTime;
	
	/// <summary>
	/// Computes the amount collectable now: elapsed seconds times the rate, doubled while the turbo
	/// runs, plus banked produciton, capped at limitCapacity. For example, 120s at 500 gives 60,
	/// which becomes 120 with turbo, and 130 with 10 banked. While under construction it returns 0.
	/// </summary>
	public int lookEtherNum ()
	{
		if (isConstruction) {
			return 0;
		}
		DateTime nowTime = DateTime.Now;
		TimeSpan progressSpan = nowTime.Subtract (actionTime);
		// The product is truncated to an int before doubling, so fractional output is dropped.
		int resultNum = (int)(progressSpan.TotalSeconds * (purification / 1000f));
		if (FactoryManager.getSingleton().turboRemainTime >= 0) {
			resultNum *= 2;
		}
		
		resultNum += produciton;
		
		if (limitCapacity < resultNum) {
			return limitCapacity;
		} else {
			return resultNum;
		}
	}
	
	protected bool _canCollect = true;
	public bool canCollect {
		get {
			// Collection is re-enabled once more than 10 seconds have passed since actionTime.
			// After getEther resets actionTime, the next collect waits 10 seconds.
			if (DateTime.Now.Subtract (actionTime).TotalSeconds > 10) {
				_canCollect = true;
			}
			return _canCollect;
		}
	}
		
		
	/// <summary>
	/// Reads the current amount, then restarts accrual from now and blocks collecting. produciton
	/// is not cleared here.
	/// </summary>
	public int getEther ()
	{
		int newEtherNum = lookEtherNum ();
		etherClear ();
		_canCollect = false;
		return newEtherNum;
	}
	
	public void etherClear ()
	{
		System.DateTime t = System.DateTime.Now;
		
		actionTime = t;
	}
	
	
	/// <summary>
	/// Places actionTime sec seconds in the past, so a value of 300 at rate 200 makes 60 units
	/// available at once.
	/// </summary>
	public override void setActionTime (int sec)
	{
		System.DateTime t = System.DateTime.Now.AddSeconds(-sec);
		actionTime = t;
	}
	
	/// <summary>
	/// Discards accrued output by restarting accrual after the flags are cleared.
	/// </summary>
	public override void cancelConstruction ()
	{
		base.cancelConstruction ();
		etherClear ();
	}
	
	
	public override void levelUp(bool useStoneFlg = false)
	{
		// Once the base request is sent, accrual restarts from now; the response callback's
		// setActionTime then sets actionTime from the server's value.
		base.levelUp (useStoneFlg);
		etherClear ();
	}
	
	/// <summary>
	/// Reloads the rate and capacity for the given level from the non-dark generator table.
	/// </summary>
	public override void setParameter (int _level)
	{
		level = _level;
		MstAetherGenerator aGen = ModelManager.MasterDataModel.GetMstAetherGenerator (false, level);
		purification = aGen.product;
		limitCapacity = aGen.volume;
	}
}

public class DarkEtherMachineData : EtherMachineData
{
	
	/// <summary>
	/// The base constructor already calls setParameter, which dispatches to this override, so dark
	/// data for level 1 loads first. Type and level are then replaced and the data is reloaded for
	/// _level.
	/// </summary>
	public DarkEtherMachineData (int _level = 1) : base(1)
	{
		type = MachineType.DarkEtherMachine;
		etherClear ();
		level = _level;
		setParameter (level);
	}
	
	
	
	public override void setParameter (int _level)
	{
		level = _level;
		MstAetherGenerator aGen = ModelManager.MasterDataModel.GetMstAetherGenerator (true, level);
		purification = aGen.product;
		limitCapacity = aGen.volume;
	}
	
}

//エーテル貯蔵タンク
public class EtherTankData : FactoryMachineBase
{
	
	/// <summary>
	/// Capacity comes from setParameter, which also refreshes the ether slider.
	/// </summary>
	public EtherTankData (int _level = 1)
	{
		type = MachineType.EtherTank;
		level = _level;
		setParameter (level);	
	}
	
	public int limitCapacity { get; protected set; }
	
	public override void setParameter (int _level)
	{
		level = _level;
		MstAetherTank aTan = ModelManager.MasterDataModel.GetMstAetherTank (false, level);
		// A level without a master row updates level but keeps the previous capacity.
		if (aTan == null) {
			return;
		}
		limitCapacity = aTan.volume;
		FactoryMenu.updateEtherSlider ();
	}
	
	/// <summary>
	/// Maps a tank's fill ratio to a model step of 0, 25, 50, 75 or 100. A full or overfull tank
	/// gives 100, and any other type gives -1.
	/// </summary>
	public static int getModelNo (FactoryMachineBase baseMachine)
	{
		int result = 0;
		int pEther = 0;
		int mEther = 0;
		switch (baseMachine.type) {
		case MachineType.EtherTank:
			EtherTankData eTank = (EtherTankData)baseMachine;
			pEther = ModelManager.UserDataModel.uParam.aether;
			mEther = eTank.limitCapacity;
			// This check also covers a capacity of 0 with no stock, returning 100 before the
			// division.
			if (pEther >= mEther) {
				return 100;
			}
			
			int pc = (int)((float)pEther / (float)mEther * 100f);
			// Integer division floors to a 25 step: 620 of 1000 gives 62, which becomes 50.
			result = pc / 25 * 25;
			break;
		case MachineType.DarkEtherTank:
			DarkEtherTankData deTank = (DarkEtherTankData)baseMachine;
			pEther = ModelManager.UserDataModel.uParam.dark_aether;
			mEther = deTank.limitCapacity;
			if (pEther >= mEther) {
				return 100;
			}
			
			pc = (int)((float)pEther / (float)mEther * 100f);
			result = pc / 25 * 25;
			break;
		default:
			result = -1;
			break;
		}
		return result;
	}
	
}


//エーテル貯蔵タンク
public class DarkEtherTankData : EtherTankData
{
	
	/// <summary>
	/// As with the dark generator, the base constructor's setParameter call already reaches the
	/// dark override before type and level are set here.
	/// </summary>
	public DarkEtherTankData (int _level = 1) : base(1)
	{
		type = MachineType.DarkEtherTank;
		level = _level;
		setParameter (level);	
	}
	
	public override void setParameter (int _level)
	{
		level = _level;
		MstAetherTank aTan = ModelManager.MasterDataModel.GetMstAetherTank (true, level);
		if (aTan == null) {
			return;
		}
		limitCapacity = aTan.volume;
		FactoryMenu.updateEtherSlider ();
	}

}

//アバター生成マシン
public class AvatarMachineData : FactoryMachineBase
{

	/// <summary>
	/// Level defaults to 0 and setParameter does nothing, so this machine carries no master-data
	/// values.
	/// </summary>
	public AvatarMachineData (int _level = 0)
	{
		type = MachineType.AvaterMachine;
		level = _level;
		setParameter (level);
	}

	public bool canOpenItem { get; private set; }
	
	/// <summary>
	/// A finished but unopened item still counts as in use, so the machine cannot start a new job
	/// until the item is opened.
	/// </summary>
	public bool isUsing {
		get {
			if(canOpenItem){
				return true;}
			return _isUsing; 
		}
		private set { _isUsing = value; }
	}

	private bool _isUsing = false;
	public string recipeName;
	public int recipeID;
	public int createAvaterID;
	private System.DateTime actionTime;

	/// <summary>
	/// The duration is given in minutes, unlike the second counts used elsewhere.
	/// </summary>
	public void startCreate (int _createTime)
	{
		System.DateTime t = System.DateTime.Now;
		actionTime = t.AddMinutes(_createTime);			
		isUsing = true;
	}

	//制作の完了までの時間を表示
	public int getCreateTime ()
	{
		// Returns 0 when idle, otherwise the seconds left, which go negative once production has
		// ended. canOpenItem is set once the end is at least one full second past.
		if (!isUsing) {
			return 0;
		}
			
		DateTime nowTime = DateTime.Now;
		TimeSpan progressSpan = actionTime.Subtract (nowTime);
		int sec = (int)(progressSpan.TotalSeconds);
		if (sec < 0) {
				canOpenItem = true;
		}
		return sec;
	}

	/// <summary>
	/// -1 from the server means the machine is idle, and the state is left unchanged.
	/// </summary>
	public override void setActionTime (int sec)
	{
		if (sec != -1) {
			DateTime t = DateTime.Now;
			actionTime = t.AddSeconds(sec);
			_isUsing = true;
		}
	}

	/// <summary>
	/// Coroutine that finishes production, either normally or with stones. It masks input, plays
	/// the end sound and waits 0.75s before waiting on the server request.
	/// </summary>
	public IEnumerator openItem (bool useStone = false)
	{
		UIManager.ConnectingMask (true);
		SoundManager.PlaySEWithSeNo (SeNo.FactoryEnd, 0f, 1f, false);
		yield return new WaitForSeconds (0.75f);
		FactoryObjectBase.objectTapEnable = false;
		yield return UIManager.SetCoroutine (ModelManager.MenuDataModel.EndProduction (ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, serverMachineID, useStone, (EndProductionResponseParam res) => {
			ModelManager.UserDataModel.uParam.magic_stone = res.magic_stone;
			DefaultHeader.HeaderUpdate ();
			recipeName = res.item.name;
			createAvaterID = res.item.equip_id;
			UserParam uParam = ModelManager.UserDataModel.uParam;
			// The new item is added to the local collection only while the user has a free
			// equipment slot.
			if(uParam.max_equip_slot > uParam.equips_count){
				ModelManager.UserDataModel.cloakDic[createAvaterID] = res.item;
			}
			UIManager.LoadOverlay ("FactoryAvaterCreatedMenu", "Overlay", callBack_avatarCreatedMenu, false);
			FactoryObjectBase.objectTapEnable = true;
			UIManager.ConnectingMask (false);
			// The flags are cleared only in the success callback, so the machine stays occupied
			// until the server answers.
			canOpenItem = false;
			_isUsing = false;
		}
		));
	}
	
	public void callBack_avatarCreatedMenu (GameObject obj)
			{
				obj.GetComponent<FactoryAvaterCreatedMenu>().setData_avatar (this);
			}

	/// <summary>
	/// Left empty on purpose for this machine type, which has no level table.
	/// </summary>
	public override void setParameter (int _level)
	{
		
	}
	
	/// <summary>
	/// Asks for confirmation first; only a positive answer sends the cancel request. The callback
	/// shows a notice and frees the machine.
	/// </summary>
	public override void cancelConstruction ()
	{
			UIManager.LoadOverlay ("PopUpSelectMenu", "Overlay", delegate(GameObject obj) {
				obj.GetComponent<PopUpSelectMenu>().setPopMenu_simple(delegate(PopUpSelectMenu.EPopUpEnum num) {
					if(num == PopUpSelectMenu.EPopUpEnum.POSITIVE){
						
						UIManager.ConnectingMask (true);
						FactoryObjectBase.objectTapEnable = false;
						UIManager.SetCoroutine (ModelManager.MenuDataModel.CancelProduction (ModelManager.UserDataModel.uParam.id, ModelManager.UserDataModel.uParam.token, serverMachineID, (CancelProductionResponseParam res) => {
							UIManager.LoadOverlay ("PopUpMenu", "Overlay", delegate(GameObject objs) {
								objs.GetComponent<PopUpMenu> ().setPopMenu ("製造を中止しました", "閉じる", true, 350);
							}
							, false);
							FactoryObjectBase.objectTapEnable = true;
							UIManager.ConnectingMask (false);
							canOpenItem = false;
							_isUsing = false;
							
						}
						));
				}
			},
			"製造を中止すると\n使用した素材やアイテムは戻りません\n\nキャンセルしますか？"
				, "はい", "いいえ");
		}, false);
	}

	
	/// <summary>
	/// Same confirmation flow as the base version, but a positive answer with enough stones opens
	/// the item through openItem(true) instead of levelling up.
	/// </summary>
	public override void useStoneConstruction (int useCnt)
	{
		int myStone = ModelManager.UserDataModel.uParam.magic_stone;
		UIManager.LoadOverlay ("PopUpSelectMenu", "Overlay", delegate(GameObject obj) {
			FactoryObjectBase.objectTapEnable = false;
			obj.GetComponent<PopUpSelectMenu> ().setPopMenu_useStone (delegate(PopUpSelectMenu.EPopUpEnum num) {
				if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE) {
					if (ModelManager.UserDataModel.uParam.magic_stone < useCnt) {
						stoneError ();
					} else {
						ModelManager.SetCoroutine (openItem (true));	
					}
				} else {
					FactoryObjectBase.objectTapEnable = true;
			}
			}
			, "魔光石を"+useCnt+"個使って今すぐに完成させます。\nよろしいですか？"
				,myStone
				,myStone - useCnt);
		}, false);
	}
	
	
	/// <summary>
	/// Offers a move to the shop's stone page; taps are re-enabled only when the player closes the
	/// popup instead.
	/// </summary>
	private void stoneError ()
	{
			UIManager.LoadOverlay ("PopUpSelectMenu", "Overlay", delegate(GameObject obj2) {
				obj2.GetComponent<PopUpSelectMenu> ().setPopMenu_simple (delegate(PopUpSelectMenu.EPopUpEnum num) {
					if (num == PopUpSelectMenu.EPopUpEnum.POSITIVE) {
							UIManager.NextScene ("ShopMenu", true, false, delegate(UIBase obj) {
								obj.GetComponent<ShopMenu> ().openStoneShop ();
							});
					}else{
						FactoryObjectBase.objectTapEnable = true;
					}
				},"魔光石が不足しています。\nshop画面へ移動しますか？", "shop", "閉じる");
			}, false);
	}
}

//ステージの土台となるオブジェクト
public class StageGroundData : FactoryMachineBase
{
	
	/// <summary>
	/// Ground record used as a stage base; it sets only type and level.
	/// </summary>
	public StageGroundData (int _level = 0)
	{
		type = MachineType.Ground;
		level = _level;
	}
	
}

/// <summary>
/// UI component for one material slot. It chooses the icon, rarity frame, effect and count label
/// from master data.
/// </summary>
public class FactoryMaterialIcon : MonoBehaviour
{
	[SerializeField]
	private UILabel numLabel;
	[SerializeField]
	private UISprite iconSprite;
	[SerializeField]
	private UISprite iconSpriteFrame;
	[SerializeField]
	private UISprite iconSpriteEffect;
	[SerializeField]
	private UILabel textLabel;

	/// <summary>
	/// Sprite names for the five basic material kinds; the other kinds use names written inline in
	/// setIcon.
	/// </summary>
	static string ICON_MATERIAL_FLOWER = "work_material_flower";
	static string ICON_MATERIAL_METAL = "work_material_metal";
	static string ICON_MATERIAL_CLOTH = "work_material_cloth";
	static string ICON_MATERIAL_FUR = "work_material_fur";
	static string ICON_MATERIAL_STONE = "work_material_stone";

	/// <summary>
	/// The frame and effect share this prefix; setIcon appends the rarity, and for the effect also
	/// _1.
	/// </summary>
	static string ICON_MATERIAL_FRAME = "work_material_frame0";
	static string ICON_MATERIAL_EF = "work_material_frame0";

	private string spriteName = string.Empty;

	/// <summary>
	/// Blanks the count and hides the extra text until data is set.
	/// </summary>
	void Awake ()
	{
		if (numLabel != null) {
			numLabel.text = string.Empty;
		}
		if (textLabel != null) {
			textLabel.gameObject.SetActive (false);
		}
	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}

	/// <summary>
	/// Sets the icon and count for a material. Event materials are also shown in the off state when
	/// isMaterialMissing is true.
	/// </summary>
	public void setData (int materialID, int num, bool isMaterialMissing)
	{
		MstMaterial mMat = ModelManager.MasterDataModel.GetMstMaterial (materialID);
		setIcon (mMat, isMaterialMissing);
		setNum (num, isMaterialMissing);	
		if ((MaterialType)mMat.type == MaterialType.EVENT) {
			setIconEnable (!isMaterialMissing);
		}
	}

	/// <summary>
	/// Overload by ID that logs an error and stops when the material is not in master data.
	/// </summary>
	public void setIcon (int materialID, bool isMissing = false)
	{
		MstMaterial mMat = ModelManager.MasterDataModel.GetMstMaterial (materialID);
		if (mMat == null) {
			Debug.LogError ("存在しないマテリアル");
			return;
		}
		setIcon (mMat, isMissing);
	}
	
	/// <summary>
	/// Picks the sprite by material type and the frame by rarity. Currency, key and event materials
	/// force frameNum to -1 so no frame is shown, and unknown types get an empty sprite name.
	/// </summary>
	public void setIcon (MstMaterial mMat, bool isMissing = false)
	{

		int frameNum = mMat.rarity;
		switch ((MaterialType)mMat.type) {
		default:
			spriteName = string.Empty;
			break;
		case MaterialType.CLOTH:
			spriteName = ICON_MATERIAL_CLOTH;
			break;
		case MaterialType.METAL:
			spriteName = ICON_MATERIAL_METAL;
			break;
		case MaterialType.FLOWER:
			spriteName = ICON_MATERIAL_FLOWER;
			break;
		case MaterialType.FUR:
			spriteName = ICON_MATERIAL_FUR;
			break;
		case MaterialType.STONE:
			spriteName = ICON_MATERIAL_STONE;
			break;
		case MaterialType.DARK_ETHER:
			spriteName = "work_icon_highrin";
			frameNum = -1;
			break;
		case MaterialType.ETHER:
			spriteName = "work_icon_rin";
			frameNum = -1;
			break;
		case MaterialType.KEY:
			spriteName = "work_material_jewel";
			frameNum = -1;
			if (numLabel != null) {
				numLabel.gameObject.SetActive (false);
			}
			break;
		case MaterialType.EVENT:
			if (numLabel != null) {
				numLabel.gameObject.SetActive (false);
			}
			// The event medal icon is built by a separate coroutine instead of a fixed sprite
			// name.
			UIManager.SetCoroutine (DungeonChallangeTabManager.createEventMedalIcon (mMat, iconSprite, -1, isMissing));
			frameNum = -1;
			break;
		}
		iconSprite.spriteName = spriteName;

		// Only rarities 1 to 3 have frame sprites: rarity 2 gives work_material_frame02 and
		// work_material_frame02_1. Any other value hides the frame and effect objects.
		switch (frameNum) {
		case 1:
		case 2:
		case 3:
			iconSpriteFrame.spriteName = ICON_MATERIAL_FRAME + frameNum;
			iconSpriteEffect.spriteName = ICON_MATERIAL_EF + frameNum + "_1";
			break;
		default:
			if (iconSpriteFrame != null) {
				iconSpriteFrame.gameObject.SetActive (false);
			}
			if (iconSpriteEffect != null) {
				iconSpriteEffect.gameObject.SetActive (false);
			}
			break;
		}
	
	}

	public void setNum (int num, bool missing = false)
	{
		// A missing count is shown in red.
		numLabel.text = num.ToString ();
		if (missing) {
			numLabel.color = Color.red;
		}
	}
	
	public void enableNumLabel (bool isEnable)
	{
		numLabel.gameObject.SetActive (isEnable);
	}

	
	/// <summary>
	/// Shows the text label with the given string wrapped in parentheses.
	/// </summary>
	public void setText (string str)
	{
		textLabel.gameObject.SetActive (true);
		textLabel.text = "(" + str + ")";
	}
	
	/// <summary>
	/// Only disabling changes the sprite, using the name kept from the last setIcon call plus the
	/// _off suffix.
	/// </summary>
	public void setIconEnable (bool isEnable)
	{
		if (isEnable) {
		} else {
			iconSprite.spriteName = spriteName + "_off";
		}
	}
	
}
