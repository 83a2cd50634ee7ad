/*
 * Loads one factory model onto a temporary GameObject. Create makes the holder and registers it in
 * loadingList, and setData stores the machine data and starts the loading coroutine.
 * loadAnchorModel polls Factory3DModelAssetManager every half second until the prefab is cached,
 * then instantiates it at the holder's position under the holder's parent. For anchor models it
 * also runs init and binds the data to the matching object component. loading then removes the
 * holder from the list, destroys the replaced model and the holder, and runs the optional
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ローダークラス
/// </summary>
public class Factory3DModelLoader : MonoBehaviour
{

    /// <summary>
    /// Holds every loader created and not yet finished; entries are removed in loading once the
    /// model is in place.
    /// </summary>
    public static List<Factory3DModelLoader> loadingList = new List<Factory3DModelLoader>();


    /// <summary>
    /// ゲームオブジェクトを生成し、このクラスを追加する。
    /// </summary>
    /// <param name="name">Name.</param>
    public static Factory3DModelLoader Create(string name, bool isAnchorModel) {

        var obj = new GameObject(name);
        obj.AddComponent<Factory3DModelLoader>();

        loadingList.Add (obj.GetComponent<Factory3DModelLoader>());

        // Set before setData, so loadAnchorModel knows which kind of path to request.
        obj.GetComponent<Factory3DModelLoader>().isAnchorModel = isAnchorModel;
        
        return obj.GetComponent<Factory3DModelLoader>();

    }

    FactoryMachineBase bData;
    bool isAnchorModel;

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    void OnDestroy() {
    }

    Action loadedCallBack;

    public void setloadEndCallBack(Action callBack) {
        this.loadedCallBack = callBack;
    }

    public void setData(FactoryMachineBase _bData, GameObject oldObj = null) {


        // Null data starts nothing, and the holder stays in loadingList.
        if (_bData == null) {
            return;
        }

        bData = _bData;
        StartCoroutine (loading(oldObj));


    }

    public IEnumerator loading(GameObject oldObj = null) {
        

        // The old model is destroyed only after the new one has been instantiated.
        yield return StartCoroutine (loadAnchorModel ());

        loadingList.Remove (this);

        //古いモデルを削除してない場合削除
        if (oldObj) {
            Destroy(oldObj);
        }



        // Destroy takes effect at the end of the frame, so the callback below still runs.
        Destroy (gameObject); //この時点で自身は消える

        //コールバックがあれば実行
        if(loadedCallBack != null) {
            loadedCallBack();
        }
    }


    IEnumerator loadAnchorModel() {

        int modelNo = 0;

        // The model number is derived for every type, but it only appears in the tank paths.
        modelNo = EtherTankData.getModelNo(bData);

        //Get model
        GameObject objPrefab = Factory3DModelAssetManager.getSubModel(bData.type, bData.level, isAnchorModel, modelNo);

        // The first getSubModel call queues the load. Each retry comes 0.5 seconds later, and the
        // call that succeeds raises the cached entry's refCount.
        while(!objPrefab) {
            objPrefab = Factory3DModelAssetManager.getSubModel(bData.type, bData.level, isAnchorModel, modelNo);
            yield return new WaitForSeconds(0.5f);
        }
        
        //Generate Model
        GameObject machine = Instantiate(objPrefab) as GameObject;

        // Placed under the holder's parent at the holder's world position.
        machine.transform.parent = transform.parent;

        //座標を再設定
        machine.transform.position = transform.position;

        // Non-anchor models are renamed and left without data or init.
        if (!isAnchorModel) {
            machine.name = "machineModel";
            yield break;
        }


        machine.name = machine.name.Replace("(Clone)", string.Empty);

        //Callback
        var fBase = machine.GetComponent<FactoryObjectBase>();

        if(fBase) {
            // init runs before the data is set; the machine objects do nothing in Update until
            // their data arrives.
            fBase.init();
        }

        switch (bData.type) {

            case MachineType.EtherMachine:
                // Each machine case binds the data both ways and loads the level's model through
                // changeModel.
                machine.GetComponent<EtherMachineObject>().setEtherData((EtherMachineData)bData);
                machine.GetComponent<EtherMachineObject>().changeModel(bData.type, bData.level);
                break;

            case MachineType.EtherTank:
                machine.GetComponent<EtherTankObject>().setEtherTankData((EtherTankData)bData);
                machine.GetComponent<EtherTankObject>().changeModel(bData.type, bData.level);
                break;

            case MachineType.DarkEtherMachine:
                machine.GetComponent<DarkEtherMachineObject>().setDarkEtherData((DarkEtherMachineData)bData);
                machine.GetComponent<DarkEtherMachineObject>().changeModel(bData.type, bData.level);
                break;

            case MachineType.DarkEtherTank:

                machine.GetComponent<DarkEtherTankObject>().setDarkEtherTankData((DarkEtherTankData)bData);
                machine.GetComponent<DarkEtherTankObject>().changeModel(bData.type, bData.level);

                break;

            case MachineType.AvaterMachine:
                machine.GetComponent<AvatarMachineObject>().setAvaterData((AvatarMachineData)bData);
                break;

            case MachineType.Factory:
                //アンカーがあるのでその座標位置を適用する
                machine.transform.localPosition = objPrefab.transform.localPosition;
                machine.GetComponent<FactoryObjectManager>().setStageData(bData.level);
                break;

            case MachineType.WareHouse:
                machine.transform.localEulerAngles = new Vector3(0, 180f, 0);
                break;

            case MachineType.Ground:
                // The ground ignores the holder's position and sits at its parent's origin.
                machine.transform.localPosition = Vector3.zero;
                break;
        }
    }
}
