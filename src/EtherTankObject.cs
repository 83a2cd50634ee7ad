/*
 * Drives the scene object of one ether tank, following the EtherTankData set through
 * setEtherTankData. Each frame it places the construction label and a fill gauge above the model
 * on the UI layer and sets the construction state drawn by setConstructionModel. When the build
 * completes and no UI overlay is open, Update calls levelUp once, guarded by isConnect, which
 * OnClickObject clears when the tap menu opens. checkModelNo reloads the model only when the
 * derived model number changes.
 */
using UnityEngine;


/// <summary>
/// エーテルタンクオブジェクト.
/// </summary>
public class EtherTankObject : FactoryObjectBase {

    private EtherTankData eTankData; //エーテルタンクのデータ

    private EtherGage gage; //ゲージ

    /// <summary>
    /// Model number last applied, set by setEtherTankData and updated by checkModelNo.
    /// </summary>
    private int modelID;


	/// <summary>
    /// レベルアップする際に同時に行われないようにするため
    /// </summary>
    bool isConnect;

    protected override void Start () {
    }

    public override void init() {

        base.init();

        message.gameObject.name = "etherTankLabel"; 
		
        // The label is moved under the grandparent. localScale is reset because reparenting keeps
        // the world scale.
        message.transform.parent = transform.parent.parent;
        message.transform.localScale = Vector3.one;


        // The gauge is registered in the manager's gauge dictionary under EtherTank, replacing any
        // gauge already stored for that type.
        gage = FactoryIconManager.getPrefabObject(MachineType.EtherTank).GetComponent<EtherGage>();
        gage.setEtherType(MachineType.EtherTank);

        gage.transform.parent = transform.parent.parent;
        gage.transform.localScale = Vector3.one;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // The gauge sits outside this object's hierarchy, so it is destroyed explicitly.
        Destroy(gage.gameObject);
    }

    protected override void Update () {

        if (eTankData == null) {
            return;
        }

        if (eTankData.isConstruction) {
            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 5, 0));
			worldPos = UICamera.mainCamera.ViewportToWorldPoint (worldPos);

			worldPos.z = 0;

            message.transform.position = worldPos;

            if (eTankData.canOpenState) {
                currentState = ConstrucitonState.COMPLETE;

                //レベルアップ演出を開放

                if (!isConnect) {

                    // Waits while UIManager.overLayCnt is above 0. Once it is 0, the label hides,
                    // levelUp runs and isConnect blocks any further call.
                    if (UIManager.overLayCnt == 0) {
                        message.gameObject.SetActive(false);

                        eTankData.levelUp(false);

                        isConnect = true;
                    }
                }

            } else {
                // Until the build finishes, the label shows the remaining time against the level's
                // build time.
                message.gameObject.SetActive(true);

                message.setCompleteConstruction(eTankData.remainingTime, (int)eTankData.getLevelupCost().needTime);
                currentState = ConstrucitonState.CONSTRUCTION;
            }

        } else {

            message.gameObject.SetActive(false);

            currentState = ConstrucitonState.IDLE;
        }

        //Gageの更新と座標位置
        {
            // The gauge follows 8 units above the model every frame, whatever the construction
            // state.
            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 8, 0));
            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;

            gage.transform.position = worldPos;

        }


        setConstructionModel(currentState);


    }

    
	protected override void OnClickObject() {

        if (eTankData.isConstruction) {
            // Taps are ignored on a finished build; the level-up comes from Update.
            if (eTankData.canOpenState) {
                

            } else {
                // Clearing isConnect lets Update trigger the level-up again after the next
                // completed build.
                isConnect = false;
                FactoryMenu.openObjectTapMenu(eTankData);
            }
        } else {
            FactoryMenu.openObjectTapMenu(eTankData);
            isConnect = false;

        }

    }

    public void setEtherTankData(EtherTankData _eData) {
        eTankData = _eData;
        _eData.myObject = this;

        modelID = EtherTankData.getModelNo(_eData);
    }

    public void checkModelNo() {
        var id = EtherTankData.getModelNo(eTankData);

        // changeModel runs only when the number differs from the cached one.
        if(id != modelID) {
            modelID = id;
            changeModel(eTankData.type, eTankData.level);
        }
        
    }
}
