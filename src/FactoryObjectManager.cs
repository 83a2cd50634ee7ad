/*
 * Places the factory scene's machine and tank models at serialized anchor points. setStageData
 * makes this component the static instance, destroying the GameObject of any previous one, then
 * walks FactoryManager's machine lists and tank data. For each entry it calls a static set method,
 * which creates a loader under machinesParent at the matching anchor. The static methods read
 * instance fields, so they depend on setStageData having assigned the instance first.
 */
using UnityEngine;

public class FactoryObjectManager : FactoryObjectBase {

	[SerializeField]
	private Transform machinesParent;
	[SerializeField]
	private Transform[] eMachinePos;
	[SerializeField]
	private Transform[] dMachinePos;
	[SerializeField]
	private Transform eTankPos;
	[SerializeField]
	private Transform dTankPos;
	[SerializeField]
	private Transform[] avatarMachinePos;

	/// <summary>
	/// Lets the static placement methods reach this scene's anchors; each setStageData call
	/// replaces it.
	/// </summary>
	private static FactoryObjectManager instance = null;
	
	#region start
	private void Awake() {
		
	}
	protected override void Start () {
	}
	/// <summary>
	/// This empty override keeps the base init from fetching a message object for the manager.
	/// </summary>
	public override void init() {
		
	}
	#endregion
	
	#region update
	protected override void Update () {
		
	}
	#endregion

	#region set factoryModel
	public static void setEtherMachine(EtherMachineData eData, int machineID) {
		// The list index doubles as the anchor index, and machines past the last anchor are
		// skipped; with three ether machines and two anchors, only indices 0 and 1 are placed.
		if(instance.eMachinePos.Length <= machineID) {
			return;
		}
		var eModelLoder = Factory3DModelLoader.Create("Factory3DModelLoader ether", true);
		eModelLoder.transform.parent = instance.machinesParent;
		eModelLoder.transform.localScale = Vector3.one;
		// The world position is copied from the anchor after parenting, so the anchor's own
		// hierarchy does not affect placement.
		eModelLoder.transform.position = instance.eMachinePos[machineID].position;
		// Null as the second argument means there is no earlier model to replace.
		eModelLoder.setData(eData, null);
	}

	public static void setDarkEtherMachine(DarkEtherMachineData dData, int machineID) {
		if(instance.dMachinePos.Length <= machineID) {
			return;
		}
		var dModelLoder = Factory3DModelLoader.Create("Factory3DModelLoader dEther", true);
		dModelLoder.transform.parent = instance.machinesParent;
		dModelLoder.transform.localScale = Vector3.one;
		dModelLoder.transform.position = instance.dMachinePos[machineID].position;
		dModelLoder.setData(dData, null);
	}

	public static void setEtherTank(EtherTankData eTankData) {
		// Each tank has a single anchor, and an unassigned anchor skips placement.
		if(instance.eTankPos == null) {
			return;
		}
		var eTankLoader = Factory3DModelLoader.Create("Factory3DModelLoader eTank", true);
		eTankLoader.transform.parent = instance.machinesParent;
		eTankLoader.transform.localScale = Vector3.one;
		eTankLoader.transform.position = instance.eTankPos.position;
		eTankLoader.setData(eTankData, null);
	}

	public static void setDarkEtherTank(DarkEtherTankData dTankData) {
		if(instance.dTankPos == null) {
			return;
		}
		var dTankLoader = Factory3DModelLoader.Create("Factory3DModelLoader dTank", true);
		dTankLoader.transform.parent = instance.machinesParent;
		dTankLoader.transform.localScale = Vector3.one;
		dTankLoader.transform.position = instance.dTankPos.position;
		dTankLoader.setData(dTankData, null);
	}

	#endregion

	#region set FactoryAvatarMachineModel
	public static void setAvatarMachine(AvatarMachineData aData, int machineID) {
		if(instance.avatarMachinePos.Length <= machineID) {
			return;
		}
		var aModelLoder = Factory3DModelLoader.Create("Factory3DModelLoader aMachine", true);
		aModelLoder.transform.parent = instance.machinesParent;
		aModelLoder.transform.localScale = Vector3.one;
		aModelLoder.transform.position = instance.avatarMachinePos[machineID].position;
		aModelLoder.setData(aData, null);
	}
	#endregion


	public void setStageData(int level) {
		// Only one manager is kept: an older manager's GameObject is destroyed before this one
		// takes over.
		if (instance != null) {
			Destroy(instance.gameObject);
		}
		instance = this;

		var fManager = FactoryManager.getSingleton();

		int cnt = fManager.eMachineList.Count;
		for (int i = 0; i < cnt; i++) {
			var eData = fManager.eMachineList[i];
			setEtherMachine(eData, i);
		}

		cnt = fManager.dMachineList.Count;
		for (int i = 0; i < cnt; i++) {
			var dData = fManager.dMachineList[i];
			setDarkEtherMachine(dData, i);
		}

		cnt = fManager.aMachineList.Count;
		for (int i = 0; i < cnt; i++) {
			var aData = fManager.aMachineList[i];
			setAvatarMachine(aData, i);
		}

		// Tanks are optional; null data means the tank is not built, so nothing is placed.
		var eTankData = fManager.etherTankData;
		if (eTankData != null) {
			setEtherTank(eTankData);
		}

		var dTankData = fManager.darkEtherTankData;
		if (dTankData != null) {
			setDarkEtherTank(dTankData);
		}
	}
}
