/*
 * Drives the scene object of one ether production machine and owns the collection request shared
 * by ether and dark ether machines. Per frame it places a bobbing collect icon and the
 * construction label on the UI layer above the model, and sets its state and animation. Taps or
 * the icon start recoveryEther, which shows a popup and an effect and then calls collectEther.
 * collectEther keeps a static queue of machines and a static busy flag, so all machines share one
 * loop that sends a server call per queued machine and writes the returned totals into the user
 * data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// エーテル生産機オブジェクト.
/// </summary>
public class EtherMachineObject : FactoryObjectBase {

    private EtherMachineData myData; //機械のデータ
   
    /// <summary>
    /// Bob offset of the collect icon, grown by 0.005 per frame and wrapped to 0 at 0.2.
    /// </summary>
    public float addY;

	[SerializeField]
	private GameObject icon2D;

    [SerializeField]
    private GameObject getEffectPrefab;

    /// <summary>
    /// 回収したエーテルがいくつかを保持するデータ.
    /// </summary>
    private static List<EtherMachineData> etherDataList = new List<EtherMachineData>();

    /// <summary>
    /// 何回も通信しないフラグ
    /// </summary>
    private static bool isConnect = false;

    protected override void Start () {

    }


	public override void init() {

        base.init();
        // The label is moved under the grandparent for the UI side. Its local scale is reset
        // because reparenting keeps the world scale.
        message.transform.parent = transform.parent.parent;
        message.transform.localScale = Vector3.one;
		message.name = "etherMachineLabel";

        // Replaces any serialized icon2D with an icon from FactoryIconManager and wires its tap to
        // OnClickedPushIcon.
        icon2D = FactoryIconManager.getPrefabObject(MachineType.EtherMachine);

		icon2D.transform.parent = transform.parent.parent;
		icon2D.transform.localScale = Vector3.one;

        icon2D.GetComponent<EtherButton>().setEtherIcon(MachineType.EtherMachine);

        icon2D.GetComponent<EtherButton>().setPushCallBack (OnClickedPushIcon);
	}

    /// <summary>
    /// After init, icon2D lives outside this object, so it is destroyed explicitly.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        Destroy(icon2D);
    }

    protected override void Update () {

		if(myData == null) return;

        
        // From 5 held ether with canCollect true, the icon shows and bobs. Below that, or with
        // canCollect false, it is hidden.
        if(myData.lookEtherNum () >= 5 && myData.canCollect) {
			addY += 0.005f;

            //エーテルビンタレットと被るけれども...
			if(addY >= 0.2f) {
				addY = 0;
			}

            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3 (0, addY, 0));

            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;

			icon2D.transform.position = worldPos;
			icon2D.SetActive(true);

		}else {
			icon2D.SetActive(false);
		}
        
        // During construction the label shows either the completed mark (-1, -1) or the remaining
        // time against the level's build time, and the animation is off.
        if(myData.isConstruction) {
            message.gameObject.SetActive(true);

            Vector3 worldPos = cam3D.WorldToViewportPoint(transform.position + new Vector3(0, 5, 0));

            worldPos = UICamera.mainCamera.ViewportToWorldPoint(worldPos);
            worldPos.z = 0;

            message.transform.position = worldPos;

            if (myData.canOpenState) {
                message.setCompleteConstruction(-1, -1);
                currentState = ConstrucitonState.COMPLETE;
            } else {
                message.setCompleteConstruction(myData.remainingTime, (int)myData.getLevelupCost().needTime);
                currentState = ConstrucitonState.CONSTRUCTION;
            }

            setAnimation(false);
        }
        
        else {
            currentState = ConstrucitonState.IDLE;

            message.gameObject.SetActive(false);


            //限界なエーテルの所持数を超えたら演出などやめる
            if (myData.lookEtherNum() >= myData.limitCapacity) {

                setAnimation(false);
            }else {
                    setAnimation(true);
            }

            
        }

        setConstructionModel(currentState);

    }

	protected override void OnClickObject() {
        //タップメニューを表示

        if (myData.canOpenState) {
            // A finished build levels up on tap, before any collection check.
            myData.levelUp(false);
        } else {

            //エーテル回収

            if (myData.lookEtherNum() > 5 && myData.canCollect) {
                //エーテル回収
                StartCoroutine (recoveryEther ());
                // Returning here keeps the tap menu closed once a collection has started.
                return;
            }
            FactoryMenu.openObjectTapMenu(myData);
        }

	}


	public void setEtherData(EtherMachineData eData) {
        myData = eData;
        eData.myObject = this;
    }

    /// <summary>
    /// 詳細メニューを開く
    /// </summary>
    /// <param name="obj">Object.</param>
    public void callBack_DetaileMenu(GameObject obj) {
        obj.GetComponent<FactoryMachineDetailMenu>().setData(myData);
    }

    /// <summary>
    /// レベルアップメニュー表示
    /// </summary>
    /// <param name="obj">Object.</param>
    public void callBack_LevelUpMenu(GameObject obj) {
        obj.GetComponent<FactoryMachineLevelUpMenu> ().setMachineData(myData);
    }

    public void OnClickedPushIcon() {
		StartCoroutine(recoveryEther());
    }

    /// <summary>
    /// メインの回収処理
    /// </summary>
    /// <returns></returns>
    IEnumerator recoveryEther() {

        SoundManager.PlaySEWithSeNo(SeNo.GetString);


        FactoryMenu.closeObjectTapMenu();
        // objectTapEnable is static, so taps on every factory object are blocked until the end of
        // this frame.
        FactoryObjectBase.objectTapEnable = false;

        // Only the held ether is shown here; the dark machine also adds its produciton.
        int getNum = myData.getEther();

        GameObject obj = FactoryIconManager.getPrefabObject(MachineType.None);
        obj.SetActive(true);

        // The prefab scale is saved and restored around reparenting, which keeps the world scale.
        Vector3 scale = obj.transform.localScale;

        obj.transform.parent = message.transform.parent.parent;
        obj.transform.localScale = scale;

        Vector3 pos = cam3D.WorldToViewportPoint(transform.position + Vector3.up * 2);
        pos = UICamera.mainCamera.ViewportToWorldPoint(pos);
        pos.z = 0;

        obj.transform.position = pos;


        var eCon = obj.GetComponent<GetEtherController>();
        eCon.setData(MachineType.EtherMachine, getNum);

        createEffect();
        yield return new WaitForEndOfFrame();

        FactoryObjectBase.objectTapEnable = true;

        // Started in its own coroutine, so this routine ends without waiting for the server.
        StartCoroutine(collectEther(myData));
    
    }


    void createEffect() {
        var effect = Instantiate(getEffectPrefab, machineModel.transform.position + new Vector3 (0, 3f, 0), Quaternion.identity) as GameObject;
        Destroy(effect, effect.GetComponent<ParticleSystem>().duration);

        effect.transform.parent = machineModel.transform.parent;
       
    }

    /// <summary>
    /// エーテルの基礎通信を行う
    /// </summary>
    /// <returns>The ether.</returns>
    /// <param name="_eData">E data.</param>
    public static IEnumerator collectEther(EtherMachineData _eData) {

        // The data is queued before the busy check. A call made while a loop is running is still
        // served by that loop, which rechecks Count on each pass.
        etherDataList.Add(_eData);

        // Any call that finds the loop already running ends here.
        if (isConnect) {
            yield break;
        }

        isConnect = true;

        var uParam = ModelManager.UserDataModel.uParam;

        int newEtherNum = 0;
        int newDarkEtherNum = 0;

        // The index never advances: the loop always sends for entry 0 and ends only once the
        // response callbacks have removed every entry. For example, with machines A and B queued,
        // A is sent and removed, then B is sent and removed, and the loop stops at Count 0.
        for (int i = 0; i < etherDataList.Count;) {

            var myData = etherDataList[i];

            // Each request waits for its response before the next one starts. SetCoroutine runs
            // the CollectAether call with the user's id and token and this machine's server ID.
            yield return ModelManager.SetCoroutine(ModelManager.MenuDataModel.CollectAether(
                        uParam.id, uParam.token, myData.serverMachineID,
                        (res) => {

                            // On a response, the machine's action time and produciton reset to 0
                            // and the server's totals are kept. Only the last response's totals
                            // reach uParam.
                            myData.setActionTime(0);
                            myData.produciton = 0;

                            newEtherNum = res.aether;
                            newDarkEtherNum = res.dark_aether;


                            etherDataList.Remove(myData);

                            // The busy flag is cleared inside the callback once the queue empties,
                            // so a later collectEther call starts a fresh loop.
                            if (etherDataList.Count == 0) {
                                isConnect = false;
                            }
                        }));
            

        }
              
        Debug.Log("回収通信完了");

		// Writes the totals from the last response into the user data and refreshes the ether
		// slider.
		uParam.aether = newEtherNum;
		uParam.dark_aether = newDarkEtherNum;
		FactoryMenu.updateEtherSlider();

        yield return 0;
    }
}
