/*
 * Drives the scene object of one dark ether tank, following a DarkEtherTankData. Each frame it
 * places the construction label and a fill gauge over the 3D model on the UI layer and sets the
 * construction state the model is drawn with. When a build finishes, it starts the level-up once,
 * after no UI overlay is open; isConnect is the latch that OnClickObject clears. checkModelNo
 * swaps the model only when the model number derived from the data changes.
 */
using UnityEngine;

/// <summary>
/// エーテルタンクオブジェクト.
/// </summary>
public class DarkEtherTankObject : FactoryObjectBase {

    private DarkEtherTankData dTankData; //ダークエーテルタンクのデータ
    /// <summary>
    /// Model number last applied. checkModelNo compares against it so the model is swapped only on
    /// a change.
    /// </summary>
    private int modelID;

    private EtherGage gage; //ゲージ

    //繋がって進化演出

    private bool isConnect;


    protected override void Start () {

    }


    protected override void OnDestroy() {
        base.OnDestroy();
        // The gauge is reparented away in init, so it is destroyed here explicitly.
        Destroy(gage.gameObject);
    }

    public override void init() {

        base.init();

        message.gameObject.name = "dTankLabel";
        message.transform.parent = transform.parent.parent;
        message.transform.localScale = Vector3.one;


        // Fetches the gauge built for EtherTank and retypes it as the dark tank. setEtherType also
        // registers it in the manager's gauge dictionary under that type, replacing any earlier
        // entry.
        gage = FactoryIconManager.getPrefabObject(MachineType.EtherTank).GetComponent<EtherGage>();
        gage.setEtherType(MachineType.DarkEtherTank);

		gage.transform.parent = transform.parent.parent;
		gage.transform.localScale = Vector3.one;
    }

    protected override void Update () {

        if (dTankData == null) {
            return;
        }

        if (dTankData.isConstruction) {
            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 5, 0));
            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;
            message.transform.position = worldPos;

            if (dTankData.canOpenState) {
                currentState = ConstrucitonState.COMPLETE;

                //レベルアップ演出を開放

                if (!isConnect) {
                    // The level-up is deferred while UIManager.overLayCnt is above 0. It then
                    // fires once and latches isConnect, so later frames skip it.
                    if(UIManager.overLayCnt == 0) {
                        message.gameObject.SetActive(false);
                        dTankData.levelUp(false);
                        isConnect = true;
                    }
                }

            } else {
                message.gameObject.SetActive(true);
                message.setCompleteConstruction(dTankData.remainingTime, (int)dTankData.getLevelupCost().needTime);
                currentState = ConstrucitonState.CONSTRUCTION;
            }

        } else {
            message.gameObject.SetActive(false);
            currentState = ConstrucitonState.IDLE;
        }

        //Gageの更新と座標位置
        {
            // The gauge is placed 8 units above the model every frame, whatever the construction
            // state.
            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 8, 0));
			worldPos = UICamera.mainCamera.ViewportToWorldPoint (worldPos);
            worldPos.z = 0;

            gage.transform.position = worldPos;

        }


        setConstructionModel(currentState);




    }



    public void setDarkEtherTankData(DarkEtherTankData _dData) {
        dTankData = _dData;
        _dData.myObject = this;

        // Caches the initial model number for checkModelNo.
        modelID = EtherTankData.getModelNo(dTankData);
    }

	protected override void OnClickObject() {

        if(dTankData.isConstruction) {
            // Taps on a finished build do nothing here; the level-up comes from Update.
            if(dTankData.canOpenState) {
                
            }else {
                FactoryMenu.openObjectTapMenu(dTankData);
                // Clearing the latch after opening the menu lets Update level up again the next
                // time a build finishes.
                isConnect = false;
            }
        }else {
            FactoryMenu.openObjectTapMenu(dTankData);
            isConnect = false;
        }

	}


    public void checkModelNo() {
        var id = EtherTankData.getModelNo(dTankData);

        // For example, if the number goes from 1 to 2, changeModel reloads for the current type
        // and level, and repeated calls that still give 2 do nothing.
        if (id != modelID) {
            modelID = id;
            changeModel(dTankData.type, dTankData.level);
        }


    }

}
